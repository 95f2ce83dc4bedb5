// Stand-in for sqlite-net's SQLiteOpenFlags (namespace SQLite): the sqlite3_open_v2 flags the game
// passes. SQLiteConnection turns them into Microsoft.Data.Sqlite's Mode.
using System;

namespace SQLite
{
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadWrite = 0x2,
        Create = 0x4,
        FullMutex = 0x10000,
    }
}
