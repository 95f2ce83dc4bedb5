/*
 * Advice dialog with an editable name field, a title, a send button and an optional picture. All
 * wiring is deferred until the view model exists. Then the close button sends false to
 * SetEnableCommand. Four weak subscriptions copy Enabled, DefaultText, DefaultTitle and
 * DefaultBtnText into the widgets whenever they change. The same values are also written once
 * directly, so the current state shows straight away. Pressing send hands the input's current text
 * to SendAdviceCommand.
 */
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.CrossCore;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Views;
using EvdaFen.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using UnityEngine;

using Cirrious.MvvmCross.Binding.BindingContext;

public class AskForAdviceView : BaseNetworkViewController<AskForAdviceViewModel>
{
    public GameObject SelfContainer;
    public UIInput NameInput;
    public UIButton CloseBtn;
    public UIButton SendBtn;
    public AnimatedSwitchButton EditNameBtn;
    public UILabel Title;
    public UILabel SendBtnText;
    public UITexture Texture;

    protected override void Awake() {
        base.Awake();
        // DelayBind defers this block until a data context is set, so ViewModel can be
        // dereferenced inside it.
        this.DelayBind(() =>
        {
            var constructor = this.CreateBindingSet<AskForAdviceView, AskForAdviceViewModel>();
            constructor.Bind(CloseBtn).To(vm => vm.SetEnableCommand).CommandParameter(false);
            constructor.Apply();
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.Enabled, (s, e) =>
            {
                OnEnabledChanged();
            }));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.DefaultText, (s, e) =>
            {
                OnDefaultTextChanged();
            }));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.DefaultTitle, (s, e) =>
            {
                OnTitleChanged();
            }));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.DefaultBtnText, (s, e) =>
            {
                OnSendBtnTextChanged();
            }));
            UIEventListener.Get(SendBtn.gameObject).onClick += OnSendBtnClick;
            UIEventListener.Get(EditNameBtn.gameObject).onClick += OnEditNameClicked;
            // Submitting the input switches the edit button off, so it matches the end of editing.
            NameInput.onSubmit.Add(new EventDelegate(delegate ()
            {
                EditNameBtn.Switch(AnimatedSwitchButton.SwitchButtonState.Off);
            }));
            OnEnabledChanged();
            SelfContainer.SetActive(ViewModel.Enabled);
            NameInput.value = ViewModel.DefaultText;
            NameInput.selectAllTextOnFocus = true;        
            Title.text = ViewModel.DefaultTitle;
            SendBtnText.text = ViewModel.DefaultBtnText;        
        });
    }
    void OnSendBtnTextChanged() {
        SendBtnText.text = ViewModel.DefaultBtnText;
    }

    void OnTitleChanged() {
        Title.text = ViewModel.DefaultTitle;
    }

    void OnDefaultTextChanged() {
        NameInput.value = ViewModel.DefaultText;
    }
    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();        
    }

    void OnEditNameClicked(GameObject go) {
        // Each click toggles focus on the input and puts the caret at the end of the current text.
        NameInput.isSelected = !NameInput.isSelected;
        NameInput.selectionEnd = NameInput.value.Length;
        UISprite EditNameBtnSprite = EditNameBtn.GetComponent<UISprite>();
        if (EditNameBtnSprite != null)
        {
            // The button's state is read after the click, so Off shows "notwork" and any other
            // state shows "btn_setname".
            EditNameBtnSprite.spriteName = EditNameBtn.State == AnimatedSwitchButton.SwitchButtonState.Off ? "notwork" : "btn_setname";
        }
    }

    void OnEnabledChanged() {
        SelfContainer.SetActive(ViewModel.Enabled);
        if (ViewModel.Enabled)
        {
            if (ViewModel.Texture != null) {
                Texture.mainTexture = ViewModel.Texture;                
                // Keeps the picture's aspect ratio at the widget's fixed width: a 400-wide widget
                // with a 200×100 texture gives a scale of 2 and a height of 200.
                float scaleAmount = (float)Texture.width / ViewModel.Texture.width;
                Texture.height = (int)((float)ViewModel.Texture.height * scaleAmount);                
                // When the view is enabled but has no texture, the input's line limit is left
                // unchanged.
                NameInput.label.maxLineCount = 1;
            }                            
        } else
        {
            Texture.mainTexture = null;
            // Clearing the view model's texture stops a later enable from showing the previous
            // picture.
            ViewModel.Texture = null;
            NameInput.label.maxLineCount = 0;
        }        
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);                
    }  

    void OnSendBtnClick(GameObject go) {
        // The raw input text is sent as it is, without trimming or checking.
        ViewModel.SendAdviceCommand.Execute(NameInput.value);
    }    
    
}
