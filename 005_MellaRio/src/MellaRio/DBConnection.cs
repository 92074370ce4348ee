using System;
using MellaRio.Core;

namespace MellaRio
{
    /// <summary>
    /// This class specifies a connection to an OLEDB, ODBC, DAO, or External Data Range.
    /// </summary>
    public class DBConnection: ExternalConnection
    {
        /// <summary>
        /// The constructor leaves connectionData null, so every member below throws
        /// NullReferenceException until internal code assigns it.
        /// </summary>
        internal ChartFormatSettings connectionData;
        internal ConnectionDataSourceType sourceType;

        /// <summary>
        /// Initializes a new instance of the DBConnection class.
        /// </summary>
        public DBConnection()
        {
        }

        /// <summary>
        /// Gets the unique identifier for the connection from which the data is retrieved.
        /// </summary>
        /// <value>The ID.</value>
        public override string ID
        {
            // Read-only here; the identifier comes from the connection data and cannot be changed
            // through this class.
            get { return connectionData.id; }
        }

        /// <summary>
        /// Gets the name of connection.
        /// </summary>
        /// <value>The name of the connection.</value>
        public override string Name
        {
            get { return connectionData.name; }
            set
            {
                connectionData.name = value;
                // Every setter writes the value and then sets isModified, even when the new value
                // equals the old one.
                connectionData.isModified = true;
            }
        }

        /// <summary>
        /// Gets the type of the connection.
        /// </summary>
        /// <value>The type of the connection.</value>
        public override ConnectionDataSourceType ConnType
        {
            get 
            {
                // The type is stored as a numeric code in string form. A code not in this list,
                // including null, leaves sourceType untouched, so the getter returns the last type
                // mapped or the enum's default value.
                switch (connectionData.type)
                {
                    // Codes 1 to 8, 100 to 103 and 255 are the only ones recognised.
                    case "1":
                        this.sourceType = ConnectionDataSourceType.ODBCBasedSource;
                        break;
                    case "2":
                        this.sourceType = ConnectionDataSourceType.DAOBasedSource;
                        break;
                    case "3":
                        this.sourceType = ConnectionDataSourceType.FileBasedDataBaseSource;
                        break;
                    case "4":
                        this.sourceType = ConnectionDataSourceType.WebQuery;
                        break;
                    case "5":
                        this.sourceType = ConnectionDataSourceType.OLEDBBasedSource;
                        break;
                    case "6":
                        this.sourceType = ConnectionDataSourceType.TextBasedSource;
                        break;
                    case "7":
                        this.sourceType = ConnectionDataSourceType.ADORecordSet;
                        break;
                    case "8":
                        this.sourceType = ConnectionDataSourceType.DSP;
                        break;
                    case "100":
                        this.sourceType = ConnectionDataSourceType.OLEDBDataModel;
                        break;
                    case "101":
                        this.sourceType = ConnectionDataSourceType.DataFeedDataModel;
                        break;
                    case "102":
                        this.sourceType = ConnectionDataSourceType.WorksheetDataModel;
                        break;
                    case "103":
                        this.sourceType = ConnectionDataSourceType.TextDataModel;
                        break;
                    case "255":
                        this.sourceType = ConnectionDataSourceType.Unknown;
                        break;
                }
                return this.sourceType; 
            }
        }

        /// <summary>
        /// Specifies whether excel will refresh the connection in the background when running a query.
        /// </summary>
        /// <value>if set to <c>true</c> [background refresh].</value>
        public override bool BackgroundRefresh
        {
            get { return connectionData.backgroundRefresh; }
            set
            {
                connectionData.backgroundRefresh = value;
                connectionData.isModified = true;
            }
        }

        /// <summary>
        /// Gets or sets the refreshed version.
        /// </summary>
        /// <value>The refreshed version.</value>
        public override string RefreshedVersion
        {
            get { return connectionData.refreshedVersion; }
            set
            {
                connectionData.refreshedVersion = value;
                connectionData.isModified = true;
            }
        }

        /// <summary>
        /// Specifies whether the spreadsheet file will contain the source data.
        /// </summary>
        /// <value><c>true</c> if [save data]; otherwise, <c>false</c>.</value>
        public override bool SaveData
        {
            get { return connectionData.saveData; }
            set
            {
                connectionData.saveData = value;
                connectionData.isModified = true;
            }
        }

        /// <summary>
        /// Gets or sets the name of the ODC file.
        /// </summary>
        /// <value>The name of the ODC file.</value>
        public override string OdcFile
        {
            get { return connectionData.odcFile; }
            set
            {
                connectionData.odcFile = value;
                connectionData.isModified = true;
            }
        }

        /// <summary>
        /// Gets or sets whether the connection is kept open while the workbook is open.
        /// </summary>
        /// <value><c>true</c> if [keep alive]; otherwise, <c>false</c>.</value>
        public override bool KeepAlive
        {
            get { return connectionData.keepAlive; }
            set
            {
                connectionData.keepAlive = value;
                connectionData.isModified = true;
            }
        }

        /// <summary>
        /// Specifies whether only the ODC file is used for connection information when refreshing
        /// the connection.
        /// </summary>
        public override bool OnlyUseConnectionFile
        {
            get { return connectionData.onlyUseConnectionFile; }
            set
            {
                connectionData.onlyUseConnectionFile = value;
                connectionData.isModified = true;
            }
        }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        public string Connection
        {
            // Connection and Command exist only on this class, not on ExternalConnection.
            get { return connectionData.connection; }
            set
            {
                connectionData.connection = value;
                connectionData.isModified = true;
            }
        }

        /// <summary>
        /// Gets or sets the command text.
        /// </summary>
        /// <value>The command text.</value>
        public string Command
        {
            get { return connectionData.command; }
            set
            {
                connectionData.command = value;
                connectionData.isModified = true;
            }
        }

        /// <summary>
        /// Gets or sets the type of the command.
        /// </summary>
        /// <value>The type of the command.</value>
        public OLEDBCommandType CommandType
        {
            get
            {
                // Unlike ConnType, an unknown or null code here yields None instead of keeping an
                // earlier result.
                var result = OLEDBCommandType.None;
                switch (connectionData.commandType)
                {
                    case "0":
                        result = OLEDBCommandType.None;
                        break;
                    case "1":
                        result = OLEDBCommandType.CubeName;
                        break;
                    case "2":
                        result = OLEDBCommandType.SqlStatement;
                        break;
                    case "3":
                        result = OLEDBCommandType.TableName;
                        break;
                    case "4":
                        result = OLEDBCommandType.DefaultInformation;
                        break;
                    case "5":
                        result = OLEDBCommandType.WebBasedList;
                        break;
                }
                return result;
            }
            set
            {
                // This is the exact inverse of the getter for the six named members. A value
                // outside them writes no code, yet isModified is still set.
                switch (value)
                {
                    case OLEDBCommandType.None:
                        connectionData.commandType = "0"; break;
                    case OLEDBCommandType.CubeName:
                        connectionData.commandType = "1"; break;
                    case OLEDBCommandType.SqlStatement:
                        connectionData.commandType = "2"; break;
                    case OLEDBCommandType.TableName:
                        connectionData.commandType = "3"; break;
                    case OLEDBCommandType.DefaultInformation:
                        connectionData.commandType = "4"; break;
                    case OLEDBCommandType.WebBasedList:
                        connectionData.commandType = "5"; break;
                }
                connectionData.isModified = true;
            }
        }
    }
}
