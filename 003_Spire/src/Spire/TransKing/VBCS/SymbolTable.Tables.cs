// Written for this build: the parts of the SymbolTable typed data set that no file held (the data set's
// tables and relations, and the tables, rows and columns its callers in VirtualCompiler and the VBCS
// compilers use). Column names are the ones the callers select by ("clnProcName", "clnLineNum", ...).
using System;
using System.Data;

namespace Spire.TransKing.VBCS
{
    public partial class SymbolTable : DataSet
    {
        private SymbolsDataTable tableSymbols;
        private ImportDataTable tableImport;
        private FileDataTable tableFile;
        private InsertionLinesDataTable tableInsertionLines;
        private DeletionLinesDataTable tableDeletionLines;
        private UserControlsDataTable tableUserControls;
        private FormsDataTable tableForms;
        private ControlsDataTable tableControls;
        private FormsControlEventsDataTable tableFormsControlEvents;
        private ProceduresDataTable tableProcedures;
        private localDeclarationsDataTable tablelocalDeclarations;
        private With_StatementsDataTable tableWith_Statements;
        private ClassesDataTable tableClasses;
        private ClassDeclarationsDataTable tableClassDeclarations;
        private DataRelation relationControls_FormsControlEvents, relationForms_Controls, relationProcedures_localDeclarations,
            relationProcedures_With_Statements, relationClasses_ClassDeclarations, relationSymbols_Import, relationSymbols_File,
            relationSymbols_InsertionLines, relationSymbols_DeletionLines, relationSymbols_UserControls, relationSymbols_Forms,
            relationSymbols_Procedures, relationSymbols_Classes;

        public SymbolTable()
        {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        public SymbolsDataTable Symbols { get { return this.tableSymbols; } }
        public ImportDataTable Import { get { return this.tableImport; } }
        public FileDataTable File { get { return this.tableFile; } }
        public InsertionLinesDataTable InsertionLines { get { return this.tableInsertionLines; } }
        public DeletionLinesDataTable DeletionLines { get { return this.tableDeletionLines; } }
        public UserControlsDataTable UserControls { get { return this.tableUserControls; } }
        public FormsDataTable Forms { get { return this.tableForms; } }
        public ControlsDataTable Controls { get { return this.tableControls; } }
        public FormsControlEventsDataTable FormsControlEvents { get { return this.tableFormsControlEvents; } }
        public ProceduresDataTable Procedures { get { return this.tableProcedures; } }
        public localDeclarationsDataTable localDeclarations { get { return this.tablelocalDeclarations; } }
        public With_StatementsDataTable With_Statements { get { return this.tableWith_Statements; } }
        public ClassesDataTable Classes { get { return this.tableClasses; } }
        public ClassDeclarationsDataTable ClassDeclarations { get { return this.tableClassDeclarations; } }

        /// <summary>A column of a table written here: its name, type and mapping.</summary>
        private static DataColumn AddColumn(DataTable table, string name, Type type, MappingType mapping)
        {
            DataColumn column = new DataColumn(name, type, null, mapping);
            table.Columns.Add(column);
            return column;
        }

        /// <summary>An auto-numbered key column, as the relations' parents have.</summary>
        private static DataColumn AddKey(DataTable table, string name)
        {
            DataColumn column = AddColumn(table, name, typeof(int), MappingType.Hidden);
            column.AutoIncrement = true;
            column.AllowDBNull = false;
            column.Unique = true;
            return column;
        }

        public class SymbolsDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnName, columnCurrentFile, columnProjectFileStem, columnCurrentProcedure,
                columnVBPDirectory, columnBackupDirectory, columnMyTypeForm, columnMyTypeClass, columnSymbols_Id;
            public SymbolsDataTable() : base("Symbols")
            {
                columnName = AddColumn(this, "clnName", typeof(string), MappingType.Element);
                columnCurrentFile = AddColumn(this, "clnCurrentFile", typeof(string), MappingType.Element);
                columnProjectFileStem = AddColumn(this, "clnProjectFileStem", typeof(string), MappingType.Element);
                columnCurrentProcedure = AddColumn(this, "clnCurrentProcedure", typeof(string), MappingType.Element);
                columnVBPDirectory = AddColumn(this, "clnVBPDirectory", typeof(string), MappingType.Element);
                columnBackupDirectory = AddColumn(this, "clnBackupDirectory", typeof(string), MappingType.Element);
                columnMyTypeForm = AddColumn(this, "clnMyTypeForm", typeof(string), MappingType.Element);
                columnMyTypeClass = AddColumn(this, "clnMyTypeClass", typeof(string), MappingType.Element);
                columnSymbols_Id = AddKey(this, "Symbols_Id");
            }
            internal void InitVars() { }
            internal DataColumn Symbols_IdColumn { get { return columnSymbols_Id; } }
            public int Count { get { return Rows.Count; } }
            public SymbolsRow this[int index] { get { return (SymbolsRow)Rows[index]; } }
            public SymbolsRow AddSymbolsRow(string Name, string CurrentFile, string ProjectFileStem, string CurrentProcedure,
                string VBPDirectory, string BackupDirectory, string MyTypeForm, string MyTypeClass)
            {
                SymbolsRow row = (SymbolsRow)NewRow();
                row.ItemArray = new object[] { Name, CurrentFile, ProjectFileStem, CurrentProcedure, VBPDirectory, BackupDirectory, MyTypeForm, MyTypeClass, null };
                Rows.Add(row);
                return row;
            }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new SymbolsDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SymbolsRow(builder); }
            protected override Type GetRowType() { return typeof(SymbolsRow); }
        }

