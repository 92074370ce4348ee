// Written for this build: the ConversionReport typed data set the VBCS compilers fill while a project is
// converted (solution, VB project, module, file header with its error, line summary), with the tables,
// rows and columns its callers use.
using System;
using System.Data;

namespace Spire.TransKing.VBCS
{
	public class ConversionReport : DataSet
	{
		public ConversionReport()
		{
			DataSetName = "ConversionReport";
			VSSolution = new VSSolutionDataTable();
			VBProject = new VBProjectDataTable();
			VBModule = new VBModuleDataTable();
			Header = new HeaderDataTable();
			Summary = new SummaryDataTable();
			Tables.AddRange(new DataTable[] { VSSolution, VBProject, VBModule, Header, Summary });
			Relate(VSSolution, VBProject, "VSSolution_Id");
			Relate(VBProject, VBModule, "VBProject_Id");
			Relate(VBModule, Header, "VBModule_Id");
			Relate(Header, Summary, "Header_Id");
		}

		public VSSolutionDataTable VSSolution { get; private set; }
		public VBProjectDataTable VBProject { get; private set; }
		public VBModuleDataTable VBModule { get; private set; }
		public HeaderDataTable Header { get; private set; }
		public SummaryDataTable Summary { get; private set; }

		private void Relate(DataTable parent, DataTable child, string key)
		{
			Relations.Add(parent.TableName + "_" + child.TableName, parent.Columns[key], child.Columns[key]).Nested = true;
		}

		/// <summary>A table whose rows carry an auto-numbered key and, past the first table, their parent's key.</summary>
		public abstract class ReportTable : DataTable
		{
			protected ReportTable(string name, string parentKey, params string[] columns) : base(name)
			{
				DataColumn key = Columns.Add(name + "_Id", typeof(int));
				key.AutoIncrement = true;
				key.ColumnMapping = MappingType.Attribute;
				foreach (string column in columns)
				{
					string[] nameAndType = column.Split(':');
					Columns.Add(nameAndType[0], nameAndType.Length > 1 ? Type.GetType("System." + nameAndType[1]) : typeof(string));
				}
				if (parentKey != null)
					Columns.Add(parentKey, typeof(int)).ColumnMapping = MappingType.Hidden;
			}

			protected DataRow AddRow(DataRow parent, params object[] values)
			{
				DataRow row = NewRow();
				for (int i = 0; i < values.Length; i++)
					row[i + 1] = values[i] ?? DBNull.Value;
				if (parent != null)
					row[Columns.Count - 1] = parent[0];
				Rows.Add(row);
				return row;
			}
		}

		public class VSSolutionDataTable : ReportTable
		{
			public VSSolutionDataTable() : base("VSSolution", null) { }
			public VSSolutionRow AddVSSolutionRow() { return (VSSolutionRow)AddRow(null); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new VSSolutionRow(builder); }
			protected override Type GetRowType() { return typeof(VSSolutionRow); }
		}

		public class VSSolutionRow : DataRow
		{
			internal VSSolutionRow(DataRowBuilder rb) : base(rb) { }
		}

		public class VBProjectDataTable : ReportTable
		{
			public VBProjectDataTable() : base("VBProject", "VSSolution_Id", "ProjectFile") { }
			public VBProjectRow AddVBProjectRow(string ProjectFile, VSSolutionRow parent) { return (VBProjectRow)AddRow(parent, ProjectFile); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new VBProjectRow(builder); }
			protected override Type GetRowType() { return typeof(VBProjectRow); }
		}

		public class VBProjectRow : DataRow
		{
			internal VBProjectRow(DataRowBuilder rb) : base(rb) { }
		}

		public class VBModuleDataTable : ReportTable
		{
			public VBModuleDataTable() : base("VBModule", "VBProject_Id") { }
			public VBModuleRow AddVBModuleRow(VBProjectRow parent) { return (VBModuleRow)AddRow(parent); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new VBModuleRow(builder); }
			protected override Type GetRowType() { return typeof(VBModuleRow); }
		}

		public class VBModuleRow : DataRow
		{
			internal VBModuleRow(DataRowBuilder rb) : base(rb) { }
		}

		public class HeaderDataTable : ReportTable
		{
			public HeaderDataTable() : base("Header", "VBModule_Id", "FileName", "FullName", "ErrorText", "StackTrace") { }
			public HeaderRow AddHeaderRow(string FileName, string FullName, string ErrorText, string StackTrace, VBModuleRow parent)
			{
				return (HeaderRow)AddRow(parent, FileName, FullName, ErrorText, StackTrace);
			}
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new HeaderRow(builder); }
			protected override Type GetRowType() { return typeof(HeaderRow); }
		}

		public class HeaderRow : DataRow
		{
			internal HeaderRow(DataRowBuilder rb) : base(rb) { }
			public string ErrorText { get { return this["ErrorText"] as string ?? string.Empty; } set { this["ErrorText"] = value; } }
			public string StackTrace { get { return this["StackTrace"] as string ?? string.Empty; } set { this["StackTrace"] = value; } }
		}

		public class SummaryDataTable : ReportTable
		{
			public SummaryDataTable() : base("Summary", "Header_Id", "Errors:Int32", "StartTime:DateTime", "EndTime:DateTime",
				"Message", "Converted:Boolean", "VBLines:Int32", "Warned:Boolean") { }
			public SummaryRow AddSummaryRow(int Errors, DateTime StartTime, DateTime EndTime, string Message, bool Converted,
				int VBLines, bool Warned, HeaderRow parent)
			{
				return (SummaryRow)AddRow(parent, Errors, StartTime, EndTime, Message, Converted, VBLines, Warned);
			}
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SummaryRow(builder); }
			protected override Type GetRowType() { return typeof(SummaryRow); }
		}

		public class SummaryRow : DataRow
		{
			internal SummaryRow(DataRowBuilder rb) : base(rb) { }
		}
	}
}
