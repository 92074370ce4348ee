/*
 * Runs a VB6 project through the Visual Basic upgrade engine and passes the engine's progress back
 * to subscribers as events. Translator clears the directory and calls UpgradeVB6ToVB7, which first
 * scans the .vbp file in AnalyzeVbpFile to fill a MigrationOptions property bag. It then starts
 * the engine with a MigrationStatus callback object and waits for it. MigrationStatus forwards
 * engine callbacks to this compiler's raise methods, and a cancellation stores its reason in
 * ErrorMessage, which the upgrade method checks after waiting. CodeGenerator only restores files.
 */
using System;
using System.Collections;
using Microsoft.VisualBasic.UpgradeEngineInterface;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Windows.Forms;
using Spire.TransKing.VBCS;
using System.Runtime.CompilerServices;
using System.Security;

namespace Spire.TransKing.VBCS
{
	/// <summary>
	/// Compiler for VB6 to VB7 translation.
	/// </summary>
	public class VB6ToVB7Compiler : VirtualCompiler
	{
        /// <summary>
        /// Set by MigrationStatus.UpgradeCancelled to the cancel reason without the "Operation
        /// cancelled: " prefix; a non-empty value after Wait makes UpgradeVB6ToVB7 throw with this
        /// text.
        /// </summary>
        public string ErrorMessage = string.Empty;

        /// <summary>
        /// Backing delegates for the public events below; the raise methods near the end of the
        /// class invoke them when MigrationStatus relays an engine callback.
        /// </summary>
        private FileBegunHandler FileBegunEvent;
        private FileEndedHandler FileEndedEvent;
        private FileCountHandler FileCountEvent;
        private FileCountHandler VBLinesCountEvent;
        private UpdateOverallProgressHandler UpdateSolutionProgressEvent;

        // Declaring the delegates
        public delegate void FileBegunHandler(string fileName);
        public event FileBegunHandler FileBegun
        {
            // Synchronized on an instance accessor locks on this object, so handlers added or
            // removed from different threads are not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { FileBegunEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { FileBegunEvent -= value; }
        }
        public delegate void FileEndedHandler();
        public event FileEndedHandler FileEnded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { FileEndedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { FileEndedEvent -= value; }
        }
        /// <summary>
        /// Shared by the FileCount and VBLinesCount events, which both pass a single integer.
        /// </summary>
        public delegate void FileCountHandler(int NumFiles);
        public event FileCountHandler FileCount
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { FileCountEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { FileCountEvent -= value; }
        }

        public event FileCountHandler VBLinesCount
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { VBLinesCountEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { VBLinesCountEvent -= value; }
        }

        /// <summary>
        /// Receives a whole-number percentage; UpdateTotalProgress truncates the engine's float, so
        /// 42.9 arrives as 42.
        /// </summary>
        public delegate void UpdateOverallProgressHandler(int Progress);
        /// <summary>
        /// an Event to update the progressBar of the parent
        /// </summary>
        public event UpdateOverallProgressHandler UpdateSolutionProgress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { UpdateSolutionProgressEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { UpdateSolutionProgressEvent -= value; }
        }

        public VB6ToVB7Compiler(string InputPathParam, string OutputPathParam) : base (InputPathParam, OutputPathParam)
		{}

        /// <summary>
        /// Order matters: CleanDirectory runs before the upgrade writes output, and any exception
        /// from the upgrade goes to the caller.
        /// </summary>
        protected override void Translator()
        {
            CleanDirectory();
            UpgradeVB6ToVB7(InputPath, OutputPath);
        }

		protected override void CodeGenerator()
		{
            RestoreFiles();
		}

