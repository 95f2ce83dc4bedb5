/*
 * The Vungle video-ad network's hooks for the app's pause and resume. No ad network is reached
 * here, and no ad is ever playing, so there is nothing to pause or resume.
 */
namespace SellaZo.Services
{
    public class VungleService
    {
        public void OnPause()
        {
        }

        public void OnResume()
        {
        }
    }
}
