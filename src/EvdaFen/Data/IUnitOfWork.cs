namespace EvdaFen.Data
{
  /// <summary>
  /// Collects inserts, updates and deletes and writes them together on Commit.
  /// </summary>
  public interface IUnitOfWork
  {
    void MarkNew(IDataAccessObject entity);

    void MarkDirty(IDataAccessObject entity);

    void MarkDeleted(IDataAccessObject entity);

    void Commit();
  }
}
