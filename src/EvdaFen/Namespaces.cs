// The framework's namespaces that GameController's pieces import but use nothing from.
namespace EvdaFen.CustomerService { }
namespace EvdaFen.Dressup { }
namespace EvdaFen.Extensions { }
namespace EvdaFen.GameCenter { }
namespace EvdaFen.Interaction { }
namespace EvdaFen.Network { }
namespace EvdaFen.ObjectRelational { }
namespace EvdaFen.ObjectRelational.Attributes { }
namespace EvdaFen.Security { }
namespace EvdaFen.UI.Tweens { }
namespace EvdaFen.Utility { }
