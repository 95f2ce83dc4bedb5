/*
 * In debug builds, copies the inspector's LoadDatabaseFrom choice into the static
 * SQLiteDatabaseManager.LoadDatabaseFrom on Awake; in other builds the component destroys itself
 * first.
 */
using UnityEngine;
using SQLite;

namespace EvdaFen.Data
{
  
  public class SQLiteDatabaseManagerDebugger : MonoBehaviour
  {
    public LoadDatabaseFrom LoadDatabaseFrom;

    private void Awake()
    {
      if (! Debug.isDebugBuild)
      {
        Destroy(this);
        return;
      }
      if (SQLiteDatabaseManager.LoadDatabaseFrom != LoadDatabaseFrom)
        SQLiteDatabaseManager.LoadDatabaseFrom = LoadDatabaseFrom;
    }

    private void Start()
    {
    }
  }
}
