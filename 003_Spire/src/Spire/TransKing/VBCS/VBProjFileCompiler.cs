/*
 * Converts a VB project file into a C# project by loading it as XML into a DataSet and passing
 * that DataSet through the scanning, translating and code-generating stages. Scanner fills
 * m_VBProj and registers each listed file in the shared symbol table and the conversion report,
 * and it stops once unlicensed use passes a file or line limit. Translator rewrites reference
 * paths and copies referenced binaries. IntermediateCodeGenerator writes the edited DataSet to the
 * .csproj path. CodeGenerator parses every .vb file before converting each one, and it copies the
 * other files. The later stages read tables that only Scanner loads, so Scanner must run first.
 */
namespace Spire.TransKing.VBCS
{
    /// <summary>
    /// LicenseManager.IsValid in Scanner checks this type through the provider named here, and the
    /// result decides whether the file and line limits apply.
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(Spire.TransKing.License.FormDesignerLicenseProvider))]
    public class VBProjFileCompiler : VBFileCompiler
    {
        const int FILE_LENGTH = 150;
        /// <summary>
        /// Number of counted files allowed without a valid license: with 4, the fifth non-.frx file
        /// throws, after its report rows have already been added.
        /// </summary>
        const int FILE_LIMIT = 4;

        /// <summary>
        /// Holds every table of the project file after ReadXml: Project, Setting, File,
        /// ReferencePath, Import and the optional Reference and ProjectReference. Each later stage
        /// reads or edits these rows in place.
        /// </summary>
        private System.Data.DataSet m_VBProj = new System.Data.DataSet();

        /// <summary>
        /// Parent row for the module rows that Scanner adds to the report, one per counted file.
        /// </summary>
        private ConversionReport.VBProjectRow m_ProjectRow = null;
        private ConversionReport m_Report = null;

        /// <summary>
        /// Receives the license from each IsValid call and is refreshed for every scanned file.
        /// </summary>
        private System.ComponentModel.License m_license = null;
        /// <summary>
        /// Maps each .vb file's relative name to its parsed compile unit, filled by the first pass
        /// of CodeGenerator. Hashtable.Add throws on a name that is already present, and that pass
        /// has no catch.
        /// </summary>
        private System.Collections.Hashtable bestCompileUnit = new System.Collections.Hashtable();

        public delegate void FileBegunHandler(string fileName);
        public delegate void FileEndedHandler();
        public delegate void FileCountHandler(int NumFiles);

        /// <summary>
        /// Backing delegates for the events below. They are invoked directly, so an event needs a
        /// subscriber before the stage that raises it runs.
        /// </summary>
        private FileBegunHandler fileBegunHandlers;
        private FileEndedHandler fileEndedHandlers;
        private FileCountHandler fileCountHandlers;
        private FileCountHandler vbLineCountHandlers;
        private Project.Converter.LanguageConverter.VBCSMessageHandler vbcsMessageHandlers;

        /// <summary>
        /// Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
        /// calls cannot lose an update to the shared delegate field.
        /// </summary>
        public event FileBegunHandler FileBegun
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                fileBegunHandlers = (FileBegunHandler) System.Delegate.Combine(fileBegunHandlers, value);
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                fileBegunHandlers = (FileBegunHandler) System.Delegate.Remove(fileBegunHandlers, value);
            }
        }

        public event FileEndedHandler FileEnded
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                fileEndedHandlers = (FileEndedHandler) System.Delegate.Combine(fileEndedHandlers, value);
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                fileEndedHandlers = (FileEndedHandler) System.Delegate.Remove(fileEndedHandlers, value);
            }
        }

        public event FileCountHandler FileCount
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                fileCountHandlers = (FileCountHandler) System.Delegate.Combine(fileCountHandlers, value);
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                fileCountHandlers = (FileCountHandler) System.Delegate.Remove(fileCountHandlers, value);
            }
        }

        /// <summary>
        /// Subscribers to this event are bound into each per-file compiler that CodeGenerator
        /// creates.
        /// </summary>
        public event FileCountHandler VBLineCount
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                vbLineCountHandlers = (FileCountHandler) System.Delegate.Combine(vbLineCountHandlers, value);
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                vbLineCountHandlers = (FileCountHandler) System.Delegate.Remove(vbLineCountHandlers, value);
            }
        }

        /// <summary>
        /// Receives the messages that per-file compilers raise, relayed through
        /// vBSourceFileCompiler_OnVBCSMessage.
        /// </summary>
        public event Project.Converter.LanguageConverter.VBCSMessageHandler OnVBCSMessage
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                vbcsMessageHandlers = (Project.Converter.LanguageConverter.VBCSMessageHandler) System.Delegate.Combine(vbcsMessageHandlers, value);
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                vbcsMessageHandlers = (Project.Converter.LanguageConverter.VBCSMessageHandler) System.Delegate.Remove(vbcsMessageHandlers, value);
            }
        }


        private System.Collections.ArrayList fileList = new System.Collections.ArrayList();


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
        /// True only when the Setting column OutputType is exactly "Library". It decides whether
        /// Translator goes past ApplyRules and whether CodeGenerator creates bin folders.
        /// </summary>
        private bool isLibrary
        {
            get { return SettingRow["OutputType"].ToString() == "Library"; }
        }
        /// <summary>
        /// Reads the Type column of the first Project row, so the Project table must have at least
        /// one row. The comparison with "Web" is case-sensitive.
        /// </summary>
        public bool isWebApplication
        {
            get { return m_VBProj.Tables["Project"].Rows[0]["Type"].ToString() == "Web"; }
        }
        /// <summary>
        /// True only for an exact, case-sensitive StartupObject of "Sub Main".
        /// </summary>
        private bool isConsoleApplication
        {
            get { return SettingRow["StartupObject"].ToString() == "Sub Main"; }
        }

        ///////////////////////////////////////// override methods ////////////////////////////

        public VBProjFileCompiler(string InputVBProjFile, string OutputCSharpFolder, ConversionReport InputReport, ConversionReport.VBProjectRow InputProjectRow) : base(InputVBProjFile, OutputCSharpFolder)
        {
            // Each RemoveSuffix call strips one known ending before .csproj is appended. For
            // example, a name ending in .vbproj.cs loses ".cs" and then ".vbproj", and the file is
            // named with .csproj instead.
            OutFile = PStrs.RemoveSuffix(OutFile, ".cs");
            OutFile = PStrs.RemoveSuffix(OutFile, ".vbproj");
            OutFile = PStrs.RemoveSuffix(OutFile, ".vbp");
            OutFile = PStrs.RemoveSuffix(OutFile, ".VBP");
            OutFile = OutFile + ".csproj";
            ProjectRow = InputProjectRow;
            this.Report = InputReport;
            // The assembly list is static and shared. Clearing it here makes the Count == 0 check
            // in CodeGenerator load this project's imports instead of keeping a previous project's
            // list.
            VirtualCompiler.Assemblys.Clear();
        }

        // project file scanner
        private System.Data.DataRow SettingRow
        {
            // First row of the Setting table, which holds single-valued settings such as
            // OutputType, RootNamespace and StartupObject. Reading it throws if the table is
            // missing or empty.
            get { return m_VBProj.Tables["Setting"].Rows[0]; }
        }
        /// <summary>
        /// Loads the project XML, then walks the File rows. For each counted file it adds module,
        /// header and summary rows to the report, and it enforces the license limits as it goes. At
        /// the end it reports the counted total through FileCount.
        /// </summary>
        protected override void Scanner()
        {
            string fileName = null;
            string fullName = null;
            ConversionReport.HeaderRow header = null;

            int fileCount = 0;

            int numLines = 0;

            // Message template whose {0} receives the input path when the project cannot be read.
            const string inputPath_not_exist = "源文件出错，文件名是：【{0}】。\n请确认源文件正确且存在！";

            bool lacksLicense = !System.ComponentModel.LicenseManager.IsValid(GetType(), this, out m_license);

            try
            {
                // Any read failure, whether a missing file or invalid XML, is replaced by one
                // exception carrying only the formatted message, so the original details are
                // dropped.
                m_VBProj.ReadXml(InputPath);
            }
            catch (System.Exception)
            {
                throw new System.Exception(string.Format(inputPath_not_exist, InputPath));
            }

            // Folder of the project file, against which every RelPath entry is resolved.
            string mdPath = new System.IO.FileInfo(InputPath).DirectoryName;


            fileCount = 0;
            foreach (System.Data.DataRow r in m_VBProj.Tables["File"].Rows)
            {
                // Every File row is registered, including .frx rows. CodeGenerator later walks
                // these symbol-table rows, so .frx files still reach its copy branch.
                VirtualCompiler.TheSymbolTable.File.Rows.Add(new object[] { r.ItemArray[0], null });

                fileName = r["RelPath"].ToString();
                fullName = StringGlobals.ConcatenateFolderAndFile(mdPath, fileName);

                // .frx entries are not counted, reported or checked against the limits.
                if (fullName.EndsWith(".frx"))
                    continue;

                fileCount += 1;
                ConversionReport.VBModuleRow m_ModuleRow = Report.VBModule.AddVBModuleRow(ProjectRow);
                header = Report.Header.AddHeaderRow(fileName, fullName, string.Empty, string.Empty, m_ModuleRow);

                // The check follows the report rows, so the file that exceeds the limit already
                // has a module row and a header row.
                if (fileCount > FILE_LIMIT && lacksLicense)
                    throw new System.Exception("LACKLICENSE|" + 3 + "种产品");

                string content = PFile.ReadFileContent(fullName);
                // Counts newline characters rather than lines: "a\nb" gives 1, and a file with a
                // trailing newline after its last line gives the visible line count.
                numLines = System.Text.RegularExpressions.Regex.Matches(content, "\n").Count;

                Report.Summary.AddSummaryRow(0, System.DateTime.MaxValue, System.DateTime.MaxValue, string.Empty, false, numLines, false, header);

                // The license is checked again for each file, so a license that becomes valid
                // partway through lifts the line limit for the remaining files.
                lacksLicense = !System.ComponentModel.LicenseManager.IsValid(GetType(), this, out m_license);
                // More than 600 newline characters in one file without a license throws, after
                // that file's summary row has been added.
                if (numLines > 600 && lacksLicense)
                {
                    throw new System.Exception("LACKLICENSE|" + 600 + "行代码");
                }
            }

            // The total excludes .frx files, and FileCount must have a subscriber at this point.
            fileCountHandlers(fileCount);

        }


        // project file parser


        protected override void Parser()
        {
        }

        // project file translator
        public void ComponentPaths()
        {
            try
            {
                foreach (System.Data.DataRow r in m_VBProj.Tables["ReferencePath"].Rows)
                {
                    string referencePath = (string) r["RelPath"];
                    string outputFileName = string.Empty;
                    string referenceRoot = string.Empty;
                    string projectPath = null;
                    string extension;

                    // For non-VB6 input, referenceRoot stays empty, so the extension comes from
                    // referencePath alone.
                    if (CurrentInputLanguage == VirtualCompiler.InputLanguage.VB6)
                    {
                        referenceRoot = InputPath;
                    }

                    extension = (new System.IO.FileInfo(referenceRoot + referencePath)).Extension;

                    // The extension match is case-sensitive, so ".OCX" or ".DLL" falls to the
                    // default branch and keeps its path unchanged.
                    switch (extension)
                    {
                        // Replace changes every ".ocx" occurrence. For example, "ctl\grid.ocx"
                        // becomes "ctl\grid.cs.dll".
                        case ".ocx":
                            //converting all paths to point to dll's
                            outputFileName = referencePath.Replace(".ocx", ".cs.dll");
                            r.BeginEdit();
                            r["RelPath"] = outputFileName;
                            r.EndEdit();
                            break;
                        case ".dll":
                        case ".tlb":
                            // Forward slashes become backslashes, and then every space is removed
                            // from the stored path. For example, "lib/My Lib.dll" is stored as
                            // "lib\MyLib.dll".
                            outputFileName = referencePath.Replace("/", "\\");
                            r.BeginEdit();
                            r["RelPath"] = outputFileName;
                            r["RelPath"] = r["RelPath"].ToString().Replace(" ", "");
                            r.EndEdit();
                            break;
                        default:
                            outputFileName = referencePath;
                            break;
                    }

                    // If both separators appear, "/" wins because it is tested last.
                    projectPath = string.Empty;
                    if (PStrs.ExistsInString(referencePath, "\\"))
                    {
                        projectPath = @"\";
                    }
                    if (PStrs.ExistsInString(referencePath, "/"))
                    {
                        projectPath = "/";
                    }

                    if (projectPath != string.Empty)
                    {
                        // Only the folder part before the last separator is created, and only when
                        // it resolves inside the output folder.
                        string assemblyFolderPath = PStrs.GetTextBeforeLast(referencePath, projectPath);
                        string fullPath = StringGlobals.ConcatenateFolderAndFile(OutputPath, assemblyFolderPath);
                        if (isInsideOutputFolder(fullPath))
                        {
                            PFile.CreateDirectoryIfNecessary(fullPath);
                        }
                    }

                    // 获取具有 .NET支持格式 的 dll
                    try
                    {
                        // The source is the referencePath resolved against the project's parent
                        // folder. The copy overwrites an existing file, and a failure here skips
                        // only this row.
                        string referenceOutputPath = StringGlobals.ConcatenateFolderAndFile(OutputPath, outputFileName);
                        if (isInsideOutputFolder(referenceOutputPath))
                        {
                            System.IO.File.Copy(StringGlobals.ConcatenateFolderAndFile(System.IO.Directory.GetParent(InputPath).FullName, referencePath), referenceOutputPath, true);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Gives the project a fresh GUID name in hyphenated "D" form, rewrites the reference
        /// paths, and then commits every pending row edit. The committed rows report no changes to
        /// later readers.
        /// </summary>
        protected void ApplyRules()
        {
            m_VBProj.Tables["Project"].TableName = "Project";
            m_VBProj.Tables["Project"].Rows[0]["Name"] = System.Guid.NewGuid().ToString("D");


            ComponentPaths();

            m_VBProj.AcceptChanges();
        }

        /// <summary>
        /// Always applies the rules. ProjectReference rows are rewritten only for libraries. Only
        /// web libraries get their .Designer.vb file entries renamed through replaceVBInName.
        /// </summary>
        protected override void Translator()
        {
            ApplyRules();

            if (!isLibrary)
                return;

            // The Contains guard lets projects without a ProjectReference table pass. The File
            // table below is read without such a guard.
            if (m_VBProj.Tables.Contains("ProjectReference"))
            foreach (System.Data.DataRow r in m_VBProj.Tables["ProjectReference"].Rows)
            {
                string newFileName = StringGlobals.ConcatenateFolderAndFile(r["RelPath"].ToString(), r["RelPath"].ToString());

                r.BeginEdit();
                r["RelPath"] = newFileName;
                r.EndEdit();
            }

            if (!isWebApplication)
                return;

            foreach (System.Data.DataRow r in m_VBProj.Tables["File"].Rows)
            {
                string fileName = r["RelPath"].ToString();

                if (fileName.EndsWith(".Designer.vb"))
                {
                    r.BeginEdit();
                    r["RelPath"] = replaceVBInName(fileName);
                    r.EndEdit();
                }
            }
        }


        /// <summary>
        /// Adds a system.vb.dll entry to Import when no RelPath matches it case-insensitively, then
        /// writes the whole DataSet as XML to the .csproj path. The loop does not stop at a match,
        /// but the result is the same.
        /// </summary>
        protected override void IntermediateCodeGenerator()
        {
            bool entryFound = false;

            string includeFilesString;
            foreach (System.Data.DataRow r in m_VBProj.Tables["Import"].Rows)
            {
                includeFilesString = r["RelPath"].ToString();

                if (includeFilesString.ToLower().Equals("system.vb.dll"))
                {
                    entryFound = true;
                }
            }

            //then add the new compiler entry
            if (!entryFound)
            {
                // Rows.Add with three values needs the Import table to have at least three
                // columns. Any extra columns receive their defaults.
                m_VBProj.Tables["Import"].Rows.Add(new object[] { "system.vb.dll", "system.vb.dll", "system.vb.dll" });
                m_VBProj.Tables["Import"].AcceptChanges();
            }

            m_VBProj.WriteXml(OutFile);
        }

        /// <summary>
        /// Sets up include names, imported assemblies, the default namespace and the startup
        /// object. It parses every .vb source, then converts each .vb file with its own
        /// VBSourceFileCompiler and copies the remaining files. .aspx and Global.asax text is
        /// patched after copying.
        /// </summary>
        protected override void CodeGenerator()
        {
            Spire.TransKing.Project.Converter.CSharpLanguageConverter converter = new Spire.TransKing.Project.Converter.CSharpLanguageConverter();

            // Libraries get empty bin\Debug and bin\Release folders. CreateDirectory does nothing
            // when a folder already exists.
            if (isLibrary)
            {
                string libraryFolder = StringGlobals.ConcatenateFolderAndFile(OutputPath, StringGlobals.ConcatenateFolderAndFile("bin", "Debug"));
                System.IO.Directory.CreateDirectory(libraryFolder);
                libraryFolder = StringGlobals.ConcatenateFolderAndFile(OutputPath, StringGlobals.ConcatenateFolderAndFile("bin", "Release"));
                System.IO.Directory.CreateDirectory(libraryFolder);
            }

            string sourceFilesRootFolderPath = new System.IO.FileInfo(InputPath).DirectoryName;

            // Include names start with "." and then list each distinct Reference path in
            // first-seen order. The comparison is case-sensitive, so "Lib" and "lib" are both
            // kept.
            System.Collections.Specialized.StringCollection Includes = new System.Collections.Specialized.StringCollection();
            Includes.Add(".");
            if (m_VBProj.Tables.Contains("Reference") && m_VBProj.Tables["Reference"].Rows.Count > 0)
            {
                foreach (System.Data.DataRow r in m_VBProj.Tables["Reference"].Rows)
                {
                    string name = r["RelPath"].ToString();
                    if (!Includes.Contains(name))
                    {
                        Includes.Add(name);
                    }
                }
            }

            // Built from Import after IntermediateCodeGenerator, so the list also holds
            // system.vb.dll when that stage has run first.
            System.Collections.Specialized.StringCollection assemblyNames = new System.Collections.Specialized.StringCollection();
            foreach (System.Data.DataRow r in m_VBProj.Tables["Import"].Rows)
            {
                string name = r["RelPath"].ToString();
                if (!assemblyNames.Contains(name))
                {
                    assemblyNames.Add(name);
                }
            }

            // The converter's assembly list is filled only when the static list is empty, which
            // the constructor ensures for a new compiler.
            if (VirtualCompiler.Assemblys.Count == 0)
            {
                foreach (string name in assemblyNames)
                {
                    VirtualCompiler.Assemblys.Add(name);
                    var assemblyEntry = new Spire.TransKing.SearchType.AssemblyEntry(name.ToString());
                    converter.typeNameSearch.assemblyList.Add(assemblyEntry.LoadWithPartial());
                }
            }

            string defaultNamespace = SettingRow["RootNamespace"].ToString();
            string startupForm = string.Empty;
            // Indexing a missing column would throw, so StartupObject is read only after
            // existsInRow confirms it. Without it, startupForm stays empty.
            if (existsInRow(SettingRow, "StartupObject"))
            {
                startupForm = SettingRow["StartupObject"].ToString();
            }

            // parse every source file first, so that each module can see the others
            foreach (System.Data.DataRow r in VirtualCompiler.TheSymbolTable.File.Rows)
            {
                string rootFolder = new System.IO.FileInfo(InputPath).DirectoryName;
                string fileName = (string) r[0];
                string sourcePath = StringGlobals.ConcatenateFolderAndFile(rootFolder, fileName);

                if (sourcePath.EndsWith(".vb"))
                {
                    VBParser parser = new VBParser();
                    VBLexer lexer = new VBLexer(new VBSourceReader(sourcePath, System.Text.Encoding.Default));
                    parser.Parse(lexer);
                    CompileUnitBuilder builder = new CompileUnitBuilder();
                    builder.Visit(parser.CompilationUnit, null);
                    bestCompileUnit.Add(fileName, builder.CompileUnit);
                }
            }

            converter.bestCompileUnit = bestCompileUnit;

            // The second pass visits the same symbol-table rows. It mirrors each file's folder
            // under OutputPath, using "/" over "\" as in ComponentPaths.
            foreach (System.Data.DataRow r in VirtualCompiler.TheSymbolTable.File.Rows)
            {
                string fileName = (string) r[0];
                string relPath = r["RelPath"].ToString();
                string folderSeparator = string.Empty;
                ConversionReport.HeaderRow header = null;

                if (PStrs.ExistsInString(relPath, "\\"))
                {
                    folderSeparator = "\\";
                }
                if (PStrs.ExistsInString(relPath, "/"))
                {
                    folderSeparator = "/";
                }

                if (folderSeparator != string.Empty)
                {
                    string assemblyFolderPath = PStrs.GetTextBeforeLast(relPath, folderSeparator);
                    string assemblyFolderFullPath = StringGlobals.ConcatenateFolderAndFile(OutputPath, assemblyFolderPath);
                    if (isInsideOutputFolder(assemblyFolderFullPath))
                    {
                        PFile.CreateDirectoryIfNecessary(assemblyFolderFullPath);
                    }
                }

                if (fileName.EndsWith(".vb"))
                {
                    try
                    {
                        var ii_sourceFileFullPath = StringGlobals.ConcatenateFolderAndFile(sourceFilesRootFolderPath, fileName);

                        ConversionReport.VBModuleRow m_ModuleRow = null;
                        VBSourceFileCompiler convtr =
                            new VBSourceFileCompiler(
                                ii_sourceFileFullPath,
                                sourceFilesRootFolderPath,
                                OutputPath
                            );

                        convtr.Includes = Includes;

                        convtr.DefaultNamespace = defaultNamespace;
                        string startUpName = PStrs.RemoveSuffix(fileName, ".vb");
                        // Suffix matching: a startupForm of "MyApp.Form1" with "Form1.vb" gives
                        // true. A file in a subfolder, such as "Forms/Form1.vb", gives
                        // "Forms/Form1" and does not match.
                        convtr.IsStartUpForm = startupForm.EndsWith(startUpName);
                        convtr.IsAssembly = fileName.EndsWith(".TransKing");
                        convtr.StartupFormName = startupForm;
                        convtr.ModuleRow = m_ModuleRow;
                        convtr.Report = this.Report;
                        convtr.VBFileName = fileName;
                        convtr.LanguageConverter = converter;
                        convtr.FileBegun +=
                            new VBSourceFileCompiler.FileBegunHandler(myFileBegun);
                        convtr.FileEnded +=
                            new VBSourceFileCompiler.FileEndedHandler(myFileEnd);
                        // Binds the invocation list as it stands now, so VBLineCount handlers
                        // added later are not reached by this compiler, and at least one must
                        // exist here.
                        convtr.VBLineCount +=
                            new VBSourceFileCompiler.FileCountHandler(vbLineCountHandlers.Invoke);
                        convtr.OnVBCSMessage +=
                            new Project.Converter.LanguageConverter.VBCSMessageHandler(
                                vBSourceFileCompiler_OnVBCSMessage);

                        convtr.Compile();
                    }
                    catch (System.Exception e)
                    {
                        header.ErrorText = e.Message;
                        header.StackTrace = e.StackTrace.ToString();
                    }
                }
                else
                {
                    // Files other than .vb are copied only if the source exists and the target
                    // resolves inside the output folder. An existing copy is overwritten.
                    string sourceFilePath = StringGlobals.ConcatenateFolderAndFile(sourceFilesRootFolderPath, fileName);
                    string outputFilePath = StringGlobals.ConcatenateFolderAndFile(OutputPath, fileName);

                    if (System.IO.File.Exists(sourceFilePath) && isInsideOutputFolder(outputFilePath))
                    {
                        System.IO.File.Copy(sourceFilePath, outputFilePath, true);
                        string copiedName = new System.IO.FileInfo(outputFilePath).Name;

                        // Switches the page to C# and points it at the .cs code-behind. For
                        // example, with copiedName "Default.aspx", CodeBehind="Default.aspx.vb"
                        // becomes CodeBehind="Default.aspx.cs". The page also gets AutoEventWireup
                        // set to true and a normalized CodeBehind spelling.
                        if (outputFilePath.EndsWith(".aspx"))
                        {
                            string pageText = PFile.ReadFileContent(outputFilePath);
                            pageText = pageText.Replace("Language=\"vb\"", "Language=\"c#\"");
                            pageText = pageText.Replace("CodeBehind=\"" + copiedName + ".vb\"", "CodeBehind=\"" + copiedName + ".cs\"");
                            pageText = pageText.Replace("AutoEventWireup=\"false\"", "AutoEventWireup=\"true\"");
                            pageText = pageText.Replace("Codebehind=", "CodeBehind=");
                            replaceFileWithNewText(outputFilePath, pageText);
                        }

                        // Exact, case-sensitive name match, so a file named "global.asax" is
                        // copied without this edit.
                        if (copiedName == "Global.asax")
                        {
                            string globalText = PFile.ReadFileContent(outputFilePath);
                            globalText = globalText.Replace("Global.asax.vb", "Global.asax.cs");
                            replaceFileWithNewText(outputFilePath, globalText);
                        }
                    }
                }
            }

            converter = null;
        }

        /// <summary>
        /// Resolves both paths to full form and tests a case-insensitive prefix against the output
        /// root plus a trailing separator. For example, with root "C:\out", "C:\out\a\b" passes and
        /// "C:\output\x" fails. The root itself, "C:\out", also fails. An empty OutputPath means
        /// the current directory, and any resolution error returns false.
        /// </summary>
        private bool isInsideOutputFolder(string path)
        {
            try
            {
                string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(OutputPath) ? "." : OutputPath).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
                string full = System.IO.Path.GetFullPath(path);
                return full.StartsWith(root, System.StringComparison.OrdinalIgnoreCase);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the file and writes the text back through File.CreateText, which uses UTF-8, so
        /// the copy's original encoding is not kept.
        /// </summary>
        private void replaceFileWithNewText(string outFilePath, string fileText)
        {
            System.IO.File.Delete(outFilePath);
            System.IO.StreamWriter tw = System.IO.File.CreateText(outFilePath);
            tw.Write(fileText);
            tw.Close();
        }

        /// <summary>
        /// Loads an assembly by partial name and collects the distinct namespaces of its public or
        /// nested-public exported types. Any failure, including an assembly that is not found,
        /// yields an empty collection.
        /// </summary>
        private System.Collections.Specialized.StringCollection legalIncludeName(string includeName)
        {
            System.Collections.Specialized.StringCollection choosenNames = new System.Collections.Specialized.StringCollection();

            try
            {
                System.Reflection.Assembly testAssemb = System.Reflection.Assembly.LoadWithPartialName(includeName);
                System.Type[] typeList = testAssemb.GetExportedTypes();

                if (typeList.Length > 0)
                {
                    System.Type[] types = typeList;
                    for (int tc = 0; tc < types.Length; tc++)
                    {
                        System.Type oneType = types[tc];
                        string spaceName = oneType.Namespace;
                        if (oneType.IsPublic || oneType.IsNestedPublic)
                        {
                            if (!choosenNames.Contains(spaceName))
                            {
                                choosenNames.Add(spaceName);
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return choosenNames;

        }

        //***** Events on the VBSourceFileCompiler object:
        public void myFileBegun(string FileName)
        {
            fileBegunHandlers(FileName);
        }
        public void myFileEnd()
        {
            fileEndedHandlers();
        }
        public void vBSourceFileCompiler_OnVBCSMessage(int MsgType, string FileName, int LineNo, string Message)
        {
            vbcsMessageHandlers(MsgType, FileName, LineNo, Message);
        }
        public void myVBLinesCount(int numLines)
        {
            vbLineCountHandlers(numLines);
        }

        // This method is just for "Sub Main" like code
        private bool existsInRow(System.Data.DataRow d, string columnName)
        {
            var result = false;

            System.Collections.IEnumerator it = null;
            it = d.Table.Columns.GetEnumerator();
            while (it.MoveNext())
            {
                if (((System.Data.DataColumn) it.Current).ColumnName == columnName)
                {
                    result = true;
                    break;
                }

            }


            return result;
        }
    }
}
