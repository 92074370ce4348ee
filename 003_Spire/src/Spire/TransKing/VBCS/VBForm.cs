/*
 * Converts Visual Basic sources to C# through stage classes built on VirtualCompiler.
 * VBtoCSCompiler is the outer stage: for VB6 input, its Scanner override runs a preupgrade pass
 * and its Translator override writes VB7 code into an intermediate folder. Its CodeGenerator
 * override then hands either that folder or the original VB7 input to VB7ToCSCompiler, which
 * drives VBProjFileCompiler. Each stage forwards its child's file, line-count, progress and
 * message events through private handlers, so a subscriber on the outer object sees events raised
 * deep inside. VBFileCompiler and VBPFileCompiler derive output names, and VBPFileCompiler
 * compiles each user control listed in the shared symbol table.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Windows.Forms;
namespace Spire.TransKing.VBCS
{
    /// <summary>
    /// Base for compilers that turn a single input file into a single output file. It keeps the
    /// output path, an extension tag and an input path, and fixes the output name as soon as it is
    /// constructed.
    /// </summary>
    public abstract class VBFileCompiler : VirtualCompiler
    {
		protected string m_OutFile;
		private string m_FileExtension;
		private string m_InFile;
        protected string OutFile
        {
            get
            {
                return m_OutFile;
            }
            set
            {
                m_OutFile = value;
            }
        }
        protected string FileExtension
        {
            get
            {
                return m_FileExtension;
            }
            set
            {
                m_FileExtension = value;
            }
        }
        protected string InFile
        {
            get
            {
                return m_InFile;
            }
            set
            {
                m_InFile = value;
            }
        }
        protected System.CodeDom.CodeCompileUnit m_FileUnit;
        /// <summary>
        /// openCSFile runs after the base constructor has received both paths, so InputPath and
        /// OutputPath are available when it builds OutFile.
        /// </summary>
        public VBFileCompiler(string InputVBProjFile, string OutputCSharpFolder) : base(InputVBProjFile, OutputCSharpFolder)
        {
            openCSFile();
        }
        protected void openCSFile()
        {
            string NewVBFile = replaceVBInName();
            // FileInfo.Name drops the input's directory, so the output always lands directly in
            // OutputPath. For example, input "C:\p\Form1.vb" gives "Form1.cs" inside the output
            // folder.
            OutFile = StringGlobals.ConcatenateFolderAndFile(OutputPath, new System.IO.FileInfo(NewVBFile).Name);
        }
        /// <summary>
        /// Removes a trailing ".vb" with PStrs.RemoveSuffix and appends ".cs". For example,
        /// "Module1.vb" becomes "Module1.cs". The result keeps any directory part of fileName.
        /// </summary>
        protected string replaceVBInName(string fileName)
        {
            string NewName;
            NewName = PStrs.RemoveSuffix(fileName, ".vb");
            return NewName + ".cs";
        }
        private string replaceVBInName()
        {
            return replaceVBInName(InputPath);
        }
        protected void LoadLineBuffer()
        {
        }
        protected void WriteLineBuffer()
        {
        }
    }
    /// <summary>
    /// Middle stage that converts a VB7 project to C#. It picks the project file, runs
    /// VBProjFileCompiler on it and relays that compiler's events to its own subscribers.
    /// </summary>
    public class VB7ToCSCompiler : VirtualCompiler
    {
        private ConversionReport.VBProjectRow m_ProjectRow = null;
        private ConversionReport m_Report = null;
        public delegate void FileBegunHandler(string fileName);
        public delegate void FileEndedHandler();
        public delegate void FileCountHandler(int NumFiles);
        public event FileBegunHandler FileBegun;
        public event FileEndedHandler FileEnded;
        public event FileCountHandler FileCount;
        public event FileCountHandler VBLinesCount;
        public event Project.Converter.LanguageConverter.VBCSMessageHandler OnVBCSMessage;
        public ConversionReport.VBProjectRow ProjectRow
        {
            get { return m_ProjectRow; }
            set { m_ProjectRow = value; }
        }
        public ConversionReport Report
        {
            get { return m_Report; }
            set { m_Report = value; }
        }
        /// <summary>
        /// Creates the output folder when it is missing, so the inner file compilers can write into
        /// it. Directory.CreateDirectory also creates any missing parent folders.
        /// </summary>
        public VB7ToCSCompiler(string InputPathParam, string OutputPathParam, VirtualCompiler.InputLanguage InputLanguageType, ConversionReport InputReport, ConversionReport.VBProjectRow InputProjectRow) : base(InputPathParam, OutputPathParam)
        {
            CurrentInputLanguage = InputLanguageType;
            if (!System.IO.Directory.Exists(OutputPath))
            {
                System.IO.Directory.CreateDirectory(OutputPath);
            }
            this.Report = InputReport;
            this.ProjectRow = InputProjectRow;
        }
        /// <summary>
        /// Picks the file to hand to VBProjFileCompiler. For VB7 input, or any InputPath ending in
        /// "test", InputPath is used as the file itself. Otherwise InputPath is treated as the
        /// intermediate folder, and the project-stem file is looked up in it. For example, folder
        /// "out\vb7" gives "out\vb7\" + ProjectFileStem + ".vb".
        /// </summary>
        protected override void CodeGenerator()
        {
            string vbProjFileName;
            if (CurrentInputLanguage == VirtualCompiler.InputLanguage.VB7 || InputPath.EndsWith("test"))
                vbProjFileName = InputPath;
            else 
                vbProjFileName = StringGlobals.ConcatenateFolderAndFile(InputPath,
                        VirtualCompiler.SymbolBase.ProjectFileStem + ".vb");
                    
            VBProjFileCompiler vbProjCompiler = new VBProjFileCompiler(vbProjFileName,
                                                        OutputPath,
                                                        this.Report,
                                                        ProjectRow);
            // Passes on the original language so the project compiler knows whether its input came
            // from a VB6 upgrade.
            vbProjCompiler.CurrentInputLanguage = this.CurrentInputLanguage;
            vbProjCompiler.FileBegun += new VBProjFileCompiler.FileBegunHandler(myFileBegunHandler);
            vbProjCompiler.FileEnded += new VBProjFileCompiler.FileEndedHandler(myFileEndedHandler);
            vbProjCompiler.FileCount += new VBProjFileCompiler.FileCountHandler(myFileCountHandler);
            vbProjCompiler.VBLineCount += new VBProjFileCompiler.FileCountHandler(myVBLinesCount);
            vbProjCompiler.OnVBCSMessage += new Project.Converter.LanguageConverter.VBCSMessageHandler(vBProjFileCompiler_OnVBCSMessage);
            vbProjCompiler.Compile();
            // Called on the class rather than on this instance, so it acts on symbol state shared
            // by all VirtualCompiler stages once the project has been compiled.
            VirtualCompiler.CleanFileSymbols();
        }
        /// <summary>
        /// These handlers re-raise each VBProjFileCompiler event unchanged through this class's
        /// matching event.
        /// </summary>
        private void myFileBegunHandler(string FileName)
        {
            FileBegun(FileName);
        }
        private void myFileEndedHandler()
        {
            FileEnded();
        }
        private void myFileCountHandler(int Count)
        {
            FileCount(Count);
        }
        private void myVBLinesCount(int numLines)
        {
            VBLinesCount(numLines);
        }
        private void vBProjFileCompiler_OnVBCSMessage(int msgType, String FileName, int LineNo, String Message)
        {
            OnVBCSMessage(msgType, FileName, LineNo, Message);
        }
    }
    /// <summary>
    /// Outer entry point that drives the whole VB-to-C# pipeline. The constructor chosen sets the
    /// input language, and that language decides which stages do any work.
    /// </summary>
    public class VBtoCSCompiler : VirtualCompiler
    {
        private ConversionReport.VBProjectRow m_ProjectRow = null;
        private ConversionReport m_Report = null;
        public delegate void FileBegunHandler(string fileName);
        public delegate void FileEndedHandler();
        public delegate void FileCountHandler(int NumFiles);
        public delegate void UpdateOverallProgressHandler(int Progress);
        public event FileBegunHandler FileBegun;
        public event FileEndedHandler FileEnded;
        public event FileCountHandler FileCount;
        public event FileCountHandler VBLinesCount;
        public event Project.Converter.LanguageConverter.VBCSMessageHandler OnVBCSMessage;
        public event UpdateOverallProgressHandler UpdateSolutionProcess;
        public ConversionReport.VBProjectRow ProjectRow
        {
            get { return m_ProjectRow; }
            set { m_ProjectRow = value; }
        }
        public ConversionReport Report
        {
            get { return m_Report; }
            set { m_Report = value; }
        }
        /// <summary>
        /// VB6 constructor: InputVb7Dir becomes IntermediatePath, where the VB6-to-VB7 stage writes
        /// and the C# stage later reads.
        /// </summary>
        public VBtoCSCompiler(string InputVb6File, string InputVb7Dir, string InputCSharpDir) : base(InputVb6File, InputCSharpDir)
        {
            CurrentInputLanguage = VirtualCompiler.InputLanguage.VB6;
            IntermediatePath = InputVb7Dir;
        }
        protected override void Scanner()
        {
            if (CurrentInputLanguage == VirtualCompiler.InputLanguage.VB6)
            {
                new PreupgradeCompiler(InputPath, InputPath).Compile();
                OnProgressEvent(3);
            }
        }
        protected override void Translator()
        {
            if (CurrentInputLanguage == VirtualCompiler.InputLanguage.VB6)
            {
                // Converts the VB6 input into VB7 under IntermediatePath. Its file, line and
                // overall-progress events are forwarded through this class's events.
                VB6ToVB7Compiler vb6ToVb7 = new VB6ToVB7Compiler(InputPath, IntermediatePath);
                vb6ToVb7.FileBegun += new VB6ToVB7Compiler.FileBegunHandler(myFileBegunHandler);
                vb6ToVb7.FileEnded += new VB6ToVB7Compiler.FileEndedHandler(myFileEndedHandler);
                vb6ToVb7.FileCount += new VB6ToVB7Compiler.FileCountHandler(myFileCountHandler);
                vb6ToVb7.VBLinesCount += new VB6ToVB7Compiler.FileCountHandler(myVBLinesCount);
                vb6ToVb7.UpdateSolutionProgress += new VB6ToVB7Compiler.UpdateOverallProgressHandler(mySolutionProgressHanlder);
                vb6ToVb7.Compile();
                OnProgressEvent(35);
            }
            // This runs for both languages. VB7 input therefore gets a 0 overall-progress event
            // even though the VB6 stage was skipped.
            UpdateSolutionProcess(0);
        }
        protected override void CodeGenerator()
        {
            VB7ToCSCompiler vb7ToCs = null;
            VirtualCompiler.InputLanguage workingLanguage = CurrentInputLanguage;
            switch (workingLanguage)
            {
                case VirtualCompiler.InputLanguage.VB6:
                    // VB6 input is read back from IntermediatePath, the folder the Translator
                    // override filled with VB7 code.
                    vb7ToCs = new VB7ToCSCompiler(IntermediatePath, OutputPath, CurrentInputLanguage, this.Report, ProjectRow);
                    break;
                case VirtualCompiler.InputLanguage.VB7:
                    // VB7 input skipped the earlier stages, so the original InputPath goes
                    // straight to the C# stage.
                    vb7ToCs = new VB7ToCSCompiler(InputPath, OutputPath, CurrentInputLanguage, this.Report, ProjectRow);
                    break;
            }
            vb7ToCs.FileBegun += new VB7ToCSCompiler.FileBegunHandler(myFileBegunHandler);
            vb7ToCs.FileEnded += new VB7ToCSCompiler.FileEndedHandler(myFileEndedHandler);
            vb7ToCs.FileCount += new VB7ToCSCompiler.FileCountHandler(myFileCountHandler);
            vb7ToCs.VBLinesCount += new VB7ToCSCompiler.FileCountHandler(myVBLinesCount);
            vb7ToCs.OnVBCSMessage += new Project.Converter.LanguageConverter.VBCSMessageHandler(vB7ToCSCompiler_OnVBCSMessage);
            vb7ToCs.Compile();
            // 90 is the last milestone this class reports, after the 3 and 35 sent by the earlier
            // stages.
            OnProgressEvent(90);
        }
        /// <summary>
        /// VB7 constructor: IntermediatePath is left unset because CodeGenerator reads InputPath
        /// directly for VB7.
        /// </summary>
        public VBtoCSCompiler(string InputVb7File, string InputCSharpDir) : base(InputVb7File,   InputCSharpDir)
        {
            CurrentInputLanguage = VirtualCompiler.InputLanguage.VB7;
        }
        /// <summary>
        /// Each handler below forwards a child-stage event to the matching event on this class.
        /// </summary>
        private void myFileBegunHandler(string FileName)
        {
            FileBegun(FileName);
        }
        private void myFileEndedHandler()
        {
            FileEnded();
        }
        private void myFileCountHandler(int NumFiles)
        {
            FileCount(NumFiles);
        }
        private void myVBLinesCount(int numLines)
        {
            VBLinesCount(numLines);
        }
        private void mySolutionProgressHanlder(int Progress)
        {
            UpdateSolutionProcess(Progress);
        }
        private void vB7ToCSCompiler_OnVBCSMessage(int msgType, String FileName, int LineNo, String Message)
        {
            OnVBCSMessage(msgType, FileName, LineNo, Message);
        }
    }
    /// <summary>
    /// Designer-style component wrapper holding only a components container.
    /// </summary>
    public class VBtoCSVirtualCompiler : System.ComponentModel.Component
    {
        private System.ComponentModel.Container components = null;
        public VBtoCSVirtualCompiler(System.ComponentModel.IContainer container)
        {
            // Adding itself to the container lets the container dispose this component when the
            // container is disposed.
            container.Add(this);
            InitializeComponent();
        }
        public VBtoCSVirtualCompiler()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Disposes the components container only on an explicit dispose (disposing true), then
        /// lets the base class finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
    /// <summary>
    /// Compiler for a VB project file. Its main work is compiling every user control that the
    /// symbol table lists for the project.
    /// </summary>
    public class VBPFileCompiler : VBFileCompiler
    {
        public VBPFileCompiler(string InputVBProjFile, string OutputCSharpFolder) : base(InputVBProjFile, OutputCSharpFolder)
        {
            // Drops the leading dot and upper-cases the rest, giving "VB".
            FileExtension = ".vb".Substring(1).ToUpper();
            // Replaces the .cs name that the base constructor derived with the input path itself.
            OutFile = InputVBProjFile;
        }
        protected override void Scanner()
        {
            LoadLineBuffer();
        }
        protected override void Parser()
        {
        }
        protected void ApplyProductionRulesByLine(string InputRuleType)
        {
        }
        protected override void Translator()
        {
        }
        protected override void CodeGenerator()
        {
            WriteLineBuffer();
            // User-control files are looked up beside the project file, so only its directory is
            // kept.
            string ProjectFilePathName = new System.IO.FileInfo(InputPath).DirectoryName;
            // Reads the UserControls table of the symbol table shared through VirtualCompiler.
            // Column 0 of each row is taken as a file name without its extension.
            foreach (DataRow UserControlRow in VirtualCompiler.TheSymbolTable.UserControls.Rows)
            {
                string UserControlFilePathName;
                UserControlFilePathName = StringGlobals.ConcatenateFolderAndFile(
                    ProjectFilePathName, (string)UserControlRow[0]);
                // Appends ".vb" and compiles each user control into the same OutputPath. For
                // example, project "C:\src\App.vbp" with row "Ctl1" compiles "C:\src\Ctl1.vb".
                new VB6UserControlCompiler(UserControlFilePathName +
                    ".vb", OutputPath).Compile();
            }
        }
    }
}
