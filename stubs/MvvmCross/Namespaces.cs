// Stand-in for MvvmCross (Cirrious.*) and its Unity port: namespaces that the game imports but from
// from which it uses nothing, declared so that its using directives compile (a namespace is seen
// from another assembly only when it holds a type, hence an internal marker in each).
namespace Cirrious.MvvmCross.ExtensionMethods { internal static class NamespaceMarker { } }
namespace Cirrious.MvvmCross.Binding.ExtensionMethods { internal static class NamespaceMarker { } }
namespace Cirrious.MvvmCross.Binding.Bindings.Target.Construction { internal static class NamespaceMarker { } }
namespace Cirrious.MvvmCross.Binding.Bindings { internal static class NamespaceMarker { } }
namespace Cirrious.MvvmCross.Binding.Unity.Converters { internal static class NamespaceMarker { } }
namespace Cirrious.MvvmCross.BindingEx.Unity { internal static class NamespaceMarker { } }
namespace Cirrious.CrossCore.UI { internal static class NamespaceMarker { } }
namespace Cirrious.CrossCore.Localization { internal static class NamespaceMarker { } }
namespace Cirrious.CrossCore.ExtensionMethods { internal static class NamespaceMarker { } }
namespace Cirrious.CrossCore.WeakSubscription { internal static class NamespaceMarker { } }
namespace Cirrious.MvvmCross.Widgets { internal static class NamespaceMarker { } }
namespace Cirrious.MvvmCross.Plugins.WebBrowser { internal static class NamespaceMarker { } }
namespace Cirrious.MvvmCross.Plugins.Visibility { internal static class NamespaceMarker { } }
