// Namespaces of the game's MVVM helpers that files import but use nothing from.
namespace EvdaFen.MvvmCross.Converters { }
namespace EvdaFen.MvvmCross.Services.Bridging { }
namespace EvdaFen.MvvmCross.ViewModels { }
namespace EvdaFen.MvvmCross.ViewModels.Contest { }
namespace EvdaFen.MvvmCross.Views { }
namespace EvdaFen.IndependentMvxCommand { }
namespace EvdaFen.MVVM.Threading { }
