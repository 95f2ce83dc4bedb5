namespace EvdaFen.IO
{
	/// <summary>
	/// A key-value store for preferences, kept in a database or a file.
	/// </summary>
	public interface IPreferences
	{
		void OpenOrCreate();
		void OpenOrCreate(string path);
		void Close();

		void SetInt(string key, int value);
		int GetInt(string key, int defaultValue = 0);
		void SetFloat(string key, float value);
		float GetFloat(string key, float defaultValue = 0f);
		void SetString(string key, string value);
		string GetString(string key, string defaultValue = "");

		bool HasKey(string key);
		void DeleteKey(string key);
		void DeleteAll();
	}
}
