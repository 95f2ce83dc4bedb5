/*
 * Holds one entry of a group list: a fixed name, a link and up to four sprite names. It also
 * offers a command that opens the link either in the in-game web view or through the platform's
 * URL handler, chosen by a flag fixed at construction.
 */
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Services.WebPage;
using System.Windows.Input;
using UnityEngine;

public class GlobalGroupElementViewModel : BaseViewModel
{

    private string url;
    private bool GameBrowser;

    public GlobalGroupElementViewModel(string Name, string Url, string country1, string country2, string country3, string country4, bool gameBrowser)
    {
        url = Url;
        // GroupName has no setter, so the name goes straight into the field; the sprite values go
        // through their setters and raise notifications.
        _groupName = Name;
        GameBrowser = gameBrowser;
        Sprite1 = country1;
        Sprite2 = country2;
        Sprite3 = country3;
        Sprite4 = country4;
    }

    string _groupName;
    public string GroupName { get { return _groupName; } }

    ICommand _openLinkCommand;
    public ICommand OpenLinkCommand
    {
        get
        {
            // Created on first read and cached, so every binding gets the same command instance.
            return _openLinkCommand ?? (_openLinkCommand = new MvxCommand(() =>
            {
                if (GameBrowser)
                {
                    WebPageService.ShowWebView(url);
                }
                else
                {
                    // Application.OpenURL passes the link to the operating system rather than
                    // showing it inside the game.
                    Application.OpenURL(url);
                }
            }));
        }
    }

    string _sprite1;
    public string Sprite1
    {
        get
        {
            return _sprite1;
        }

        set
        {
            // Returns early on an unchanged value so the view is not notified needlessly; the same
            // guard appears in all four sprite setters.
            if (_sprite1 == value)
            {
                return;
            }

            _sprite1 = value;
            RaisePropertyChanged(() => Sprite1);
        }
    }

    string _sprite2;
    public string Sprite2
    {
        get
        {
            return _sprite2;
        }

        set
        {
            if (_sprite2 == value)
            {
                return;
            }

            _sprite2 = value;
            RaisePropertyChanged(() => Sprite2);
        }
    }

    string _sprite3;
    public string Sprite3
    {
        get
        {
            return _sprite3;
        }

        set
        {
            if (_sprite3 == value)
            {
                return;
            }

            _sprite3 = value;
            RaisePropertyChanged(() => Sprite3);
        }
    }

    string _sprite4;
    public string Sprite4
    {
        get
        {
            return _sprite4;
        }

        set
        {
            if (_sprite4 == value)
            {
                return;
            }

            _sprite4 = value;
            RaisePropertyChanged(() => Sprite4);
        }
    }

    /// <summary>
    /// True only for a non-null, non-empty name; null and an empty string both count as no sprite.
    /// </summary>
    public bool HaveSprite1
    {
        get { return (Sprite1 != string.Empty && Sprite1 != null); }
    }

    public bool HaveSprite2
    {
        get { return (Sprite2 != string.Empty && Sprite2 != null); }
    }

    public bool HaveSprite3
    {
        get { return (Sprite3 != string.Empty && Sprite3 != null); }
    }

    public bool HaveSprite4
    {
        get { return (Sprite4 != string.Empty && Sprite4 != null); }
    }
}