        /// <summary>
        /// Reads forward from the reader's current position, upper-casing each line, until a line
        /// starts with "[" and contains the DLL name; that match returns true. At end of file
        /// ReadLine gives null, the ToUpper call throws, and the catch returns false, as it does
        /// for any read error.
        /// </summary>
        private bool CheckForReference(StreamReader vbpFileReader, string dllName)
        {
            try
            {
                string CurLine;
                // Both sides are upper-cased with the invariant culture, so "msdatarep.dll" in the
                // file matches "MSDataRep.dll".
                string DllNameCopy = dllName.ToUpper(CultureInfo.InvariantCulture);

                do
                {
                    CurLine = vbpFileReader.ReadLine().ToUpper(CultureInfo.InvariantCulture);
                }
                while (!CurLine.StartsWith("[") || CurLine.IndexOf(DllNameCopy) <= -1);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Starts from the name plus "Web" and appends 1, 2, 3… until the candidate is neither in
        /// the IIS root's virtual directory list nor an existing folder under projectPath. For
        /// example, "Foo" gives "FooWeb", then "FooWeb1". The list lookup uses the upper-cased
        /// candidate, so it matches only entries stored in upper case.
        /// </summary>
        private string GenerateDefaultVDirName(string projectPath, string projectName)
        {
            string vDirName = projectName + "Web";
            string baseVDir = vDirName;

            ArrayList vDirList = IISClass.GetVirtualDirList("IIS://localhost/W3SVC/1/Root");

            int cnt = 0;
            while (vDirList.IndexOf((vDirName.ToUpper(CultureInfo.InvariantCulture))) != -1 || Directory.Exists(Path.Combine(projectPath, vDirName)))
            {
                cnt += 1;
                vDirName = (baseVDir + cnt.ToString());
            }

            return vDirName;
        }

        /// <summary>
        /// Makes two passes over the .vbp file. The first finds the Name=" line to get the project
        /// name and build a free output path. The second reads only the first line to pick the
        /// project type. It writes STARTFILELOC, STARTPATH, STARTFILE and type-specific keys into
        /// Option, and returns false when the first line is not one of the listed types.
        /// </summary>
        private bool AnalyzeVbpFile(string sourceProjectFile, MigrationOptions Option)
        {
            FileStream vbpFileStream;
            StreamReader vbpFileReader = null;
            StreamReader vbpFileReader2 = null;
            string lowLevelDirName = "";

            string curLine = "";
            string items;
            string vDirName;
            string projectName = null;

            Option.Write("STARTFILELOC", sourceProjectFile);
            vbpFileStream = new FileStream(sourceProjectFile, FileMode.Open, FileAccess.Read);
            curLine = "";

            string originalstring = "";
            // On Far East systems the file is read with the system ANSI code page; otherwise
            // StreamReader's default UTF-8 with byte-order-mark detection applies.
            if (IsFarEast())
            {
                vbpFileReader = new StreamReader(vbpFileStream, Encoding.Default);
            }
            else
            {
                vbpFileReader = new StreamReader(vbpFileStream);
            }

            // Look for the project name
            while (curLine != null && !curLine.StartsWith("Name=\""))
            {
                curLine = vbpFileReader.ReadLine();
            }
            // Closed here because the second pass below opens a new stream and starts again from
            // the first line.
            vbpFileReader.Close();
            vbpFileStream.Close();

            // No Name=" line was found, so the file name without extension stands in as the
            // project name.
            if (curLine == null)
            {
                projectName = Path.GetFileNameWithoutExtension(sourceProjectFile);
            }
            else
            {
                // Drops the six characters of Name=" and a trailing quote, so Name="Proj1" becomes
                // Proj1.
                projectName = curLine.Substring(6);
                if (projectName.EndsWith("\""))
                    projectName = projectName.Substring(0, projectName.Length - 1);
            }

            lowLevelDirName = Path.GetDirectoryName(Path.GetFullPath(sourceProjectFile));
            // Strips trailing backslashes, so a project in a drive root ("C:\") yields "C:" before
            // paths are joined with "/".
            while (lowLevelDirName.EndsWith("\\"))
            {
                lowLevelDirName = lowLevelDirName.Substring(0, lowLevelDirName.Length - 1);
            }

            string Lastcomp = Path.GetFileNameWithoutExtension(sourceProjectFile);
            char[] InvalidCharSetS = Path.InvalidPathChars;
            char replaceChar = '_';
            for (int i = 0; i < InvalidCharSetS.Length; i++)
            {
                Lastcomp.Replace(InvalidCharSetS[i], replaceChar);
                projectName.Replace(InvalidCharSetS[i], replaceChar);
            }

            int cnt = 0;
            // The candidate is <dir>/Components/<name>/. If that exists, the counter is appended
            // after the slash, giving …/Proj1/1, then …/Proj1/2, until no directory exists.
            items = lowLevelDirName + "/" + "Components" + "/" + projectName + "/";
            vDirName = items;
            while (Directory.Exists(vDirName))
            {
                cnt++;
                vDirName = items + cnt.ToString();
            }

            Option.Write("STARTPATH", vDirName);
            Option.Write("STARTFILE", Lastcomp + ".vbp");
            //Read the project type from the project file
            vbpFileStream = new FileStream(sourceProjectFile, FileMode.Open, FileAccess.Read);
            vbpFileReader2 = new StreamReader(vbpFileStream);
            originalstring = vbpFileReader2.ReadLine();
            string curLineandup = originalstring;
            curLineandup = string.IsInterned(curLineandup);

            // The comparisons are exact and case-sensitive. OLEDLL sets ADDIN to 2 and then looks
            // for an MSDataRep.dll reference. ActiveX Exe, IIS Application and ActiveX DLL set
            // CLASSLIB to 1, 0 and 2.
            if (curLineandup == "TYPE=OLEDLL")
            {
                Option.Write("ADDIN", 2);
                // Searching continues on the same reader from the second line, because the first
                // line was already consumed for the type.
                if (CheckForReference(vbpFileReader2, "MSDataRep.dll"))
                {
                    // See if IIS is running on this machine
                    if (IISClass.IISRunning("IIS://localhost/W3SVC/1"))
                    {
                        // IIS is running, so automatically set the project type to IIS
                        Option.Write("PROJECTTYPE", "IIS");
                        //Add IIS information in the migration options collection
                        string iisVDirName = GenerateDefaultVDirName(lowLevelDirName, sourceProjectFile);
                        Option.Write("IISAPPVDIR", iisVDirName);
                        Option.Write("IISAPPLOCATION", lowLevelDirName + "//" + iisVDirName);
                    }
                    else
                    {
                        throw new Exception("IIS already run, but IIS not run, please before transking before installing IIS Server");
                    }
                }
            }
            else if (curLineandup == "Type=ActiveX Exe")
            {
                Option.Write("CLASSLIB", 1);
            }
            else if (curLineandup == "Type=IIS Application")
            {
                Option.Write("CLASSLIB", 0);
            }
            else if (curLineandup == "Type=ActiveX DLL")
            {
                Option.Write("CLASSLIB", 2);
            }
            else
            {
                // Any other first line, including an empty file, ends the analysis with false.
                return false;
            }

            vbpFileReader2.Close();
            vbpFileStream.Close();
            return true;
        }

		/// <summary>
		/// Builds the options, runs the engine and turns a reported cancellation into an exception.
		/// The finally block releases the COM engine and clears the ReportMessage flag whether the
		/// upgrade succeeds or throws.
		/// </summary>
		private bool UpgradeVB6ToVB7(string srcFileName, string dstFileName)
		{
            IVBUpgradeEngine UpgradeEngine = new VBUpgradeEngineClass();
            MigrationOptions Option = new MigrationOptions(); // used for options (smart upgrade to which you can read the XML
            try
            {
                // The flag stays true for the whole upgrade; the finally block resets it.
                ReportMessage.IsInVB6toVB7 = true;

                AnalyzeVbpFile(srcFileName, Option);
                // Make sure the destination project is set
                if (dstFileName.Trim().Length > 0)
                {
                    Option.Write("VBPROJFILE", dstFileName);
                }

                // MigrationStatus wraps this instance, so the engine's status callbacks raise this
                // compiler's events and can set ErrorMessage.
                UpgradeEngine.UpgradeProject(srcFileName, Option.FindItem("??"), Option.FindItem("??"), Option, new MigrationStatus(this), "??");

                // Wait comes before the ErrorMessage check, so a cancellation reported through
                // MigrationStatus during the run is seen here.
                UpgradeEngine.Wait();

                if (ErrorMessage.Length > 0)
                    throw new Exception(ErrorMessage);

                return true;
            }
            catch (Exception ex)
            {
                // Rethrows as a new Exception carrying only the message; the original exception
                // type and stack trace are not passed on.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Clean up the UpgradeEngine reference
                if (Marshal.IsComObject(UpgradeEngine)) Marshal.ReleaseComObject(UpgradeEngine);
                ReportMessage.IsInVB6toVB7 = false; 
            }
		}

        #region delegate for progress event.

        /// <summary>
        /// Raise methods called by MigrationStatus; each invokes the matching backing delegate
        /// directly with the engine's value.
        /// </summary>
        public void myFileBegunHandler(string FileName)
        {
            FileBegunEvent(FileName);
        }

        public void myFileEndedHandler()
        {
            FileEndedEvent();
        }

        public void myFileCountHandler(int NumFiles)
        {
            FileCountEvent(NumFiles);
        }

        public void MyUpdateSolutionProgressHandler(int Per)
        {
            UpdateSolutionProgressEvent(Per);
        }
        #endregion
    }

    #region MigrationOptions
    /// <summary>
    /// Migration Options
    /// </summary>
    class MigrationOptions : IVBUpgradePropertyBag
    {
        /// <summary>
        /// Holds option values under case-sensitive keys, such as "PROJECTTYPE" or "ShowErrors";
        /// values are strings, integers or booleans, so readers must convert them.
        /// </summary>
        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();

        /// <summary>
        /// Seeds the defaults with Add, so each key exists once; AnalyzeVbpFile later overwrites
        /// some of them, such as CLASSLIB or ADDIN, through Write.
        /// </summary>
        public MigrationOptions()
        {
            hashtable.Add("USEIIS", "False");
            hashtable.Add("VBPROCNUM", Process.GetCurrentProcess().Id);
            hashtable.Add("VBPROCNAME", "Spire.VBuc.Exe");
            hashtable.Add("LCID", CultureInfo.InstalledUICulture.LCID);
            hashtable.Add("OSPLATFORM", System.Environment.GetEnvironmentVariable("OS"));
            hashtable.Add("DIRDONEONCE", "False");
            hashtable.Add("SaveDate", DateTime.Now.ToString());
            hashtable.Add("MAXRICHMENUCAPTION", 0);
            hashtable.Add("SNIPPETPROCESSING", "Full");
            hashtable.Add("BACKUPORIGINALS", "False");
            hashtable.Add("ATTEMPTTOREMOVE", "False");
            hashtable.Add("USEOLD", "False");
            hashtable.Add("LOGFILE", "");
            hashtable.Add("WARNINGLEVEL", 0);
            hashtable.Add("ShowErrors", false);
            hashtable.Add("OUTPUTDIR", "");
            hashtable.Add("PROJECTTYPE", "EXE");
            hashtable.Add("CLASSLIB", 0);
            hashtable.Add("PROJDIR", "");
            hashtable.Add("ADDIN", 1);
        }

        /// <summary>
        /// Convert.ToString turns a missing key's null into an empty string and formats integer
        /// values such as CLASSLIB as text, for example 2 becomes "2".
        /// </summary>
        public string FindItem(string propertyName)
        {
            return Convert.ToString(hashtable[propertyName]);
        }

        /// <summary>
        /// The engine reads options through this interface method; an unknown key sets Value to
        /// null, and the log argument is not used.
        /// </summary>
        public void Read(string propertyName, ref object Value, IErrorLog log)
        {
            Value = hashtable[propertyName];
        }

        /// <summary>
        /// Interface form used by the engine: an existing key is overwritten and a new one is
        /// added, so repeated writes keep only the last value.
        /// </summary>
        public void Write(string propertyName, ref object value)
        {
            if (hashtable.ContainsKey(propertyName))
            {
                hashtable[propertyName] = value;
            }
            else
            {
                hashtable.Add(propertyName, value);
            }
        }

        /// <summary>
        /// Non-ref overload for local calls, so integer literals like Option.Write("ADDIN", 2) can
        /// be passed; the add-or-replace rule is the same.
        /// </summary>
        public void Write(string propertyName, object value)
        {
            if (hashtable.ContainsKey(propertyName))
            {
                hashtable[propertyName] = value;
            }
            else
            {
                hashtable.Add(propertyName, value);
            }
        }
    }
    #endregion

    #region MigrationStatus
    /// <summary>
    /// MigrationStatus for the VB6 -> VB7 Translation
    /// </summary>
    class MigrationStatus : IVBUpgradeStatus
    {
        /// <summary>
        /// Typed as the base class, but every callback casts it to VB6ToVB7Compiler, so any other
        /// VirtualCompiler passed in fails with an InvalidCastException on the first callback.
        /// </summary>
        private VirtualCompiler m_Compiler;

        public MigrationStatus(VirtualCompiler vCompiler)
        {
            m_Compiler = vCompiler;    
        }

        // Upgrading to Visual Basic .NET has started.
        public void ShowStatus(string statusMessage)
        {
        }


        // Upgrading to Visual Basic .NET is in progress. 
        public void UpdateStatus(string statusMessage)
        {
            // Fire the FileBegun event
            ((VB6ToVB7Compiler)m_Compiler).myFileBegunHandler(statusMessage);
        }

        // Displays a dialog box with a "Cancel" button. 
        // The user can click the "Cancel" button to stop the upgrade operation.
        // If the user chooses to cancel, this method is called.
        public void UpgradeCancelled(string reason)
        {
            // Error reporting
            MessageBox.Show(reason, "The Reason",
                MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Fire the FileEnded event
            ((VB6ToVB7Compiler)m_Compiler).myFileEndedHandler(); 
            ((VB6ToVB7Compiler)m_Compiler).ErrorMessage = reason.Replace("Operation cancelled: ", ""); 
        }

        // Called when the upgrade is complete. 
        // Returns the conversion details in an XML string.
        // The string is the second parameter on the method.
        public void UpgradeComplete(string xmlReport, string VBNetOutputProjectFilename)
        {
            // Fire the FileEnded event
            ((VB6ToVB7Compiler)m_Compiler).myFileEndedHandler();
        }

        // Returns a number from 0 to 100 representing the total upgrade progress of the migration.
        // Value needs to be recast to an integer to be used.
        public void UpdateTotalProgress(System.Single percentProgress)
        {
            ((VB6ToVB7Compiler)m_Compiler).MyUpdateSolutionProgressHandler((int)percentProgress);
        }
    }
    #endregion

}
