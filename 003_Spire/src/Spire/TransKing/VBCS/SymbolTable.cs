/*
 * Builds a typed ADO.NET DataSet that holds fourteen linked tables, with every row keyed back to a
 * Symbols row either directly or through Forms, Controls, Procedures or Classes. InitClass creates
 * the tables, adds them to the DataSet, then wires foreign-key constraints with cascading rules
 * and nested relations between them. InitVars does the reverse: it looks up tables and relations
 * that already sit in the base collections and points the typed fields at them. The typed fields
 * and the base Tables and Relations collections must refer to the same objects, so one of these
 * two methods has to run before any field is used.
 */
using System.Globalization;
using System.Xml.Serialization;
using System.Data;
namespace Spire.TransKing.VBCS{
		/// <summary>
		///Represents a strongly typed in-memory cache of data.
		///</summary>
		public partial class SymbolTable : DataSet {
			
			/// <summary>
			/// Rebinds each typed table field to the table of the same type found in base.Tables,
			/// and each relation field to the entry in base.Relations. The names come from
			/// Module.a. It only reads the collections and creates nothing, so the tables and
			/// relations must already be present. For a name not found, the table indexer returns
			/// null, the field stays null and the nested InitVars call is skipped. A relation that
			/// is not found leaves its field null with no check.
			/// </summary>
			internal void InitVars() {
				// The explicit cast throws InvalidCastException if the table found under this name
				// is a plain DataTable or another typed table, rather than handing back null.
				this.tableSymbols = ((SymbolTable.SymbolsDataTable)(base.Tables[Module.a((""), (11))]));
				// The null guard lets a DataSet whose Tables collection lacks this table finish
				// initialising; callers must then expect a null field.
				if ((this.tableSymbols != null)) {
					this.tableSymbols.InitVars();
				}
				this.tableImport = ((SymbolTable.ImportDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableImport != null)) {
					this.tableImport.InitVars();
				}
				this.tableFile = ((SymbolTable.FileDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableFile != null)) {
					this.tableFile.InitVars();
				}
				this.tableInsertionLines = ((SymbolTable.InsertionLinesDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableInsertionLines != null)) {
					this.tableInsertionLines.InitVars();
				}
				this.tableDeletionLines = ((SymbolTable.DeletionLinesDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableDeletionLines != null)) {
					this.tableDeletionLines.InitVars();
				}
				this.tableUserControls = ((SymbolTable.UserControlsDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableUserControls != null)) {
					this.tableUserControls.InitVars();
				}
				this.tableForms = ((SymbolTable.FormsDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableForms != null)) {
					this.tableForms.InitVars();
				}
				this.tableControls = ((SymbolTable.ControlsDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableControls != null)) {
					this.tableControls.InitVars();
				}
				this.tableFormsControlEvents = ((SymbolTable.FormsControlEventsDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableFormsControlEvents != null)) {
					this.tableFormsControlEvents.InitVars();
				}
				this.tableProcedures = ((SymbolTable.ProceduresDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableProcedures != null)) {
					this.tableProcedures.InitVars();
				}
				// The field and type keep their lowercase spelling here, so any rename has to
				// touch every use of localDeclarations together.
				this.tablelocalDeclarations = ((SymbolTable.localDeclarationsDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tablelocalDeclarations != null)) {
					this.tablelocalDeclarations.InitVars();
				}
				this.tableWith_Statements = ((SymbolTable.With_StatementsDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableWith_Statements != null)) {
					this.tableWith_Statements.InitVars();
				}
				this.tableClasses = ((SymbolTable.ClassesDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableClasses != null)) {
					this.tableClasses.InitVars();
				}
				this.tableClassDeclarations = ((SymbolTable.ClassDeclarationsDataTable)(base.Tables[Module.a((""), (11))]));
				if ((this.tableClassDeclarations != null)) {
					this.tableClassDeclarations.InitVars();
				}
				// The relations are looked up only after all table fields are bound. These fields
				// carry no null check, so code that follows a relation field must allow for a
				// relation missing from base.Relations.
				this.relationControls_FormsControlEvents = base.Relations[Module.a((""), (11))];
				this.relationForms_Controls = base.Relations[Module.a((""), (11))];
				this.relationProcedures_localDeclarations = base.Relations[Module.a((""), (11))];
				this.relationProcedures_With_Statements = base.Relations[Module.a((""), (11))];
				this.relationClasses_ClassDeclarations = base.Relations[Module.a((""), (11))];
				this.relationSymbols_Import = base.Relations[Module.a((""), (11))];
				this.relationSymbols_File = base.Relations[Module.a((""), (11))];
				this.relationSymbols_InsertionLines = base.Relations[Module.a((""), (11))];
				this.relationSymbols_DeletionLines = base.Relations[Module.a((""), (11))];
				this.relationSymbols_UserControls = base.Relations[Module.a((""), (11))];
				this.relationSymbols_Forms = base.Relations[Module.a((""), (11))];
				this.relationSymbols_Procedures = base.Relations[Module.a((""), (11))];
				this.relationSymbols_Classes = base.Relations[Module.a((""), (11))];
			}
			
