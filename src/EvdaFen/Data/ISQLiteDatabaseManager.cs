/*
 * Contract for an object holding one named SQLite connection plus attachment names: connected
 * state, connect, reset-and-connect and disconnect.
 */
using System.Collections.Generic;
using SQLite;

namespace EvdaFen.Data
{
  public interface ISQLiteDatabaseManager
  {
    string Name { get; set; }

    IList<string> AttachmentNames { get; set; }

    bool IsConnected { get; }

    ISQLiteConnection Connection { get; }

    void Connect();

    void ResetAndConnect();

    void Disconnect();
  }
}
