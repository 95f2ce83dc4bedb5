#if !UNITY_WEBPLAYER && !UNITY_WP8 && !UNITY_METRO
using System.IO;
#endif
using System.Collections.Generic;
using UnityEngine;
using EvdaFen.IO;

namespace SellaZo.Services
{
    public class ABTestService
    {
        private Dictionary<string, bool> ActiveABTests = new Dictionary<string, bool>();
        private Dictionary<string, string> ABTestsGroup = new Dictionary<string, string>();
        private int _DeviceIdNum;

        public ABTestService()
        {

        }

        public int DeviceIdNum
        {
            get
            {
                if (_DeviceIdNum == 0)
                {
                    var uniqueDeviceId = EvdaFen.SystemInfo.DeviceUniqueIdentifier;
                    string numOutFromUniqueDeviceID = string.Empty;
                    var count = 0;
                    foreach (var ch in uniqueDeviceId)
                    {
                        if (count > 1)
                            break;
                        if (char.IsDigit(ch))
                        {
                            numOutFromUniqueDeviceID += ch.ToString();
                            count++;
                        }
                    }
                    if (!int.TryParse(numOutFromUniqueDeviceID, out _DeviceIdNum))
                    {
                        _DeviceIdNum = 0;
                    }
                }
                return _DeviceIdNum;
            }
        }
        public string InitUserTestGroup(string testName, int GroupAPercentage, int GroupBPercentage, int GroupCPercentage = 0)
        {
            string group = string.Empty;
            if ((group = EvdaFen.IO.Preferences.Instance.GetString(testName)) == string.Empty)
            {
                if (OverrideUserGroup.ContainsKey(testName))
                    group = OverrideUserGroup[testName];
                else if (DeviceIdNum < GroupAPercentage ||
                                           ((GroupAPercentage >= 100)))
                {
                    group = "A";
                }
                else if (DeviceIdNum < GroupAPercentage + GroupBPercentage)
                {
                    group = "B";
                }
                else if (DeviceIdNum < GroupAPercentage + GroupBPercentage + GroupCPercentage)
                {
                    group = "C";
                }
                else
                {
                    group = "A";
                }
                SaveUserTestGroup(testName, group);
            }
            return group;
        }

        public string GetUserTestGroup(string testName)
        {
            string result = string.Empty;
            if (ABTestsGroup.ContainsKey(testName))
            {
                ABTestsGroup.TryGetValue(testName, out result);
            }
            else
            {
                // don't have A/B test in User Defaults 
                result = EvdaFen.IO.Preferences.Instance.GetString(testName);
                // if user defaults have A/B test, save test in ab test groups dictionary
                if (result != string.Empty)
                {
                    ABTestsGroup.Add(testName, result);
                }
            }
            return result;
        }

        const string overrideUserGroupFileName = "override_user_group.txt";
        Dictionary<string, string> _OverrideUserGroup;
        Dictionary<string, string> OverrideUserGroup
        {
            get
            {
                if (_OverrideUserGroup == null)
                {
                    _OverrideUserGroup = GetOverrideUserGroup();
                }
                return _OverrideUserGroup;
            }
        }

        public void SetTestEnable(string groupName, bool enable)
        {
            if (ActiveABTests.ContainsKey(groupName))
            {
                ActiveABTests[groupName] = enable;
            }
            else
            {
                ActiveABTests.Add(groupName, enable);
            }
        }

        public bool IsABTestEnable(string groupName)
        {
            bool enable = false;
            ActiveABTests.TryGetValue(groupName, out enable);
            return enable;
        }

        void SaveUserTestGroup(string testName, string groupName)
        {
            EvdaFen.IO.Preferences.Instance.SetString(testName, groupName);
        }


        private bool HasTestConfig()
        {
            var path = StoragePath.Instance.GetSecureDocumentPath(new string[] { overrideUserGroupFileName });
            return File.Exists(path);
        }

        private Dictionary<string, string> GetOverrideUserGroup()
        {
            var result = new Dictionary<string, string>();
            var path = StoragePath.Instance.GetSecureDocumentPath(new string[] { overrideUserGroupFileName });
            if (File.Exists(path))
            {
                var text = File.ReadAllText(path);
                text = text.Replace('\r'.ToString(), string.Empty);
                text = text.Replace('\n'.ToString(), string.Empty);
                var testList = text.Split(',');
                foreach (var test in testList)
                {
                    var testGroup = test.Split(':');
                    if (testGroup.Length > 1)
                    {
                        result.Add(testGroup[0], testGroup[1]);
                    }
                }
            }
            return result;
        }
    }
}
