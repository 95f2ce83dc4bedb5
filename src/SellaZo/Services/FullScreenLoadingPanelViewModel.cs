using System;

namespace SellaZo.Services
{
    /// <summary>
    /// Covers the screen while something loads: for BOUTIQUE, switching to the boutique Id,
    /// reloading the whole shop for it and the map's list. When the load is done the callback runs
    /// and the panel closes.
    /// </summary>
    public class FullScreenLoadingPanelViewModel : BaseViewModel
    {
        public enum LoadType
        {
            BOUTIQUE
        }

        public class Parameters
        {
            public LoadType LoadType { get; set; }
            public int Id { get; set; }
            public Action Callback { get; set; }
        }

        private Parameters _parameters;

        public void Init(Parameters parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// The load starts a frame after the panel is shown, so the panel covers the screen first.
        /// </summary>
        public override void Start()
        {
            GameController.Instance.DelayFrame(1, () =>
            {
                if (_parameters != null && _parameters.LoadType == LoadType.BOUTIQUE)
                {
                    GameController.Instance.SetCurrentBoutiqueId(_parameters.Id);
                    GameController.Instance.ReloadWholeShop();
                    // The map marks the boutique the player is in when its list is built.
                    GameController.Instance.MainMenuViewModel.MultiBoutiquesPanelViewModel.ReloadBoutiqueList();
                }
                if (_parameters != null && _parameters.Callback != null)
                {
                    _parameters.Callback();
                }
                DoClose();
            });
        }
    }
}
