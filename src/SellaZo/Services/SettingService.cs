// The player's game settings (GameController.SettingService).
namespace SellaZo.Services
{
    public class SettingService
    {
        /// <summary>
        /// Set only in the constructor, since the field is readonly, so it always holds the service
        /// passed there.
        /// </summary>
        private readonly UserDataService _userDataService;

        public SettingService(UserDataService userDataService)
        {
            _userDataService = userDataService;
        }
    }
}
