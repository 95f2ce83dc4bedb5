/*
 * Collects inserts, updates and deletes of data objects in three sets and writes them to a weakly
 * held connection in one transaction on Commit. The Mark methods keep the sets consistent so each
 * entity sits in at most one of them, and all access to the sets goes through one lock.
 */
using System;
using System.Collections.Generic;
using EvdaFen;
using SQLite;
using UnityEngine;

namespace EvdaFen.Data
{
  public class UnitOfWork : IUnitOfWork
  {
    private WeakReference _Connection = new WeakReference(null);

    public ISQLiteConnection Connection
    {
      get
      {
        var result = _Connection.Target as ISQLiteConnection;
        return result;
      }
      set
      {
        lock (lockObject)
        {
          _Connection.Target = value;
        }
      }
    }

    private bool Insert(IDataAccessObject dao)
    {
      var connection = Connection;
      return connection == null ? false : connection.Insert(dao) > 0;
    }

    private bool Update(IDataAccessObject dao)
    {
      var connection = Connection;
      return connection == null ? false : connection.Update(dao) > 0;
    }

    private bool Delete(IDataAccessObject dao)
    {
      var connection = Connection;
      return connection == null ? false : connection.Delete(dao) > 0;
    }

    private object lockObject = new object();
    /// <summary>
    /// C holds entities marked new, U dirty ones and D deleted ones; membership uses the entities'
    /// own Equals and GetHashCode.
    /// </summary>
    private HashSet<IDataAccessObject> C = new HashSet<IDataAccessObject>();
    private HashSet<IDataAccessObject> U = new HashSet<IDataAccessObject>();
    private HashSet<IDataAccessObject> D = new HashSet<IDataAccessObject>();

    public void MarkNew(IDataAccessObject entity)
    {
      lock (lockObject)
      {
        // An entity already marked new, dirty or deleted is rejected; its marks are kept.
        if (C.Contains(entity) || U.Contains(entity))
          throw new InvalidOperationException(string.Format("attempt to create {0}, already exist", entity.ToString()));
        if (D.Contains(entity))
          throw new InvalidOperationException(string.Format("attempt to re-create {0}, already removed", entity.ToString()));
        C.Add(entity);
      }
    }

    public void MarkDirty(IDataAccessObject entity)
    {
      lock (lockObject)
      {
        if (D.Contains(entity))
          throw new InvalidOperationException(string.Format("attempt to update {0} after deleted", entity.ToString()));
        // A new entity will already be inserted with its current values, so a separate update is
        // not needed.
        if (C.Contains(entity))
          return;
        if (U.Contains(entity))
          return;
        U.Add(entity);
      }
    }

    public void MarkDeleted(IDataAccessObject entity)
    {
      lock (lockObject)
      {
        if (D.Contains(entity))
          throw new InvalidOperationException(string.Format("attempt to delete {0} after deleted", entity.ToString()));
        // Deleting an entity that was only marked new cancels it, so it never reaches the
        // database; a dirty entity trades its update for a delete.
        if (C.Remove(entity))
          return;
        else if (U.Remove(entity))
          D.Add(entity);
        else
          D.Add(entity);
      }
    }

    public void Commit()
    {
      lock (lockObject)
      {
        if (C.Count > 0 || U.Count > 0 || D.Count > 0)
        {
          // Inserts run before updates and updates before deletes, all inside one transaction;
          // each call's success result is ignored.
          Connection.RunInTransaction(() =>
            {
              foreach (var item in C)
                Insert(item);
              foreach (var item in U)
                Update(item);
              foreach (var item in D)
                Delete(item);
            });
          // The sets are cleared only after RunInTransaction returns, so if it throws, the lock is
          // released and the marks stay for a later Commit.
          C.Clear();
          U.Clear();
          D.Clear();
        }
      }
    }
  }
}
