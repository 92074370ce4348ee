/*
 * Converts one VB source file to a C# file. The constructor derives the output path and registers
 * the output file name. Scanner raises FileBegun and then VBLineCount with the input's line count.
 * CodeGenerator runs ConvertFile, writes the result with SaveFile and raises FileEnded.
 * ConvertFile copies Includes and the namespace and startup settings onto a SharpCParser and wires
 * its callbacks to LanguageConverter. Includes, LanguageConverter and the event subscribers must
 * therefore be set before conversion.
 */
namespace Spire.TransKing.VBCS
{
	using Spire.TransKing.Project.Converter;
	using System;
	using System.Collections.Specialized;
	using System.IO;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;

	public class VBSourceFileCompiler : VBFileCompiler
	{
		/// <summary>
		/// Null until assigned; ConvertFile reads its Count, so it must be set, even if empty.
		/// </summary>
		private StringCollection m_Includes;
		private string codeBuffer;
		/// <summary>
		/// Filled by ConvertFile from the source reader, so SaveFile writes with the encoding
		/// detected on input and needs ConvertFile to run first.
		/// </summary>
		private Encoding writerEncoding;
		private string defaultNamespace = string.Empty;
		private bool isStartUpForm = false;
		private bool isAssembly = false;
		private string startupFormName = string.Empty;
		private ConversionReport report = null;
		private ConversionReport.VBModuleRow moduleRow = null;
		private bool addVBReference = false;
		private CSharpLanguageConverter languageConverter = null;
		private string vbFileName = string.Empty;

		public VBSourceFileCompiler(string InputVBSourceFile, string InputVBBase, string OutputCSharpFolder) : base(InputVBSourceFile, OutputCSharpFolder)
		{
			InFile = InputVBSourceFile;
			// The output path is OutputPath joined with the input path after PStrs.RemovePrefix
			// and replaceVBInName, in that order.
			string FileNamePath = PStrs.RemovePrefix(InputVBSourceFile, InputVBBase);
			string FileName = replaceVBInName(FileNamePath);
			OutFile = StringGlobals.ConcatenateFolderAndFile(OutputPath, FileName);
			// "CS".ToUpper() is "CS" and Substring(1) leaves FileExtension as "S".
			FileExtension = "CS".ToUpper();
			FileExtension = FileExtension.Substring(1);
			// Assigned through a type rather than this instance, e.g. an output path ending in
			// Form1.cs stores "Form1.cs".
			VirtualCompiler.SymbolBase.CurrentFile = new FileInfo(OutFile).Name;
		}

