// Stand-in for the MvvmCross Unity port's setup (Cirrious.MvvmCross.Unity.Platform): makes the calling
// thread the main thread and registers the framework's services (messenger, user interaction,
// presenter); the app's own setup registers its services after it.
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Plugins.UserInteraction;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.Unity.Platform
{
    public class MvxUnitySetup
    {
        public virtual void Initialize()
        {
            MvxMainThread.Initialize();
            Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            Mvx.RegisterSingleton<IMvxUserInteraction>(new MvxUnityUserInteraction());
            Mvx.RegisterSingleton<IMvxViewPresenter>(new MvxUnityViewPresenter());
        }
    }
}
