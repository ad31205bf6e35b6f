/*
 * Keeps an in-memory index of thumbnail cache entries, keyed by source file name, that is loaded
 * from and saved to a SQLite file. Load replaces the whole index from the file. Add and Remove
 * change only memory and mark each entry with a KsSQLItemState. Save replays those marks as DELETE
 * and INSERT OR REPLACE statements in a single transaction, then marks everything as matching the
 * file. Between Load and Save, m_Entries and m_Removed together hold every pending difference from
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using Valsano.SQL.Base;

namespace Valsano.SQL.Thumbnail
{
    /// <summary>
    /// サムネイルキャッシュの索引 (SQLite ファイル)。Load で全エントリをメモリに読み、
    /// Find/Add/Remove はメモリ上で行い、Save で差分を DB ファイルに書き込む。
    /// </summary>
    public class KsThumbSQLControllerEx : IDisposable
    {
        /// <summary>
        /// DB の形式 (PRAGMA user_version)
        /// </summary>
        private const int DataBaseVersion = 1;

        /// <summary>
        /// File names compare case-insensitively, so "A.xls" and "a.xls" share one entry, in line
        /// with the COLLATE NOCASE key in the table.
        /// </summary>
        private Dictionary<string, KsThumbSQLEntityEx> m_Entries = new Dictionary<string, KsThumbSQLEntityEx>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Names to delete from the file on the next Save. Entries in the Add state never enter
        /// this list because they were never saved.
        /// </summary>
        private List<string> m_Removed = new List<string>();

        /// <summary>
        /// DB ファイルを読み込みます。ファイルが無ければ空の索引として成功します。
        /// </summary>
        /// <returns>読めなかった (壊れている) 場合 false</returns>
        /// <exception cref="KsThumbSQLController_FutureVersionException">新しい形式の DB</exception>
        public bool Load(string dbPath)
        {
            // The old index is dropped first, so an exception or a false result still leaves the
            // index empty.
            m_Entries.Clear();
            m_Removed.Clear();
            if (!File.Exists(dbPath))
            {
                return true;
            }
            try
            {
                using (SqliteConnection con = Open(dbPath, SqliteOpenMode.ReadOnly))
                {
                    // A file written before any version was set reports 0 and is read normally.
                    // Only versions above DataBaseVersion are refused.
                    int version = Convert.ToInt32(Execute(con, null, "PRAGMA user_version").ExecuteScalar());
                    if (version > DataBaseVersion)
                    {
                        // This exception is not caught by the SqliteException handler below, so it
                        // reaches the caller.
                        throw new KsThumbSQLController_FutureVersionException(version);
                    }
                    using (SqliteDataReader reader = Execute(con, null, "SELECT FileName, MD5, ThumbnailName FROM Thumbnail").ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Column 1 (MD5) is the first constructor argument and column 0
                            // (FileName) the second. Entries start in the None state because they
                            // match the file.
                            KsThumbSQLEntityEx entry = new KsThumbSQLEntityEx(reader.GetString(1), reader.GetString(0), KsSQLItemState.None);
                            // Load sets the thumbnail name without marking the entry as modified.
                            // A NULL column becomes null.
                            entry.Load(reader.IsDBNull(2) ? null : reader.GetString(2));
                            // The indexer is used so that a duplicate name keeps the last row read
                            // rather than throwing.
                            m_Entries[entry.FileName] = entry;
                        }
                    }
                }
                return true;
            }
            catch (SqliteException)
            {
                m_Entries.Clear();
                return false;
            }
        }

        /// <summary>
        /// ファイル名でエントリを探します。
        /// </summary>
        public KsThumbSQLEntityEx Find(string fileName)
        {
            KsThumbSQLEntityEx entry;
            return m_Entries.TryGetValue(fileName, out entry) ? entry : null;
        }

        /// <summary>
        /// エントリを追加します (同じファイル名のものは置き換え)。
        /// </summary>
        public void Add(KsThumbSQLEntityEx entry)
        {
            entry.State = KsSQLItemState.Add;
            m_Entries[entry.FileName] = entry;
            // A name removed earlier and now added again is no longer deleted on Save; the INSERT
            // OR REPLACE writes it instead.
            m_Removed.Remove(entry.FileName);
        }

        /// <summary>
        /// ファイル名のエントリを削除します。
        /// </summary>
        public void Remove(string fileName)
        {
            KsThumbSQLEntityEx entry = Find(fileName);
            if (entry == null)
            {
                return;
            }
            m_Entries.Remove(fileName);
            // An entry that is still in the Add state was never written, so it is simply dropped
            // with no DELETE queued.
            if (entry.State != KsSQLItemState.Add)
            {
                entry.State = KsSQLItemState.Delete;
                m_Removed.Add(entry.FileName);
            }
        }

        /// <summary>
        /// 追加・更新・削除を DB ファイルに書き込みます (無ければ作成)。
        /// </summary>
        public void Save(string dbPath)
        {
            using (SqliteConnection con = Open(dbPath, SqliteOpenMode.ReadWriteCreate))
            using (SqliteTransaction tran = con.BeginTransaction())
            {
                // The table and version are written on every Save, so the first Save creates a
                // usable file from nothing.
                Execute(con, tran, "CREATE TABLE IF NOT EXISTS Thumbnail (FileName TEXT NOT NULL PRIMARY KEY COLLATE NOCASE, MD5 TEXT NOT NULL, ThumbnailName TEXT)").ExecuteNonQuery();
                Execute(con, tran, "PRAGMA user_version = " + DataBaseVersion).ExecuteNonQuery();
                foreach (string fileName in m_Removed)
                {
                    Execute(con, tran, "DELETE FROM Thumbnail WHERE FileName = @FileName", "@FileName", fileName).ExecuteNonQuery();
                }
                foreach (KsThumbSQLEntityEx entry in m_Entries.Values)
                {
                    // Entries in the None state already match the file. Add and Modify both go
                    // through the same upsert.
                    if (entry.State == KsSQLItemState.None)
                    {
                        continue;
                    }
                    Execute(con, tran, "INSERT OR REPLACE INTO Thumbnail (FileName, MD5, ThumbnailName) VALUES (@FileName, @MD5, @ThumbnailName)",
                        "@FileName", entry.FileName, "@MD5", entry.MD5, "@ThumbnailName", (object)entry.ThumbnailName ?? DBNull.Value).ExecuteNonQuery();
                }
                // If any statement throws before this point, the transaction is disposed without a
                // commit, and the reset below is skipped. The in-memory marks then survive for a
                // later Save.
                tran.Commit();
            }
            foreach (KsThumbSQLEntityEx entry in m_Entries.Values)
            {
                entry.State = KsSQLItemState.None;
            }
            m_Removed.Clear();
        }

        public void Dispose()
        {
            m_Entries.Clear();
            m_Removed.Clear();
        }

        private static SqliteConnection Open(string dbPath, SqliteOpenMode mode)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = dbPath;
            builder.Mode = mode;
            // Pooling is off so that disposing the connection closes the file instead of returning
            // it to a pool.
            builder.Pooling = false;
            SqliteConnection con = new SqliteConnection(builder.ToString());
            con.Open();
            return con;
        }

        private static SqliteCommand Execute(SqliteConnection con, SqliteTransaction tran, string sql, params object[] parameters)
        {
            SqliteCommand cmd = con.CreateCommand();
            cmd.Transaction = tran;
            cmd.CommandText = sql;
            // Parameters come as name/value pairs. Six values give i = 0, 2, 4, so three
            // parameters are added, and an unpaired last value is ignored.
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
            }
            return cmd;
        }
    }
}
