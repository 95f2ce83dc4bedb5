using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;

/// <summary>
/// A pop-up with a title, subtitle, message and one button. The texts are set in the static Params
/// before the pop-up is shown; OK closes it like the close button.
/// </summary>
public class SimplePopupViewModel : BaseViewModel
{
    public class Parameter
    {
        public string Title;
        public string SubTitle;
        public string Message;
        public string Done;
    }

    public static Parameter Params = new Parameter();

    private ICommand _okClickedCommand;
    public ICommand OKClickedCommand
    {
        get { return _okClickedCommand ?? (_okClickedCommand = new MvxCommand(() => DoClose())); }
    }

    protected override void Dispose(bool disposing)
    {
        // The close callback given to ShowViewModel runs when the pop-up goes away.
        if (disposing && RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
