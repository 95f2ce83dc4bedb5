/*
 * Shows one contest requirement row. It binds the go and info buttons and the icon names, picks a
 * sprite atlas and grey or white tint from the icon names, and resizes the texture icon whenever
 * its widget changes. The one-time setup is wrapped in a try block. Afterwards UpdateContent
 * reruns whenever the model raises a change on UpdateContent.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.WeakSubscription;

public class ContestRequirementElementView : BaseCollectionViewCell<ContestRequirementElementViewModel> {
	public UILabel LabelTaskDetail;		//比赛需求信息
	public UILabel LabelFulFill;		//已完成数/可完成数
	public UIButton BtnGo;			//前往按钮
	public UIButton BtnInfo;		//信息按钮
	public UILabel LabelGo;			//前往按钮文字标签(与需求文字一并显示或显示为等级值)
	public UISprite ImageLine;		//分割线标识
	public UITexture TextureTaskIcon;	//比赛条件关联的texture
	public UISprite ImageTaskIcon;		//比赛条件关联的sprite
	public UILabel LabelBoutique;		//比赛条件关联的boutique显示文字
	public UISprite commonSprite;
	public UISprite brandSprite;
	public UISprite CatogerySprite;

	protected override void Awake()
	{
		base.Awake();
		this.DelayBind(() =>
		{
			try
			{
				// The resize handler is attached before the bindings are applied, so changes the
				// texture binding makes to the widget are caught as well.
				this.TextureTaskIcon.onChange += this.OnTextureTaskIconChanged;

				var set = this.CreateBindingSet<ContestRequirementElementView, ContestRequirementElementViewModel>();
				set.Bind(BtnGo).To(vm => vm.SelectTaskCommand);
				set.Bind(BtnInfo.gameObject).For(s => s.active).To(vm => vm.HaveInfo);
				set.Bind(BtnInfo).To(vm => vm.SelectInfoCommand);
				set.Bind(TextureTaskIcon).To(vm => vm.TaskTextureName);
				set.Bind(ImageTaskIcon).To(vm => vm.TaskImageName);
				set.Bind(LabelBoutique).To(vm => vm.TargetBoutiqueName);
				set.Apply();
				// UpdateContent reruns whenever the model raises a change for its UpdateContent
				// property.
				this.AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateContent, UpdateContent));

				// The detail text and divider are set once here and are not refreshed by later
				// updates.
				LabelTaskDetail.text = ViewModel.TaskDetail;
				ImageLine.gameObject.SetActive(ViewModel.ShowBaseLine);
				this.UpdateContent(null, null);

				// The explicit call covers a texture that is already present before any change
				// event fires.
				this.OnTextureTaskIconChanged();
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
			}
		});
	}

	private void OnTextureTaskIconChanged()
	{
		// With no texture there is nothing to size, which also covers the first call before a
		// texture is bound.
		if(TextureTaskIcon.mainTexture == null) return;

		// The aspect is freed so MakePixelPerfect can apply the texture's native size, then locked
		// to height so the next line scales the width along with it.
		TextureTaskIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		TextureTaskIcon.MakePixelPerfect();
		TextureTaskIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		// Wide images get the smaller height: native 200x80 gives 80 <= 100, so 62; native 100x100
		// gives 100 > 50, so 90.
		TextureTaskIcon.height = TextureTaskIcon.height <= TextureTaskIcon.width/2 ? 62 : 90;
		TextureTaskIcon.MarkAsChanged();
	}

	public void UpdateContent(object sender, PropertyChangedEventArgs e)
	{
		
		// Names containing "collection" use the brand atlas, names containing "furniture_type" or
		// "category" use the category atlas, and all others use the common atlas.
		if (ImageTaskIcon.spriteName.Contains ("furniture_type") || 
			ImageTaskIcon.spriteName.Contains ("category") || 
			ImageTaskIcon.spriteName.Contains ("collection")) {
			if(ImageTaskIcon.spriteName.Contains ("collection"))
			{
				ImageTaskIcon.atlas = brandSprite.atlas;
			}
			else
			{
				ImageTaskIcon.atlas = CatogerySprite.atlas;
			}

			if(ViewModel.isBrand)
			{
				// The 120 width applies only to brand rows inside the category and collection
				// group.
				ImageTaskIcon.width = 120;
			}
		} else {
			ImageTaskIcon.atlas = commonSprite.atlas;
		}
		BtnGo.gameObject.SetActive(ViewModel.ShowGoBtn);
		LabelFulFill.text = ViewModel.TaskFulFill;
		// A non-null name shows its icon, even when the name is empty.
		TextureTaskIcon.gameObject.SetActive(ViewModel.TaskTextureName != null);
		ImageTaskIcon.gameObject.SetActive(ViewModel.TaskImageName != null);
		// The go button is reset to its normal look with its collider enabled on every update.
		BtnGo.SetState(UIButtonColor.State.Normal,true);
		BtnGo.gameObject.GetComponent<Collider>().enabled = true;
		// A colour tag from the model overrides the name rules below.
		if(ViewModel.HaveColorTag)
		{
			ImageTaskIcon.color = ViewModel.SpriteColor;
		}
		else
		{
			// Sprites whose names contain "furniture_type", "category" or "icon", or equal "map",
			// "star" or "show", are tinted grey; all others stay white.
			ImageTaskIcon.color = !ImageTaskIcon.spriteName.Contains("furniture_type") 
								&& !ImageTaskIcon.spriteName.Contains("category") 
								&& !ImageTaskIcon.spriteName.Contains("icon")
								&& !ImageTaskIcon.spriteName.Equals("map")
								&& !ImageTaskIcon.spriteName.Equals("star")
								&& !ImageTaskIcon.spriteName.Equals("show")
									? Color.white:Color.grey;

			// A null or empty texture name gives white; a name matching the list, such as one
			// containing "lipsticks" or equal to "star", gives grey.
			TextureTaskIcon.color =  string.IsNullOrEmpty (ViewModel.TaskTextureName) ? Color.white : 
				!ViewModel.TaskTextureName.Contains ("furniture_type") 
				&& !ViewModel.TaskTextureName.Contains ("category") 
				&& !ViewModel.TaskTextureName.Contains ("MetaCategory") 
				&& !ViewModel.TaskTextureName.Equals ("map")
				&& !ViewModel.TaskTextureName.Equals("star")
				&& !ViewModel.TaskTextureName.Equals("show")
				&& !ViewModel.TaskTextureName.Contains ("nail_polishes")
				&& !ViewModel.TaskTextureName.Contains("mascaras")
				&& !ViewModel.TaskTextureName.Contains("lip_glosses")
				&& !ViewModel.TaskTextureName.Contains("lip_balms")
				&& !ViewModel.TaskTextureName.Contains("lipsticks")
				&& !ViewModel.TaskTextureName.Contains("concealers")
				&& !ViewModel.TaskTextureName.Contains("eyebrow_pencils")
				&& !ViewModel.TaskTextureName.Contains("eye_liners")
				&& !ViewModel.TaskTextureName.Contains("lip_liners")
				&& !ViewModel.TaskTextureName.Contains("powders")
				&& !ViewModel.TaskTextureName.Contains("eye_shadows")
				&& !ViewModel.TaskTextureName.Contains("makeupsets")
				&& !ViewModel.TaskTextureName.Contains("makeup_removers")
				&& !ViewModel.TaskTextureName.Contains("eye_creams")
				&& !ViewModel.TaskTextureName.Contains("moisturizers")
				&& !ViewModel.TaskTextureName.Contains("serums")
				&& !ViewModel.TaskTextureName.Contains("cleansers")
				&& !ViewModel.TaskTextureName.Contains("toners")
				&& !ViewModel.TaskTextureName.Contains("belts")? Color.white : Color.grey;
		}

	}
}
