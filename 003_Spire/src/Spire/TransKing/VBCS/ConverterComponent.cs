/*
 * Runs a conversion compiler on one project input and re-raises its progress, count and message
 * events to this component's subscribers. CompileFileThread stores its arguments in private
 * fields, then starts a worker thread that runs SimpleCompileFile and CompileFile. It then blocks,
 * polling that thread once a second. The compiler's FileBegun and FileEnded callbacks set and
 * clear m_CompilingFile and turn timer1 on and off. While a file is in progress, both the poll
 * loop and the timer raise UpdateFileProgress(1) as a heartbeat. Completion, or any exception from
 * Compile, is reported once through TranslationComplete.
 */
using System;
using System.Collections.Generic;

namespace Spire.TransKing.VBCS
{
	public class ConverterComponent : System.ComponentModel.Component
	{
		/// <summary>
		/// Owns timer1, so disposing this container in Dispose also disposes the timer.
		/// </summary>
		private System.ComponentModel.IContainer components;
		public string fileName;
		private System.Windows.Forms.Timer timer1;
		/// <summary>
		/// Set only by CompileFileThread; StopFileThread needs it to be non-null.
		/// </summary>
		public System.Threading.Thread CompileThread;
		public delegate void FileBegunHandler(string fileName);
		public delegate void UpdateFileProgressHandler(int Progress);
		public delegate void UpdateOverallProgressHandler(int Progress);
		public delegate void FileEndedHandler();
		public delegate void TranslationCompleteHandler(System.Exception MyException);
		public delegate void FileCountHandler(int NumFiles);

		/// <summary>
		/// These Param fields carry CompileFileThread's arguments to SimpleCompileFile, because the
		/// thread entry point takes no arguments.
		/// </summary>
		private VirtualCompiler.InputLanguage m_ParamInputLanguage;
		private VirtualCompiler.InputLanguage ParamInputLanguage
		{
			get
			{
				return m_ParamInputLanguage;
			}
			set
			{
				m_ParamInputLanguage = value;
			}
		}

		private string m_ParamInputFile;
		private string ParamInputFile
		{
			get
			{
				return m_ParamInputFile;
			}
			set
			{
				m_ParamInputFile = value;
			}
		}

		private string m_ParamVb6ShortFileName;
		private string ParamVb6ShortFileName
		{
			get
			{
				return m_ParamVb6ShortFileName;
			}
			set
			{
				m_ParamVb6ShortFileName = value;
			}
		}

		private string m_ParamOutputFile;
		private string ParamOutputFile
		{
			get
			{
				return m_ParamOutputFile;
			}
			set
			{
				m_ParamOutputFile = value;
			}
		}

		public string BasePath
		{
			// Gives the directory that holds the assembly file this type was loaded from, not the
			// current working directory.
			get { return (new System.IO.FileInfo(this.GetType().Assembly.Location)).Directory.FullName; }
		}

		private TranslationCompleteHandler TranslationCompleteEvent;
		public event TranslationCompleteHandler TranslationComplete
		{
			// Each event keeps its own private delegate field, so the handlers below can invoke
			// the combined list directly.
			add { TranslationCompleteEvent = (TranslationCompleteHandler)System.Delegate.Combine(TranslationCompleteEvent, value); }
			remove { TranslationCompleteEvent = (TranslationCompleteHandler)System.Delegate.Remove(TranslationCompleteEvent, value); }
		}

		private FileBegunHandler FileBegunEvent;
		public event FileBegunHandler FileBegun
		{
			add { FileBegunEvent = (FileBegunHandler)System.Delegate.Combine(FileBegunEvent, value); }
			remove { FileBegunEvent = (FileBegunHandler)System.Delegate.Remove(FileBegunEvent, value); }
		}

		private UpdateFileProgressHandler UpdateFileProgressEvent;
		public event UpdateFileProgressHandler UpdateFileProgress
		{
			add { UpdateFileProgressEvent = (UpdateFileProgressHandler)System.Delegate.Combine(UpdateFileProgressEvent, value); }
			remove { UpdateFileProgressEvent = (UpdateFileProgressHandler)System.Delegate.Remove(UpdateFileProgressEvent, value); }
		}

