using MellaRio.Core.Spreadsheet.IExternalConnections;

namespace MellaRio
{
	/// <summary>
	/// Represent a url connection type.
	/// </summary>
	public class WebQueryConnection : ExternalConnection
	{
		/// <summary>
		/// Holds every value this class exposes. The constructor leaves it null, so it must be
		/// assigned before any member is read or set.
		/// </summary>
		internal ChartFormatSettings ConnectionData;
		/// <summary>
		/// Cache for ConnType. Only that getter writes it, and it keeps its last value when the
		/// stored code is not recognized.
		/// </summary>
		internal ConnectionDataSourceType DataSourceType;

		public WebQueryConnection() : base()
		{
		}

		/// <summary>
		/// Get connection Id.
		/// </summary>
		public override string ID => ConnectionData.string_0;

		/// <summary>
		/// Gets or sets connection name.
		/// </summary>
		public override string Name
		{
			get
			{
				return ConnectionData.string_1;
			}
			set
			{
				ConnectionData.string_1 = value;
				// Every setter raises this modified flag, even when the new value equals the old
				// one, and nothing here ever clears it.
				ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		/// There is no setter, so the source type cannot be changed through this class.
		/// </summary>
		public override ConnectionDataSourceType ConnType
		{
			get
			{
				// The type is a numeric code stored as text, so matching is exact: "04" or " 4"
				// match no case. A null or unlisted code also matches nothing, and the previous
				// DataSourceType is returned, which on the first read is the field's default.
				switch (this.ConnectionData.string_2)
				{
					case "255":
						this.DataSourceType = ConnectionDataSourceType.Unknown;
						break;
					case "1":
						this.DataSourceType = ConnectionDataSourceType.ODBCBasedSource;
						break;
					case "2":
						this.DataSourceType = ConnectionDataSourceType.DAOBasedSource;
						break;
					case "3":
						this.DataSourceType = ConnectionDataSourceType.FileBasedDataBaseSource;
						break;
					case "4":
						this.DataSourceType = ConnectionDataSourceType.WebQuery;
						break;
					case "5":
						this.DataSourceType = ConnectionDataSourceType.OLEDBBasedSource;
						break;
					case "6":
						this.DataSourceType = ConnectionDataSourceType.TextBasedSource;
						break;
					case "7":
						this.DataSourceType = ConnectionDataSourceType.ADORecordSet;
						break;
					case "8":
						this.DataSourceType = ConnectionDataSourceType.DSP;
						break;
					case "100":
						this.DataSourceType = ConnectionDataSourceType.OLEDBDataModel;
						break;
					case "101":
						this.DataSourceType = ConnectionDataSourceType.DataFeedDataModel;
						break;
					case "102":
						this.DataSourceType = ConnectionDataSourceType.WorksheetDataModel;
						break;
					case "103":
						this.DataSourceType = ConnectionDataSourceType.TextDataModel;
						break;
				}
				// Reading this property overwrites DataSourceType, so the getter has a side
				// effect. Two reads after the stored code changes to an unlisted value both return
				// the last recognized type.
				return this.DataSourceType;
			}
		}

		/// <summary>
		/// Gets or sets whether query runs asynchronously in background.
		/// </summary>
		public override bool BackgroundRefresh
		{
			get
			{
				return this.ConnectionData.bool_1;
			}
			set
			{
				this.ConnectionData.bool_1 = value;
				this.ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		/// Gets or sets version of previous refresh.
		/// </summary>
		public override string RefreshedVersion
		{
			get
			{
				return this.ConnectionData.string_3;
			}
			set
			{
				this.ConnectionData.string_3 = value;
				this.ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		/// Gets or sets whether query saves data on save.
		/// </summary>
		public override bool SaveData
		{
			get
			{
				return this.ConnectionData.bool_2;
			}
			set
			{
				this.ConnectionData.bool_2 = value;
				this.ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		/// Gets or sets path to external file.
		/// </summary>
		public override string OdcFile
		{
			get
			{
				return this.ConnectionData.string_4;
			}
			set
			{
				this.ConnectionData.string_4 = value;
				this.ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		/// Gets or sets whether connection is kept alive between refreshes.
		/// </summary>
		public override bool KeepAlive
		{
			get
			{
				return this.ConnectionData.bool_3;
			}
			set
			{
				this.ConnectionData.bool_3 = value;
				this.ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		///  Gets or sets if for a given connection type, the connection properties that are specified in the external data connection file take precedence over any connection properties that happen to be stored in the corresponding XLSX part.
		/// </summary>
		public override bool OnlyUseConnectionFile
		{
			get
			{
				return this.ConnectionData.bool_4;
			}
			set
			{
				this.ConnectionData.bool_4 = value;
				this.ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		///  Gets or sets the entire page when set to '1', and just the part of the page identified by DataRef when set to '0'.
		/// </summary>
		public bool SourceData
		{
			get
			{
				return this.ConnectionData.bool_5;
			}
			set
			{
				this.ConnectionData.bool_5 = value;
				this.ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		/// Gets or sets whether the HTML page is formatted - '1' when whole page should be formatted as &lt;PRE&gt; tag, '0' otherwise.
		/// </summary>
		public bool ParsePre
		{
			get
			{
				return this.ConnectionData.bool_6;
			}
			set
			{
				this.ConnectionData.bool_6 = value;
				this.ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		///  Gets or sets whether source HTML page contains consecutive &lt;PRE&gt; tags.
		/// </summary>
		public bool Consecutive
		{
			get
			{
				return this.ConnectionData.bool_7;
			}
			set
			{
				this.ConnectionData.bool_7 = value;
				this.ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		/// Gets or sets if the query results are to be imported into Microsoft Excel 2000 the format
		/// </summary>
		public bool Xl2000
		{
			get
			{
				return this.ConnectionData.bool_8;
			}
			set
			{
				this.ConnectionData.bool_8 = value;
				this.ConnectionData.bool_0 = true;
			}
		}

		/// <summary>
		/// Gets or sets the URL address of a webpage.
		/// </summary>
		public string Url
		{
			get
			{
				return this.ConnectionData.string_8;
			}
			set
			{
				this.ConnectionData.string_8 = value;
				this.ConnectionData.bool_0 = true;
			}
		}
	}
}
