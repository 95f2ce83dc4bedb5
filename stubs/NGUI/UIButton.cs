// Stand-in for NGUI's UIWidgetContainer, UIButtonColor, UIButton and UIPlaySound (global namespace).
// A tap (the OnClick message, see UICamera.Notify) runs an enabled button's onClick delegates.
// State colours and sprites are applied to the tween target's widget at once (no fading).
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color hover = Color.white;
    public Color pressed = Color.white;
    public Color disabledColor = Color.grey;

    protected State mState = State.Normal;
    Color? mDefaultColor;

    protected GameObject target { get { return tweenTarget != null ? tweenTarget : gameObject; } }

    /// <summary>Starts as the target widget's own colour.</summary>
    public Color defaultColor
    {
        get
        {
            if (mDefaultColor == null)
            {
                var w = target.GetComponent<UIWidget>();
                mDefaultColor = w != null ? w.color : Color.white;
            }
            return mDefaultColor.Value;
        }
        set { mDefaultColor = value; }
    }

    public virtual void SetState(State state, bool instant)
    {
        mState = state;
        UpdateColor(instant);
    }

    public void UpdateColor(bool instant)
    {
        var w = target.GetComponent<UIWidget>();
        if (w == null) return;
        switch (mState)
        {
            case State.Hover: w.color = hover; break;
            case State.Pressed: w.color = pressed; break;
            case State.Disabled: w.color = disabledColor; break;
            default: w.color = defaultColor; break;
        }
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    bool mEnabled = true;
    string mNormalSprite;
    string mPressedSprite;

    /// <summary>A disabled button takes the disabled colour and ignores taps.</summary>
    public bool isEnabled
    {
        get { return enabled && mEnabled; }
        set
        {
            if (mEnabled == value) return;
            mEnabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    public string pressedSprite
    {
        get { return mPressedSprite; }
        set
        {
            mPressedSprite = value;
            if (mState == State.Pressed) SetSprite(value);
        }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        if (state == State.Normal) SetSprite(mNormalSprite);
        else if (state == State.Pressed) SetSprite(mPressedSprite);
    }

    void SetSprite(string name)
    {
        var sprite = target.GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(name)) sprite.spriteName = name;
    }

    protected virtual void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

/// <summary>Plays its clip on a tap; there is no audio output, so it only holds the clip.</summary>
public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
}
