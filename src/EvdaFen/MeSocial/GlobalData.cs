/*
 * Holds process-wide state for the MeSocial layer in static members: the SQLite connection that
 * InitMeSocialDB opens and DetachMeSocialDB closes, cross-promotion settings kept in Preferences,
 * a resume list of quest states stored as one JSON array string, and flags read once from a cheat
 * file. Each Preferences-backed setter saves right after it writes. The resume helpers all follow
 * one pattern: read the stored array text, decode it by wrapping it in an object under the
 * "resume" key, match entries with IsHashtableValueEqual, and write the whole array back. GetDB
 * needs InitMeSocialDB to have run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SQLite;
using System.IO;
using EvdaFen.IO;
using EvdaFen.Threading;
using EvdaFen.Net;

namespace EvdaFen.MeSocial
{
    static class GlobalData
    {
		/// <summary>
		/// Preferences key of the resume list; ResetCrossPromoData deletes it along with the
		/// cross-promotion keys.
		/// </summary>
		const string RESUME = "resume";

		static int serverTime = 0;
		public static int ServerTime 
		{
			get { return serverTime; }
			set { serverTime = value; }
		}
        public static void InitMeSocialDB()
        {
            // Only the first call, or the first call after DetachMeSocialDB, creates a connection;
            // later calls keep the existing one but still apply the retry settings below.
            if (meSocialConnection == null)
            {
                meSocialConnection = new MeSocialDBConnection()
                {
                    Name = "me_social.db",
                    AttachmentNames = null,
                };
				// The callback reads the Instance property of three manager singletons, so their
				// getters run whenever ConnectDB invokes it.
				meSocialConnection.ConnectDB( (connection) =>
				{
					AppsPriorityManager apm = AppsPriorityManager.Instance;
					QuestManager qm = QuestManager.Instance;
					PlayerStateManager psm = PlayerStateManager.Instance;
				});
            }
            // These HttpRequestControl settings sit outside the null check, so every call applies
            // them again.
            HttpRequestControl.RetryDelay = 0.3f;
            HttpRequestControl.MaxRetries = 1;
        }
        static MeSocialDBConnection meSocialConnection;
        /// <summary>
        /// Precondition: InitMeSocialDB has run and DetachMeSocialDB has not run since; otherwise
        /// meSocialConnection is null and this throws NullReferenceException.
        /// </summary>
        public static ISQLiteConnection GetDB()
        {
            return meSocialConnection.Connection;
        }
        public static void DetachMeSocialDB()
        {
            if (meSocialConnection != null)
            {
                // Committing first ensures the pending writes of an open transaction are committed
                // before the connection is closed.
                if (meSocialConnection.Connection.IsInTransaction)
                {
                    meSocialConnection.Connection.Commit();
                }
                meSocialConnection.Connection.Close();
                // Clearing the field lets a later InitMeSocialDB open a fresh connection.
                meSocialConnection = null;
            }
        }
		public static void DisposeDB()
		{
		}

		// Cross promotion data
		// Cross promotion enable switch
		static bool crossPromoEnable = false;
		public static bool CrossPromoEnable
		{
			get 
			{
				return crossPromoEnable;
			}
			set 
			{
				crossPromoEnable = value;
			}
		}

		// the AppsLiftTime is the effect time of the assigned apps , the AppsLiftTimeValue is the time in day
		// AppsLiftTimeValueInSecond is the time in second , it's AppsLiftTimeValue * 24 * 60 * 60
		static int appsLiftTimeValue = 0;
		public static int AppsLiftTimeValue
		{
			get 
			{
				return appsLiftTimeValue;
			}
			set 
			{
				appsLiftTimeValue = value;
				// Keeps the seconds value in step: 3 days gives 3 * 86400 = 259200. Setting
				// AppsLiftTimeValueInSecond directly does not change this day value.
				AppsLiftTimeValueInSecond = appsLiftTimeValue * OneDayInSecond;
			}
		}
    
		static int appsLiftTimeValueInSec = 0;
		public static int AppsLiftTimeValueInSecond
		{
			get 
			{
				return appsLiftTimeValueInSec;
			}
			set 
			{
				appsLiftTimeValueInSec = value;
			}
		}
    
		/// <summary>
		/// Removes every cross-promotion key and the resume list from Preferences; unlike the
		/// setters below, it does not call Save.
		/// </summary>
		public static void ResetCrossPromoData()
		{
			Preferences.Instance.DeleteKey(GlobalData.APPS_PRIORITY);
			Preferences.Instance.DeleteKey(GlobalData.NEXT_APP_PRIORITY_INDEX);
		
			Preferences.Instance.DeleteKey(GlobalData.CROSS_PROMO_SLOT_1);
			Preferences.Instance.DeleteKey(GlobalData.CROSS_PROMO_SLOT_2);
		
			Preferences.Instance.DeleteKey(GlobalData.CROSS_PROMO_SLOT_1_ASSIGN_TIME);
			Preferences.Instance.DeleteKey(GlobalData.CROSS_PROMO_SLOT_2_ASSIGN_TIME);
		
			Preferences.Instance.DeleteKey(GlobalData.RESUME);
    	}
    
		const string APPS_PRIORITY = "apps_priority";
		/// <summary>
		/// Like every Preferences-backed setter here, this writes and then calls Save, so each
		/// single change is flushed by its own Save.
		/// </summary>
		public static string AppsPriorityString 
		{
			get
			{
				return Preferences.Instance.GetString(GlobalData.APPS_PRIORITY);
			}
			set
			{
				Preferences.Instance.SetString(GlobalData.APPS_PRIORITY, value);
				Preferences.Instance.Save();
	    	}
		}
    
		const string NEXT_APP_PRIORITY_INDEX = "next_app_priority_index";
		public static int NextAppPriorityIndex
		{
	    	get
	    	{
		    	return Preferences.Instance.GetInt(GlobalData.NEXT_APP_PRIORITY_INDEX);
	    	}
	    	set
	    	{
		    	Preferences.Instance.SetInt(GlobalData.NEXT_APP_PRIORITY_INDEX, value);
		    	Preferences.Instance.Save();
	    	}
		}
    
		const string CROSS_PROMO_SLOT_1 = "cross_promo_slot_1";
		public static int CrossPromoAppSlot1
		{
	    	get
	    	{
	        	return Preferences.Instance.GetInt(GlobalData.CROSS_PROMO_SLOT_1);
	    	}
	    	set
	    	{
		        Preferences.Instance.SetInt(GlobalData.CROSS_PROMO_SLOT_1, value);
		        Preferences.Instance.Save();
	    	}
		}
    
		const string CROSS_PROMO_SLOT_1_ASSIGN_TIME = "cross_promo_slot_1_assign_time";
		public static int CrossPromoAppSlot1AssignTime
		{
	    	get
	    	{
		        return Preferences.Instance.GetInt(GlobalData.CROSS_PROMO_SLOT_1_ASSIGN_TIME);
	    	}
	    	set
	    	{
		        Preferences.Instance.SetInt(GlobalData.CROSS_PROMO_SLOT_1_ASSIGN_TIME, value);
		        Preferences.Instance.Save();
	    	}
		}
    
		const string CROSS_PROMO_SLOT_2 = "cross_promo_slot_2";
		public static int CrossPromoAppSlot2
		{
	    	get
	    	{
		        return Preferences.Instance.GetInt(GlobalData.CROSS_PROMO_SLOT_2);
	    	}
	    	set
	    	{
		        Preferences.Instance.SetInt(GlobalData.CROSS_PROMO_SLOT_2, value);
		        Preferences.Instance.Save();
	    	}
		}
    
		const string CROSS_PROMO_SLOT_2_ASSIGN_TIME = "cross_promo_slot_2_assign_time";
		public static int CrossPromoAppSlot2AssignTime
		{
	    	get
	    	{
		        return Preferences.Instance.GetInt(GlobalData.CROSS_PROMO_SLOT_2_ASSIGN_TIME);
	    	}
	    	set
	    	{
		        Preferences.Instance.SetInt(GlobalData.CROSS_PROMO_SLOT_2_ASSIGN_TIME, value);
		        Preferences.Instance.Save();
	    	}
		}
    
		public static bool HasRegDevice 
		{
			get 
			{
				// Stored as an int flag: true is written as 1 and false as 0, and any stored value
				// above 0 reads as true.
				return Preferences.Instance.GetInt("reg_device") > 0 ? true : false;
			}
			set 
			{
				Preferences.Instance.SetInt("reg_device", value == true ? 1 : 0);
				Preferences.Instance.Save();
			}
		}
    
		public static int OneDayInSecond
		{
			get 
			{
				return 24 * 60 * 60;
			}
		}
    
		/// <summary>
		/// Builds a resume entry whose values are all strings, so qsid 12 and state 3 become "12"
		/// and "3". IsHashtableValueEqual compares values through 'as string', and keeping them as
		/// strings is what lets entries match.
		/// </summary>
		public static Hashtable MakeResumeString(string token, int qsid,int state)
		{
			Hashtable json = new Hashtable();
			json.Add("token",token);
			json.Add("qsid",qsid + string.Empty);
			json.Add("state",state + string.Empty);
            
			return json;
		}
    
		/// <summary>
		/// Two tables are equal when value2 has each key in valueKey (by default every key of
		/// value1) and both values, cast to string, are equal. The loop stops at the first
		/// mismatch, which leaves equalCount short of valueKey.Count. The same reference is equal
		/// at once, and an empty key list gives true. A non-string value casts to null, so two
		/// non-string values count as equal. Example: {qsid:"5",state:"1"} against
		/// {qsid:"5",state:"2"} stops at state and returns false.
		/// </summary>
		public static bool IsHashtableValueEqual(Hashtable value1,Hashtable value2,ArrayList valueKey = null)
		{
			if(value1 == value2)
				return true;
        
			if(valueKey == null)
				valueKey = new ArrayList(value1.Keys);
        
			int equalCount = 0;
			foreach(string key in valueKey)
			{
				if(value2.ContainsKey(key) == false)
					break;
            
				if(((value2[key] as string) != (value1[key] as string)))
					break;
            
				++equalCount;
			}
        
			if(equalCount == valueKey.Count)
				return true;
        
			return false;
		}
    
		/// <summary>
		/// Adds obj to the stored resume array unless an entry already matches it on all of obj's
		/// keys. If nothing is stored yet, a one-element array is written.
		/// </summary>
		public static void AddToResumeList(Hashtable obj)
		{
			string resumeJson = Preferences.Instance.GetString(GlobalData.RESUME);
			if(resumeJson == string.Empty)
			{
				Hashtable[] tempJSON = {obj};
				Preferences.Instance.SetString(GlobalData.RESUME,MiniJSON.jsonEncode(tempJSON));
				Preferences.Instance.Save();
			}
			else
			{
				// The stored text is a bare JSON array. Wrapping it as the value of a "resume"
				// object makes it decode to a Hashtable whose "resume" entry is the ArrayList.
				Hashtable json = MiniJSON.jsonDecode("{\"resume\":" + resumeJson + "}") as Hashtable; 
				ArrayList resumeList = json[GlobalData.RESUME] as ArrayList;

				// Keys come from obj, so an entry with extra keys still counts as a duplicate when
				// it agrees on obj's keys.
				ArrayList valueKey = new ArrayList(obj.Keys);

				foreach(Hashtable item in resumeList)
				{
					if(GlobalData.IsHashtableValueEqual(item,obj,valueKey) == true)
					{
						return;
					}
				}

				resumeList.Add(obj);
				// The whole array is re-encoded and written back; nothing is appended to the
				// stored text.
				Preferences.Instance.SetString(GlobalData.RESUME,MiniJSON.jsonEncode(resumeList.ToArray()));
				Preferences.Instance.Save();
			}
		}
    
		/// <summary>
		/// Returns a copy of each stored entry in a new list; an empty stored string gives an empty
		/// list.
		/// </summary>
		public static List<Hashtable> GetQuestStateResumeList()
		{
			List<Hashtable> ret = new List<Hashtable>();

			string resumeJson = Preferences.Instance.GetString(GlobalData.RESUME);
			if(resumeJson != string.Empty)
			{
				Hashtable json = MiniJSON.jsonDecode("{\"resume\":" + resumeJson + "}") as Hashtable; 
				ArrayList resumeList = json[GlobalData.RESUME] as ArrayList;

				foreach(Hashtable item in resumeList)
				{
					// Clone makes a shallow copy, so adding or changing keys on a returned table
					// does not alter the list decoded here.
					Hashtable obj = item.Clone() as Hashtable;
					ret.Add(obj);
				}
			}
			return ret;
		}
	
	
		/// <summary>
		/// Removes every stored entry that matches obj on obj's keys. When nothing matches, nothing
		/// is written.
		/// </summary>
		public static void DeleteFromResumeList(Hashtable obj)
		{
			string resumeJson = Preferences.Instance.GetString(GlobalData.RESUME);
			if(resumeJson != string.Empty)
			{
				Hashtable json = MiniJSON.jsonDecode("{\"resume\":" + resumeJson + "}") as Hashtable; 
				ArrayList resumeList = json[GlobalData.RESUME] as ArrayList;
			    
				ArrayList valueKey = new ArrayList(obj.Keys);
			    
				// Matches are gathered first and removed in a second loop, because removing from
				// an ArrayList while a foreach enumerates it throws InvalidOperationException.
				List<Hashtable> removeList = new List<Hashtable>();
				foreach(Hashtable item in resumeList)
				{
					if(GlobalData.IsHashtableValueEqual(item,obj,valueKey) == true)
					{
						removeList.Add(item);
					}
				}
			    
				if(removeList.Count > 0)
				{
					foreach(Hashtable item in removeList)
					{
			        	resumeList.Remove(item);
					}
					Preferences.Instance.SetString(GlobalData.RESUME,MiniJSON.jsonEncode(resumeList.ToArray()));
					Preferences.Instance.Save();
				}
			}
		}
    
		/// <summary>
		/// Returns null when decoding gives null or a value that is not a Hashtable, such as a
		/// top-level JSON array.
		/// </summary>
		public static Hashtable GetJsonData(string jsonStr)
		{
			object data = MiniJSON.jsonDecode(jsonStr);
			if(data != null)
				return data as Hashtable;
			return null;	
		}
    
		// Compare version with format "n.n.n"
		// return 0 : same
		// return 1 : version1 > version2
		// return -1 : version1 < version2
		public static int VersionCompare(string version1,string version2)
		{
			// Example: comparing "1.2.10" with "1.2.9", the first two parts match as text, then 10
			// >= 9 gives 1. Parts are compared as text first and parsed as integers only when they
			// differ, so "1.02.0" against "1.2.0" parses 2 >= 2 and returns 1. A part that is not
			// a number makes int.Parse throw FormatException.
			string[] temp1 = version1.Split('.');
			string[] temp2 = version2.Split('.');
			
			// A version on either side without exactly three dot-separated parts returns -1, as
			// with "1.2" against "1.2.0".
			if(temp1.Length != 3 || temp2.Length != 3)
				return -1;
			
			if(temp1[0] == temp2[0])
			{
				if(temp1[1] == temp2[1])
				{
					if(temp1[2] == temp2[2])
						return 0;
					else
						return int.Parse(temp1[2]) >= int.Parse(temp2[2]) ? 1 : -1;
				}
				else
					return int.Parse(temp1[1]) >= int.Parse(temp2[1]) ? 1 : -1;
			}
			else
				return int.Parse(temp1[0]) >= int.Parse(temp2[0]) ? 1 : -1;
		}
    
		/// <summary>
		/// Null until IsCheatOn is first read; from then on it holds whether the cheat file existed
		/// at that moment, for the rest of the process.
		/// </summary>
		static bool? _isCheatOn;
		public static bool IsCheatOn
		{
			get 
			{
				if(_isCheatOn == null)
				{
					// Only the first read checks the file, so a file created or removed later goes
					// unnoticed. When the file exists, its text is decoded into CheatData, which
					// stays null if the text is not a JSON object.
					string path = StoragePath.Instance.GetSecureDocumentPath("cross_promo_cheat_on.txt");
					_isCheatOn = File.Exists(path);
					if(_isCheatOn == true)
					{
						string data = File.ReadAllText(path);
						CheatData = GetJsonData(data);
					}
				}
				return _isCheatOn.Value;
			}
		}
		static Hashtable CheatData;
    
		static bool? _isBeta;
		public static bool IsBeta
		{
			get 
			{
				if(_isBeta == null)
				{
					if(IsCheatOn && CheatData != null)
					{
						// The value must be a numeric string. int.Parse throws FormatException on
						// a non-number, and a non-string value casts to null, which int.Parse
						// rejects with ArgumentNullException. Any number above 0 means true, and
						// the result is cached like IsCheatOn.
						if(CheatData.ContainsKey("beta") == true)
							_isBeta = int.Parse(CheatData["beta"] as string) > 0;
						else
							_isBeta = false;
					}
					else
						_isBeta = false;
				}
				return _isBeta.Value;
			}
		}
    
		static bool? _activeAllApp;
		public static bool ActiveAllApp
		{
			get 
			{
				if(_activeAllApp == null)
				{
					if(IsCheatOn && CheatData != null)
					{
						// Same rule as IsBeta, read from the "active_all_app" key.
						if(CheatData.ContainsKey("active_all_app") == true)
							_activeAllApp = int.Parse(CheatData["active_all_app"] as string) > 0;
						else
							_activeAllApp = false;
					}
					else
						_activeAllApp = false;
				}
				return _activeAllApp.Value;
			}
		}
    }
}
