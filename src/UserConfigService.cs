using System.Collections;
using System.Linq;
using Cirrious.CrossCore;
using SellaZo.Models.DB;
using SQLite;
using UnityEngine;

/// <summary>
/// The player's own settings and counters, kept as key/value rows of user_config in the user
/// database (the save), so they go wherever the save goes. Values are stored as text the way
/// Preferences stored them before DatabaseManager.TransferPlayerPreference moved them here: a bool
/// is 1 or 0, a list is JSON. Each call reads or writes the database of the registered
/// DatabaseManager as it is connected at that moment; with no database connected, reads give the
/// default and writes are dropped with a warning.
/// </summary>
public class UserConfigService
{
	private static UserConfigService _instance;

	public static UserConfigService Instance
	{
		get { return _instance ?? (_instance = new UserConfigService()); }
	}

	public string GetString(string key, string defaultValue = "")
	{
		var config = Find(Connection, key);
		return config == null ? defaultValue : config.Value;
	}

	public void SetString(string key, string value)
	{
		var connection = Connection;
		if (connection == null)
		{
			Debug.LogWarning("UserConfigService: no user database, " + key + " not saved");
			return;
		}
		// The transaction holds the connection's own lock from the lookup to the write, so a
		// seeding transaction on another thread is never waited on under a second lock.
		connection.RunInTransaction(() =>
		{
			var config = Find(connection, key);
			if (config == null)
			{
				connection.Insert(new UserConfig { Key = key, Value = value });
			}
			else
			{
				config.Value = value;
				connection.Update(config);
			}
		});
	}

	/// <summary>
	/// A stored value that is not a number reads as 0; a missing one gives the default.
	/// </summary>
	public int GetInt(string key, int defaultValue = 0)
	{
		var text = GetString(key, null);
		if (text == null)
		{
			return defaultValue;
		}
		int value;
		int.TryParse(text, out value);
		return value;
	}

	public void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}

	public float GetFloat(string key, float defaultValue = 0f)
	{
		var text = GetString(key, null);
		if (text == null)
		{
			return defaultValue;
		}
		float value;
		float.TryParse(text, out value);
		return value;
	}

	public void SetFloat(string key, float value)
	{
		SetString(key, value.ToString());
	}

	/// <summary>
	/// Only a stored 1 reads as true.
	/// </summary>
	public bool GetBool(string key)
	{
		return GetInt(key) == 1;
	}

	public void SetBool(string key, bool value)
	{
		SetInt(key, value ? 1 : 0);
	}

	public ArrayList GetArrayList(string key, ArrayList defaultValue = null)
	{
		var text = GetString(key, null);
		if (text == null)
		{
			return defaultValue;
		}
		return MiniJSON.jsonDecode(text) as ArrayList;
	}

	public void SetArrayList(string key, ArrayList value)
	{
		if (value != null)
		{
			SetString(key, MiniJSON.jsonEncode(value));
		}
	}

	private static ISQLiteConnection Connection
	{
		get
		{
			DatabaseManager databaseManager;
			return Mvx.TryResolve(out databaseManager) ? databaseManager.Connection : null;
		}
	}

	/// <summary>
	/// The first row with the key; user_config may hold a key more than once.
	/// </summary>
	private static UserConfig Find(ISQLiteConnection connection, string key)
	{
		if (connection == null)
		{
			return null;
		}
		return connection.Table<UserConfig>().Where(x => x.Key == key).FirstOrDefault();
	}
}
