namespace EvdaFen.MeSocial
{
	/// <summary>
	/// Holds the player's state in the social module. GlobalData makes it when the social database connects.
	/// </summary>
	public class PlayerStateManager
	{
		private static readonly PlayerStateManager instance = new PlayerStateManager();

		public static PlayerStateManager Instance
		{
			get { return instance; }
		}

		private PlayerStateManager()
		{
		}
	}
}
