using System.Linq;
using MellaRio.Core;

namespace MellaRio
{
    /// <summary>
    /// The base keeps its own fields. DBConnection overrides every member to read and write its
    /// connection data instead, so those fields go unused there.
    /// </summary>
    public abstract class ExternalConnection
    {
        /// <summary>
        /// id and connType are readonly and no constructor here sets them, so the base ID returns
        /// null and ConnType the enum's default.
        /// </summary>
        private readonly string id;
        private string name;
        private readonly ConnectionDataSourceType connType;
        private bool backgroundRefresh;
        private string refreshedVersion;
        private bool saveData;
        private string odcFile;
        private bool keepAlive;
        private bool onlyUseConnectionFile;

        /// <summary>
        /// Gets the unique identifier for the connection from which the data is retrieved.
        /// </summary>
        /// <value>The ID.</value>
        public virtual string ID
        {
            get { return id; }
        }

        /// <summary>
        /// Gets the name of connection.
        /// </summary>
        /// <value>The name of the connection.</value>
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets the type of the connection.
        /// </summary>
        /// <value>The type of the connection.</value>
        public virtual ConnectionDataSourceType ConnType
        {
            get { return connType; }
        }

        /// <summary>
        /// Specifies whether excel will refresh the connection in the background when running a query.
        /// </summary>
        /// <value>if set to <c>true</c> [background refresh].</value>
        public virtual bool BackgroundRefresh
        {
            // Base setters only store the value; they do not flag the connection as modified the
            // way DBConnection's setters do.
            get { return backgroundRefresh; }
            set { backgroundRefresh = value; }
        }

        /// <summary>
        /// Gets or sets the refreshed version.
        /// </summary>
        /// <value>The refreshed version.</value>
        public virtual string RefreshedVersion
        {
            get { return refreshedVersion; }
            set { refreshedVersion = value; }
        }

        /// <summary>
        /// Specifies whether the spreadsheet file will contain the source data.
        /// </summary>
        /// <value><c>true</c> if [save data]; otherwise, <c>false</c>.</value>
        public virtual bool SaveData
        {
            get { return saveData; }
            set { saveData = value; }
        }

        /// <summary>
        /// Gets or sets the name of the ODC file.
        /// </summary>
        /// <value>The name of the ODC file.</value>
        public virtual string OdcFile
        {
            get { return odcFile; }
            set { odcFile = value; }
        }

        /// <summary>
        /// Gets or sets whether the connection is kept open while the workbook is open.
        /// </summary>
        /// <value><c>true</c> if [keep alive]; otherwise, <c>false</c>.</value>
        public virtual bool KeepAlive
        {
            get { return keepAlive; }
            set { keepAlive = value; }
        }

        /// <summary>
        /// Specifies whether only the ODC file is used for connection information when refreshing
        /// the connection.
        /// </summary>
        public virtual bool OnlyUseConnectionFile
        {
            get { return onlyUseConnectionFile; }
            set { onlyUseConnectionFile = value; }
        }

        /// <summary>
        /// Protected, so instances come only from derived types.
        /// </summary>
        protected ExternalConnection()
        {
        }
    }
}
