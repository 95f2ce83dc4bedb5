/*
 * Configures one filter option row. Bindings drive the selected line, the feature icon and the
 * brand and category textures. Type flags, read once at bind time, choose which of the colour,
 * multicolour, brand, category, yes/no and name-entry visuals show. UpdateContent reruns whenever
 * the view model raises UpdateContent; it recolours the swatch and picks atlas sprites or loaded
 * textures for brand and category. Taps and submitted name text both go to SelectTaskCommand.
 */
using System.ComponentModel;
using System.Linq;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;

public class FilterSubElementView : BaseCollectionViewCell<FilterSubElementViewModel>
{
    public UILabel LabelName;
    public UISprite ColorSprite;
    public UISprite BackgroundColorSprite;
    public UISprite MutliColorSprite;
    public UISprite BrandSprite;
    public UITexture BrandTexture;
    public UISprite CategorySprite;
    public UITexture CategoryTexture;
    public UISprite SelectedLine;
    public UILabel YesNoLabel;
    public UITexture TextureFeatureIcon;
    public UIButton Button;
    public GameObject NameContainer;
    public UIInput Input;
    protected override void Awake()
    {
        base.Awake();
        this.DelayBind(() =>
        {
            // Hooked before the bindings apply, so OnBrandTextureChanged runs whenever
            // BrandTexture raises onChange.
            BrandTexture.onChange += OnBrandTextureChanged;

            var set = this.CreateBindingSet<FilterSubElementView, FilterSubElementViewModel>();
            set.Bind(SelectedLine.gameObject).For("active").To(vm => vm.FilterEnabled);
            set.Bind(TextureFeatureIcon).To(vm => vm.TextureFeatureName);
            set.Bind(TextureFeatureIcon.gameObject).For("active").To(vm => vm.IsFeature);
            set.Bind(BrandTexture).To(vm => vm.BrandSpriteName);
            set.Bind(CategoryTexture).To(vm => vm.CategorySpriteName);

            // Both labels get the name once; ShowName and IsYesNo decide which one shows.
            LabelName.text = ViewModel.FilterName;

            YesNoLabel.text = ViewModel.FilterName;

            LabelName.gameObject.SetActive(ViewModel.ShowName);
            CategorySprite.gameObject.SetActive(ViewModel.IsCategory);
            CategoryTexture.gameObject.SetActive(ViewModel.IsCategory);
            ColorSprite.gameObject.SetActive(ViewModel.IsColor);
            BackgroundColorSprite.gameObject.SetActive(ViewModel.IsColor);
            MutliColorSprite.gameObject.SetActive(ViewModel.IsMutliColor);
            BrandSprite.gameObject.SetActive(ViewModel.IsBrand);
            BrandTexture.gameObject.SetActive(ViewModel.IsBrand);
            YesNoLabel.gameObject.SetActive(ViewModel.IsYesNo);

            // The text input container shows only for rows of the Name type.
            NameContainer.SetActive(ViewModel.Type == FilterSubListType.Name);
            Input.value = ViewModel.FilterNameText;

            // UpdateContent ignores its arguments, so nulls are enough for the first fill.
            UpdateContent(null,null);
            set.Apply();
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateContent, UpdateContent));
            // Assigning onClick replaces any handler already on this listener rather than adding
            // one.
            UIEventListener.Get(Button.gameObject).onClick = OnButtonClicked;
            Input.selectAllTextOnFocus = true;

            // Empty input is ignored; other text is passed as the command parameter.
            Input.onSubmit.Add(new EventDelegate(() =>
            {
                GameController.Instance.Log("Value: " + Input.value);
                if(string.IsNullOrEmpty(Input.value)) return;
                ViewModel.SelectTaskCommand.Execute(Input.value);
            }));
        });
    }
 
    void OnButtonClicked(GameObject go)
    {
        // For a Name row that is not enabled yet, a tap toggles focus on the input so text can be
        // typed. Once enabled, a tap runs the command with no text.
        if (ViewModel.Type == FilterSubListType.Name)
        {
            if (!ViewModel.FilterEnabled)
            {
                Input.isSelected = !Input.isSelected;
            }
            else
            {
                ViewModel.SelectTaskCommand.Execute(null);
            }
            return;
        }
        
        ViewModel.SelectTaskCommand.Execute(null);
    }

    public void UpdateContent(object sender, PropertyChangedEventArgs e)
    {
        ColorSprite.color = ViewModel.SpriteColor;
        // A name containing "images", in any case, counts as a texture path: the category sprite
        // is set to "none" and the bound CategoryTexture shows the picture.
        if (!string.IsNullOrEmpty(ViewModel.CategorySpriteName))
        {
            if (!ViewModel.CategorySpriteName.ToLower().Contains("images"))
            {
                CategorySprite.spriteName = ViewModel.CategorySpriteName;
            }
            else
            {
                CategorySprite.spriteName = "none";
            }
        }
        if(!string.IsNullOrEmpty(ViewModel.BrandSpriteName))
        {
            // Atlas sprites are sized here. Native size first, then a height of 75 with the width
            // kept in ratio, so a 150x50 sprite becomes 225x75.
            if (!ViewModel.BrandSpriteName.ToLower().Contains("images"))
            {
                BrandSprite.spriteName = ViewModel.BrandSpriteName;

                BrandSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                BrandSprite.MakePixelPerfect();
                BrandSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                BrandSprite.height = 75;
                BrandSprite.MarkAsChanged();
            }
            else
            {
                // Texture-path brands are sized like the sprite path, but on the bound texture.
                OnBrandTextureChanged();
            }
        }
    }

    void OnBrandTextureChanged()
    {
        // Nothing happens until the texture has loaded. Setting the sprite to "none" then lets the
        // texture stand in its place.
        if (BrandTexture.mainTexture == null) return;
        BrandSprite.spriteName = "none";
        BrandTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        BrandTexture.MakePixelPerfect();
        BrandTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        BrandTexture.height = 75;
        BrandTexture.MarkAsChanged();
    }
}
