// Files that import only SQLite (the MeSocial models, PreferencesDB, DebugComponent) name this
// interface unqualified; the alias lets every file see the one type.
global using IDataAccessObject = EvdaFen.Data.IDataAccessObject;

namespace EvdaFen.Data
{
  /// <summary>
  /// Marks a row object that IDataAccessObjectExtensionMethods can create, save and remove.
  /// </summary>
  public interface IDataAccessObject
  {
  }
}
