using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

/// <summary>
/// Plays a slideshow (a quest's opening or closing dialog) one slide at a time: the speaker's
/// name, the line, the background of the slide and, for a prompt, the choices as a line list.
/// The next-message command moves on; after the last slide the dialog closes and the close
/// callback runs. A slideshow with no slides closes at once.
/// </summary>
public class SingleAvatarDialogViewModel : BaseViewModel
{
    public class Parameters
    {
        public int SlideShowId { get; set; }
        public bool AutoSwitchStatusBar { get; set; }
    }

    public enum LineFormatEnum
    {
        SHORT,
        FULL
    }

    private List<Slide> _slides = new List<Slide>();
    private int _index = -1;

    /// <summary>
    /// A line's text for display; SHORT keeps only the first line of a multi-line content.
    /// </summary>
    public static string GetLineText(string content, LineFormatEnum format)
    {
        if (string.IsNullOrEmpty(content))
        {
            return string.Empty;
        }
        if (format == LineFormatEnum.SHORT)
        {
            var lineEnd = content.IndexOf('\n');
            return lineEnd < 0 ? content : content.Substring(0, lineEnd);
        }
        return content;
    }

    public void Init(Parameters parameters)
    {
        if (parameters != null && UserDataService != null && parameters.SlideShowId > 0)
        {
            _slides = UserDataService.GetSlideListBySlideshowId(parameters.SlideShowId)
                .OrderBy(x => x.Order).ThenBy(x => x.SubOrder).ToList();
        }
        Visiable = true;
        ShowNext();
    }

    private void ShowNext()
    {
        _index++;
        // Choices of a prompt are shown together, so the slides after it with the same order are
        // skipped here.
        while (_index > 0 && _index < _slides.Count && _slides[_index - 1].Type == Slide.SlideType.PROMPT
               && _slides[_index].Order == _slides[_index - 1].Order)
        {
            _index++;
        }
        if (_index >= _slides.Count)
        {
            Visiable = false;
            DoClose();
            return;
        }
        var slide = _slides[_index];
        var character = slide.Target == Slide.TargetCharacter ? UserDataService.GetCharacter(slide.TargetCharacterId) : null;
        CharacterName = character != null ? character.DisplayName : string.Empty;
        var bg = slide.SlideBGId > 0 ? UserDataService.GetSlideBG(slide.SlideBGId) : null;
        GradientValue = bg != null ? bg.Gradient : 0f;
        SlideBGTexture = bg != null ? bg.SlideBGPathDefault : null;
        FadeIn = _index > 0;
        var lines = new ObservableCollection<DialogLineElementViewModel>();
        if (slide.Type == Slide.SlideType.PROMPT)
        {
            foreach (var choice in _slides.Skip(_index + 1).TakeWhile(x => x.Order == slide.Order))
            {
                lines.Add(new DialogLineElementViewModel(slide, choice, OnLineClicked));
            }
        }
        LineList = lines;
        SelectedType = slide.Type;
        DialogContent = UserDataService.ConvertToBoldText(slide.Content, string.Empty);
    }

    private void OnLineClicked(DialogLineElementViewModel line)
    {
        ShowNext();
    }

    private ICommand _nextMessageCommand;
    public ICommand NextMessageCommand
    {
        get
        {
            return _nextMessageCommand ?? (_nextMessageCommand = new MvxCommand(() =>
            {
                // A prompt waits for one of its choices.
                if (LineList != null && LineList.Count > 0)
                {
                    return;
                }
                ShowNext();
            }));
        }
    }

    private string _characterName;
    public string CharacterName
    {
        get { return _characterName; }
        set { _characterName = value; RaisePropertyChanged(() => CharacterName); }
    }

    private string _dialogContent;
    public string DialogContent
    {
        get { return _dialogContent; }
        set { _dialogContent = value; RaisePropertyChanged(() => DialogContent); }
    }

    public bool FadeIn { get; set; }

    public float GradientValue { get; set; }

    private ObservableCollection<DialogLineElementViewModel> _lineList = new ObservableCollection<DialogLineElementViewModel>();
    public ObservableCollection<DialogLineElementViewModel> LineList
    {
        get { return _lineList; }
        set { _lineList = value; RaisePropertyChanged(() => LineList); }
    }

    private Slide.SlideType _selectedType;
    public Slide.SlideType SelectedType
    {
        get { return _selectedType; }
        set { _selectedType = value; RaisePropertyChanged(() => SelectedType); }
    }

    private string _slideBGTexture;
    public string SlideBGTexture
    {
        get { return _slideBGTexture; }
        set { _slideBGTexture = value; RaisePropertyChanged(() => SlideBGTexture); }
    }

    private bool _visiable;
    public bool Visiable
    {
        get { return _visiable; }
        set { _visiable = value; RaisePropertyChanged(() => Visiable); }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