        public class SymbolsRow : DataRow
        {
            internal SymbolsRow(DataRowBuilder rb) : base(rb) { }
            private string Text(string column) { return IsNull(column) ? string.Empty : (string)this[column]; }
            public string CurrentFile { get { return Text("clnCurrentFile"); } set { this["clnCurrentFile"] = value; } }
            public string ProjectFileStem { get { return Text("clnProjectFileStem"); } set { this["clnProjectFileStem"] = value; } }
            public string CurrentProcedure { get { return Text("clnCurrentProcedure"); } set { this["clnCurrentProcedure"] = value; } }
            public string VBPDirectory { get { return Text("clnVBPDirectory"); } set { this["clnVBPDirectory"] = value; } }
            public string BackupDirectory { get { return Text("clnBackupDirectory"); } set { this["clnBackupDirectory"] = value; } }
        }

        public class SymbolsRowChangeEvent : EventArgs
        {
            public SymbolsRowChangeEvent(SymbolsRow row, DataRowAction action) { Row = row; Action = action; }
            public SymbolsRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class ImportDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnSymbols_Id;
            public ImportDataTable() : base("Import")
            {
                AddColumn(this, "clnImportName", typeof(string), MappingType.Element);
                columnSymbols_Id = AddColumn(this, "Symbols_Id", typeof(int), MappingType.Hidden);
            }
            internal void InitVars() { }
            internal DataColumn Symbols_IdColumn { get { return columnSymbols_Id; } }
            public ImportRow AddImportRow(string ImportName, SymbolsRow parentSymbolsRow)
            {
                ImportRow row = (ImportRow)NewRow();
                row.ItemArray = new object[] { ImportName, parentSymbolsRow[8] };
                Rows.Add(row);
                return row;
            }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new ImportDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ImportRow(builder); }
            protected override Type GetRowType() { return typeof(ImportRow); }
        }

        public class ImportRow : DataRow
        {
            internal ImportRow(DataRowBuilder rb) : base(rb) { }
        }

        public class ImportRowChangeEvent : EventArgs
        {
            public ImportRowChangeEvent(ImportRow row, DataRowAction action) { Row = row; Action = action; }
            public ImportRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class FileDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnSymbols_Id;
            public FileDataTable() : base("File")
            {
                AddColumn(this, "RelPath", typeof(string), MappingType.Element);
                columnSymbols_Id = AddColumn(this, "Symbols_Id", typeof(int), MappingType.Hidden);
            }
            internal void InitVars() { }
            internal DataColumn Symbols_IdColumn { get { return columnSymbols_Id; } }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new FileDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FileRow(builder); }
            protected override Type GetRowType() { return typeof(FileRow); }
        }

        public class FileRow : DataRow
        {
            internal FileRow(DataRowBuilder rb) : base(rb) { }
        }

        public class FileRowChangeEvent : EventArgs
        {
            public FileRowChangeEvent(FileRow row, DataRowAction action) { Row = row; Action = action; }
            public FileRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class InsertionLinesDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnSymbols_Id;
            public InsertionLinesDataTable() : base("InsertionLines")
            {
                AddColumn(this, "clnLineNum", typeof(int), MappingType.Element);
                AddColumn(this, "clnInsertLine", typeof(int), MappingType.Element);
                AddColumn(this, "clnLineText", typeof(string), MappingType.Element);
                columnSymbols_Id = AddColumn(this, "Symbols_Id", typeof(int), MappingType.Hidden);
            }
            internal void InitVars() { }
            internal DataColumn Symbols_IdColumn { get { return columnSymbols_Id; } }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new InsertionLinesDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new InsertionLinesRow(builder); }
            protected override Type GetRowType() { return typeof(InsertionLinesRow); }
        }

        public class InsertionLinesRow : DataRow
        {
            internal InsertionLinesRow(DataRowBuilder rb) : base(rb) { }
            public int LineNumber { get { return (int)this["clnLineNum"]; } set { this["clnLineNum"] = value; } }
        }

        public class InsertionLinesRowChangeEvent : EventArgs
        {
            public InsertionLinesRowChangeEvent(InsertionLinesRow row, DataRowAction action) { Row = row; Action = action; }
            public InsertionLinesRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public partial class DeletionLinesDataTable
        {
            private DataColumn columnDeleteLineNumbers, columnSymbols_Id;
            private DeletionLinesRowChangeEventHandler fDeletionLinesRowChanged, fDeletionLinesRowChanging, fDeletionLinesRowDeleted, fDeletionLinesRowDeleting;
            public DeletionLinesDataTable() : base("DeletionLines") { InitClass(); }
            internal DataColumn DeleteLineNumbersColumn { get { return columnDeleteLineNumbers; } }
            internal DataColumn Symbols_IdColumn { get { return columnSymbols_Id; } }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
        }

        public partial class UserControlsDataTable
        {
            public UserControlsDataTable() : base("UserControls") { InitClass(); }
        }

        public partial class FormsDataTable
        {
            public FormsDataTable() : base("Forms") { InitClass(); }
        }

        public partial class FormsRow
        {
            internal FormsRow(DataRowBuilder rb) : base(rb) { this.tableForms = (FormsDataTable)this.Table; }
        }

        public class FormsRowChangeEvent : EventArgs
        {
            public FormsRowChangeEvent(FormsRow row, DataRowAction action) { Row = row; Action = action; }
            public FormsRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class ControlsDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnControls_Id, columnForms_Id;
            public ControlsDataTable() : base("Controls")
            {
                AddColumn(this, "clnControlName", typeof(string), MappingType.Element);
                columnControls_Id = AddKey(this, "Controls_Id");
                columnForms_Id = AddColumn(this, "Forms_Id", typeof(int), MappingType.Hidden);
            }
            internal void InitVars() { }
            internal DataColumn Controls_IdColumn { get { return columnControls_Id; } }
            internal DataColumn Forms_IdColumn { get { return columnForms_Id; } }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new ControlsDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ControlsRow(builder); }
            protected override Type GetRowType() { return typeof(ControlsRow); }
        }

        public class ControlsRow : DataRow
        {
            internal ControlsRow(DataRowBuilder rb) : base(rb) { }
        }

        public class ControlsRowChangeEvent : EventArgs
        {
            public ControlsRowChangeEvent(ControlsRow row, DataRowAction action) { Row = row; Action = action; }
            public ControlsRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class FormsControlEventsDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnControls_Id;
            public FormsControlEventsDataTable() : base("FormsControlEvents")
            {
                AddColumn(this, "clnEventName", typeof(string), MappingType.Element);
                columnControls_Id = AddColumn(this, "Controls_Id", typeof(int), MappingType.Hidden);
            }
            internal void InitVars() { }
            internal DataColumn Controls_IdColumn { get { return columnControls_Id; } }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new FormsControlEventsDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FormsControlEventsRow(builder); }
            protected override Type GetRowType() { return typeof(FormsControlEventsRow); }
        }

        public class FormsControlEventsRow : DataRow
        {
            internal FormsControlEventsRow(DataRowBuilder rb) : base(rb) { }
        }

        public class FormsControlEventsRowChangeEvent : EventArgs
        {
            public FormsControlEventsRowChangeEvent(FormsControlEventsRow row, DataRowAction action) { Row = row; Action = action; }
            public FormsControlEventsRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class ProceduresDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnProcedures_Id, columnSymbols_Id;
            public ProceduresDataTable() : base("Procedures")
            {
                AddColumn(this, "clnProcName", typeof(string), MappingType.Element);
                AddColumn(this, "clnCheckForRecursive", typeof(bool), MappingType.Element);
                columnProcedures_Id = AddKey(this, "Procedures_Id");
                columnSymbols_Id = AddColumn(this, "Symbols_Id", typeof(int), MappingType.Hidden);
            }
            internal void InitVars() { }
            internal DataColumn Procedures_IdColumn { get { return columnProcedures_Id; } }
            internal DataColumn Symbols_IdColumn { get { return columnSymbols_Id; } }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new ProceduresDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProceduresRow(builder); }
            protected override Type GetRowType() { return typeof(ProceduresRow); }
        }

        public class ProceduresRow : DataRow
        {
            internal ProceduresRow(DataRowBuilder rb) : base(rb) { }
            public bool CheckForRecursive
            {
                get { return !IsNull("clnCheckForRecursive") && (bool)this["clnCheckForRecursive"]; }
                set { this["clnCheckForRecursive"] = value; }
            }
            public localDeclarationsRow[] GetlocalDeclarationsRows()
            {
                return (localDeclarationsRow[])GetChildRows(((SymbolTable)Table.DataSet).relationProcedures_localDeclarations);
            }
            public With_StatementsRow[] GetWith_StatementsRows()
            {
                return (With_StatementsRow[])GetChildRows(((SymbolTable)Table.DataSet).relationProcedures_With_Statements);
            }
        }

        public class ProceduresRowChangeEvent : EventArgs
        {
            public ProceduresRowChangeEvent(ProceduresRow row, DataRowAction action) { Row = row; Action = action; }
            public ProceduresRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class localDeclarationsDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnProcedures_Id;
            public localDeclarationsDataTable() : base("localDeclarations")
            {
                AddColumn(this, "clnLocalSymbolName", typeof(string), MappingType.Element);
                AddColumn(this, "clnLocalSymbolType", typeof(string), MappingType.Element);
                AddColumn(this, "clnLocalReplacementSymbolType", typeof(string), MappingType.Element);
                AddColumn(this, "clnLineLocated", typeof(int), MappingType.Element);
                columnProcedures_Id = AddColumn(this, "Procedures_Id", typeof(int), MappingType.Hidden);
            }
            internal void InitVars() { }
            internal DataColumn Procedures_IdColumn { get { return columnProcedures_Id; } }
            public localDeclarationsRow AddlocalDeclarationsRow(string localSymbolName, string localSymbolType,
                string localReplacementSymbolType, int LineLocated, ProceduresRow parentProceduresRow)
            {
                localDeclarationsRow row = (localDeclarationsRow)NewRow();
                row.ItemArray = new object[] { localSymbolName, localSymbolType, localReplacementSymbolType, LineLocated, parentProceduresRow["Procedures_Id"] };
                Rows.Add(row);
                return row;
            }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new localDeclarationsDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new localDeclarationsRow(builder); }
            protected override Type GetRowType() { return typeof(localDeclarationsRow); }
        }

        public class localDeclarationsRow : DataRow
        {
            internal localDeclarationsRow(DataRowBuilder rb) : base(rb) { }
            private string Text(string column) { return IsNull(column) ? string.Empty : (string)this[column]; }
            public string localSymbolName { get { return Text("clnLocalSymbolName"); } set { this["clnLocalSymbolName"] = value; } }
            public string localSymbolType { get { return Text("clnLocalSymbolType"); } set { this["clnLocalSymbolType"] = value; } }
            public string localReplacementSymbolType { get { return Text("clnLocalReplacementSymbolType"); } set { this["clnLocalReplacementSymbolType"] = value; } }
        }

        public class localDeclarationsRowChangeEvent : EventArgs
        {
            public localDeclarationsRowChangeEvent(localDeclarationsRow row, DataRowAction action) { Row = row; Action = action; }
            public localDeclarationsRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class With_StatementsDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnProcedures_Id;
            public With_StatementsDataTable() : base("With_Statements")
            {
                AddColumn(this, "clnWithVariable", typeof(string), MappingType.Element);
                AddColumn(this, "clnStartLine", typeof(int), MappingType.Element);
                AddColumn(this, "clnEndLine", typeof(int), MappingType.Element);
                columnProcedures_Id = AddColumn(this, "Procedures_Id", typeof(int), MappingType.Hidden);
            }
            internal void InitVars() { }
            internal DataColumn Procedures_IdColumn { get { return columnProcedures_Id; } }
            public With_StatementsRow AddWith_StatementsRow(string WithVariable, int StartLine, int EndLine, ProceduresRow parentProceduresRow)
            {
                With_StatementsRow row = (With_StatementsRow)NewRow();
                row.ItemArray = new object[] { WithVariable, StartLine, EndLine, parentProceduresRow["Procedures_Id"] };
                Rows.Add(row);
                return row;
            }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new With_StatementsDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new With_StatementsRow(builder); }
            protected override Type GetRowType() { return typeof(With_StatementsRow); }
        }

        public class With_StatementsRow : DataRow
        {
            internal With_StatementsRow(DataRowBuilder rb) : base(rb) { }
            public string WithVariable { get { return IsNull("clnWithVariable") ? string.Empty : (string)this["clnWithVariable"]; } set { this["clnWithVariable"] = value; } }
            public int EndLine { get { return (int)this["clnEndLine"]; } set { this["clnEndLine"] = value; } }
        }

        public class With_StatementsRowChangeEvent : EventArgs
        {
            public With_StatementsRowChangeEvent(With_StatementsRow row, DataRowAction action) { Row = row; Action = action; }
            public With_StatementsRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class ClassesDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnClasses_Id, columnSymbols_Id;
            public ClassesDataTable() : base("Classes")
            {
                AddColumn(this, "clnClassName", typeof(string), MappingType.Element);
                columnClasses_Id = AddKey(this, "Classes_Id");
                columnSymbols_Id = AddColumn(this, "Symbols_Id", typeof(int), MappingType.Hidden);
            }
            internal void InitVars() { }
            internal DataColumn Classes_IdColumn { get { return columnClasses_Id; } }
            internal DataColumn Symbols_IdColumn { get { return columnSymbols_Id; } }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new ClassesDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ClassesRow(builder); }
            protected override Type GetRowType() { return typeof(ClassesRow); }
        }

        public class ClassesRow : DataRow
        {
            internal ClassesRow(DataRowBuilder rb) : base(rb) { }
        }

        public class ClassesRowChangeEvent : EventArgs
        {
            public ClassesRowChangeEvent(ClassesRow row, DataRowAction action) { Row = row; Action = action; }
            public ClassesRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public partial class ClassDeclarationsDataTable
        {
            private DataColumn columnClassSymbolName, columnClassSymbolType, columnClasses_Id;
            private ClassDeclarationsRowChangeEventHandler fClassDeclarationsRowDeleted, fClassDeclarationsRowDeleting;
            public ClassDeclarationsDataTable() : base("ClassDeclarations")
            {
                columnClassSymbolName = AddColumn(this, "clnClassSymbolName", typeof(string), MappingType.Element);
                columnClassSymbolType = AddColumn(this, "clnClassSymbolType", typeof(string), MappingType.Element);
                columnClasses_Id = AddColumn(this, "Classes_Id", typeof(int), MappingType.Hidden);
            }
            internal void InitVars() { }
            internal DataColumn ClassSymbolNameColumn { get { return columnClassSymbolName; } }
            internal DataColumn ClassSymbolTypeColumn { get { return columnClassSymbolType; } }
            internal DataColumn Classes_IdColumn { get { return columnClasses_Id; } }
            public System.Collections.IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override DataTable CreateInstance() { return new ClassDeclarationsDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ClassDeclarationsRow(builder); }
            protected override Type GetRowType() { return typeof(ClassDeclarationsRow); }
        }
    }
}
