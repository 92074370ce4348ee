/*
 * Loads rows into one DataSet from a Hashtable whose keys are used as table names and whose values
 * are Hashtables, of which only the keys (column names) are read. Each private loader casts the
 * connection to its provider type, reuses one adapter and command, builds a SELECT per table, and
 * fills every result into the same DataSet.
 */
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections;
using System.Text;

internal partial class HashtableDataSetLoader
{
    public HashtableDataSetLoader()
    {
    }

    private static DataSet LoadFromOleDb(Hashtable tableColumns, object connection)
    {
        OleDbDataAdapter da = new OleDbDataAdapter();
        da.SelectCommand  = new OleDbCommand();
        // Fill opens a closed connection itself and closes it again afterwards, so the caller may
        // pass the connection open or closed.
        da.SelectCommand.Connection  = (OleDbConnection)connection;

        DataSet ds = new DataSet();
        foreach(string 表名 in tableColumns.Keys)
        {            
            StringBuilder sql = new StringBuilder("SELECT ");
            
            Hashtable columns = (Hashtable)tableColumns[表名];
            foreach (string 列名 in columns.Keys)
            {
                sql.Append(列名);
                sql.Append(",");
            }

            // Drops the trailing comma left by the column loop; with no columns it drops the space
            // after SELECT instead.
            sql.Remove(sql.Length - 1, 1);
            sql.Append("FROM [");
            sql.Append(表名);

            da.SelectCommand.CommandText = sql.ToString();
            da.Fill(ds);
            // Fill(ds) writes into a table named Table, so renaming the table just filled makes
            // the next Fill create a fresh last table rather than add rows to this one.
            ds.Tables[ds.Tables.Count - 1].TableName = 表名;
        }
        return ds;
    }

    /// <summary>
    /// Builds its SQL the same way as LoadFromOleDb, but runs it through SqlClient types.
    /// </summary>
    private static DataSet LoadFromSql(Hashtable tableColumns, object connection)
    {
        SqlDataAdapter da = new SqlDataAdapter();
        da.SelectCommand = new SqlCommand();
        da.SelectCommand.Connection  = (SqlConnection)connection;

        DataSet ds = new DataSet();
        foreach(string 表名 in tableColumns.Keys)
        {            
            StringBuilder sql = new StringBuilder("SELECT ");
            
            Hashtable columns = (Hashtable)tableColumns[表名];
            foreach (string 列名 in columns.Keys)
            {
                sql.Append(列名);
                sql.Append(",");
            }

            sql.Remove(sql.Length - 1, 1);
            sql.Append("FROM [");
            sql.Append(表名);

            da.SelectCommand.CommandText = sql.ToString();
            da.Fill(ds);
        }
        return ds;
    }
}
