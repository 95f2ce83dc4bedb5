/*
 * Shows one line of the club chat: the sender's name and level, the message, its likes, the
 * sending marker while the player's own line waits for its echo; a removed line shows as deleted.
 * Taps on the line, its heart and its delete button go back to the status bar through the view
 * model's commands, and OnCreatedAction runs on the first Update after the cell is built.
 */
using System.ComponentModel;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;

public class ChatElementView : BaseCollectionViewCell<ChatElementViewModel>
{
    public UILabel LabelName;
    public UILabel LabelLevel;
    public UILabel LabelMessage;
    public UILabel LabelLikeCount;
    public UISprite SendingIcon;
    public UIButton Button;
    public UIButton LikeButton;
    public UIButton DeleteButton;

    private bool _isCreated;

    protected override void Awake()
    {
        base.Awake();
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<ChatElementView, ChatElementViewModel>();
            set.Bind(Button).To(vm => vm.ClickCommand);
            set.Bind(LikeButton).To(vm => vm.LikeCommand);
            set.Bind(DeleteButton).To(vm => vm.DeleteCommand);
            set.Bind(SendingIcon.gameObject).For(s => s.active).To(vm => vm.IsSending);
            set.Apply();

            this.AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ChatInfo, this.UpdateText));
            this.AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.Removed, this.UpdateText));
            this.UpdateText(null, null);
            _isCreated = true;
        });
    }

    private void UpdateText(object sender, PropertyChangedEventArgs e)
    {
        ChatInfo info = ViewModel.ChatInfo.UnescapeDataString();
        LabelName.text = info.Name;
        LabelLevel.text = info.UserLevel;
        LabelMessage.text = info.Message;
        LabelMessage.gameObject.SetActive(!ViewModel.Removed);
        LabelLikeCount.text = info.LikeList.Count.ToString();
    }

    void Update()
    {
        if (_isCreated)
        {
            _isCreated = false;
            ViewModel.OnCreatedAction();
        }
    }
}
