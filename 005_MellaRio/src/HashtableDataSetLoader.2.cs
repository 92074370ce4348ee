/*
 * Builds a DataSet from a Hashtable that maps each table name to a Hashtable whose keys are column
 * names, through either an OLE DB or a SQL Server adapter. Each method reuses one adapter and
 * command, setting the text for each table to the comma-joined columns, a fixed string and the
 * table name. It then fills the shared DataSet. Table order follows Hashtable key order.
 */
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text;

/// <summary>
/// <para>This class helps to get a filled DataSet object from a map of tables and their columns</para>
/// </summary>    
internal partial class HashtableDataSetLoader
{
    private static DataSet FillFromOleDb(Hashtable tables, object connection)
    {
        StringBuilder stringBuilder = new StringBuilder("");
        OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
        dataAdapter.SelectCommand = new OleDbCommand();
        // The cast throws InvalidCastException unless an OleDbConnection is passed; Fill opens a
        // closed connection and closes it again.
        dataAdapter.SelectCommand.Connection = (OleDbConnection) connection;
        DataSet dataSet = new DataSet();
        foreach (string tableName in tables.Keys)
        {
            stringBuilder = new StringBuilder("");
            Hashtable columns = (Hashtable) tables[tableName];
            foreach (string columnName in columns.Keys)
            {
                stringBuilder.Append(columnName);
                stringBuilder.Append(',');
            }
            // Drops the trailing comma; a table with no columns makes this throw
            // ArgumentOutOfRangeException.
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
            stringBuilder.Append("");
            stringBuilder.Append(tableName);
            dataAdapter.SelectCommand.CommandText = stringBuilder.ToString();
            dataAdapter.Fill(dataSet);
            // Fill puts each result in a table named "Table" by default. Renaming it to the key
            // lets the next Fill create a new table instead of merging into this one.
            dataSet.Tables[dataSet.Tables.Count - 1].TableName = tableName;
        }
        return dataSet;
    }

    private static DataSet FillFromSql(Hashtable tables, object connection)
    {
        StringBuilder stringBuilder = new StringBuilder("");
        SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
        sqlDataAdapter.SelectCommand = new SqlCommand();
        sqlDataAdapter.SelectCommand.Connection = (SqlConnection) connection;
        DataSet dataSet = new DataSet();
        foreach (string tableName in tables.Keys)
        {
            stringBuilder = new StringBuilder("");
            Hashtable columns = (Hashtable) tables[tableName];
            foreach (string columnName in columns.Keys)
            {
                stringBuilder.Append(columnName);
                stringBuilder.Append(',');
            }
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
            stringBuilder.Append("");
            stringBuilder.Append(tableName);
            sqlDataAdapter.SelectCommand.CommandText = stringBuilder.ToString();
            sqlDataAdapter.Fill(dataSet);
            dataSet.Tables[dataSet.Tables.Count - 1].TableName = tableName;
        }
        return dataSet;
    }
}