		protected override void Scanner()
		{
			try
			{
				FileBegun(new FileInfo(InFile).Name);
				// Counts lines as matches of ^.*$ in multiline mode: "a\r\nb" gives 2 because .
				// also takes the \r, while text ending in a newline adds one empty match.
				VBLineCount(Regex.Matches(PFile.ReadFileContent(InFile), "^.*$", RegexOptions.Multiline).Count);
			}
			catch (Exception exception)
			{
				// Errors, including a missing subscriber, are shown to the user rather than
				// rethrown.
				MessageBox.Show(exception.Message);
			}
		}
		protected void Scanner2()
		{
			StreamReader sr = File.OpenText(OutFile);
			codeBuffer = sr.ReadToEnd();
		}
		protected void Parser2()
		{
			codeBuffer.Substring(1);
		}
		protected override void Parser()
		{
		}
		protected override void IntermediateCodeGenerator()
		{
		}
		public string ConvertFile(string fileName)
		{
			VBScanner scanner = new VBScanner();
			// Encoding.Default is the starting encoding; the reader's CurrentEncoding is kept for
			// writing the output.
			VBSourceReader reader = new VBSourceReader(fileName, Encoding.Default);
			writerEncoding = reader.CurrentEncoding;
			SharpCFileReader sr = new SharpCFileReader(reader);
			scanner.SetVBCodePad(sr);
			SharpCParser parser = new SharpCParser();
			int lastIndex = Includes.Count - 1;
			int i = 0;
			// Copies each include into the parser's using list in order; an empty collection
			// copies none.
			while (i <= lastIndex)
			{
				parser.m_Using.Add(Includes[i]);
				i++;
			}
			parser.ModuleName = sr.ModuleHeader.Name;
			parser.ModuleAttributes = sr.ModuleHeader.Attributes;
			parser.DefaultNamespace = DefaultNamespace;
			parser.IsAssembly = IsAssembly;
			parser.IsStartUpForm = IsStartUpForm;
			parser.StartupFormName = StartupFormName;
			// Named after the input file, e.g. "Module1.bas" becomes "Module1.cs".
			parser.CurrentFileName = Path.GetFileNameWithoutExtension(fileName) + ".cs";
			parser.CurrentVBFileName = VBFileName;
			// Binds to the subscribers present now; handlers added to OnVBCSMessage later are not
			// seen by this parser.
			parser.OnVBCSMessage += new LanguageConverter.VBCSMessageHandler(OnVBCSMessage.Invoke);
			// These three callbacks call into LanguageConverter, which must be assigned
			// beforehand.
			parser.myCheckIdenfierIsMethod += new SharpCParser.CheckIdenfierIsMethodHandler(LanguageConverter.myCheckFieldIsMethod);
			parser.GetEventDelegateFuncName += new SharpCParser.GetEventDelegateFuncNameHandler(LanguageConverter.GetEventHandlerByAddress);
			parser.GetArrayObjectMethodMap += new SharpCParser.GetArrayObjectMethodMapHandler(LanguageConverter.myGetInitializationEventHandler);
			parser.OpenScope(scanner.WholeModuleSymbol, null);
			// The result is read from CSharpOutputString after OpenScope returns.
			return parser.CSharpOutputString.ToString();
		}
		public bool SaveFile(string fileName, string content)
		{
			bool result = true;
			try
			{
                // Creates any missing output folder; the writer then overwrites the file rather
                // than appending.
                string directoryName = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(directoryName))
                    Directory.CreateDirectory(directoryName);
				StreamWriter writer = new StreamWriter(fileName, false, this.writerEncoding);
				writer.Write(content);
				writer.Flush();
				writer.Close();
				return result;
			}
			catch (Exception)
			{
				// Any failure, including a null encoding when ConvertFile has not run, yields
				// false instead of an exception.
				result = false;
			}
			return result;
		}
		protected override void CodeGenerator()
		{
			// FileEnded is raised whether or not SaveFile succeeded, since its result is not
			// checked.
			SaveFile(OutFile, ConvertFile(InFile));
			FileEnded();
		}

		public event FileBegunHandler FileBegun;
		public delegate void FileBegunHandler(string fileName);

		public event FileEndedHandler FileEnded;
		public delegate void FileEndedHandler();

		public event LanguageConverter.VBCSMessageHandler OnVBCSMessage;

		/// <summary>
		/// Raised from Scanner with the line count of the input file.
		/// </summary>
		public event FileCountHandler VBLineCount;
		public delegate void FileCountHandler(int NumFiles);

		public string VBFileName
		{
			get
			{
				return this.vbFileName;
			}
			set
			{
				this.vbFileName = value;
			}
		}

		public CSharpLanguageConverter LanguageConverter
		{
			get
			{
				return languageConverter;
			}
			set
			{
				languageConverter = value;
			}
		}

		public bool AddVBReference
		{
			get
			{
				return addVBReference;
			}
			set
			{
				addVBReference = value;
			}
		}

		public StringCollection Includes
		{
			get
			{
				return m_Includes;
			}
			set
			{
				m_Includes = value;
			}
		}

		/// <summary>
		/// DefaultNamespace, StartupFormName, IsStartUpForm, IsAssembly and VBFileName are copied
		/// onto the parser in ConvertFile, so they must be set before it runs.
		/// </summary>
		public string DefaultNamespace
		{
			get
			{
				return defaultNamespace;
			}
			set
			{
				defaultNamespace = value;
			}
		}
		public string StartupFormName
		{
			get
			{
				return startupFormName;
			}
			set
			{
				startupFormName = value;
			}
		}
		public bool IsStartUpForm
		{
			get
			{
				return isStartUpForm;
			}
			set
			{
				isStartUpForm = value;
			}
		}

		public bool IsAssembly
		{
			get
			{
				return isAssembly;
			}
			set
			{
				isAssembly = value;
			}
		}

		public ConversionReport.VBModuleRow ModuleRow
		{
			get
			{
				return moduleRow;
			}
			set
			{
				moduleRow = value;
			}
		}

		public ConversionReport Report
		{
			get
			{
				return report;
			}
			set
			{
				report = value;
			}
		}
	}
}
