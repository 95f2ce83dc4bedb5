/*
 * Shows a completed quest cell. Bindings drive the character and rewarded-item textures, their
 * visibility, the icon background, the title, and the replay start and end buttons with their
 * visibility and commands. After Apply, the cell subscribes weakly to QuestId and UpdateContent
 * notifications: QuestIdChanged copies values into inspector-visible fields, and UpdateContent
 * tints the icon background for item names containing "Occasions". The texture's onChange handler
 * restyles the rewarded item whenever the texture changes, with a smaller tinted layout for
 * "Occasions" items and a larger white one otherwise.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Debug = System.Diagnostics.Debug;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// View controller for an individual quest cell displayed in UI
/// </summary>
public class QuestCompletedElementView : BaseCollectionViewCell<QuestCompletedElementViewModel>
{

	#region Inspector
	/// <summary>
	/// Copies of view model values, refreshed only by QuestIdChanged and read nowhere in this
	/// class.
	/// </summary>
	public int QuestId; // for easier viewing if things are correct in inspector
	public string character;
	public string item;
    public UILabel LabelQuestTitle;
   
    public UILabel LabelState;
	public UITexture TextureCharacter;
    public UITexture TextureRewardedItem;
	public UIButton ButtonStart;
	public UIButton ButtonEnd;
	public UISprite IconBg;
    #endregion
    
    protected override void Awake()
	{
		base.Awake();
		this.DelayBind(() =>
		{
			// Texture visibility uses Converters.NotEqualTo against string.Empty, so an empty
			// texture name hides its texture.
			var set = this.CreateBindingSet<QuestCompletedElementView, QuestCompletedElementViewModel>();
			
			//character
			set.Bind(this.TextureCharacter)
				.To(vm => vm.CharacterTextureName);
			//visibility of character
			set.Bind(TextureCharacter.gameObject)
				.For("active")
				.To(vm => vm.CharacterTextureName)
				.WithConversion (Converters.NotEqualTo, string.Empty);
			
			//item
			set.Bind (TextureRewardedItem)
				.To (vm => vm.TextureRewardedItemName);
			
			//visibility of rewarded item
			set.Bind (TextureRewardedItem.gameObject)
				.For("active")
				.To (vm => vm.TextureRewardedItemName)
				.WithConversion (Converters.NotEqualTo, string.Empty);
           
			// QuestIconBG
			set.Bind (this.IconBg.gameObject)
				.For ("active")
				.To (vm => vm.IconBgEnabled);

			//quest title
			set.Bind(this.LabelQuestTitle)
				.To(vm => vm.QuestTitle);
	
			//start button
			set.Bind(ButtonStart.gameObject)
				.For("active")
				.To(vm => vm.HaveOpenDialog);       
			set.Bind(this.ButtonStart)
				.To(vm => vm.ReplayStartCommand);
			//visibility of ReplayEnd
			set.Bind(ButtonEnd.gameObject)
				.For("active")
				.To(vm => vm.HaveCloseDialog);       
			//end button
			set.Bind(this.ButtonEnd)
				.To(vm => vm.ReplayEndCommand);

			set.Apply();

            // Weak subscriptions, so the view model's events do not keep the cell alive; they are
            // handed to AddDisposable.
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.QuestId,QuestIdChanged));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateContent, UpdateContent));

            // Both handlers ignore their arguments, so they are called directly to reflect values
            // present before subscribing.
            QuestIdChanged(null,null);
            // Hooked after Apply, so it reacts to texture changes from this point on.
            TextureRewardedItem.onChange += onChange;
            UpdateContent(null,null);
		});
	
	}
    void onChange()
    {
        // MakePixelPerfect runs before the explicit width and height, which then override the
        // native size, giving a fixed 57x57 here or 100x100 below. With a null name neither branch
        // runs and the previous styling stays.
        if (ViewModel.TextureRewardedItemName != null && ViewModel.TextureRewardedItemName.Contains("Occasions"))
        {
            TextureRewardedItem.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            TextureRewardedItem.MakePixelPerfect();

            TextureRewardedItem.color = new Color(0.26f, 0.22f, 0.21f);
            TextureRewardedItem.gameObject.transform.localPosition = new Vector3(320,8,0);
            TextureRewardedItem.width = 57;
            TextureRewardedItem.height = 57;

            // Marks the widget changed so the new color, position and size are redrawn.
            TextureRewardedItem.MarkAsChanged();
           
        }
        else if(ViewModel.TextureRewardedItemName != null)
        {

            TextureRewardedItem.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            TextureRewardedItem.MakePixelPerfect();
            TextureRewardedItem.color = Color.white;
            TextureRewardedItem.gameObject.transform.localPosition = new Vector3(320, 2, 0);
            TextureRewardedItem.width = 100;
            TextureRewardedItem.height = 100;

            TextureRewardedItem.MarkAsChanged();
        }
    }
    public void QuestIdChanged(object sender, PropertyChangedEventArgs e)
    {
        QuestId = ViewModel.QuestId;
        character = ViewModel.CharacterTextureName;
        item = ViewModel.TextureRewardedItemName;

    }

    public void UpdateContent(object sender, PropertyChangedEventArgs e)
    {
        if (ViewModel.TextureRewardedItemName != null && ViewModel.TextureRewardedItemName.Contains("Occasions"))
        {
            // Only names containing "Occasions" recolor the background; other items keep its
            // current color.
            IconBg.color = GameController.Instance.GetOccasionBgColor(ViewModel.TextureRewardedItemName);
        }
    }
}
