/*
 * Cell for one VIP level in VIPPanelView's level list. Once bound, it registers its button and
 * label as a toggle item with the parent's LevelToggleManager and adds a handler that selects this
 * level and recentres the scroll view when its toggle turns on. Two view-model signals drive it
 * further: GotoHighestUnlocked jumps to the level that matches the user's VIP points, and OnScroll
 * springs the clipped panel so this cell is brought into view.
 */
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

using UnityEngine;


using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.WeakSubscription;

using SellaZo.ViewModels;
using SellaZo.Models.DB;


public class VIPLevelElementView : BaseCollectionViewCell<VIPLevelElementViewModel> 
{
  public UIButton SelectBtn;
  public UILabel NameLabel;

  /// <summary>
  /// Taken from VIPPanelView.Instance at bind time; when null, no toggle wiring happens and
  /// OnGotoHighestUnlockedChanged returns early.
  /// </summary>
  private VIPPanelView parentView;

  protected override void Awake() 
  {
    base.Awake();
    this.DelayBind(() => {
      var set = this.CreateBindingSet<VIPLevelElementView, VIPLevelElementViewModel>();
  
      NameLabel.text = ViewModel.VIPLevelConfig.DisplayName;

      parentView = VIPPanelView.Instance;

      if (parentView != null){
        // Container choice: unlocked level 0 uses vip0Layout, any other unlocked level uses
        // vipLayout, and locked levels use Empty. The second argument is true only for the panel's
        // currently selected level.
        parentView.LevelToggleManager.AddToggleItem(new ToggleItem(){Name = ViewModel.VIPLevelConfig.DisplayName, Button = SelectBtn, Label = NameLabel, Container = ViewModel.VIPLevelConfig.Unlocked? (ViewModel.VIPLevelConfig.VipLevel!=0? parentView.vipLayout : parentView.vip0Layout) : parentView.Empty }, 
          parentView.ViewModel.SelectedVIPLevelConfig.VipLevel == ViewModel.VIPLevelConfig.VipLevel);
        
        // Every cell adds its own handler, so each toggle reaches all cells. Matching is by
        // DisplayName, so two levels sharing a name would both react. The centre controller
        // switches itself off when it finishes. Each call also recolours the label of the user's
        // current VIP level blue.
        parentView.LevelToggleManager.OnToggleEnabled += delegate(ToggleItem btn)
        {
          if(btn.Name == ViewModel.VIPLevelConfig.DisplayName)
          {
            ViewModel.SelectCommand.Execute(null);

            parentView.VIPLevelScrollViewCenterController.onFinished = delegate(){parentView.VIPLevelScrollViewCenterController.enabled = false; };
            parentView.VIPLevelScrollViewCenterController.enabled = true;
          }

          foreach(ToggleItem button in parentView.LevelToggleManager.ToggleItemList){
            if(parentView.ViewModel.UserDataService.CurrentVIPLevelConfig.DisplayName == button.Name){

              button.Label.color = new Color(12f/255f, 150f/255f,227f/255f);
            }
          }

      };

        // Applies the initial selection: if this cell is the selected level, a locked level raises
        // the lock alert and an unlocked one is toggled on and selected.
        if (parentView.ViewModel.SelectedVIPLevelConfig.VipLevel == ViewModel.VIPLevelConfig.VipLevel) {
          if(!ViewModel.VIPLevelConfig.Unlocked) {
            ViewModel.LockAlertCommand.Execute(null);
          }
          else{
            parentView.LevelToggleManager.OnClick(ViewModel.VIPLevelConfig.DisplayName);
            ViewModel.SelectCommand.Execute(null);
          }       
        }
      }

      AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.GotoHighestUnlocked, OnGotoHighestUnlockedChanged));
      AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.OnScroll, (s,e) => { OnScroll(); } ));
 
      set.Apply();
    });
  }

  /// <summary>
  /// Resolves the level from UserVIP_Pt, toggles it by DisplayName, then runs SelectCommand on the
  /// first list entry with the same VipLevel.
  /// </summary>
  private void OnGotoHighestUnlockedChanged(object sender, PropertyChangedEventArgs e) {
    ViewModel.LockAlertCommand.Execute(null);

    VIPLevelConfig levelConfig = ViewModel.UserDataService.GetVIP_LevelConfigByPoint(ViewModel.UserDataService.UserData.UserVIP_Pt);

    if (parentView == null) return;

    parentView.LevelToggleManager.OnClick(levelConfig.DisplayName);
    parentView.ViewModel.VIPLevelList.Where(x => x.VIPLevelConfig.VipLevel == levelConfig.VipLevel).FirstOrDefault().SelectCommand.Execute(null);
  }

  /// <summary>
  /// Target offset is the negated cell position in panel space, shifted right by half the NameLabel
  /// width. For example, a cell at x = 300 with a 100-wide label gives x = -300 + 50 = -250. Any
  /// axis the scroll view cannot move along keeps the panel's current coordinate.
  /// </summary>
  public void OnScroll() {
    UIPanel panel = NGUITools.FindInParents<UIPanel>(this.gameObject);
    
    if (panel != null && panel.clipping != UIDrawCall.Clipping.None) {
      UIScrollView scrollView = panel.GetComponent<UIScrollView>();

      Vector3 center = transform.position;
      Vector3 clickPosition = -panel.cachedTransform.InverseTransformPoint(center);
      Vector3 finalClickPosition = new Vector3(clickPosition.x + NameLabel.width / 2, clickPosition.y, clickPosition.z);
      
      Vector3 pos;
      if (!scrollView.canMoveHorizontally) {
        pos = panel.cachedTransform.localPosition;
        finalClickPosition.x = pos.x;
      }
      
      if (!scrollView.canMoveVertically) {
        finalClickPosition.y = panel.cachedTransform.localPosition.y;
      }

      // Springs with strength 6, then clamps the scroll view back inside its content bounds.
      SpringPanel.Begin(panel.cachedGameObject, finalClickPosition, 6f).onFinished = () => {
        UIScrollView ui = panel.gameObject.GetComponent<UIScrollView>();
        ui.RestrictWithinBounds(true, ui.canMoveHorizontally, ui.canMoveVertically);
      };
    }
  }
}
