using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Spire.TransKing.VBCS {
	/// <summary>
	/// VirtualCompiler plays the "Template Method" role in the "Template Method" patterns to drive the whole compilation process.	
	/// </summary>
	public abstract class VirtualCompiler {
		/// <summary>
		/// Input language enumeration.
		/// </summary>
		public enum InputLanguage {
			///<remarks>
			/// VB6
			///</remarks>
			VB6,
			///<remarks>
			/// VB7
			///</remarks>
			VB7
		}
		public event SetProgress ProgressEvent;
		public const string CONVERSION_REPORT_HTM = "ConversionReport.htm";
		protected const string BACKUP_RELATIVE_PATH = "BackupDir";
		protected const string ALL_FILES = "*.*";
		///<remarks>
		///Maintain a priority word lookup table.
		///</remarks>
		private static HybridDictionary m_LookupTable = null;
		private static HybridDictionary m_ImportLookupTable = null;
		public static HybridDictionary LookupTable {
			get { return m_LookupTable; }
		}
		public static HybridDictionary ImportLookupTable {
			get { return m_ImportLookupTable; }
		}
		///<remarks>
		///Store appropriate meta-information into a symbol table.
		///</remarks>
		internal static SymbolTable TheSymbolTable = null;
		///<remarks>
		///Start compiling...
		///</remarks>
		protected int m_CompilerState = 0;
		protected string InputPath {
			get { return m_InputPath; }
			set { m_InputPath = value; }
		}
		private string m_InputPath = string.Empty;
		public static ArrayList AssemblyList {
			get { return m_AssemblyList; }
		}
		///<remarks>
		///Current executing assemblies.
		///</remarks>
		public static ArrayList Assemblys {
			get { return m_Assemblys; }
		}
		protected string OutputPath {
			get { return m_OutputPath; }
			set { m_OutputPath = value; }
		}
		private string m_OutputPath = string.Empty;
		protected string IntermediatePath {
			get { return m_IntermediatePath; }
			set { m_IntermediatePath = value; }
		}
		private string m_IntermediatePath = string.Empty;
		private int CompilerState {
			get { return m_CompilerState; }
			set { m_CompilerState = value; }
		}
		public static SymbolTable.SymbolsRow SymbolBase { 
			get { return TheSymbolTable.Symbols[0]; }
		}
		public static int CurrentLine { 
			get { return m_CurrentLine; }
			set {m_CurrentLine = value;}
		}
		private static int m_CurrentLine = 0;
		public static bool IsInEnum {
			get { return m_IsInEnum; }
			set { m_IsInEnum = value; }
		}
		private static bool m_IsInEnum = false;
		private static SymbolTable.ProceduresRow CurrentProcedureRow {
			get {
				string MyCurrentProc = TheSymbolTable.Symbols[0].CurrentProcedure;
				DataRow[] FoundRows;
				FoundRows = TheSymbolTable.Procedures.Select("clnProcName='" + MyCurrentProc + "'");
				if (FoundRows != null) {
					if (FoundRows.Length > 0) {
						return (SymbolTable.ProceduresRow)FoundRows[0];
					}
				}
				return null;
			}
		}
		public InputLanguage CurrentInputLanguage {
			get {
				return m_InputLanguage;
			}
			set {
				m_InputLanguage = value;
			}
		}


		InputLanguage m_InputLanguage = InputLanguage.VB6;
		///<remarks>
		///ID of current executing assemblies.
		///</remarks>
		private static ArrayList m_Assemblys = new ArrayList();
		private static ArrayList m_AssemblyList = new ArrayList();
		/// <summary>
		/// Constructor taking input and output file names.
		/// Does nothing in this baseclass
		/// </summary>
		/// <param name="InputPathParam"></param>
		/// <param name="OutputPathParam"></param>
		/// <returns></returns>
		public VirtualCompiler(string InputPathParam,  string OutputPathParam) {
			//set parameters
			InputPath = InputPathParam;
			OutputPath = OutputPathParam;
			CompilerState = 1;
			addSymbolTableParentRows();
		}
		/// <summary>
		/// NextState allows the various compilers to execute only for certain states
		/// Returns true when it is time to execute
		/// </summary>
		/// <returns></returns>
		private bool NextState() {
			bool bRetVal = true;

			switch(CompilerState) {
				case 0:
					throw new System.InvalidOperationException("Object was not constructed properly!");

				case 1:
					Scanner();
					break;

				case 2:
					Parser();
					break;

				case 3:
					Translator();
					break;

				case 4:
					IntermediateCodeGenerator();
					break;

				case 5:
					Optimizer();
					break;

				case 6:
					CodeGenerator();
					bRetVal = false;
					break;

				default:
					break;
			}
			CompilerState +=1;
			return bRetVal;
		}

		/// <summary>
		/// Default, overridden below - does nothing here
		/// </summary>
		/// <returns></returns>
		protected virtual void Scanner() {}
		/// <summary>
		/// Default, overridden below - does nothing here
		/// </summary>
		/// <returns></returns>
		protected virtual void Parser() {}
		/// <summary>
		/// Default, overridden below - does nothing here
		/// </summary>
		/// <returns></returns>
		protected virtual void Translator() {}
		/// <summary>
		/// Default, overridden below - does nothing here
		/// </summary>
		/// <returns></returns>
		protected virtual void CodeGenerator() {}
		/// <summary>
		/// Default, overridden below - does nothing here
		/// </summary>
		/// <returns></returns>
		protected virtual void Optimizer() {}
		/// <summary>
		/// Default, overridden below - does nothing here
		/// </summary>
		/// <returns></returns>
		protected virtual void IntermediateCodeGenerator() {}
		///<remarks>
		///Delete a directory together with all of its contents.
		///</remarks>
		protected void CleanDirectory() {
			CleanDirectory(OutputPath);
		}
		protected void CleanDirectory(string InputDir) {
			if (Directory.Exists(InputDir)) {
				///<remarks>
				///we've been asked to delete a directory.
				///</remarks>
				if (new FileInfo(InputDir).Extension == string.Empty) {
					Directory.Delete(InputDir , true);
					return;
				}
			}
		}
		/// <summary>
		/// The main executing function that the client application needs to call
		/// in order to kick off the compilation process.  It calls each consecutive
		/// state until there are no more states.
		/// </summary>
		/// <returns></returns>
		public void Compile() {
			while(NextState()) {};
		}
		/// <summary>
		///Save the whole project information into a symbol table.
		/// </summary>

		private void addSymbolTableParentRows() {
			if (TheSymbolTable == null) {
				TheSymbolTable = new SymbolTable();
				///<remarks>
				///Create a blank row once.
				///</remarks>
				TheSymbolTable.Symbols.AddSymbolsRow(
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty
				);
			}
		}
		public static void AddSymbolToTable(DataTable MyTable, object InputValue) {
			if (MyTable.TableName == "Forms") {
				TheSymbolTable.Forms.AddFormsRow((string)InputValue, SymbolBase);
			} else {
				MyTable.Rows.Add(new Object[] {InputValue, SymbolBase["clnName"]});
			}


			TheSymbolTable.AcceptChanges();
		}
		///<remarks>
		///Remove all previous compiler-generated information and keep the internal state consistent.
		///</remarks>
		public static void CleanFileSymbols() {
			TheSymbolTable.Import.Clear();
			TheSymbolTable.File.Clear();
			TheSymbolTable.FormsControlEvents.Clear();
			TheSymbolTable.Controls.Clear();
			TheSymbolTable.UserControls.Clear();
			TheSymbolTable.Forms.Clear();
			TheSymbolTable.InsertionLines.Clear();
		}
		///<remarks>
		///Delete a line of code.
		///</remarks>
		public static void DeleteThisLine() {
			TheSymbolTable.DeletionLines.Rows.Add(new Object[] {CurrentLine, SymbolBase["clnName"]});
			TheSymbolTable.DeletionLines.AcceptChanges();
		}
		///<remarks>
		///Register a symbol or an event into a symbol table for later substitution during Implementation of Visitor process.
		///</remarks>
		public static void Register(string InputType, string InputName) {
			TheSymbolTable.Symbols[0]["clnMyType" + InputType] = InputName;
		}
		///<remarks>
		///Record original directory and its back directory from pre-upgrade tool.
		///</remarks>
		public static void AddFiles(string OriginalDirectory, string BackupDirectory) {
			TheSymbolTable.Symbols[0].VBPDirectory = OriginalDirectory;
			TheSymbolTable.Symbols[0].BackupDirectory = BackupDirectory;
		}
		///<remarks>
		///Restore all bak files.
		///</remarks>
		protected void RestoreFiles(string backupDir, string myDir) {
			foreach (string file in Directory.GetFiles (backupDir, "*.*")) {
				string fileToDelete = StringGlobals.ConcatenateFolderAndFile(myDir, new FileInfo(file).Name);
				try{
					File.Delete(fileToDelete);
					File.Copy(file, fileToDelete);
				} catch {}//blithely ignore
			}
		}
		///<remarks>
		///Restore all bak files.
		///</remarks>
		protected void RestoreFiles() {
			RestoreFiles(TheSymbolTable.Symbols[0].BackupDirectory, TheSymbolTable.Symbols[0].VBPDirectory);
		}
		///<remarks>
		///Update appropriate information in a symbol table for later substitution during Implementation of Visitor process.
		///</remarks>
		public static void AddLineAfter(string LineText) {
			insertLineAt(CurrentLine + 1, LineText);
		}
		private static void insertLineAt(int lineNumber, string lineText) {
			int InsertLine = TheSymbolTable.InsertionLines.Select("clnLineNum=" + lineNumber).Length;
			TheSymbolTable.InsertionLines.Rows.Add(new Object[] {lineNumber, InsertLine, lineText, SymbolBase["clnName"]});
			TheSymbolTable.InsertionLines.AcceptChanges();
		}
		///<remarks>
		///Move an import from Global Scope / File Scope to Visitor Scope.
		///</remarks>
		public static void AddImport(string ImportName) {
			if(TheSymbolTable.Import.Select("clnImportName='" + ImportName + "'").Length == 0){
				TheSymbolTable.Import.AddImportRow(ImportName, SymbolBase);
			}
		}
		public static void AddLineInsert(string LineText) {
			insertLineAt(CurrentLine, LineText);
		}
		///<remarks>
		///New create a block for a progress bar.
		///</remarks>

		protected virtual void OnProgressEvent (int Percentage) {
			if (ProgressEvent != null) {
				ProgressEvent(Percentage);
			}
		} 
		public static bool IsDigitString(string TestStr) {
			bool retCode = TestStr.Length > 0;
			for (int i=0; retCode && i<TestStr.Length; i++) {
				if (!(char.IsDigit(TestStr, i))) {
					return false;
				}
			}
			return retCode;
		}
		///<remarks>
		///Get a local symbol in current procedure.
		///</remarks>
		public static SymbolTable.localDeclarationsRow GetLocalSymbol(string symbolName) {
			SymbolTable.localDeclarationsRow retRow = null;
			SymbolTable.localDeclarationsRow[] LocalSymbols = CurrentProcedureRow.GetlocalDeclarationsRows();
			foreach (SymbolTable.localDeclarationsRow aRow in LocalSymbols) {
				if (aRow.localSymbolName == symbolName) {
					retRow = aRow;
					break;
				}
			}
			return retRow;
		}
		///<remarks>
		///Add a local variable'symbol.
		///</remarks>
		public static void AddLocal(string InputVariableName, string InputTypeStr) {
			TheSymbolTable.localDeclarations.AddlocalDeclarationsRow(InputVariableName, InputTypeStr, string.Empty, CurrentLine, CurrentProcedureRow);
		}
		///<remarks>
		///Parse With...End With blocks and store their meta-information into a symbol table.
		///</remarks>
		public static void NewWithStatement(string WithStatementExpression) {
			TheSymbolTable.With_Statements.AddWith_StatementsRow(WithStatementExpression, CurrentLine + 1, 0, CurrentProcedureRow);
		}
		///<remarks>
		///Parse With...End With blocks and store their meta-information into a symbol table.
		///</remarks>
		public static void ClearWithStatement() {
			DataRow[] FoundRows = CurrentProcedureRow.GetWith_StatementsRows();
			if (FoundRows != null) {
				if (FoundRows.Length > 0) {
					SymbolTable.With_StatementsRow LastWith = (SymbolTable.With_StatementsRow)FoundRows[FoundRows.Length - 1];
					LastWith.BeginEdit();
					LastWith.EndLine = CurrentLine - 1;
					LastWith.EndEdit();
				}
			}
		}
		public static String GetWithPrefix(int LineNumber) {
			String retCode = String.Empty;
			String StrLineNumber = LineNumber.ToString();
			DataRow[] FoundRows = TheSymbolTable.With_Statements.Select(StrLineNumber + " >= clnStartLine and " + StrLineNumber + " <= clnEndLine", "clnStartLine");
			if (FoundRows != null) {
				if (FoundRows.Length > 0) {
					retCode = ((SymbolTable.With_StatementsRow)FoundRows[FoundRows.Length - 1]).WithVariable;
				}
			}
			return retCode;
		}
		public static string GetReplacementDeclaration(int LineNumber) {
			string retCode = string.Empty;
			SymbolTable.localDeclarationsRow thisRow = null;
			String StrLineNumber = LineNumber.ToString();
			DataRow[] FoundRows = TheSymbolTable.localDeclarations.Select("clnLineLocated = " + StrLineNumber);
			if (FoundRows != null) {
				if (FoundRows.Length == 1) {
					thisRow = (SymbolTable.localDeclarationsRow)FoundRows[FoundRows.Length - 1];
					if (thisRow.localReplacementSymbolType != String.Empty) {
						retCode = thisRow.localReplacementSymbolType;
					}
				}
			}
			return retCode;
		}
		///<remarks>
		///Get a existing symbol'declaration for some attributions.
		///</remarks>
		public static string GetExistingDeclaration(int LineNumber) {
			string retCode = string.Empty;
			SymbolTable.localDeclarationsRow thisRow = null;
			String StrLineNumber = LineNumber.ToString();
			DataRow[] FoundRows = TheSymbolTable.localDeclarations.Select("clnLineLocated = " + StrLineNumber);
			if (FoundRows != null) {
				if (FoundRows.Length == 1) {
					thisRow = (SymbolTable.localDeclarationsRow)FoundRows[FoundRows.Length - 1];
					if (thisRow.localSymbolType != String.Empty) {
						retCode = thisRow.localSymbolType;
					}
				}
			}
			return retCode;
		}
		///<remarks>
		///Check the global declaration.
		///</remarks>
		public static void SetCurrentProcedureRecursiveCheck() {
			CurrentProcedureRow.CheckForRecursive = true;
		}
		///<remarks>
		///Clear the global declaration.
		///</remarks>
		public static void ClearCurrentProcedureRecursiveCheck() {
			CurrentProcedureRow.CheckForRecursive = false;
		}
		///<remarks>
		///Keeping the record of whether it is makes sense to insert a line of code or not.
		///</remarks>
		private static ListDictionary m_Options = new ListDictionary();
		public static void SetBoolOption(String keyName, Object rawKey) {
			bool key = convertObjectToBool(rawKey);
			Boolean optionFound = false;
			foreach (String entry in m_Options.Keys) {
				if (entry == keyName) {
					optionFound = true;
					break;
				}
			}
			if (optionFound) {
				m_Options[keyName] = key;
			} else {
				m_Options.Add(keyName, key);
			}
		}
		public static void SetIntOption(String keyName, Object rawKey) {
			int key = convertObjectToInt(rawKey);
			Boolean optionFound = false;
			foreach (String entry in m_Options.Keys) {
				if (entry == keyName) {
					optionFound = true;
					break;
				}
			}
			if (optionFound) {
				m_Options[keyName] = key;
			} else {
				m_Options.Add(keyName, key);
			}
		}
		private static bool convertObjectToBool(Object inputObject) {
			bool retCode = false;
			if (inputObject != null) {
				if (inputObject.ToString() != string.Empty) {
					retCode = true;
				}
			}
			return retCode;
		}
		private static int convertObjectToInt(Object inputObject) {
			int retCode = 0;
			if (inputObject != null) {
				retCode = int.Parse(inputObject.ToString());
			}
			return retCode;
		}
		///<remarks>
		///Check whether a option is "on" of not.
		///</remarks>
		public static bool GetBoolOption(String keyName) {
			bool retCode = false;
			try {
				if ((bool)m_Options[keyName] == true) {
					retCode = true;
				} else {
					retCode = false;
				}
			} catch {}//proceed in silence - what else could we do?
			return retCode;
		}
		public static int GetIntOption(String keyName) {
			int retCode = 0;
			try {
				if ((int)m_Options[keyName] != 0) {
					retCode = (int)m_Options[keyName];
				} else {
					retCode = 0;
				}
			} catch {}//proceed in silence - what else could we do?			
			return retCode;
		}
		///<remarks>
		///Step bacl to add a line before the current line.
		///</remarks>
		public static void AddLineBefore(string LineText) {
			insertLineAt(CurrentLine, LineText);
		}
		///<remarks>
		///Remove a previously created InsertLine row.
		///</remarks>
		public static void RemovePreviousInsertLine() {
			foreach (SymbolTable.InsertionLinesRow existingRow in TheSymbolTable.InsertionLines.Rows) {
				if (existingRow.LineNumber == CurrentLine) {
					TheSymbolTable.InsertionLines.Rows.Remove(existingRow);
					break;
				}
			}
		}
		public static string GetSymbolType(string symbolName) {
			string retCode = string.Empty;
			SymbolTable.localDeclarationsRow thisRow = GetLocalSymbol(symbolName);
			if (thisRow != null) {
				retCode = thisRow.localSymbolType;
			}
			return retCode;
		}
		///<remarks>
		///Compiler error check.
		///</remarks>
		public static void CompilerError(System.Exception e) {
		}
		public void initImportLookupTable() {
			
		}

		/// <summary>
		/// Checks whether Windows is a Far East language version.
		/// </summary>
		public bool IsFarEast() {
			
			return Win32API.Shell32.GetSystemMetrics(Win32API.Constants.SM_DBCSENABLED) > 0;
		}
	}
}
