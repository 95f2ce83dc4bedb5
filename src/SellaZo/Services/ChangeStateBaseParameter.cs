namespace SellaZo.Services
{
	/// <summary>
	/// What a ChangeStateMessage asks for: the state to enter. The states that need more say so in
	/// a derived class, which MainMenuViewModel casts the parameter to when it enters the state.
	/// </summary>
	public class ChangeStateBaseParameter
	{
		public MainState State { get; set; }

		public ChangeStateBaseParameter(MainState state)
		{
			State = state;
		}
	}
}
