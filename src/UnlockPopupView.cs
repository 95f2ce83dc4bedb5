/*
 * Shows a modal popup announcing an unlocked item, binding its name, description, thumbnail and
 * icon sprite from the view model, playing the "UnlockSomething" sound and closing itself through
 * CloseCommand after two seconds. Thumbnails whose path contains "Occasions" get special
 * treatment: onChange restyles the texture, and UpdateContent tints the icon background with the
 * occasion colour from GameController. UpdateContent runs once on load and again whenever the view
 * model signals its UpdateContent property.
 */
using System;
using System.Collections;
using System.Linq.Expressions;
using System.ComponentModel;

using UnityEngine;

using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.WeakSubscription;

using SellaZo.ViewModels;

[MvxUnityView("Views/UI/UnlockPopupView")]
public class UnlockPopupView : BaseCollectionViewController<UnlockPopupViewModel>, IMvxModalUnityView {
  public UILabel LabelUnlockItemName;
  public UILabel LabelUnlockItemDescription;
  public UITexture TextureUnlock;
  public UISprite ImageHidden;
  public UISprite ImageUnlock;
  public UISprite IconBg;
  protected override void ViewDidLoad() {
    base.ViewDidLoad();
    var set = this.CreateBindingSet<UnlockPopupView, UnlockPopupViewModel>();
    set.Bind<UITexture>(TextureUnlock).To(vm => vm.Thumbnail).OneTime();

    set.Bind<GameObject>(TextureUnlock.gameObject).For("active").To(vm => vm.Thumbnail);
    
    // Content: Name
    set.Bind<UILabel>(LabelUnlockItemName).To(vm => vm.ItemName).OneTime();
    
    // Content: Unlock description
    set.Bind<UILabel>(LabelUnlockItemDescription).To(vm => vm.UnlockDescription).OneTime();
    
    //Content: Hidden icon
    set.Bind<GameObject>(ImageHidden.gameObject).For("active").To(vm => vm.Thumbnail).WithConversion(Converters.IsNull, null).OneTime();
    
    // Content: Unlocked icon
    set.Bind<UISprite>(ImageUnlock).To(vm => vm.SpriteName).OneTime();

    // Activate/Deactivate Base image for icon
    set.Bind<GameObject>(ImageUnlock.gameObject).For("active").To(vm => vm.SpriteName);
    
    // Content: Icon bg
    set.Bind<GameObject>(IconBg.gameObject).For("active").To(vm => vm.IconBgEnabled);

    // The bindings declared above take effect only when Apply runs.
    set.Apply();

    // Re-runs UpdateContent whenever the view model raises a change for UpdateContent; the
    // subscription handle goes to AddDisposable.
    AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateContent, UpdateContent));
   
    TextureUnlock.onChange += onChange;
    // Applies the occasion tint once at load; UpdateContent ignores its sender and args, so nulls
    // are enough.
    UpdateContent(null, null);
    StartCoroutine(AutoClosePopup());

    GameController.Instance.SoundService.PlaySoundEffect("UnlockSomething", false);
  }

  /// <summary>
  /// For occasion thumbnails, MakePixelPerfect runs first and the fixed 78x78 size, position and
  /// tint are written afterwards, so they override the pixel-perfect size; MarkAsChanged then asks
  /// NGUI to redraw the widget.
  /// </summary>
  private void onChange() {
    if (ViewModel.Thumbnail != null && ViewModel.Thumbnail.Contains("Occasions")) {
      TextureUnlock.keepAspectRatio = UIWidget.AspectRatioSource.Free;
      TextureUnlock.MakePixelPerfect();
      TextureUnlock.color = new Color(0.26f, 0.22f, 0.21f);
      TextureUnlock.gameObject.transform.localPosition = new Vector3(-3, -150.1f);
      TextureUnlock.width = 78;
      TextureUnlock.height = 78;
      TextureUnlock.MarkAsChanged();
    }
  }

  /// <summary>
  /// Waits two seconds of scaled game time, then closes the popup with a null command parameter.
  /// </summary>
  public IEnumerator AutoClosePopup() {
    yield return new WaitForSeconds(2);
    ViewModel.CloseCommand.Execute(null);
  }

  protected override void Dispose(bool disposing) {
    base.Dispose(disposing);
  }
  
  /// <summary>
  /// Non-occasion thumbnails leave IconBg with its existing colour.
  /// </summary>
  public void UpdateContent(object sender, PropertyChangedEventArgs e) {
    if (ViewModel.Thumbnail != null && ViewModel.Thumbnail.Contains("Occasions")) {
      IconBg.color = GameController.Instance.GetOccasionBgColor(ViewModel.Thumbnail);
    }
  }
}
