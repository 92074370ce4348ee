/*
 * SymbolTable is a strongly typed DataSet, and this part holds the row-change delegate types and
 * the typed machinery for the ClassDeclarations table. When a row is deleted, the overridden table
 * hooks run the base DataTable notification first. They then wrap the row and action in a
 * ClassDeclarationsRowChangeEvent and pass it to the matching typed handler, if one is set.
 * ClassDeclarationsRow exposes the string columns through a cached table reference, reports empty
 * cells through null-check helpers and reaches its parent ClassesRow through the relation named
 * "Relation3".
 */
namespace Spire.TransKing.VBCS
{
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class SymbolTable : global::System.Data.DataSet
    {

        /// <summary>
        /// All these delegate types share one signature: the sender plus a typed event-args object
        /// that carries the affected row and the DataRowAction.
        /// </summary>
        public delegate void ClassDeclarationsRowChangeEventHandler(object sender, ClassDeclarationsRowChangeEvent e);

        public delegate void ClassesRowChangeEventHandler(object sender, ClassesRowChangeEvent e);

        public delegate void ControlsRowChangeEventHandler(object sender, ControlsRowChangeEvent e);

        public delegate void DeletionLinesRowChangeEventHandler(object sender, DeletionLinesRowChangeEvent e);

        public delegate void FileRowChangeEventHandler(object sender, FileRowChangeEvent e);

        public delegate void FormsControlEventsRowChangeEventHandler(object sender, FormsControlEventsRowChangeEvent e);

        public delegate void FormsRowChangeEventHandler(object sender, FormsRowChangeEvent e);

        public delegate void ImportRowChangeEventHandler(object sender, ImportRowChangeEvent e);

        public delegate void InsertionLinesRowChangeEventHandler(object sender, InsertionLinesRowChangeEvent e);

        public delegate void ProceduresRowChangeEventHandler(object sender, ProceduresRowChangeEvent e);

        public delegate void SymbolsRowChangeEventHandler(object sender, SymbolsRowChangeEvent e);

        public delegate void UserControlsRowChangeEventHandler(object sender, UserControlsRowChangeEvent e);

        public delegate void With_StatementsRowChangeEventHandler(object sender, With_StatementsRowChangeEvent e);

        public delegate void localDeclarationsRowChangeEventHandler(object sender, localDeclarationsRowChangeEvent e);

        public partial class ClassDeclarationsDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable
        {

            /// <summary>
            /// The base call comes first, so plain DataTable.RowDeleted subscribers hear about the
            /// deletion before the typed handler does.
            /// </summary>
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e)
            {
                base.OnRowDeleted(e);

                // With no typed handler attached, no event object is built and nothing more
                // happens.
                if ((this.fClassDeclarationsRowDeleted != null))
                {

                    // The cast of e.Row to ClassDeclarationsRow throws InvalidCastException for a
                    // row of any other type.
                    this.fClassDeclarationsRowDeleted(this, new ClassDeclarationsRowChangeEvent(((ClassDeclarationsRow)(e.Row)), e.Action));
                }
            }

            /// <summary>
            /// Deleting fires while the row still holds its values, so a handler here can read
            /// columns that are no longer readable after the delete.
            /// </summary>
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e)
            {
                base.OnRowDeleting(e);
                if ((this.fClassDeclarationsRowDeleting != null))
                {
                    this.fClassDeclarationsRowDeleting(this, new ClassDeclarationsRowChangeEvent(((ClassDeclarationsRow)(e.Row)), e.Action));
                }
            }

            /// <summary>
            /// Rows.Remove takes the row out of the collection outright rather than only marking it
            /// Deleted, and it goes through the deleting and deleted hooks above.
            /// </summary>
            public void RemoveClassDeclarationsRow(ClassDeclarationsRow row)
            {
                this.Rows.Remove(row);
            }
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        public class ClassDeclarationsRow : global::System.Data.DataRow
        {

            /// <summary>
            /// This typed table reference is set once in the constructor, so each accessor reaches
            /// its DataColumn without casting Table on every call.
            /// </summary>
            private ClassDeclarationsDataTable tableClassDeclarations;

            /// <summary>
            /// The constructor is internal, so rows come from the table's row builder (for example
            /// NewRow) rather than from callers.
            /// </summary>
            internal ClassDeclarationsRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb)
            {
                this.tableClassDeclarations = ((ClassDeclarationsDataTable)(this.Table));
            }

            public string ClassSymbolName
            {
                get
                {
                    try
                    {
                        // A DBNull cell fails the string cast, and the InvalidCastException is
                        // rethrown as StrongTypingException; call IsClassSymbolNameNull first when
                        // the value may be missing.
                        return ((string)(this[this.tableClassDeclarations.ClassSymbolNameColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("Error accessing value", e);
                    }
                }
                set
                {
                    this[this.tableClassDeclarations.ClassSymbolNameColumn] = value;
                }
            }

            public string ClassSymbolType
            {
                get
                {
                    try
                    {
                        // This getter behaves like ClassSymbolName: an empty cell surfaces as
                        // StrongTypingException, so check IsClassSymbolTypeNull first.
                        return ((string)(this[this.tableClassDeclarations.ClassSymbolTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e)
                    {
                        throw new global::System.Data.StrongTypingException("Error accessing value", e);
                    }
                }
                set
                {
                    this[this.tableClassDeclarations.ClassSymbolTypeColumn] = value;
                }
            }

            public ClassesRow ClassesRow
            {
                get
                {
                    // GetParentRow returns null when no ClassesRow in the relation matches this
                    // row's key, so callers must allow for a missing parent.
                    return ((ClassesRow)(this.GetParentRow(this.Table.ParentRelations["Relation3"])));
                }
                set
                {
                    // Setting the parent through the relation links this row to the given
                    // ClassesRow by the relation's key columns.
                    this.SetParentRow(value, this.Table.ParentRelations["Relation3"]);
                }
            }

            public bool IsClassSymbolNameNull()
            {
                return this.IsNull(this.tableClassDeclarations.ClassSymbolNameColumn);
            }

            public void SetClassSymbolNameNull()
            {
                // After this call, IsClassSymbolNameNull returns true and the ClassSymbolName
                // getter throws until a string is assigned again.
                this[this.tableClassDeclarations.ClassSymbolNameColumn] = global::System.Convert.DBNull;
            }

            public bool IsClassSymbolTypeNull()
            {
                return this.IsNull(this.tableClassDeclarations.ClassSymbolTypeColumn);
            }

            public void SetClassSymbolTypeNull()
            {
                // After this call, the ClassSymbolType getter throws StrongTypingException until a
                // string is assigned again.
                this[this.tableClassDeclarations.ClassSymbolTypeColumn] = global::System.Convert.DBNull;
            }
        }

        /// <summary>
        /// These event args only hold values: the row and action are fixed at construction and
        /// exposed read-only.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        public class ClassDeclarationsRowChangeEvent : global::System.EventArgs
        {

            private ClassDeclarationsRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            /// <summary>
            /// For the delete hooks, action is the value the DataTable reported in its own event
            /// arguments, passed through unchanged.
            /// </summary>
            public ClassDeclarationsRowChangeEvent(ClassDeclarationsRow row, global::System.Data.DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public ClassDeclarationsRow Row
            {
                get
                {
                    return this.eventRow;
                }
            }

            public global::System.Data.DataRowAction Action
            {
                get
                {
                    return this.eventAction;
                }
            }
        }


    }
}

#pragma warning restore 1591
