namespace SellaZo.Services
{
	/// <summary>
	/// Dress-up state: who is dressed (SubState: a staff member, a mannequin or a contest entry)
	/// and what the dress-up panel opens on.
	/// </summary>
	public class ChangeToDressUpStateParameter : ChangeStateBaseParameter
	{
		public enum DressupSubState
		{
			Staff,
			Mannequin,
			Contest,
		}

		public enum DressupObjectType
		{
			Product,
			DailySpecial,
		}

		public DressupSubState SubState { get; set; }
		public DressupObjectType TargetObjectType { get; set; }
		public OmgCharacter Character { get; set; }
		public int ProductId { get; set; }
		public int BrandId { get; set; }
		public int CategoryId { get; set; }
		public int YouCustomizationId { get; set; }
		public int UserFurnitureId { get; set; }
		public int ContestId { get; set; }
		public bool ShowContestTip { get; set; }

		public ChangeToDressUpStateParameter()
			: base(MainState.DressUpStaff)
		{
		}
	}
}
