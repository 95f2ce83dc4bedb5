/*
 * Keeps all preferences in one in-memory Hashtable, which OpenOrCreate fills from a JSON file
 * under the secure document path and Save writes back whole. Setters only change memory, so
 * nothing persists until Save runs. Values keep whatever type was stored, and the getters turn
 * them back through ToString and parsing.
 */
using fastJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace EvdaFen.IO
{
	public class PreferencesFile : PreferencesDef, IPreferences
	{
		const string prefFileName = "playerPrefs.txt";
		public Hashtable pref = new Hashtable();
		string prefPath = prefFileName;
		
		public PreferencesFile(){}

		public void OpenOrCreate(){
			OpenOrCreate( PreferencesFile.prefFileName );
		}

		public void OpenOrCreate(string path)
		{
			pref = new Hashtable();
			prefPath = path;

			// Any read or parse failure, such as a malformed file, leaves an empty table instead
			// of throwing.
			try
			{
				var contents = "{}";
				var fullPath = StoragePath.Instance.GetSecureDocumentPath(path);

				if(File.Exists(fullPath))
				{
					contents = File.ReadAllText(fullPath);

					var db = JSON.Parse(contents);

					if (db is Dictionary<string, object>) {
						var dict = (Dictionary<string, object>)db;
						foreach(var kv in dict) {
							pref.Add( kv.Key, kv.Value );
						}
					} else if (db is Hashtable) {
						pref = db as Hashtable;
					}
				}
				else
				{
					pref = new Hashtable();
				}
			}
			catch(Exception)
			{
				pref = new Hashtable();
			}
		}

		public override void Save(){
			string fullPath = StoragePath.Instance.GetSecureDocumentPath(prefPath);
			try
			{
				var obj = MiniJSON.jsonEncode(pref);
				// Write errors are swallowed, so a failed save is silent and memory keeps the
				// unsaved values.
				File.WriteAllText(fullPath, obj);
			}
			catch(Exception){}
		}
		
		public void Close(){}

		public override void SetInt (string key, int value)
		{
			pref[key] = value;
		}
		
		public void SetFloat(string key, float value)
		{
			pref[key] = value;
		}
		
		public override void SetString(string key, string value)
		{
			pref[key] = value;
		}
		
		public void DeleteKey(string key)
		{
			pref.Remove(key);
		}

		public void DeleteAll()
		{
			pref.Clear();
		}
		
		public override bool HasKey(string key)
		{
			return pref.ContainsKey(key);
		}
		
		public override int GetInt(string key, int defaultValue=0)
		{
			int result;
			
			// Works whether the entry was stored as an int or as text: the int 5 and the string
			// "5" both return 5. A missing key or text that does not parse returns the default.
			if(!pref.ContainsKey(key) || !int.TryParse(pref[key].ToString(), out result))
				return defaultValue;
			
			return result;
		}

		public float GetFloat(string key, float defaultValue=0f)
		{
			float result;
			
			if(!pref.ContainsKey(key) || !float.TryParse(pref[key].ToString(), out result))
				return defaultValue;
			
			return result;
		}
		
		public override string GetString(string key, string defaultValue = "")
		{
			// Any stored object comes back through ToString, so a number set with SetInt or
			// SetFloat is returned as its text.
			if(!pref.ContainsKey(key)) return defaultValue;
			return pref[key].ToString();
		}
	}
}
