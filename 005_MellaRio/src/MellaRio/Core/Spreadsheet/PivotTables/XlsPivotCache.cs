using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Spreadsheet.XmlSerialization;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
	/// <summary>
	/// Written from its callers (no file of the part holds it under any name): one pivot cache of a
	/// workbook, as the pivot cache definition readers fill it and the writers save it. It keeps the
	/// cache's relation id and index, the refresh and version settings of its definition, its data
	/// source (kind, range or range name, external relation), the elements the readers preserve
	/// unparsed by name and the relations of its part. A new cache saves its data (IsSaveData) and
	/// takes its data from a worksheet until a reader sets otherwise. The cache fields and the
	/// record value encoders (CacheFields, PackValue, EncodeRecordValue, tx) are left out: their field
	/// collection is not in the build yet.
	/// </summary>
	internal class XlsPivotCache
	{
		private readonly Dictionary<string, Stream> preservedElements = new Dictionary<string, Stream>();

		/// <summary>Creates a cache of a workbook; callers hand in the workbook's application object
		/// first. No caller asks a cache for either, so it keeps neither.</summary>
		internal XlsPivotCache(object application, object workbook)
		{
			IsSaveData = true;
			SourceType = DataSourceType.Worksheet;
		}

		/// <summary>The cache's position in the workbook's cache list.</summary>
		public int Index { get; set; }
		public string RelationId { get; set; }

		// The definition's refresh and version settings.
		public DateTime RefreshDate { get; set; }
		public string RefreshedBy { get; set; }
		public int CreatedVersion { get; set; }
		public int RefreshedVersion { get; set; }
		public int MinRefreshableVersion { get; set; }
		public bool IsBackgroundQuery { get; set; }
		public bool EnableRefresh { get; set; }
		public bool IsRefreshOnLoad { get; set; }
		public bool IsInvalidData { get; set; }
		public bool IsOptimizedCache { get; set; }
		public bool IsUpgradeOnRefresh { get; set; }
		public bool SupportAdvancedDrill { get; set; }
		public bool IsSupportSubQuery { get; set; }
		public bool IsSaveData { get; set; }

		// The data source.
		public DataSourceType SourceType { get; set; }
		public IXLSRange SourceRange { get; set; }
		/// <summary>The defined name the worksheet source refers to, when it names one.</summary>
		public string RangeName { get; set; }
		public bool HasNamedRange { get { return !string.IsNullOrEmpty(RangeName); } }
		/// <summary>The relation of an external source's workbook, kept as read.</summary>
		public RelationEntry PreservedExtenalRelation { get; set; }

		/// <summary>The records of the cache: the source range's rows below its header row.</summary>
		public int RecordCount
		{
			get
			{
				if (SourceRange == null)
				{
					return 0;
				}
				return Math.Max(SourceRange.Rows.Length - 1, 0);
			}
		}

		/// <summary>The elements the readers keep unparsed, by element name, written back as read.</summary>
		public Dictionary<string, Stream> PreservedElements { get { return preservedElements; } }
		/// <summary>The definition's extension list, kept as read.</summary>
		public Stream ExtStream { get; set; }

		/// <summary>Whether the cache's records part is saved with it.</summary>
		public bool HasCacheRecords { get; set; }
		/// <summary>The relations of the cache's part, as read.</summary>
		internal RelationsCollection preservedCacheRelations;
	}
}
