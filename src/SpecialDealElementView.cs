/*
 * Displays one deal item in a collection cell: the thumbnail texture is bound to the view model,
 * and the name and info text are copied in once after binding.
 */
using UnityEngine;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using SellaZo.Models.DB;
using DG.Tweening;
using Cirrious.MvvmCross.ExtensionMethods;

public class SpecialDealElementView : BaseCollectionViewCell<DealElementViewModel>
{

	#region Public Properties
	public UITexture ItemTexture;

	#region Infos

	[Header("Infos")]
	public UIButton InfoButtons;
	public GameObject InfoContainer;
	public UILabel InfoName;
	public UILabel InfoText;
	#endregion

	#endregion

	#region MonoBehaviour Functions

	public void Update()
	{
		// Checked every frame: with no texture the image stays invisible, and while one is present
		// it is resized to its pixel size and a 0.2 second linear fade to full alpha is started on
		// each frame.
		var textureIsNull = ItemTexture.mainTexture == null;
		if (textureIsNull)
		{
			ItemTexture.alpha = 0;
		}
		else
		{
			ItemTexture.MakePixelPerfect();
			DOTween.To(() => ItemTexture.alpha, x => ItemTexture.alpha = x, 1, 0.2f).SetEase(Ease.Linear).Play();
		}
	}

	protected override void Awake()
	{
		base.Awake();

		this.DelayBind(() =>
			{

				var bindingSet = this.CreateBindingSet<SpecialDealElementView, DealElementViewModel>();

				bindingSet.Bind(ItemTexture)
					.To(vm => vm.ItemThumbnail);
				bindingSet.Apply();


				#region Infos
				// The info container starts hidden until EnableInfo is called.
				InfoContainer.SetActive(false);
				InfoName.text = ViewModel.Name;
				InfoText.text = ViewModel.Info;
		#endregion
		
			});
	}

	#endregion

	#region Info Event Functions
	private void OnUpdateInfoChanged()
	{
		InfoText.text = string.Empty;
		InfoName.text = string.Empty;
		IsUpdatedInfo = true;
	}

	private void UpdateInfoText(Item obj)
	{
	}

	#endregion

	#region Info Functions

	public void DisableInfo()
	{
		// Deactivates only when active, so repeated calls change nothing.
		if(InfoContainer.activeSelf)
			InfoContainer.SetActive(false);
	}

	public void EnableInfo()
	{
		InfoContainer.SetActive(true);
	}

	#endregion

	#region Private Properties
	private bool IsUpdatedInfo { get; set; }
	private bool IsInfoInited { get; set; }
	#endregion

	#region Private Properties
	private bool IsCheckedWear { get; set; }
	#endregion

	#region Item Asset Info (only show info when on list)

	private bool _InitedInfo = false;

	#endregion
}