			/// <summary>
			/// Sets up an empty DataSet from scratch. First come the DataSet-wide settings, then
			/// the fourteen tables, then thirteen foreign-key constraints, then thirteen nested
			/// relations over the same column pairs. That order matters: a constraint or relation
			/// needs both its tables in this DataSet's Tables collection, so moving a constraint
			/// above the matching Tables.Add would throw.
			/// </summary>
			private void InitClass() {
				string dataSetName = Module.a((""), (2));
				if (dataSetName.Length > 0) // a DataSet refuses an empty name: it then keeps its default one
					this.DataSetName = dataSetName;
				// With an empty prefix, XML written by this DataSet puts the Namespace set below
				// on its elements without a named prefix.
				this.Prefix = "";
				// The namespace comes from Module.a and becomes the DataSet's XML namespace in
				// WriteXml and WriteXmlSchema output.
				this.Namespace = Module.a((""), (2));
				// The Locale decides how string values are compared when sorting, filtering and
				// checking unique constraints. The CultureInfo constructor throws if the name
				// returned by Module.a is not a known culture, which would abort InitClass before
				// any table exists.
				this.Locale = ((global::System.Globalization.CultureInfo)(new global::System.Globalization.CultureInfo(Module.a((""), (2)))));
				// With CaseSensitive false, string comparisons ignore case. Two rows whose values
				// in a unique column differ only in case collide, and Select filters match
				// regardless of case.
				this.CaseSensitive = false;
				// With EnforceConstraints on, an insert or change that breaks a foreign key or a
				// unique key throws at once instead of being allowed through.
				this.EnforceConstraints = true;
				// Each table is created and added right away, in the order parents before
				// children, so every later constraint and relation can find its columns already
				// attached to this DataSet.
				this.tableSymbols = new SymbolsDataTable();
				base.Tables.Add(this.tableSymbols);
				this.tableImport = new ImportDataTable();
				base.Tables.Add(this.tableImport);
				this.tableFile = new FileDataTable();
				base.Tables.Add(this.tableFile);
				this.tableInsertionLines = new InsertionLinesDataTable();
				base.Tables.Add(this.tableInsertionLines);
				this.tableDeletionLines = new DeletionLinesDataTable();
				base.Tables.Add(this.tableDeletionLines);
				this.tableUserControls = new UserControlsDataTable();
				base.Tables.Add(this.tableUserControls);
				this.tableForms = new FormsDataTable();
				base.Tables.Add(this.tableForms);
				this.tableControls = new ControlsDataTable();
				base.Tables.Add(this.tableControls);
				this.tableFormsControlEvents = new FormsControlEventsDataTable();
				base.Tables.Add(this.tableFormsControlEvents);
				this.tableProcedures = new ProceduresDataTable();
				base.Tables.Add(this.tableProcedures);
				this.tablelocalDeclarations = new localDeclarationsDataTable();
				base.Tables.Add(this.tablelocalDeclarations);
				this.tableWith_Statements = new With_StatementsDataTable();
				base.Tables.Add(this.tableWith_Statements);
				this.tableClasses = new ClassesDataTable();
				base.Tables.Add(this.tableClasses);
				this.tableClassDeclarations = new ClassDeclarationsDataTable();
				base.Tables.Add(this.tableClassDeclarations);
				// Single-column key arrays, because the constraint and relation constructors take
				// DataColumn arrays. Every link in this DataSet joins one parent Id column to one
				// child column of the same name.
				global::System.Data.DataColumn[] _ctc1 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc2 = new global::System.Data.DataColumn[] {
						this.tableImport.Symbols_IdColumn};
				// Adding a foreign key to the child table also requires the parent column to hold
				// unique values. ADO.NET adds a unique constraint on Symbols_Id if none is
				// present, so duplicate Symbols_Id values in Symbols then throw.
				global::System.Data.ForeignKeyConstraint fkc1 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc1, _ctc2);
				// The constraint is added to the child table's Constraints, which is where ADO.NET
				// keeps foreign keys. Its rules are set after adding and still apply, because the
				// same constraint object is modified.
				this.tableImport.Constraints.Add(fkc1);
				// AcceptRejectRule.None means AcceptChanges or RejectChanges on a parent row does
				// not carry over to its child rows. Each table's pending changes are accepted or
				// rejected on their own.
				fkc1.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				// With a cascading delete, deleting a parent row also deletes every child row
				// holding the same key. For example, deleting the Symbols row with Symbols_Id 7
				// removes every Import row whose Symbols_Id is 7.
				fkc1.DeleteRule = global::System.Data.Rule.Cascade;
				// With a cascading update, changing a parent's key value rewrites the same column
				// in its children, so the rows stay linked instead of breaking the constraint. For
				// example, changing Symbols_Id 7 to 8 also sets Symbols_Id to 8 in the matching
				// Import rows.
				fkc1.UpdateRule = global::System.Data.Rule.Cascade;
				global::System.Data.DataColumn[] _ctc3 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc4 = new global::System.Data.DataColumn[] {
						this.tableFile.Symbols_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc2 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc3, _ctc4);
				this.tableFile.Constraints.Add(fkc2);
				fkc2.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc2.DeleteRule = global::System.Data.Rule.Cascade;
				fkc2.UpdateRule = global::System.Data.Rule.Cascade;
				global::System.Data.DataColumn[] _ctc5 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc6 = new global::System.Data.DataColumn[] {
						this.tableInsertionLines.Symbols_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc3 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc5, _ctc6);
				this.tableInsertionLines.Constraints.Add(fkc3);
				fkc3.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc3.DeleteRule = global::System.Data.Rule.Cascade;
				fkc3.UpdateRule = global::System.Data.Rule.Cascade;
				global::System.Data.DataColumn[] _ctc7 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc8 = new global::System.Data.DataColumn[] {
						this.tableDeletionLines.Symbols_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc4 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc7, _ctc8);
				this.tableDeletionLines.Constraints.Add(fkc4);
				fkc4.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc4.DeleteRule = global::System.Data.Rule.Cascade;
				fkc4.UpdateRule = global::System.Data.Rule.Cascade;
				global::System.Data.DataColumn[] _ctc9 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc10 = new global::System.Data.DataColumn[] {
						this.tableUserControls.Symbols_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc5 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc9, _ctc10);
				this.tableUserControls.Constraints.Add(fkc5);
				fkc5.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc5.DeleteRule = global::System.Data.Rule.Cascade;
				fkc5.UpdateRule = global::System.Data.Rule.Cascade;
				global::System.Data.DataColumn[] _ctc11 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc12 = new global::System.Data.DataColumn[] {
						this.tableForms.Symbols_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc6 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc11, _ctc12);
				this.tableForms.Constraints.Add(fkc6);
				fkc6.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc6.DeleteRule = global::System.Data.Rule.Cascade;
				fkc6.UpdateRule = global::System.Data.Rule.Cascade;
				// This is the second level of the Forms branch, keyed on Forms_Id, not Symbols_Id.
				// Together with the Symbols-to-Forms link above, deleting a Symbols row cascades
				// to its Forms rows and from them to their Controls rows.
				global::System.Data.DataColumn[] _ctc13 = new global::System.Data.DataColumn[] {
						this.tableForms.Forms_IdColumn};
				global::System.Data.DataColumn[] _ctc14 = new global::System.Data.DataColumn[] {
						this.tableControls.Forms_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc7 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc13, _ctc14);
				this.tableControls.Constraints.Add(fkc7);
				fkc7.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc7.DeleteRule = global::System.Data.Rule.Cascade;
				fkc7.UpdateRule = global::System.Data.Rule.Cascade;
				// This is the third level: FormsControlEvents hangs off Controls by Controls_Id.
				// So one Symbols delete can run Symbols to Forms, Forms to Controls, then Controls
				// to FormsControlEvents, and remove the rows of four tables.
				global::System.Data.DataColumn[] _ctc15 = new global::System.Data.DataColumn[] {
						this.tableControls.Controls_IdColumn};
				global::System.Data.DataColumn[] _ctc16 = new global::System.Data.DataColumn[] {
						this.tableFormsControlEvents.Controls_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc8 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc15, _ctc16);
				this.tableFormsControlEvents.Constraints.Add(fkc8);
				fkc8.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc8.DeleteRule = global::System.Data.Rule.Cascade;
				fkc8.UpdateRule = global::System.Data.Rule.Cascade;
				global::System.Data.DataColumn[] _ctc17 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc18 = new global::System.Data.DataColumn[] {
						this.tableProcedures.Symbols_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc9 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc17, _ctc18);
				this.tableProcedures.Constraints.Add(fkc9);
				fkc9.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc9.DeleteRule = global::System.Data.Rule.Cascade;
				fkc9.UpdateRule = global::System.Data.Rule.Cascade;
				// Procedures is the parent of two child tables, localDeclarations here and
				// With_Statements next. Deleting a Procedures row, or a Symbols row above it,
				// clears rows in both.
				global::System.Data.DataColumn[] _ctc19 = new global::System.Data.DataColumn[] {
						this.tableProcedures.Procedures_IdColumn};
				global::System.Data.DataColumn[] _ctc20 = new global::System.Data.DataColumn[] {
						this.tablelocalDeclarations.Procedures_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc10 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc19, _ctc20);
				this.tablelocalDeclarations.Constraints.Add(fkc10);
				fkc10.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc10.DeleteRule = global::System.Data.Rule.Cascade;
				fkc10.UpdateRule = global::System.Data.Rule.Cascade;
				global::System.Data.DataColumn[] _ctc21 = new global::System.Data.DataColumn[] {
						this.tableProcedures.Procedures_IdColumn};
				global::System.Data.DataColumn[] _ctc22 = new global::System.Data.DataColumn[] {
						this.tableWith_Statements.Procedures_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc11 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc21, _ctc22);
				this.tableWith_Statements.Constraints.Add(fkc11);
				fkc11.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc11.DeleteRule = global::System.Data.Rule.Cascade;
				fkc11.UpdateRule = global::System.Data.Rule.Cascade;
				global::System.Data.DataColumn[] _ctc23 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc24 = new global::System.Data.DataColumn[] {
						this.tableClasses.Symbols_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc12 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc23, _ctc24);
				this.tableClasses.Constraints.Add(fkc12);
				fkc12.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc12.DeleteRule = global::System.Data.Rule.Cascade;
				fkc12.UpdateRule = global::System.Data.Rule.Cascade;
				// Classes to ClassDeclarations is the last cascade chain: Symbols to Classes to
				// ClassDeclarations, keyed by Classes_Id at the lower level.
				global::System.Data.DataColumn[] _ctc25 = new global::System.Data.DataColumn[] {
						this.tableClasses.Classes_IdColumn};
				global::System.Data.DataColumn[] _ctc26 = new global::System.Data.DataColumn[] {
						this.tableClassDeclarations.Classes_IdColumn};
				global::System.Data.ForeignKeyConstraint fkc13 = new global::System.Data.ForeignKeyConstraint(Module.a((""), (2)), _ctc25, _ctc26);
				this.tableClassDeclarations.Constraints.Add(fkc13);
				fkc13.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
				fkc13.DeleteRule = global::System.Data.Rule.Cascade;
				fkc13.UpdateRule = global::System.Data.Rule.Cascade;
				// The relations repeat the column pairs of the constraints above. They are what
				// GetChildRows, GetParentRow and nested XML use, while the constraints carry the
				// enforcement and cascade rules.
				global::System.Data.DataColumn[] _ctc27 = new global::System.Data.DataColumn[] {
						this.tableControls.Controls_IdColumn};
				global::System.Data.DataColumn[] _ctc28 = new global::System.Data.DataColumn[] {
						this.tableFormsControlEvents.Controls_IdColumn};
				// The final false stops the relation from creating constraints of its own.
				// Enforcement then rests on the foreign keys built above, with their cascade and
				// AcceptReject settings.
				this.relationControls_FormsControlEvents = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc27, _ctc28, false)));
				// Nested makes XML output write each FormsControlEvents row inside the element of
				// its Controls row rather than as a separate top-level element. ReadXml reads that
				// layout back through the same relation.
				this.relationControls_FormsControlEvents.Nested = true;
				// Adding the relation validates that both tables belong to this DataSet and that
				// the column types on each side match. A mismatch throws here.
				base.Relations.Add(this.relationControls_FormsControlEvents);
				global::System.Data.DataColumn[] _ctc29 = new global::System.Data.DataColumn[] {
						this.tableForms.Forms_IdColumn};
				global::System.Data.DataColumn[] _ctc30 = new global::System.Data.DataColumn[] {
						this.tableControls.Forms_IdColumn};
				this.relationForms_Controls = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc29, _ctc30, false)));
				this.relationForms_Controls.Nested = true;
				base.Relations.Add(this.relationForms_Controls);
				global::System.Data.DataColumn[] _ctc31 = new global::System.Data.DataColumn[] {
						this.tableProcedures.Procedures_IdColumn};
				global::System.Data.DataColumn[] _ctc32 = new global::System.Data.DataColumn[] {
						this.tablelocalDeclarations.Procedures_IdColumn};
				this.relationProcedures_localDeclarations = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc31, _ctc32, false)));
				this.relationProcedures_localDeclarations.Nested = true;
				base.Relations.Add(this.relationProcedures_localDeclarations);
				global::System.Data.DataColumn[] _ctc33 = new global::System.Data.DataColumn[] {
						this.tableProcedures.Procedures_IdColumn};
				global::System.Data.DataColumn[] _ctc34 = new global::System.Data.DataColumn[] {
						this.tableWith_Statements.Procedures_IdColumn};
				this.relationProcedures_With_Statements = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc33, _ctc34, false)));
				this.relationProcedures_With_Statements.Nested = true;
				base.Relations.Add(this.relationProcedures_With_Statements);
				global::System.Data.DataColumn[] _ctc35 = new global::System.Data.DataColumn[] {
						this.tableClasses.Classes_IdColumn};
				global::System.Data.DataColumn[] _ctc36 = new global::System.Data.DataColumn[] {
						this.tableClassDeclarations.Classes_IdColumn};
				this.relationClasses_ClassDeclarations = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc35, _ctc36, false)));
				this.relationClasses_ClassDeclarations.Nested = true;
				base.Relations.Add(this.relationClasses_ClassDeclarations);
				// The Symbols relations come last and make Symbols the root of the nested XML
				// tree. Import, File, InsertionLines, DeletionLines, UserControls, Forms,
				// Procedures and Classes appear under a Symbols element, and the deeper tables
				// appear under those.
				global::System.Data.DataColumn[] _ctc37 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc38 = new global::System.Data.DataColumn[] {
						this.tableImport.Symbols_IdColumn};
				this.relationSymbols_Import = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc37, _ctc38, false)));
				this.relationSymbols_Import.Nested = true;
				base.Relations.Add(this.relationSymbols_Import);
				global::System.Data.DataColumn[] _ctc39 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc40 = new global::System.Data.DataColumn[] {
						this.tableFile.Symbols_IdColumn};
				this.relationSymbols_File = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc39, _ctc40, false)));
				this.relationSymbols_File.Nested = true;
				base.Relations.Add(this.relationSymbols_File);
				global::System.Data.DataColumn[] _ctc41 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc42 = new global::System.Data.DataColumn[] {
						this.tableInsertionLines.Symbols_IdColumn};
				this.relationSymbols_InsertionLines = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc41, _ctc42, false)));
				this.relationSymbols_InsertionLines.Nested = true;
				base.Relations.Add(this.relationSymbols_InsertionLines);
				global::System.Data.DataColumn[] _ctc43 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc44 = new global::System.Data.DataColumn[] {
						this.tableDeletionLines.Symbols_IdColumn};
				this.relationSymbols_DeletionLines = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc43, _ctc44, false)));
				this.relationSymbols_DeletionLines.Nested = true;
				base.Relations.Add(this.relationSymbols_DeletionLines);
				global::System.Data.DataColumn[] _ctc45 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc46 = new global::System.Data.DataColumn[] {
						this.tableUserControls.Symbols_IdColumn};
				this.relationSymbols_UserControls = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc45, _ctc46, false)));
				this.relationSymbols_UserControls.Nested = true;
				base.Relations.Add(this.relationSymbols_UserControls);
				global::System.Data.DataColumn[] _ctc47 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc48 = new global::System.Data.DataColumn[] {
						this.tableForms.Symbols_IdColumn};
				// Every child table gets exactly one nested parent relation in this method, so the
				// XML layout is a single tree. For example, a FormsControlEvents row is written
				// under its Controls row, under its Forms row, under its Symbols row.
				this.relationSymbols_Forms = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc47, _ctc48, false)));
				this.relationSymbols_Forms.Nested = true;
				base.Relations.Add(this.relationSymbols_Forms);
				global::System.Data.DataColumn[] _ctc49 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc50 = new global::System.Data.DataColumn[] {
						this.tableProcedures.Symbols_IdColumn};
				// The Procedures rows nest under Symbols, with localDeclarations and
				// With_Statements already nested under Procedures by the relations above. Each
				// procedure's declarations and With rows are therefore written inside that
				// procedure's element.
				this.relationSymbols_Procedures = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc49, _ctc50, false)));
				this.relationSymbols_Procedures.Nested = true;
				base.Relations.Add(this.relationSymbols_Procedures);
				global::System.Data.DataColumn[] _ctc51 = new global::System.Data.DataColumn[] {
						this.tableSymbols.Symbols_IdColumn};
				global::System.Data.DataColumn[] _ctc52 = new global::System.Data.DataColumn[] {
						this.tableClasses.Symbols_IdColumn};
				// The last relation, Symbols to Classes, completes the tree. After this Add, all
				// thirteen relation fields match entries in base.Relations, which is the state
				// InitVars expects to find when it rebinds them.
				this.relationSymbols_Classes = ((global::System.Data.DataRelation)(new global::System.Data.DataRelation(Module.a((""), (2)), _ctc51, _ctc52, false)));
				this.relationSymbols_Classes.Nested = true;
				base.Relations.Add(this.relationSymbols_Classes);
			}
		}
}
