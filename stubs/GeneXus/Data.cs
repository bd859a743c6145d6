// Stand-in for the GeneXus .NET runtime's data layer: the data store "Default" runs the cursors'
// SQL Server text, less " WITH (NOLOCK)", on the SQLite database GX_CONNECTION_DEFAULT names, in one
// transaction per context begun at first use. Status 0: a row or done; 101: no more rows; 1: duplicate.
using GeneXus.Application;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace GeneXus.Data.NTier;

[Flags]
public enum GxErrorMask { GX_NOMASK = 0, GX_MASKLOOPLOCK = 1 }

public interface IGxDataStore
{
   GxSmartCacheProvider SmartCacheProvider { get; }
}

public class GxSmartCacheProvider
{
   public readonly HashSet<string> Updated = new();
   /// <summary>
   /// In this stub the table name is only recorded, unlike GeneXus, whose smart cache uses it to
   /// invalidate cached results of that table.
   /// </summary>
   public void SetUpdated(string table) => Updated.Add(table);
}

public class GxDataStore : IGxDataStore
{
   SqliteConnection connection;
   SqliteTransaction transaction;
   public GxSmartCacheProvider SmartCacheProvider { get; } = new();

   internal SqliteCommand Command(string statement)
   {
      if (connection == null)
      {
         connection = new SqliteConnection(Environment.GetEnvironmentVariable("GX_CONNECTION_DEFAULT") ?? "Data Source=gxdb.sqlite");
         connection.Open();
      }
      transaction ??= connection.BeginTransaction();
      return new SqliteCommand(statement.Replace(" WITH (NOLOCK)", ""), connection, transaction);
   }

   internal void Commit()
   {
      transaction?.Commit();
      transaction = null;
   }

   internal void Close()
   {
      transaction?.Dispose();
      connection?.Dispose();
      (transaction, connection) = (null, null);
   }
}

public static class DataStoreUtil
{
   public static void LoadDataStores(IGxContext context) => ((GxContext)context).DataStore = new GxDataStore();
}

public class CursorDef(string name, string statement, GxErrorMask errorMask, object[] parameters)
{
   internal readonly string Statement = statement;
   internal readonly object[] Parameters = parameters;

   public CursorDef(string name, string statement, bool currentOf, GxErrorMask errorMask, bool hasNested, IDataStoreHelper parent, object[] parameters, int blockSize, int cachingCategory, bool hasBlob, bool isForFirst)
      : this(name, statement, errorMask, parameters) { }
}

public interface ICursor { }

public interface IFieldGetter
{
   long getLong(int column);
   DateTime getGXDate(int column);
   string getVarchar(int column);
}

public interface IFieldSetter
{
   void SetParameter(int index, object value);
}

/// <summary>Binds parameters to its CursorDef's names in order; reads columns numbered from 1.</summary>
public class Cursor(CursorDef def) : ICursor, IFieldGetter, IFieldSetter
{
   internal readonly CursorDef Def = def;
   internal SqliteCommand Command;
   internal SqliteDataReader Reader;
   internal int Status;

   public void SetParameter(int index, object value) => Command.Parameters.AddWithValue((string)((object[])Def.Parameters[index - 1])[0], value);
   public long getLong(int column) => Reader.GetInt64(column - 1);
   public DateTime getGXDate(int column) => Reader.GetDateTime(column - 1).Date;
   public string getVarchar(int column) => Reader.GetString(column - 1);
}

public class ForEachCursor(CursorDef def) : Cursor(def) { }

public class UpdateCursor(CursorDef def) : Cursor(def) { }

public interface IDataStoreHelper
{
   ICursor[] getCursors();
   void getResults(int cursor, IFieldGetter rslt, object[] buf);
   void setParameters(int cursor, IFieldSetter stmt, object[] parms);
}

public class DataStoreHelperBase { }

public interface IDataStoreProvider
{
   void execute(int cursor, object[] parms);
   int getStatus(int cursor);
   void readNext(int cursor);
   void close(int cursor);
}

public class DataStoreProvider(IGxContext context, IDataStoreHelper helper, object[][] buffers) : IDataStoreProvider
{
   readonly Cursor[] cursors = helper.getCursors().Cast<Cursor>().ToArray();

   public void execute(int cursor, object[] parms)
   {
      var c = cursors[cursor];
      c.Command = ((GxDataStore)context.GetDataStore("Default")).Command(c.Def.Statement);
      helper.setParameters(cursor, c, parms);
      if (c is ForEachCursor)
      {
         c.Reader = c.Command.ExecuteReader();
         readNext(cursor);
         return;
      }
      try
      {
         c.Command.ExecuteNonQuery();
         c.Status = 0;
      }
      catch (SqliteException e) when (e.SqliteExtendedErrorCode is raw.SQLITE_CONSTRAINT_PRIMARYKEY or raw.SQLITE_CONSTRAINT_UNIQUE)
      {
         c.Status = 1;
      }
   }

   public int getStatus(int cursor) => cursors[cursor].Status;

   public void readNext(int cursor)
   {
      var c = cursors[cursor];
      c.Status = c.Reader.Read() ? 0 : 101;
      if (c.Status == 0)
      {
         helper.getResults(cursor, c, buffers[cursor]);
      }
   }

   public void close(int cursor) => cursors[cursor].Reader?.Dispose();
}
