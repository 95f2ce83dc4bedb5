/*
 * Renders one requirement row of the preview list. Once the cell has a view model, it binds the
 * texture and sprite icon names, copies the detail text and base line flag, and weakly subscribes
 * to the UpdateContent property so the row is refreshed on each change. UpdateContent shows
 * whichever icons have a name, swaps the sprite's atlas by name pattern and tints the icons grey
 * or white. OnTextureTaskIconChanged resizes the texture to its native shape, then snaps its
 * height to one of two sizes.
 */
using System;
using System.ComponentModel;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;

public class ContestRequirementPreviewElementView : BaseCollectionViewCell<ContestRequirementPreviewElementViewModel>
{
	public UILabel LabelTaskDetail;
	public UISprite ImageLine;
	public UITexture TextureTaskIcon;
	public UISprite ImageTaskIcon;

	public UISprite commonSprite;
	public UISprite brandSprite;
	public UISprite CatogerySprite;

	protected override void Awake()
	{
		base.Awake();

		// DelayBind defers the body until the data context is set, because every step in it reads
		// ViewModel.
		this.DelayBind(
			() =>
		{
			TextureTaskIcon.onChange += OnTextureTaskIconChanged;

			MvxFluentBindingDescriptionSet<ContestRequirementPreviewElementView, ContestRequirementPreviewElementViewModel> set =
				this.CreateBindingSet<ContestRequirementPreviewElementView, ContestRequirementPreviewElementViewModel>();

			set.Bind<UITexture>(TextureTaskIcon).To(vm => vm.TaskTextureName);
			set.Bind<UISprite>(ImageTaskIcon).To(vm => vm.TaskImageName);
			set.Apply();

			AddDisposable(
				this.ViewModel.WeakSubscribe <bool>(() => this.ViewModel.UpdateContent, this.UpdateContent));

			// The detail text and base line visibility are copied once here rather than bound, so
			// later changes to them are not shown by this view.
			this.LabelTaskDetail.text = ViewModel.TaskDetail;
			this.ImageLine.gameObject.SetActive(ViewModel.ShowBaseLine);

			// Both methods run once by hand so the row is correct right after binding, even if no
			// notification follows. The event arguments are unused, so nulls are passed.
			this.UpdateContent(null, null);
			this.OnTextureTaskIconChanged();
		});
	}
	
	void OnTextureTaskIconChanged()
	{
		if (TextureTaskIcon.mainTexture == null)
			return;
		
		// Switching to Free lets MakePixelPerfect set the native width and height. Switching back
		// to BasedOnHeight makes the later height assignment scale the width with it. A 200 x 80
		// texture has 80 <= 100, so its height becomes 62; a 100 x 100 texture has 100 > 50, so
		// its height becomes 90.
		TextureTaskIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		TextureTaskIcon.MakePixelPerfect();
		TextureTaskIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		
		TextureTaskIcon.height = TextureTaskIcon.height <= (TextureTaskIcon.width / 2) ? 62 : 90;
		TextureTaskIcon.MarkAsChanged();
	}
	
	public void UpdateContent(object sender, PropertyChangedEventArgs e)
	{
		// has icon
		this.TextureTaskIcon.gameObject.SetActive(!string.IsNullOrEmpty(ViewModel.TaskTextureName));
		this.ImageTaskIcon.gameObject.SetActive(!string.IsNullOrEmpty(ViewModel.TaskImageName));
		// A sprite name containing collection takes the brand atlas, and one containing
		// furniture_type or category takes the category atlas. Any other name takes the common
		// atlas. The width of 120 is set only for brand entries whose names match these patterns.
		if (ImageTaskIcon.spriteName.Contains("furniture_type") ||
		    ImageTaskIcon.spriteName.Contains("category") ||
			ImageTaskIcon.spriteName.Contains("collection"))
		{
			if(ImageTaskIcon.spriteName.Contains("collection"))
				ImageTaskIcon.atlas = brandSprite.atlas;
			else
				ImageTaskIcon.atlas = CatogerySprite.atlas;
			
			if(ViewModel.isBrand)
				ImageTaskIcon.width = 120;	
		}
		else
			ImageTaskIcon.atlas = commonSprite.atlas;
		
		// With a colour tag, only the sprite is tinted and the texture keeps its current colour.
		// Without one, each icon turns grey when its name matches the listed substrings or exact
		// names, and white otherwise.
		if(ViewModel.HaveColorTag)
		{
			ImageTaskIcon.color = ViewModel.SpriteColor;
		}
		else
		{
			if(ImageTaskIcon!=null)
				ImageTaskIcon.color = (ImageTaskIcon.spriteName.Contains("furniture_type")||ImageTaskIcon.spriteName.Contains("category") || 
			   ImageTaskIcon.spriteName.Contains("icon")|| ImageTaskIcon.spriteName.Equals("map") ||
			   ImageTaskIcon.spriteName.Equals("star") ||
			   ImageTaskIcon.spriteName.Equals("show")) ? Color.grey : Color.white;
			
			if(!string.IsNullOrEmpty(ViewModel.TaskTextureName))
			{
				TextureTaskIcon.color = (ViewModel.TaskTextureName.Contains("furniture_type") || ViewModel.TaskTextureName.Contains("category") || ViewModel.TaskTextureName.Contains("MetaCategory")||
				                         ViewModel.TaskTextureName.Equals("map") || ViewModel.TaskTextureName.Equals("star") ||
				                         ViewModel.TaskTextureName.Equals("show") ||
				                         ViewModel.TaskTextureName.Contains("nail_polishes") || ViewModel.TaskTextureName.Contains("mascaras")
				                         || ViewModel.TaskTextureName.Contains("lip_glosses") || ViewModel.TaskTextureName.Contains("lip_balms")
				                         || ViewModel.TaskTextureName.Contains("lipsticks")|| ViewModel.TaskTextureName.Contains("concealers")
				                         || ViewModel.TaskTextureName.Contains("eyebrow_pencils")|| ViewModel.TaskTextureName.Contains("eye_liners")
				                         || ViewModel.TaskTextureName.Contains("lip_liners") || ViewModel.TaskTextureName.Contains("powders") 
				                         || ViewModel.TaskTextureName.Contains("eye_shadows") || ViewModel.TaskTextureName.Contains("makeupsets")
				                         || ViewModel.TaskTextureName.Contains("makeup_removers")
				                         || ViewModel.TaskTextureName.Contains("eye_creams") || ViewModel.TaskTextureName.Contains("moisturizers")
				                         || ViewModel.TaskTextureName.Contains("serums")|| ViewModel.TaskTextureName.Contains("cleansers") 
				                         || ViewModel.TaskTextureName.Contains("toners")  || ViewModel.TaskTextureName.Contains("belts") 
				                         ) ?
					Color.grey : Color.white;
			}
		}
	}
}
