using System;
using EvdaFen.Data;
using SQLite;

namespace EvdaFen.MeSocial
{
	/// <summary>
	/// The social module's database, copied from the app's streaming assets into the secure
	/// documents folder on first connect.
	/// </summary>
	public class MeSocialDBConnection : SQLiteDatabaseManager
	{
		/// <summary>
		/// Connects, then hands the connection to onConnected. When the connect fails (it logs
		/// why) onConnected is not called.
		/// </summary>
		public void ConnectDB(Action<ISQLiteConnection> onConnected)
		{
			Connect();
			if (IsConnected && onConnected != null)
				onConnected(Connection);
		}

		protected override ISQLiteConnection CreateConnection(string path)
		{
			var flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;
			return new SQLiteConnection(path, flags, storeDateTimeAsTicks: true);
		}
	}
}
