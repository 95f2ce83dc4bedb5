using System;
using System.ComponentModel;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;

/// <summary>
/// Row for one task of the selected quest: task text, progress, Go (or Give) and Skip buttons,
/// the task icon, the boutique it is done in and a contest's requirement text.
/// </summary>
public class TaskElementView : BaseCollectionViewCell<TaskElementViewModel>
{
    #region Inspector
    public UILabel LabelTaskDetail;
    public UILabel LabelFulFill;
    public UIButton BtnGo;
    public UILabel LabelGo;
    public UIButton BtnSkip;
    public UILabel LabelSkipGems;
    public UIButton BtnInfo;
    public UISprite ImageLine;
    public UISprite ImageLocked;
    public UITexture TextureTaskIcon;
    public UISprite ImageTaskIcon;
    public UISprite AssistTaskBg;
    public UILabel LabelBoutique;
    public UILabel LabelContestDetail;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<TaskElementView, TaskElementViewModel>();
            set.Bind(BtnGo).To(vm => vm.SelectTaskCommand);
            set.Bind(BtnSkip).To(vm => vm.SkipTaskCommand);
            set.Bind(BtnInfo).To(vm => vm.ShowInfoCommand);
            set.Bind(BtnInfo.gameObject).For("active").To(vm => vm.InfoEnable);
            set.Bind(AssistTaskBg.gameObject).For("active").To(vm => vm.AssistTaskBgEnable);
            set.Bind(TextureTaskIcon).To(vm => vm.TaskTextureName);
            set.Bind(ImageTaskIcon).To(vm => vm.TaskImageName);
            set.Bind(LabelBoutique).To(vm => vm.TargetBoutiqueName);
            set.Bind(LabelContestDetail).To(vm => vm.ContestDetail);
            set.Apply();
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateContent, UpdateContent));

            LabelTaskDetail.text = ViewModel.TaskDetail;
            ImageLine.gameObject.SetActive(ViewModel.ShowBaseLine);
            UpdateContent(null, null);
        });
    }

    /// <summary>
    /// An unfinished task shows Go, and Skip with its gem price when it can be skipped for gems;
    /// a locked one shows neither.
    /// </summary>
    public void UpdateContent(object sender, PropertyChangedEventArgs e)
    {
        LabelFulFill.text = ViewModel.TaskFulFill;
        LabelGo.text = ViewModel.GoText;
        LabelGo.gameObject.SetActive(ViewModel.ShowGoText);
        ImageLocked.gameObject.SetActive(ViewModel.IsLocked);
        BtnGo.gameObject.SetActive(ViewModel.ShowGoBtn && !ViewModel.IsLocked);
        BtnSkip.gameObject.SetActive(ViewModel.ShowGoBtn && !ViewModel.IsLocked && ViewModel.Task.CanSkipByGems);
        LabelSkipGems.text = ViewModel.SkipGems.ToString();
        TextureTaskIcon.gameObject.SetActive(!string.IsNullOrEmpty(ViewModel.TaskTextureName));
        ImageTaskIcon.gameObject.SetActive(!string.IsNullOrEmpty(ViewModel.TaskImageName));
    }
}
