/*
 * Defines the typed tables, rows and row-change event arguments for three tables in the
 * SymbolTable DataSet: deletion lines, user controls and forms. Each table builds its columns in
 * InitClass and keeps them in fields. InitVars re-binds those fields after a Clone, and
 * NewRowFromBuilder creates the typed row, so a row this table creates can be cast to its typed
 * class. Rows read and write cells through the cached column fields and reach their parent Symbols
 * row through a relation in ParentRelations. Each base row notification goes first to the
 * DataTable base and then to a typed event, whose handlers are kept in private delegate fields.
 */
using System ;
using System.ComponentModel ;
using System.Data ;
using System.Xml.Serialization ;
using System.Diagnostics ;

namespace Spire.TransKing.VBCS
{
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class SymbolTable : DataSet
    {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class DeletionLinesDataTable : DataTable , System.Collections.IEnumerable
        {

            /// <summary>
            /// The base Clone builds the new table through CreateInstance and copies the schema.
            /// InitVars must then run so the clone's column fields point at the clone's own
            /// columns; without it, the typed accessors on the copy would not refer to the copy's
            /// columns.
            /// </summary>
            public override DataTable Clone ()
            {
                DeletionLinesDataTable cln = ( ( DeletionLinesDataTable ) ( base.Clone () ) ) ;
                cln.InitVars () ;
                return cln ;
            }

            /// <summary>
            /// The DataTable base calls this when it needs a blank table of the same kind, as in
            /// Clone, so the copy is a DeletionLinesDataTable and the cast in Clone succeeds.
            /// </summary>
            protected override DataTable  CreateInstance ()
            {
                return new DeletionLinesDataTable () ;
            }

            /// <summary>
            /// Re-binds each cached column field by looking up an existing column in Columns by the
            /// string Module.a returns. A name with no matching column sets the field to null,
            /// because the string indexer of the column collection returns null rather than
            /// throwing.
            /// </summary>
            internal void InitVars ()
            {
                columnDeleteLineNumbers = base.Columns [ Module.a("", 6) ] ;
                columnSymbols_Id = base.Columns [ Module.a("", 6) ] ;
            }

            /// <summary>
            /// Creates the two integer columns in a fixed order; position matters wherever cells
            /// are filled through ItemArray. The second column is mapped Hidden, so the DataSet's
            /// XML output does not write it as an element or attribute.
            /// </summary>
            private void InitClass ()
            {
                columnDeleteLineNumbers = new DataColumn ( Module.a("", 14) , typeof ( int ) , null , MappingType.Element ) ;
                base.Columns.Add ( columnDeleteLineNumbers ) ;
                columnSymbols_Id = new DataColumn ( Module.a("", 14) , typeof ( int ) , null , MappingType.Hidden ) ;
                base.Columns.Add ( columnSymbols_Id ) ;
            }

            /// <summary>
            /// Returns a detached row with the table's schema and default values. It is not in Rows
            /// until it is added, and the cast holds because NewRowFromBuilder creates each row as
            /// a DeletionLinesRow.
            /// </summary>
            public DeletionLinesRow NewDeletionLinesRow ()
            {
                return ( ( DeletionLinesRow ) ( base.NewRow () ) ) ;
            }

            /// <summary>
            /// The base NewRow creates rows through this hook. Returning the typed row here is what
            /// makes the casts in NewDeletionLinesRow, in the indexer-style accessors and in the
            /// event forwarding valid.
            /// </summary>
            protected override DataRow  NewRowFromBuilder ( DataRowBuilder  builder )
            {
                return new DeletionLinesRow ( builder ) ;
            }

            /// <summary>
            /// Tells the base which row class this table produces; the base uses it, for example,
            /// when it allocates typed row arrays.
            /// </summary>
            protected override Type  GetRowType ()
            {
                return typeof ( DeletionLinesRow ) ;
            }

            /// <summary>
            /// The base handling runs first, so the plain RowChanged event fires before the typed
            /// one. The typed event fires only when a handler is attached, and it wraps the same
            /// row and action.
            /// </summary>
            protected override void  OnRowChanged ( DataRowChangeEventArgs  e )
            {
                base.OnRowChanged ( e ) ;
                if ( ( this.fDeletionLinesRowChanged != null ) )
                {
                    this.fDeletionLinesRowChanged ( this , new DeletionLinesRowChangeEvent ( ( ( DeletionLinesRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            /// <summary>
            /// Same forwarding pattern as OnRowChanged, but the base raises it before the change is
            /// applied.
            /// </summary>
            protected override void  OnRowChanging ( DataRowChangeEventArgs  e )
            {
                base.OnRowChanging ( e ) ;
                if ( ( this.fDeletionLinesRowChanging != null ) )
                {
                    this.fDeletionLinesRowChanging ( this , new DeletionLinesRowChangeEvent ( ( ( DeletionLinesRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            /// <summary>
            /// Raised after a deletion. The row passed on is then in the Deleted state, so reading
            /// its current cells through the typed properties throws.
            /// </summary>
            protected override void  OnRowDeleted ( DataRowChangeEventArgs  e )
            {
                base.OnRowDeleted ( e ) ;
                if ( ( this.fDeletionLinesRowDeleted != null ) )
                {
                    this.fDeletionLinesRowDeleted ( this , new DeletionLinesRowChangeEvent ( ( ( DeletionLinesRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            /// <summary>
            /// Raised before the deletion takes effect, while the row's values can still be read.
            /// </summary>
            protected override void  OnRowDeleting ( DataRowChangeEventArgs  e )
            {
                base.OnRowDeleting ( e ) ;
                if ( ( this.fDeletionLinesRowDeleting != null ) )
                {
                    this.fDeletionLinesRowDeleting ( this , new DeletionLinesRowChangeEvent ( ( ( DeletionLinesRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            /// <summary>
            /// Removes the row from Rows at once instead of marking it Deleted as DataRow.Delete
            /// does, so no pending deletion is left for change tracking.
            /// </summary>
            public void RemoveDeletionLinesRow ( DeletionLinesRow row )
            {
                this.Rows.Remove ( row ) ;
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [
         DebuggerStepThroughAttribute ()
        ]
        public class DeletionLinesRow : DataRow
        {

            /// <summary>
            /// The owning table, cached at construction so the properties can reach its column
            /// fields without casting Table on every access.
            /// </summary>
            private DeletionLinesDataTable tableDeletionLines ;

            /// <summary>
            /// Integer cell of the first column. When the cell holds DBNull, the unboxing cast
            /// throws InvalidCastException, which is rethrown as StrongTypingException; check
            /// IsDeleteLineNumbersNull first.
            /// </summary>
            public int DeleteLineNumbers
            {
                get
                {
                    try
                    {
                        return ( ( int ) ( this [ this.tableDeletionLines.DeleteLineNumbersColumn ] ) ) ;
                    }
                    catch ( InvalidCastException e )
                    {
                        throw new StrongTypingException ( Module.a("", 9) , e ) ;
                    }


                }
                // The assignment goes through the base indexer, so the value is checked against
                // the column's int type and the table's change notifications fire.
                set
                {
                    this [ this.tableDeletionLines.DeleteLineNumbersColumn ] = value ;
                }
            }

            /// <summary>
            /// Parent Symbols row, reached through a relation looked up in ParentRelations by a
            /// Module.a string. GetParentRow returns null when no parent row matches the key.
            /// SetParentRow re-links the row by copying the parent's key values into this row's
            /// child columns.
            /// </summary>
            public SymbolsRow SymbolsRow
            {
                get
                {
                    return ( ( SymbolsRow ) ( this.GetParentRow ( this.Table.ParentRelations [ Module.a("", 6) ] ) ) ) ;
                }
                set
                {
                    this.SetParentRow ( value , this.Table.ParentRelations [ Module.a("", 13) ] ) ;
                }
            }

            /// <summary>
            /// Called from the table's NewRowFromBuilder, where Table is a DeletionLinesDataTable,
            /// so this cast holds there.
            /// </summary>
            internal DeletionLinesRow ( DataRowBuilder  rb ) : 
                    base ( rb )
            {
                this.tableDeletionLines = ( ( DeletionLinesDataTable ) ( this.Table ) ) ;
            }

            /// <summary>
            /// Call this before reading DeleteLineNumbers to avoid the StrongTypingException that a
            /// null cell causes.
            /// </summary>
            public bool IsDeleteLineNumbersNull ()
            {
                return this.IsNull ( this.tableDeletionLines.DeleteLineNumbersColumn ) ;
            }

            /// <summary>
            /// Writes DBNull rather than a C# null, because DBNull is how the table stores an empty
            /// cell and is what IsDeleteLineNumbersNull tests for.
            /// </summary>
            public void SetDeleteLineNumbersNull ()
            {
                this [ this.tableDeletionLines.DeleteLineNumbersColumn ] = System.Convert.DBNull ;
            }
        }

        /// <summary>
        /// Event data for the typed DeletionLines events: the typed row and the DataRowAction from
        /// the base notification, both fixed at construction.
        /// </summary>
        [
         DebuggerStepThroughAttribute ()
        ]
        public class DeletionLinesRowChangeEvent : EventArgs
        {

            private DeletionLinesRow eventRow ;

            private DataRowAction eventAction ;

            public DeletionLinesRow Row
            {
                get
                {
                    return this.eventRow ;
                }
            }

            public DataRowAction Action
            {
                get
                {
                    return this.eventAction ;
                }
            }

            public DeletionLinesRowChangeEvent ( DeletionLinesRow  row ,  DataRowAction  action )
            {
                this.eventRow = row ;
                this.eventAction = action ;
            }
        }


        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [
         DebuggerStepThroughAttribute ()
        ]
        public partial class UserControlsDataTable : DataTable , System.Collections.IEnumerable
        {

            /// <summary>
            /// Cached column fields, set by InitClass when the schema is built or by InitVars after
            /// a copy. The row properties read and write cells through them.
            /// </summary>
            private DataColumn columnControlName ;

            private DataColumn columnControlType ;

            private DataColumn columnControlAlias ;

            private DataColumn columnSymbols_Id ;

            /// <summary>
            /// Backing handler lists for the four typed events. Each stays null until a handler is
            /// added, which is what the null checks in the On overrides test.
            /// </summary>
            private UserControlsRowChangeEventHandler fUserControlsRowChanged ;

            private UserControlsRowChangeEventHandler fUserControlsRowChanging ;

            private UserControlsRowChangeEventHandler fUserControlsRowDeleted ;

            private UserControlsRowChangeEventHandler fUserControlsRowDeleting ;

            /// <summary>
            ///Gets the number of rows in this table.
            ///</summary>
            [
             Browsable ( false )
            ]
            public int Count
            {
                // Counts every row in Rows, including rows marked Deleted that have not yet been
                // accepted.
                get
                {
                    return this.Rows.Count ;
                }
            }

            /// <summary>
            /// Internal accessors that let UserControlsRow reach the cached columns without a name
            /// lookup on every cell access.
            /// </summary>
            internal DataColumn ControlNameColumn
            {
                get
                {
                    return this.columnControlName ;
                }
            }

            internal DataColumn ControlTypeColumn
            {
                get
                {
                    return this.columnControlType ;
                }
            }

            internal DataColumn ControlAliasColumn
            {
                get
                {
                    return this.columnControlAlias ;
                }
            }

            internal DataColumn Symbols_IdColumn
            {
                get
                {
                    return this.columnSymbols_Id ;
                }
            }

            /// <summary>
            /// Typed positional access. The cast holds because rows come from NewRowFromBuilder,
            /// and an index outside 0 to Count-1 throws from Rows.
            /// </summary>
            public UserControlsRow this[int index]  {
                get {
                    return ( ( UserControlsRow ) ( this.Rows [ index ] ) ) ;
                }
            }

            /// <summary>
            /// Custom add and remove build the handler chain with Delegate.Combine and
            /// Delegate.Remove. Removing a handler that was never added leaves the chain unchanged,
            /// and removing the last one sets the field back to null.
            /// </summary>
            public event UserControlsRowChangeEventHandler UserControlsRowChanged
            {
                add
                {
                    this.fUserControlsRowChanged = ( UserControlsRowChangeEventHandler ) System.Delegate.Combine ( this.fUserControlsRowChanged , value ) ;
                }
                remove
                {
                    this.fUserControlsRowChanged = ( UserControlsRowChangeEventHandler ) System.Delegate.Remove ( this.fUserControlsRowChanged , value ) ;
                }
            }

            public event UserControlsRowChangeEventHandler UserControlsRowChanging
            {
                add
                {
                    this.fUserControlsRowChanging = ( UserControlsRowChangeEventHandler ) System.Delegate.Combine ( this.fUserControlsRowChanging , value ) ;
                }
                remove
                {
                    this.fUserControlsRowChanging = ( UserControlsRowChangeEventHandler ) System.Delegate.Remove ( this.fUserControlsRowChanging , value ) ;
                }
            }

            public event UserControlsRowChangeEventHandler UserControlsRowDeleted
            {
                add
                {
                    this.fUserControlsRowDeleted = ( UserControlsRowChangeEventHandler ) System.Delegate.Combine ( this.fUserControlsRowDeleted , value ) ;
                }
                remove
                {
                    this.fUserControlsRowDeleted = ( UserControlsRowChangeEventHandler ) System.Delegate.Remove ( this.fUserControlsRowDeleted , value ) ;
                }
            }

            public event UserControlsRowChangeEventHandler UserControlsRowDeleting
            {
                add
                {
                    this.fUserControlsRowDeleting = ( UserControlsRowChangeEventHandler ) System.Delegate.Combine ( this.fUserControlsRowDeleting , value ) ;
                }
                remove
                {
                    this.fUserControlsRowDeleting = ( UserControlsRowChangeEventHandler ) System.Delegate.Remove ( this.fUserControlsRowDeleting , value ) ;
                }
            }

            /// <summary>
            /// Copy constructor that takes its name and settings from another table. CaseSensitive,
            /// Locale and Namespace are copied only when they differ from the source's DataSet;
            /// otherwise this table keeps inheriting them. The source must belong to a DataSet, or
            /// reading table.DataSet throws NullReferenceException.
            /// </summary>
            internal UserControlsDataTable ( DataTable  table ) : 
                    base ( table.TableName )
            {
                if ( ( table.CaseSensitive != table.DataSet.CaseSensitive ) )
                {
                    this.CaseSensitive = table.CaseSensitive ;
                }
                // Locales are compared by culture name, so two CultureInfo objects for the same
                // culture count as equal and nothing is copied.
                if ( ( table.Locale.ToString () != table.DataSet.Locale.ToString () ) )
                {
                    this.Locale = table.Locale ;
                }
                if ( ( table.Namespace != table.DataSet.Namespace ) )
                {
                    this.Namespace = table.Namespace ;
                }
                // Prefix, MinimumCapacity and DisplayExpression are copied unconditionally.
                // Columns and rows are not copied here.
                this.Prefix = table.Prefix ;
                this.MinimumCapacity = table.MinimumCapacity ;
                this.DisplayExpression = table.DisplayExpression ;
            }

            /// <summary>
            /// Adds a row made by NewUserControlsRow. Rows.Add throws if the row already belongs to
            /// a table, and it fires the Add notifications.
            /// </summary>
            public void AddUserControlsRow ( UserControlsRow  row )
            {
                this.Rows.Add ( row ) ;
            }

            /// <summary>
            /// Creates, fills and adds a row in one call. ItemArray fills cells by position, so the
            /// array must follow InitClass's order: name, type, alias, then the parent key. The key
            /// comes from index 8 of the parent row; for example, a parent whose ninth cell holds 5
            /// gives this row Symbols_Id 5. A null parent throws NullReferenceException before
            /// anything is added.
            /// </summary>
            public UserControlsRow AddUserControlsRow ( string  ControlName ,  string  ControlType ,  string  ControlAlias ,  SymbolsRow  parentSymbolsRowBySymbols_UserControls)
            {
                UserControlsRow rowUserControlsRow =( ( UserControlsRow ) ( this.NewRow () ) ) ;
                rowUserControlsRow.ItemArray = new object[4] {ControlName, ControlType, ControlAlias, parentSymbolsRowBySymbols_UserControls [ 8 ]  } ;
                // Adding fires the change notifications with the Add action before the row is
                // returned.
                this.Rows.Add ( rowUserControlsRow ) ;
                return  rowUserControlsRow;
            }

            /// <summary>
            /// Enumerates the untyped Rows collection, so each item in a foreach needs a cast to
            /// UserControlsRow.
            /// </summary>
            public virtual System.Collections.IEnumerator GetEnumerator ()
            {
                return this.Rows.GetEnumerator () ;
            }

            /// <summary>
            /// Same as the other Clone methods: InitVars re-points the copy's column fields at its
            /// own columns.
            /// </summary>
            public override DataTable Clone ()
            {
                UserControlsDataTable cln = ( ( UserControlsDataTable ) ( base.Clone () ) ) ;
                cln.InitVars () ;
                return cln ;
            }

            protected override DataTable  CreateInstance ()
            {
                return new UserControlsDataTable () ;
            }

            /// <summary>
            /// Looks up the four columns by Module.a strings; a missing name leaves that field
            /// null.
            /// </summary>
            internal void InitVars ()
            {
                columnControlName = base.Columns [ Module.a("", 4) ] ;
                columnControlType = base.Columns [ Module.a("", 4) ] ;
                columnControlAlias = base.Columns [ Module.a("", 4) ] ;
                columnSymbols_Id = base.Columns [ Module.a("", 4) ] ;
            }

            /// <summary>
            /// Builds the schema: three string columns written as XML elements, then a hidden
            /// integer key column that links to the parent Symbols row. The order of the Add calls
            /// fixes positions 0 to 3, which AddUserControlsRow depends on.
            /// </summary>
            private void InitClass ()
            {
                columnControlName = new DataColumn ( Module.a("", 10) , typeof ( string ) , null , MappingType.Element ) ;
                base.Columns.Add ( columnControlName ) ;
                columnControlType = new DataColumn ( Module.a("", 10) , typeof ( string ) , null , MappingType.Element ) ;
                base.Columns.Add ( columnControlType ) ;
                columnControlAlias = new DataColumn ( Module.a("", 10) , typeof ( string ) , null , MappingType.Element ) ;
                base.Columns.Add ( columnControlAlias ) ;
                columnSymbols_Id = new DataColumn ( Module.a("", 10) , typeof ( int ) , null , MappingType.Hidden ) ;
                base.Columns.Add ( columnSymbols_Id ) ;
            }

            public UserControlsRow NewUserControlsRow ()
            {
                return ( ( UserControlsRow ) ( base.NewRow () ) ) ;
            }

            protected override DataRow  NewRowFromBuilder ( DataRowBuilder  builder )
            {
                return new UserControlsRow ( builder ) ;
            }

            protected override Type  GetRowType ()
            {
                return typeof ( UserControlsRow ) ;
            }

            /// <summary>
            /// Base handling first, then the typed event if a handler is attached; this is the same
            /// forwarding used by all four overrides below.
            /// </summary>
            protected override void  OnRowChanged ( DataRowChangeEventArgs  e )
            {
                base.OnRowChanged ( e ) ;
                if ( ( this.fUserControlsRowChanged != null ) )
                {
                    this.fUserControlsRowChanged ( this , new UserControlsRowChangeEvent ( ( ( UserControlsRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            protected override void  OnRowChanging ( DataRowChangeEventArgs  e )
            {
                base.OnRowChanging ( e ) ;
                if ( ( this.fUserControlsRowChanging != null ) )
                {
                    this.fUserControlsRowChanging ( this , new UserControlsRowChangeEvent ( ( ( UserControlsRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            /// <summary>
            /// The row passed on is in the Deleted state here, so its typed properties cannot be
            /// read.
            /// </summary>
            protected override void  OnRowDeleted ( DataRowChangeEventArgs  e )
            {
                base.OnRowDeleted ( e ) ;
                if ( ( this.fUserControlsRowDeleted != null ) )
                {
                    this.fUserControlsRowDeleted ( this , new UserControlsRowChangeEvent ( ( ( UserControlsRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            protected override void  OnRowDeleting ( DataRowChangeEventArgs  e )
            {
                base.OnRowDeleting ( e ) ;
                if ( ( this.fUserControlsRowDeleting != null ) )
                {
                    this.fUserControlsRowDeleting ( this , new UserControlsRowChangeEvent ( ( ( UserControlsRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            /// <summary>
            /// Removes the row outright rather than marking it Deleted.
            /// </summary>
            public void RemoveUserControlsRow ( UserControlsRow  row )
            {
                this.Rows.Remove ( row ) ;
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [
         DebuggerStepThroughAttribute ()
        ]
        public class UserControlsRow : DataRow
        {

            /// <summary>
            /// Owning table, cached at construction for access to the column fields.
            /// </summary>
            private UserControlsDataTable tableUserControls ;

            /// <summary>
            /// The getter casts the cell directly; a DBNull cell makes the cast fail, and the
            /// failure is rethrown as StrongTypingException. Test IsControlNameNull first, or call
            /// SetControlNameNull to clear the cell.
            /// </summary>
            public string ControlName
            {
                get
                {
                    try
                    {
                        return ( ( string ) ( this [ this.tableUserControls.ControlNameColumn ] ) ) ;
                    }
                    catch ( InvalidCastException e )
                    {
                        throw new StrongTypingException ( Module.a("", 4) , e ) ;
                    }


                }
                set
                {
                    this [ this.tableUserControls.ControlNameColumn ] = value ;
                }
            }

            /// <summary>
            /// Same null rule as ControlName: an empty cell throws StrongTypingException instead of
            /// returning null.
            /// </summary>
            public string ControlType
            {
                get
                {
                    try
                    {
                        return ( ( string ) ( this [ this.tableUserControls.ControlTypeColumn ] ) ) ;
                    }
                    catch ( InvalidCastException e )
                    {
                        throw new StrongTypingException ( Module.a("", 2) , e ) ;
                    }


                }
                set
                {
                    this [ this.tableUserControls.ControlTypeColumn ] = value ;
                }
            }

            /// <summary>
            /// Same null rule as ControlName; use IsControlAliasNull before reading.
            /// </summary>
            public string ControlAlias
            {
                get
                {
                    try
                    {
                        return ( ( string ) ( this [ this.tableUserControls.ControlAliasColumn ] ) ) ;
                    }
                    catch ( InvalidCastException e )
                    {
                        throw new StrongTypingException ( Module.a("", 10) , e ) ;
                    }


                }
                set
                {
                    this [ this.tableUserControls.ControlAliasColumn ] = value ;
                }
            }

            /// <summary>
            /// Parent Symbols row, reached through a relation in ParentRelations. The getter
            /// returns null when no parent matches, and the setter rewrites this row's key column
            /// to the new parent's key.
            /// </summary>
            public SymbolsRow SymbolsRow
            {
                get
                {
                    return ( ( SymbolsRow ) ( this.GetParentRow ( this.Table.ParentRelations [ Module.a("", 8) ] ) ) ) ;
                }
                set
                {
                    this.SetParentRow ( value , this.Table.ParentRelations [ Module.a("", 9) ] ) ;
                }
            }

            /// <summary>
            /// Called from NewRowFromBuilder, where Table is a UserControlsDataTable.
            /// </summary>
            internal UserControlsRow ( DataRowBuilder  rb ) : 
                    base ( rb )
            {
                this.tableUserControls = ( ( UserControlsDataTable ) ( this.Table ) ) ;
            }

            public bool IsControlNameNull ()
            {
                return this.IsNull ( this.tableUserControls.ControlNameColumn ) ;
            }

            /// <summary>
            /// DBNull is the empty-cell value that IsControlNameNull detects.
            /// </summary>
            public void SetControlNameNull ()
            {
                this [ this.tableUserControls.ControlNameColumn ] = System.Convert.DBNull ;
            }

            public bool IsControlTypeNull ()
            {
                return this.IsNull ( this.tableUserControls.ControlTypeColumn ) ;
            }

            public void SetControlTypeNull ()
            {
                this [ this.tableUserControls.ControlTypeColumn ] = System.Convert.DBNull ;
            }

            public bool IsControlAliasNull ()
            {
                return this.IsNull ( this.tableUserControls.ControlAliasColumn ) ;
            }

            public void SetControlAliasNull ()
            {
                this [ this.tableUserControls.ControlAliasColumn ] = System.Convert.DBNull ;
            }
        }

        /// <summary>
        /// Event data for the typed UserControls events, holding the row and its DataRowAction.
        /// </summary>
        [
         DebuggerStepThroughAttribute ()
        ]
        public class UserControlsRowChangeEvent : EventArgs
        {

            private UserControlsRow eventRow ;

            private DataRowAction eventAction ;

            public UserControlsRow Row
            {
                get
                {
                    return this.eventRow ;
                }
            }

            public DataRowAction Action
            {
                get
                {
                    return this.eventAction ;
                }
            }

            public UserControlsRowChangeEvent ( UserControlsRow  row ,  DataRowAction  action )
            {
                this.eventRow = row ;
                this.eventAction = action ;
            }
        }


        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [
         DebuggerStepThroughAttribute ()
        ]
        public partial class FormsDataTable : DataTable , System.Collections.IEnumerable
        {

            /// <summary>
            /// Cached column fields; Forms_Id is the table's own generated key, and Symbols_Id
            /// links to the parent Symbols row.
            /// </summary>
            private DataColumn columnFormName ;

            private DataColumn columnForms_Id ;

            private DataColumn columnSymbols_Id ;

            /// <summary>
            /// Handler lists for the four typed events; each is null until a handler is added.
            /// </summary>
            private FormsRowChangeEventHandler fFormsRowChanged ;

            private FormsRowChangeEventHandler fFormsRowChanging ;

            private FormsRowChangeEventHandler fFormsRowDeleted ;

            private FormsRowChangeEventHandler fFormsRowDeleting ;

            /// <summary>
            ///Gets the number of rows in this table.
            ///</summary>
            [
             Browsable ( false )
            ]
            public int Count
            {
                get
                {
                    return this.Rows.Count ;
                }
            }

            internal DataColumn FormNameColumn
            {
                get
                {
                    return this.columnFormName ;
                }
            }

            internal DataColumn Forms_IdColumn
            {
                get
                {
                    return this.columnForms_Id ;
                }
            }

            internal DataColumn Symbols_IdColumn
            {
                get
                {
                    return this.columnSymbols_Id ;
                }
            }

            /// <summary>
            /// Typed positional access; an out-of-range index throws from Rows.
            /// </summary>
            public FormsRow this[int index]  {
                get {
                    return ( ( FormsRow ) ( this.Rows [ index ] ) ) ;
                }
            }

            public event FormsRowChangeEventHandler FormsRowChanged
            {
                add
                {
                    this.fFormsRowChanged = ( FormsRowChangeEventHandler ) System.Delegate.Combine ( this.fFormsRowChanged , value ) ;
                }
                remove
                {
                    this.fFormsRowChanged = ( FormsRowChangeEventHandler ) System.Delegate.Remove ( this.fFormsRowChanged , value ) ;
                }
            }

            public event FormsRowChangeEventHandler FormsRowChanging
            {
                add
                {
                    this.fFormsRowChanging = ( FormsRowChangeEventHandler ) System.Delegate.Combine ( this.fFormsRowChanging , value ) ;
                }
                remove
                {
                    this.fFormsRowChanging = ( FormsRowChangeEventHandler ) System.Delegate.Remove ( this.fFormsRowChanging , value ) ;
                }
            }

            public event FormsRowChangeEventHandler FormsRowDeleted
            {
                add
                {
                    this.fFormsRowDeleted = ( FormsRowChangeEventHandler ) System.Delegate.Combine ( this.fFormsRowDeleted , value ) ;
                }
                remove
                {
                    this.fFormsRowDeleted = ( FormsRowChangeEventHandler ) System.Delegate.Remove ( this.fFormsRowDeleted , value ) ;
                }
            }

            public event FormsRowChangeEventHandler FormsRowDeleting
            {
                add
                {
                    this.fFormsRowDeleting = ( FormsRowChangeEventHandler ) System.Delegate.Combine ( this.fFormsRowDeleting , value ) ;
                }
                remove
                {
                    this.fFormsRowDeleting = ( FormsRowChangeEventHandler ) System.Delegate.Remove ( this.fFormsRowDeleting , value ) ;
                }
            }

            /// <summary>
            /// Follows the same copying rules as the UserControls copy constructor, and likewise
            /// needs the source table to be in a DataSet.
            /// </summary>
            internal FormsDataTable ( DataTable  table ) : 
                    base ( table.TableName )
            {
                if ( ( table.CaseSensitive != table.DataSet.CaseSensitive ) )
                {
                    this.CaseSensitive = table.CaseSensitive ;
                }
                if ( ( table.Locale.ToString () != table.DataSet.Locale.ToString () ) )
                {
                    this.Locale = table.Locale ;
                }
                if ( ( table.Namespace != table.DataSet.Namespace ) )
                {
                    this.Namespace = table.Namespace ;
                }
                this.Prefix = table.Prefix ;
                this.MinimumCapacity = table.MinimumCapacity ;
                this.DisplayExpression = table.DisplayExpression ;
            }

            public void AddFormsRow ( FormsRow  row )
            {
                this.Rows.Add ( row ) ;
            }

            /// <summary>
            /// ItemArray entries go by position: name, null for Forms_Id, then the parent key from
            /// index 8 of the parent row. A null entry leaves that cell as NewRow set it, so
            /// Forms_Id keeps its auto-increment value. InitClass leaves the seed and step at 0 and
            /// 1, so the first new row in an empty table gets 0, then 1.
            /// </summary>
            public FormsRow AddFormsRow ( string  FormName ,  SymbolsRow  parentSymbolsRowBySymbols_Forms)
            {
                FormsRow rowFormsRow =( ( FormsRow ) ( this.NewRow () ) ) ;
                rowFormsRow.ItemArray = new object[3] {FormName, null, parentSymbolsRowBySymbols_Forms [ 8 ]  } ;
                this.Rows.Add ( rowFormsRow ) ;
                return  rowFormsRow;
            }

            /// <summary>
            /// Enumerates the untyped Rows; cast each item to FormsRow.
            /// </summary>
            public virtual System.Collections.IEnumerator GetEnumerator ()
            {
                return this.Rows.GetEnumerator () ;
            }

            public override DataTable Clone ()
            {
                FormsDataTable cln = ( ( FormsDataTable ) ( base.Clone () ) ) ;
                cln.InitVars () ;
                return cln ;
            }

            protected override DataTable  CreateInstance ()
            {
                return new FormsDataTable () ;
            }

            internal void InitVars ()
            {
                // Re-binds the three column fields after a copy by Module.a lookups; a missing
                // name gives null.
                columnFormName = base.Columns [ Module.a("", 19) ] ;
                columnForms_Id = base.Columns [ Module.a("", 19) ] ;
                columnSymbols_Id = base.Columns [ Module.a("", 19) ] ;
            }

            /// <summary>
            /// Builds the schema with the string name column first, then two hidden integer
            /// columns. Forms_Id becomes the primary key: its UniqueConstraint is created with the
            /// primary-key flag set, and the column is made auto-increment and non-null, so every
            /// added row carries a distinct generated id.
            /// </summary>
            private void InitClass ()
            {
                columnFormName = new DataColumn ( Module.a("", 12) , typeof ( string ) , null , MappingType.Element ) ;
                base.Columns.Add ( columnFormName ) ;
                columnForms_Id = new DataColumn ( Module.a("", 12) , typeof ( int ) , null , MappingType.Hidden ) ;
                base.Columns.Add ( columnForms_Id ) ;
                columnSymbols_Id = new DataColumn ( Module.a("", 12) , typeof ( int ) , null , MappingType.Hidden ) ;
                base.Columns.Add ( columnSymbols_Id ) ;
                // The constraint is added before the column flags. Setting Unique afterwards then
                // finds the column already unique and adds no second constraint.
                this.Constraints.Add ( new UniqueConstraint ( Module.a("", 12) , new DataColumn[] { columnForms_Id} , true) ) ;
                columnForms_Id.AutoIncrement = true ;
                columnForms_Id.AllowDBNull = false ;
                columnForms_Id.Unique = true ;
            }

            public FormsRow NewFormsRow ()
            {
                return ( ( FormsRow ) ( base.NewRow () ) ) ;
            }

            /// <summary>
            /// Creates each row as a FormsRow, which keeps the casts in the indexer and event
            /// forwarding valid.
            /// </summary>
            protected override DataRow  NewRowFromBuilder ( DataRowBuilder  builder )
            {
                return new FormsRow ( builder ) ;
            }

            protected override Type  GetRowType ()
            {
                return typeof ( FormsRow ) ;
            }

            /// <summary>
            /// Forwards to the typed event after the base handling, as in the other tables.
            /// </summary>
            protected override void  OnRowChanged ( DataRowChangeEventArgs  e )
            {
                base.OnRowChanged ( e ) ;
                if ( ( this.fFormsRowChanged != null ) )
                {
                    this.fFormsRowChanged ( this , new FormsRowChangeEvent ( ( ( FormsRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            protected override void  OnRowChanging ( DataRowChangeEventArgs  e )
            {
                base.OnRowChanging ( e ) ;
                if ( ( this.fFormsRowChanging != null ) )
                {
                    this.fFormsRowChanging ( this , new FormsRowChangeEvent ( ( ( FormsRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            protected override void  OnRowDeleted ( DataRowChangeEventArgs  e )
            {
                base.OnRowDeleted ( e ) ;
                if ( ( this.fFormsRowDeleted != null ) )
                {
                    this.fFormsRowDeleted ( this , new FormsRowChangeEvent ( ( ( FormsRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            protected override void  OnRowDeleting ( DataRowChangeEventArgs  e )
            {
                base.OnRowDeleting ( e ) ;
                if ( ( this.fFormsRowDeleting != null ) )
                {
                    this.fFormsRowDeleting ( this , new FormsRowChangeEvent ( ( ( FormsRow ) ( e.Row ) ) , e.Action ) ) ;
                }
            }

            /// <summary>
            /// Removes the row from Rows outright; no Deleted-state row remains.
            /// </summary>
            public void RemoveFormsRow ( FormsRow  row )
            {
                this.Rows.Remove ( row ) ;
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [
         DebuggerStepThroughAttribute ()
        ]
        public partial class FormsRow : DataRow
        {

            /// <summary>
            /// Owning table, whose column fields the properties read through.
            /// </summary>
            private FormsDataTable tableForms ;

            /// <summary>
            /// A DBNull cell makes the cast fail, and the failure is rethrown as
            /// StrongTypingException; writes go through the base indexer and fire the change
            /// notifications.
            /// </summary>
            public string FormName
            {
                get
                {
                    try
                    {
                        return ( ( string ) ( this [ this.tableForms.FormNameColumn ] ) ) ;
                    }
                    catch ( InvalidCastException e )
                    {
                        throw new StrongTypingException ( Module.a("", 19) , e ) ;
                    }


                }
                set
                {
                    this [ this.tableForms.FormNameColumn ] = value ;
                }
            }

            /// <summary>
            /// Parent Symbols row through a relation in ParentRelations. The getter yields null
            /// when no parent matches, and the setter copies the parent's key into this row.
            /// </summary>
            public SymbolsRow SymbolsRow
            {
                get
                {
                    return ( ( SymbolsRow ) ( this.GetParentRow ( this.Table.ParentRelations [ Module.a("", 17) ] ) ) ) ;
                }
                set
                {
                    this.SetParentRow ( value , this.Table.ParentRelations [ Module.a("", 7) ] ) ;
                }
            }
        }

    }

}
