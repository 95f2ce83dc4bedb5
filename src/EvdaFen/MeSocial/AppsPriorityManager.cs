namespace EvdaFen.MeSocial
{
	/// <summary>
	/// Orders the cross-promoted apps; GlobalData keeps its stored state. GlobalData makes it when the social database connects.
	/// </summary>
	public class AppsPriorityManager
	{
		private static readonly AppsPriorityManager instance = new AppsPriorityManager();

		public static AppsPriorityManager Instance
		{
			get { return instance; }
		}

		private AppsPriorityManager()
		{
		}
	}
}
