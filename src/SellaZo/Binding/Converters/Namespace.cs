// The game's converter namespace that MainMenuView imports but uses nothing from.
namespace SellaZo.Binding.Converters { }
