using SellaZo.Models.DB;

namespace SellaZo.Services
{
	/// <summary>
	/// The "Go" shortcut of a contest requirement: the requirement and the condition of it that
	/// picks where the player is sent (a product, brand, furniture, wallpaper or floor tile).
	/// </summary>
	public class ContestRequirementGoParameter
	{
		public ContestRequirement Requirement { get; set; }
		public ContestRequirementContent ShortcutCondition { get; set; }
	}
}
