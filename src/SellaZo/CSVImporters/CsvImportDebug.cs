using UnityEngine;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Log of the CSV import steps, written to the Unity log with a "CSV Import" prefix so the
    /// import messages can be told apart from the rest.
    /// </summary>
    public static class CsvImportDebug
    {
        public static void Log(string message)
        {
            Debug.Log("CSV Import: " + message);
        }
    }
}
