/*
 * Holds one style group row for a bindable view: a name, a link, and up to four sprite names, each
 * with a presence flag. The constructor sends the four country arguments through the Sprite
 * setters, so change notifications fire during construction. OpenLinkCommand picks between an
 * in-game web view and the platform URL opener, based on a flag fixed at construction.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Services.WebPage;
using UnityEngine;

public class StyleGroupElementViewModel : BaseViewModel
{
    private string url;
    private bool GameBrowser;
    private string _groupName;
    private ICommand _openLinkCommand;

    private string _sprite1;
    private string _sprite2;
    private string _sprite3;
    private string _sprite4;

    public StyleGroupElementViewModel(string Name, string Url, string country1, string country2, string country3, string country4, bool gameBrowser)
    {
        url = Url;
        _groupName = Name;
        GameBrowser = gameBrowser;

        Sprite1 = country1;
        Sprite2 = country2;
        Sprite3 = country3;
        Sprite4 = country4;
    }

    public string GroupName
    {
        get { return _groupName; }
    }

    public ICommand OpenLinkCommand
    {
        get
        {
            // The command is built on first access and cached, so later reads return the same
            // instance; url and GameBrowser are read when the command runs, not when it is built.
            return _openLinkCommand ?? (_openLinkCommand = new MvxCommand(() =>
            {
                if (GameBrowser)
                {
                    WebPageService.ShowWebView(url);
                }
                else
                {
                    Application.OpenURL(url);
                }
            }));
        }
    }


    public string Sprite1
    {
        get { return _sprite1; }
        set
        {
            // When the value is unchanged, this skips both the assignment and the notification, so
            // assigning the same name again (including null to null) raises nothing. Only Sprite1
            // is notified here; HaveSprite1 gets no notification of its own.
            if (_sprite1 == value)
                return;
            _sprite1 = value;
            RaisePropertyChanged(()=>Sprite1);
        }
    }

    public string Sprite2
    {
        get { return _sprite2; }
        set
        {
            if (_sprite2 == value)
                return;
            _sprite2 = value;
            RaisePropertyChanged(()=>Sprite2);
        }
    }

    public string Sprite3
    {
        get { return _sprite3; }
        set
        {
            if (_sprite3 == value)
                return;
            _sprite3 = value;
            RaisePropertyChanged(()=>Sprite3);
        }
    }

    public string Sprite4
    {
        get { return _sprite4; }
        set
        {
            if (_sprite4 == value)
                return;
            _sprite4 = value;
            RaisePropertyChanged(()=>Sprite4);
        }
    }

    public bool HaveSprite1
    {
        // True only for a non-null, non-empty name: "a" gives true, while both null and "" give
        // false.
        get { return Sprite1 != string.Empty && Sprite1 != null; }
    }

    public bool HaveSprite2
    {
        get { return Sprite2 != string.Empty && Sprite2 != null; }
    }

    public bool HaveSprite3
    {
        get { return Sprite3 != string.Empty && Sprite3 != null; }
    }

    public bool HaveSprite4
    {
        get { return Sprite4 != string.Empty && Sprite4 != null; }
    }
}
