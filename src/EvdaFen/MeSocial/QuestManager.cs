namespace EvdaFen.MeSocial
{
	/// <summary>
	/// Runs the social module's quests. GlobalData makes it when the social database connects.
	/// </summary>
	public class QuestManager
	{
		private static readonly QuestManager instance = new QuestManager();

		public static QuestManager Instance
		{
			get { return instance; }
		}

		private QuestManager()
		{
		}
	}
}
