// Stand-in for NGUI's UIBasicSprite, UISprite, UIAtlas and UITexture (global namespace). Images are
// names and textures only; a new sprite name or texture counts as a content change (UIWidget.onChange).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    float mFill = 1f;

    public float fillAmount
    {
        get { return mFill; }
        set { mFill = Mathf.Clamp01(value); }
    }

    public Color gradientBottom = Color.white;
}

public class UISprite : UIBasicSprite
{
    string mSpriteName;

    public UIAtlas atlas;

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName == value) return;
            mSpriteName = value;
            ContentChanged();
        }
    }
}

/// <summary>A sprite atlas asset; sprites only pass it along.</summary>
public class UIAtlas : MonoBehaviour { }

public class UITexture : UIBasicSprite
{
    Texture mTexture;

    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture
    {
        get { return mTexture; }
        set
        {
            if (mTexture == value) return;
            mTexture = value;
            ContentChanged();
        }
    }

    /// <summary>Takes the texture's size (as the aspect-ratio setting allows).</summary>
    public override void MakePixelPerfect()
    {
        if (mTexture == null) return;
        SetDimensions(mTexture.width, mTexture.height);
    }
}
