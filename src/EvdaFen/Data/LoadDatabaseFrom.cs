namespace EvdaFen.Data
{
  /// <summary>
  /// Where a database manager takes its database from; set on SQLiteDatabaseManagerDebugger.
  /// </summary>
  public enum LoadDatabaseFrom
  {
    StreamingAssets,
    SecureDocuments,
  }
}
