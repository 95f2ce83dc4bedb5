namespace SellaZo.Services
{
    /// <summary>
    /// The panel that creates a club, opened from the pop-up queue. Clubs live on the social
    /// server, reached through ClubService.
    /// </summary>
    public class ClubCreatePanelViewModel : BaseNetworkViewModel
    {
        public class Params
        {
            /// <summary>The pop-up state the panel was opened from.</summary>
            public string FROM { get; set; }
        }

        public Params Parameter { get; private set; }

        public void Init(Params parameter)
        {
            Parameter = parameter;
            GameController.Instance.AddSocialPanel(this);
        }

        /// <summary>Closing hands control back to the pop-up queue.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GameController.Instance.RemoveSocialPanel(this);
                if (RequestedBy != null && RequestedBy.CallBack != null)
                {
                    RequestedBy.CallBack(null);
                }
            }
            base.Dispose(disposing);
        }
    }
}
