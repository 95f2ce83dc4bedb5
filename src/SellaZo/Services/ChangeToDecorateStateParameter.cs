namespace SellaZo.Services
{
	/// <summary>
	/// Decorate state: the furniture, furniture type or manufacturer to open the decorate panel
	/// on, and whether the contest tip and then the contest details show on entering.
	/// </summary>
	public class ChangeToDecorateStateParameter : ChangeStateBaseParameter
	{
		public int FurnitureId { get; set; }
		public int TypeId { get; set; }
		public int ManuId { get; set; }
		public bool ShowContestIndicator { get; set; }
		public bool ShowContestTip { get; set; }

		public ChangeToDecorateStateParameter()
			: base(MainState.Decorate)
		{
		}
	}
}
