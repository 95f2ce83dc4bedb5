/*
 * Holds the bindable data for one portfolio entry: a contest, a link, an orientation flag and
 * plain display fields for rank, score, title and a cup flag. ShowURLClickedCommand hands this
 * view model to OnClickEvent, which the owner replaces to react to taps.
 */
using System;






using Cirrious.MvvmCross.Binding.ExtensionMethods;

using Cirrious.MvvmCross.ViewModels;

using Cirrious.MvvmCross.Widgets;

using SellaZo.Models.DB;

using System.Windows.Input;



public class PortfolioElementViewModel : BaseViewModel

{

    public delegate void OnClickDelegate(BaseViewModel bvm);



    private Contest _Contest;

    private String _URL;

    private bool _IsLandscape;

    public string Rank;

    public string Score;

    public string Title;

    public bool HasCup;



    /// <summary>
    /// Starts as a no-op so DoShowURL can call it without a null check until an owner assigns a
    /// handler.
    /// </summary>
    public OnClickDelegate OnClickEvent = bvm =>{

    };





    #region Properties

    public Contest Contest

    {

        get { return _Contest; }

        set {

            _Contest = value;

            RaisePropertyChanged(() => Contest );

        }

    }





    public String URL

    {

        get { return _URL; }

        set

        {

            _URL = value;

            RaisePropertyChanged(() => URL);

        }

    }





    public bool IsLandscape

    {

        get { return _IsLandscape; }

        set

        {

            _IsLandscape = value;

            RaisePropertyChanged(() => IsLandscape);

        }

    }

    #endregion









    public void Init()

    {



    }







    #region Commands

    private ICommand _ShowURLClickedCommand;

    public ICommand ShowURLClickedCommand

    {

        get

        {

            return _ShowURLClickedCommand ?? (_ShowURLClickedCommand = new MvxCommand<string>(DoShowURL));

        }

    }

    /// <summary>
    /// The command's string parameter is ignored; only this instance reaches the handler.
    /// </summary>
    private void DoShowURL(string message)

    {

        OnClickEvent(this);

    }

    #endregion

}