		/// <summary>
		/// Relays the compiler's overall progress value unchanged; only the event name differs from
		/// the handler type.
		/// </summary>
		private UpdateOverallProgressHandler UpdateSolutionProcessEvent;
		public event UpdateOverallProgressHandler UpdateSolutionProcess
		{
			add { UpdateSolutionProcessEvent = (UpdateOverallProgressHandler)System.Delegate.Combine(UpdateSolutionProcessEvent, value); }
			remove { UpdateSolutionProcessEvent = (UpdateOverallProgressHandler)System.Delegate.Remove(UpdateSolutionProcessEvent, value); }
		}

		private FileEndedHandler FileEndedEvent;
		public event FileEndedHandler FileEnded
		{
			add { FileEndedEvent = (FileEndedHandler)System.Delegate.Combine(FileEndedEvent, value); }
			remove { FileEndedEvent = (FileEndedHandler)System.Delegate.Remove(FileEndedEvent, value); }
		}

		private FileCountHandler FileCountEvent;
		public event FileCountHandler FileCount
		{
			add { FileCountEvent = (FileCountHandler)System.Delegate.Combine(FileCountEvent, value); }
			remove { FileCountEvent = (FileCountHandler)System.Delegate.Remove(FileCountEvent, value); }
		}

		private FileCountHandler VBLinesCountEvent;
		public event FileCountHandler VBLinesCount
		{
			add { VBLinesCountEvent = (FileCountHandler)System.Delegate.Combine(VBLinesCountEvent, value); }
			remove { VBLinesCountEvent = (FileCountHandler)System.Delegate.Remove(VBLinesCountEvent, value); }
		}

		private Project.Converter.LanguageConverter.VBCSMessageHandler OnVBCSMessageEvent;
		public event Project.Converter.LanguageConverter.VBCSMessageHandler OnVBCSMessage
		{
			add { OnVBCSMessageEvent = (Project.Converter.LanguageConverter.VBCSMessageHandler)System.Delegate.Combine(OnVBCSMessageEvent, value); }
			remove { OnVBCSMessageEvent = (Project.Converter.LanguageConverter.VBCSMessageHandler)System.Delegate.Remove(OnVBCSMessageEvent, value); }
		}
		/// <summary>
		/// Written on the compile thread by the FileBegun and FileEnded handlers, and read on the
		/// calling thread by the poll loop in CompileFileThread.
		/// </summary>
		private bool m_CompilingFile = false;

