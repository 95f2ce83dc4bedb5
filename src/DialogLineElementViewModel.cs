/*
 * Represents one clickable line in a dialog, pairing the slide that prompts it with the slide it
 * leads to. Clicking hands this instance to a caller-supplied callback, unless the line is
 * Disabled.
 */
using Cirrious.MvvmCross.ViewModels;
using System;
using System.Windows.Input;

public class DialogLineElementViewModel : BaseViewModel
{
    /// <summary>
    /// The constructor replaces this default with clickAction, so whatever is passed there is what
    /// a click invokes.
    /// </summary>
    private Action<DialogLineElementViewModel> OnClicked = (DialogLineElementViewModel vm) =>
    {
        return;
    };

    public SellaZo.Models.DB.Slide TargetSlide;
    public SellaZo.Models.DB.Slide PromptSlide;

    private bool _Disabled;

    public bool Disabled
    {
        get
        {
            return _Disabled;
        }

        set
        {
            _Disabled = value;
            RaisePropertyChanged(() => Disabled);
        }
    }

    private float _Delay;

    public float Delay
    {
        get
        {
            return _Delay;
        }
        set
        {
            _Delay = value;
            RaisePropertyChanged(() => Delay);
        }
    }

    /// <summary>
    /// Delay is set through its property, so its change notification fires during construction.
    /// </summary>
    public DialogLineElementViewModel(SellaZo.Models.DB.Slide prompt, SellaZo.Models.DB.Slide slide, Action<DialogLineElementViewModel> clickAction, float delay = 0)
    {
        PromptSlide = prompt;
        TargetSlide = slide;
        Delay = delay;
        OnClicked = clickAction;
    }

    public ICommand ClickCommand
    {
        get
        {
            // A new command is built on every read. Disabled is checked when the command runs, not
            // when it is created, so toggling Disabled takes effect on the next click.
            return new MvxCommand(() => {
                if (Disabled)
                {
                    return;
                }
                OnClicked(this);
            });
        }
    }
}
