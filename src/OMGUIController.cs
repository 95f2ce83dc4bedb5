/*
 * Lazily created singleton that shows and closes view models and keeps only one popup visible at a
 * time. A popup requested while another is open is chained onto the open popup's OnCloseAction.
 * CloseViewModel removes the closing popup from the list before firing that action, so the waiting
 * popup then finds the list empty and shows.
 */
using System.Collections.Generic;
using UnityEngine;

public class OMGUIController {

    private static OMGUIController _sInstance;

    public static OMGUIController Instance
    {
        get
        {
            if (_sInstance == null)
            {
                _sInstance = new OMGUIController();
            }

            return _sInstance;
        }
    }

    private IUIControllerViewModel CurrentViewModel;
    private List<IPopupViewModel> PopupViewList = new List<IPopupViewModel>();
    public void ShowViewModel(IUIControllerViewModel viewModel)
    {
        if(viewModel == null)
        {
            Debug.LogError("view model has to be added IUIControllerViewModel");
            return;
        }
        if (viewModel is IPopupViewModel)
        {
            if (PopupViewList.Count > 0)
            {
                IUIControllerViewModel temp = viewModel;
                IPopupViewModel curView = PopupViewList[0];
                // Every waiting popup chains onto the same open popup; when it closes, the first
                // one shows and the rest re-chain onto that one.
                curView.OnCloseAction += () => ShowViewModel(temp);
                return;
            }

            PopupViewList.Add((IPopupViewModel)viewModel);
        }
        viewModel.LastViewModel = CurrentViewModel;
        CurrentViewModel = viewModel;
        viewModel.Enabled = true;
    }

    public void CloseViewModel(IUIControllerViewModel viewModel)
    {
        if (viewModel == CurrentViewModel)
        {
            CurrentViewModel = null;
        }
        if (viewModel is IPopupViewModel)
        {
            PopupViewList.Remove((IPopupViewModel)viewModel);
        }
        if (viewModel.OnCloseAction != null)
        {
            viewModel.Enabled = false;
            viewModel.OnCloseAction();
            // Cleared after firing so chained popups run only once.
            viewModel.OnCloseAction = null;
        }
        else
        {
            viewModel.Enabled = false;
        }
		viewModel.OnUIClosed();
    }

}