		public ConverterComponent(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public ConverterComponent()
		{
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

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
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			//
			// timer1
			//
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
		}

		public void CompileFile(VirtualCompiler.InputLanguage CurrentInputLanguage, string inputFile, string Vb6ShortFileName, string outputFile)
		{
			VBtoCSCompiler vbTocsCompiler = null;
			switch (CurrentInputLanguage)
			{
				case VirtualCompiler.InputLanguage.VB6:
					System.IO.FileInfo fi = new System.IO.FileInfo(outputFile);
					// Nests the output under a subfolder named by the short name, next to the
					// output file. For example, outputFile "C:\out\p.cs" and short name "App" give
					// "C:\out\App\".
					vbTocsCompiler = new VBtoCSCompiler(inputFile, fi.DirectoryName + "\\" + Vb6ShortFileName + "\\", outputFile);
					// Strips every ".vbp" from the file name, so "MyApp.vbp" becomes "MyApp".
					VirtualCompiler.SymbolBase.ProjectFileStem = (new System.IO.FileInfo(inputFile)).Name.Replace(".vbp", string.Empty);
					break;
				case VirtualCompiler.InputLanguage.VB7:
					vbTocsCompiler = new VBtoCSCompiler(inputFile, outputFile);
					VirtualCompiler.SymbolBase.ProjectFileStem = (new System.IO.FileInfo(inputFile)).Name.Replace(".vbp", string.Empty);
					break;
			}

			// Builds a fresh report for each call, with one solution row and one project row keyed
			// by inputFile. The compiler gets both before Compile, so any entries it records go
			// under that project.
			ConversionReport fileErrorReport = new ConversionReport();
			ConversionReport.VSSolutionRow VSCSSolution = fileErrorReport.VSSolution.AddVSSolutionRow();
			ConversionReport.VBProjectRow VBProject = fileErrorReport.VBProject.AddVBProjectRow(inputFile, VSCSSolution);
			vbTocsCompiler.ProjectRow = VBProject;
			vbTocsCompiler.Report = fileErrorReport;

			// Wires the compiler's callbacks to the private relays below; they then run on
			// whatever thread calls Compile.
			vbTocsCompiler.FileBegun += myFileBegunHandler;
			vbTocsCompiler.FileEnded += myFileEndedHandler;
			vbTocsCompiler.FileCount += myFileCountHandler;
			vbTocsCompiler.VBLinesCount += MyVBLinesCount;
			vbTocsCompiler.UpdateSolutionProcess += mySolutionProcessHandler;
			vbTocsCompiler.OnVBCSMessage += VBtoCSCompiler_OnVBCSMessage;
			// Called on every run before Compile starts.
			VirtualCompiler.CleanFileSymbols();

			try
			{
				vbTocsCompiler.Compile();
				// A null argument signals success. Any exception from Compile is caught and handed
				// to the same event instead of being thrown to the caller.
				TranslationCompleteEvent(null);
			}
			catch (System.Exception MyException)
			{
				TranslationCompleteEvent(MyException);
			}

			// Runs after both success and failure, and treats the outputFile path as a directory
			// to create if it is missing.
			if (outputFile != string.Empty)
			{
				if (!System.IO.Directory.Exists(outputFile))
				{
					System.IO.Directory.CreateDirectory(outputFile);
				}
			}
		}

		public void SimpleCompileFile()
		{
			// Parameterless, so it can serve as the thread start delegate; it depends on
			// CompileFileThread having set the Param fields.
			this.CompileFile(this.ParamInputLanguage, this.ParamInputFile, this.ParamVb6ShortFileName, this.ParamOutputFile);
		}

		public void CompileFileThread(VirtualCompiler.InputLanguage CurrentInputLanguage, string inputFile, string Vb6ShortFileName, string outputFile)
		{
			this.ParamInputLanguage = CurrentInputLanguage;
			this.ParamInputFile = inputFile;
			this.ParamVb6ShortFileName = Vb6ShortFileName;
			this.ParamOutputFile = outputFile;
			m_CompilingFile = false;
			// The calling thread is held here until the worker ends. Each Join(1000) waits up to
			// one second and sends a progress tick if a file is in progress.
			CompileThread = new System.Threading.Thread(SimpleCompileFile);
			CompileThread.Start();
			while (CompileThread.IsAlive)
			{
				CompileThread.Join(1000);
				if (m_CompilingFile)
				{
					UpdateFileProgressEvent(1);
				}
			}
		}

		public void StopFileThread()
		{
			// Works only after CompileFileThread has created CompileThread.
			CompileThread.Abort();
		}

		void myFileBegunHandler(string FileName)
		{
			FileBegunEvent(FileName);
			// The flag is set after subscribers hear about the file, so heartbeat ticks for it
			// start only after FileBegun.
			m_CompilingFile = true;
			timer1.Enabled = true;
			timer1.Start();
		}

		void myFileEndedHandler()
		{
			// The flag is cleared before FileEnded is raised, so the poll loop stops ticking for
			// the file that has finished.
			m_CompilingFile = false;
			FileEndedEvent();
			timer1.Enabled = false;
		}

		void myFileCountHandler(int NumFiles)
		{
			FileCountEvent(NumFiles);
		}
		void MyVBLinesCount(int NumLines)
		{
			VBLinesCountEvent(NumLines);
		}

		void mySolutionProcessHandler(int Progress)
		{
			UpdateSolutionProcessEvent(Progress);
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Sends the same fixed increment as the poll loop, not a measured amount of progress.
			UpdateFileProgressEvent(1);
		}

		void VBtoCSCompiler_OnVBCSMessage(int msgType, string FileName, int LineNo, string Message)
		{
			// Passes the message type, file, line number and text through unchanged.
			OnVBCSMessageEvent(msgType, FileName, LineNo, Message);
		}
	}
}
