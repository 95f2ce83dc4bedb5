namespace SellaZo.Services
{
	/// <summary>
	/// Contest state: the contest to open (0 for none) and whether it opens on the snapshot.
	/// </summary>
	public class ChangeToContestStateParameter : ChangeStateBaseParameter
	{
		public int ContestId { get; set; }
		public bool IsSnapshot { get; set; }

		public ChangeToContestStateParameter()
			: base(MainState.Contest)
		{
		}
	}
}
