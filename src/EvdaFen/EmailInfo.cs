/*
 * Serializable bundle of email fields, with all text defaulting to empty and WithDebugInfo
 * defaulting to true.
 */
using System;

namespace EvdaFen
{
    [Serializable]
    public class EmailInfo
    {
        public string DearPerson = string.Empty;
        public string Email = string.Empty;
        public string IssueEmail = string.Empty;
        public string SendContent = string.Empty;
        public bool WithDebugInfo = true;
        public string ExtraTitle = string.Empty;
    }
}
