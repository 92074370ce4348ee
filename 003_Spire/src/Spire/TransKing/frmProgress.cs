/*
 * Runs a VB-to-C# conversion for the projects listed in a list view, shows running counts of
 * lines, warnings and compiler errors, and builds a conversion report. Loading the form creates
 * the converter and subscribes to its events. A timer enabled in the designer then fires once and
 * starts the conversion, so IsMutiMode, ActiveTree and OutputDir must be set before the form is
 * shown. Converter events feed two sets of counters: one per project, which goes into report rows,
 * and one for the whole run, which goes into the labels. When a project succeeds, the generated C#
 * project is compiled, its errors are added to the report, and the report is written to a Report
 * folder.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Forms = System.Windows.Forms;
using System.Drawing;

namespace Spire.TransKing
{
[LicenseProvider(typeof(License.FormDesignerLicenseProvider))]
public class frmProgress : Form
{

	/// <summary>
	/// Amount the total bar moves for each completed file, derived from the file count the
	/// converter reports.
	/// </summary>
	private int m_FileIncrement = 0;
	private string m_CurrentFile = "";
	private bool m_isMutiMode = false;
	private string m_outputDir = "";
	private int m_TotalProjectNum = 0;
	private int m_sccussProjects = 0;
	private int m_VBLines = 0;
	private int m_WarningLines = 0;
	private int m_ErrorLines = 0;
	/// <summary>
	/// The per-project counters are reset in myFileBegin and written as one report row in
	/// myFileComplete, while the m_VBLines-style totals keep growing across the whole run.
	/// </summary>
	private int m_ProjectVBLines = 0;
	private int m_ProjectWarningLines = 0;
	private int m_ProjectErrorLines = 0;
	private int m_ProjectEstimateTime = 0;
	private string m_CurrentVBProject = String.Empty;
	private string m_CurrentSharpProjectDir = String.Empty;
	private string m_VBShortName = String.Empty;
	/// <summary>
	/// Start time of the current file, used to get the elapsed time stored in its report row.
	/// </summary>
	private DateTime m_LastDateTime;
	private System.ComponentModel.License lic = null;

	public bool IsMutiMode
	{
		get
		{
			return m_isMutiMode;
		}
		set
		{
			m_isMutiMode = value;
		}
	}

	public ListView ActiveTree
	{
		get
		{
			return m_activeView;
		}
		set
		{
			m_activeView = value;
		}
	}

	public string OutputDir
	{
		get
		{
			return m_outputDir;
		}
		set
		{
			m_outputDir = value;
		}
	}

	public bool ConvertFailed
	{
		get
		{
			return m_ConvertFailed;
		}
	}
	
	/// <summary>
	/// The report data set is built here, before any converter event can add rows to it.
	/// </summary>
	public frmProgress()
	{
		m_ConversionReports = new Report.ConversionReports();
		m_ConversionReports.GenerateDataSet();

		// Required for Windows Form Designer support
		InitializeComponent();

	}

	// Form overrides dispose to clean up the component list.
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
			// The converter is created only in the Load handler, so it is still null if the form
			// is disposed without being loaded.
			if (m_Converter != null)
			{
				m_Converter.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	internal Utils.XPProgressBar pgbTotal;
	internal System.Windows.Forms.Label lblStatus;
	/// <summary>
	/// Enabled in the designer; its first tick starts the conversion.
	/// </summary>
	private System.Windows.Forms.Timer tmrTiger;
	private Utils.XPButton btnClose;
	private System.Windows.Forms.LinkLabel lnkOpenFolder;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.Label label2;
	internal System.Windows.Forms.Label lblTotal;
	private System.Windows.Forms.GroupBox grbProjects;
	private System.Windows.Forms.GroupBox groupBox1;
	private System.Windows.Forms.Label label3;
	private System.Windows.Forms.Label label4;
	private System.Windows.Forms.Label lblProjectTotal;
	private System.Windows.Forms.Label lblProjectSuccess;
	private System.Windows.Forms.Label lblVBLine;
	private System.Windows.Forms.Label lblWarning;
	private System.Windows.Forms.Label lblError;
	private System.Windows.Forms.LinkLabel lnkReport;
	private System.Windows.Forms.Label label5;
	private System.Windows.Forms.Label lblCompileErrors;
	//Required by the Windows Form Designer
	private System.ComponentModel.IContainer components;
	private VBCS.ConverterComponent m_Converter;
	private Report.ConversionReports m_ConversionReports;
	private bool m_ConvertFailed;
	private System.Windows.Forms.ListView m_activeView;

	
	private void InitializeComponent()
	{
	components = new System.ComponentModel.Container();
	this.pgbTotal = new Spire.TransKing.Utils.XPProgressBar();
	this.lblStatus = new System.Windows.Forms.Label();
	this.lblTotal = new System.Windows.Forms.Label();
	this.tmrTiger = new System.Windows.Forms.Timer(components);
	this.btnClose = new Spire.TransKing.Utils.XPButton();
	this.lnkOpenFolder = new System.Windows.Forms.LinkLabel();
	this.label1 = new System.Windows.Forms.Label();
	this.label2 = new System.Windows.Forms.Label();
	this.grbProjects = new System.Windows.Forms.GroupBox();
	this.lblProjectTotal = new System.Windows.Forms.Label();
	this.lblProjectSuccess = new System.Windows.Forms.Label();
	this.groupBox1 = new System.Windows.Forms.GroupBox();
	this.label3 = new System.Windows.Forms.Label();
	this.label4 = new System.Windows.Forms.Label();
	this.lblVBLine = new System.Windows.Forms.Label();
	this.lblWarning = new System.Windows.Forms.Label();
	this.label5 = new System.Windows.Forms.Label();
	this.lblCompileErrors = new System.Windows.Forms.Label();
	this.lblError = new System.Windows.Forms.Label();
	this.lnkReport = new System.Windows.Forms.LinkLabel();
	this.grbProjects.SuspendLayout();
	this.groupBox1.SuspendLayout();
	this.SuspendLayout();
	// 
	// pgbTotal
	// 
	this.pgbTotal.ColorBackGround = System.Drawing.Color.White;
	this.pgbTotal.ColorBarBorder = System.Drawing.Color.FromArgb(170, 240, 170);
	this.pgbTotal.ColorBarCenter = System.Drawing.Color.FromArgb(10, 150, 10);
	this.pgbTotal.ColorText = System.Drawing.Color.Black;
	this.pgbTotal.Location = new System.Drawing.Point(24, 208);
	this.pgbTotal.Name = "pgbTotal";
	this.pgbTotal.Position = 0;
	this.pgbTotal.PositionMax = 100;
	this.pgbTotal.PositionMin = 0;
	this.pgbTotal.Size = new System.Drawing.Size(390, 23);
	this.pgbTotal.TabIndex = 2;
	this.pgbTotal.TextShadowAlpha = 120;
	// 
	// lblStatus
	// 
	this.lblStatus.Location = new System.Drawing.Point(27, 244);
	this.lblStatus.Name = "lblStatus";
	this.lblStatus.Size = new System.Drawing.Size(394, 48);
	this.lblStatus.TabIndex = 0;
	this.lblStatus.Text = "";
	this.lblStatus.Click += new System.EventHandler(this.lblStatus_Click);
	// 
	// lblTotal
	// 
	this.lblTotal.Location = new System.Drawing.Point(24, 184);
	this.lblTotal.Name = "lblTotal";
	this.lblTotal.Size = new System.Drawing.Size(400, 16);
	this.lblTotal.TabIndex = 3;
	this.lblTotal.Text = "";
	// 
	// tmrTiger
	// 
	this.tmrTiger.Enabled = true;
	this.tmrTiger.Tick += new System.EventHandler(this.tmrTiger_Tick);
	// 
	// btnClose
	// 
	this.btnClose.AdjustImageLocation = new System.Drawing.Point(0, 0);
	this.btnClose.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
	this.btnClose.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
	this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
	this.btnClose.Location = new System.Drawing.Point(336, 312);
	this.btnClose.Name = "btnClose";
	this.btnClose.Size = new System.Drawing.Size(75, 24);
	this.btnClose.TabIndex = 6;
	this.btnClose.Text = "&Close";
	// 
	// lnkOpenFolder
	// 
	this.lnkOpenFolder.Location = new System.Drawing.Point(24, 304);
	this.lnkOpenFolder.Name = "lnkOpenFolder";
	this.lnkOpenFolder.Size = new System.Drawing.Size(121, 14);
	this.lnkOpenFolder.TabIndex = 5;
	this.lnkOpenFolder.TabStop = true;
	this.lnkOpenFolder.Text = "Open Output Folder";
	this.lnkOpenFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOpenFolder_LinkClicked);
	// 
	// label1
	// 
	this.label1.Location = new System.Drawing.Point(16, 24);
	this.label1.Name = "label1";
	this.label1.Size = new System.Drawing.Size(104, 16);
	this.label1.TabIndex = 7;
	this.label1.Text = "Projects To Convert:";
	// 
	// label2
	// 
	this.label2.Location = new System.Drawing.Point(16, 48);
	this.label2.Name = "label2";
	this.label2.Size = new System.Drawing.Size(208, 16);
	this.label2.TabIndex = 8;
	this.label2.Text = "Number of Projects Successfully  Converted:";
	// 
	// grbProjects
	// 
	this.grbProjects.Controls.Add(this.lblProjectTotal);
	this.grbProjects.Controls.Add(this.label1);
	this.grbProjects.Controls.Add(this.label2);
	this.grbProjects.Controls.Add(this.lblProjectSuccess);
	this.grbProjects.Location = new System.Drawing.Point(24, 16);
	this.grbProjects.Name = "grbProjects";
	this.grbProjects.Size = new System.Drawing.Size(400, 72);
	this.grbProjects.TabIndex = 9;
	this.grbProjects.TabStop = false;
	this.grbProjects.Text = "Projects";
	// 
	// lblProjectTotal
	// 
	this.lblProjectTotal.Location = new System.Drawing.Point(120, 24);
	this.lblProjectTotal.Name = "lblProjectTotal";
	this.lblProjectTotal.Size = new System.Drawing.Size(100, 16);
	this.lblProjectTotal.TabIndex = 9;
	this.lblProjectTotal.Text = "";
	// 
	// lblProjectSuccess
	// 
	this.lblProjectSuccess.Location = new System.Drawing.Point(232, 48);
	this.lblProjectSuccess.Name = "lblProjectSuccess";
	this.lblProjectSuccess.Size = new System.Drawing.Size(100, 16);
	this.lblProjectSuccess.TabIndex = 9;
	this.lblProjectSuccess.Text = "";
	// 
	// groupBox1
	// 
	this.groupBox1.Controls.Add(this.label3);
	this.groupBox1.Controls.Add(this.label4);
	this.groupBox1.Controls.Add(this.lblVBLine);
	this.groupBox1.Controls.Add(this.lblWarning);
	this.groupBox1.Controls.Add(this.label5);
	this.groupBox1.Controls.Add(this.lblCompileErrors);
	this.groupBox1.Location = new System.Drawing.Point(24, 96);
	this.groupBox1.Name = "groupBox1";
	this.groupBox1.Size = new System.Drawing.Size(400, 72);
	this.groupBox1.TabIndex = 10;
	this.groupBox1.TabStop = false;
	this.groupBox1.Text = "VB Lines Converted";
	// 
	// label3
	// 
	this.label3.Location = new System.Drawing.Point(16, 24);
	this.label3.Name = "label3";
	this.label3.Size = new System.Drawing.Size(104, 16);
	this.label3.TabIndex = 0;
	this.label3.Text = "Total VB Lines:";
	// 
	// label4
	// 
	this.label4.Location = new System.Drawing.Point(192, 24);
	this.label4.Name = "label4";
	this.label4.Size = new System.Drawing.Size(128, 16);
	this.label4.TabIndex = 0;
	this.label4.Text = "Warning or Errors:";
	// 
	// lblVBLine
	// 
	this.lblVBLine.Location = new System.Drawing.Point(122, 24);
	this.lblVBLine.Name = "lblVBLine";
	this.lblVBLine.Size = new System.Drawing.Size(54, 16);
	this.lblVBLine.TabIndex = 9;
	this.lblVBLine.Text = "";
	// 
	// lblWarning
	// 
	this.lblWarning.Location = new System.Drawing.Point(336, 24);
	this.lblWarning.Name = "lblWarning";
	this.lblWarning.Size = new System.Drawing.Size(48, 16);
	this.lblWarning.TabIndex = 9;
	this.lblWarning.Text = "";
	// 
	// label5
	// 
	this.label5.Location = new System.Drawing.Point(16, 47);
	this.label5.Name = "label5";
	this.label5.Size = new System.Drawing.Size(152, 16);
	this.label5.TabIndex = 0;
	this.label5.Text = "Total Compiler Errors:";
	// 
	// lblCompileErrors
	// 
	this.lblCompileErrors.Location = new System.Drawing.Point(192, 48);
	this.lblCompileErrors.Name = "lblCompileErrors";
	this.lblCompileErrors.Size = new System.Drawing.Size(48, 16);
	this.lblCompileErrors.TabIndex = 9;
	this.lblCompileErrors.Text = "";
	// 
	// lblError
	// 
	this.lblError.Location = new System.Drawing.Point(0, 0);
	this.lblError.Name = "lblError";
	this.lblError.TabIndex = 0;
	// 
	// lnkReport
	// 
	this.lnkReport.Location = new System.Drawing.Point(151, 304);
	this.lnkReport.Name = "lnkReport";
	this.lnkReport.Size = new System.Drawing.Size(145, 14);
	this.lnkReport.TabIndex = 5;
	this.lnkReport.TabStop = true;
	this.lnkReport.Text = "Generate Conversion Report";
	this.lnkReport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkReport_LinkClicked);
	// 
	// frmProgress
	// 
	this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
	this.ClientSize = new System.Drawing.Size(434, 344);
	this.Controls.Add(this.groupBox1);
	this.Controls.Add(this.grbProjects);
	this.Controls.Add(this.btnClose);
	this.Controls.Add(this.pgbTotal);
	this.Controls.Add(this.lblStatus);
	this.Controls.Add(this.lblTotal);
	this.Controls.Add(this.lnkOpenFolder);
	this.Controls.Add(this.lnkReport);
	this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
	this.MaximizeBox = false;
	this.MinimizeBox = false;
	this.Name = "frmProgress";
	this.ShowInTaskbar = false;
	this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
	this.Text = "TransKing progress";
	this.Closing += new System.ComponentModel.CancelEventHandler(this.frmProgress_Closing);
	this.Load += new System.EventHandler(this.frmProgress_Load);
	this.grbProjects.ResumeLayout(false);
	this.groupBox1.ResumeLayout(false);
	this.ResumeLayout(false);

	}
	private void frmProgress_Closing(object sender, System.ComponentModel.CancelEventArgs e)
	{
	}

	private void frmProgress_Load(object sender, System.EventArgs e)
	{
		m_Converter = new VBCS.ConverterComponent();
		m_Converter.TranslationComplete += this.myTranslatorComplete;
		m_Converter.FileBegun += this.myFileBegin;
		m_Converter.FileEnded += this.myFileComplete;
		m_Converter.UpdateFileProgress += this.myFileProgress;
		m_Converter.UpdateSolutionProcess += this.MySolutionPrcess;
		m_Converter.FileCount += myFileCountHandler;
		m_Converter.VBLinesCount += myVBLinesCount;
		m_Converter.OnVBCSMessage += m_Converter_OnVBCSMessage;
		this.lnkReport.Visible = false;
	}

	private void doIndividualFile(string inputPath, string outputPath, string Vb6ShortFileName, string language, VBCS.ConversionReport myReport, VBCS.ConversionReport.VBProjectRow projectRow)
	{
		
		// Appending a separator before GetDirectoryName returns the path itself without a trailing
		// separator, e.g. "C:\out\Proj" gives "C:\out\Proj".
		m_CurrentSharpProjectDir = System.IO.Path.GetDirectoryName(outputPath + Convert.ToString(System.IO.Path.DirectorySeparatorChar));
		m_VBShortName = Vb6ShortFileName;
		UpdateProjectMsg(Vb6ShortFileName + ":");
  // GenerateReport and the report link later read m_CurrentSharpProjectDir and m_VBShortName,
  // which this method overwrites for every project.
  m_Converter.CompileFileThread(GetCurrentInputLanguage(inputPath), inputPath, Vb6ShortFileName, outputPath);

	}
	private VBCS.VirtualCompiler.InputLanguage GetCurrentInputLanguage(string FileName)
	{
		string extstr = System.IO.Path.GetExtension(FileName);

		// IsInterned returns the interned instance or null; a string that was never interned
		// matches no case and falls to default. For example, ".vbp" becomes ".VBP" and gives VB6.
		switch ((extstr == null) ? null : string.IsInterned(extstr.ToUpper()))
		{
			case var @case when @case == String.Intern(".VBP"):
				return VBCS.VirtualCompiler.InputLanguage.VB6;
			case var case1 when case1 == String.Intern(".VBP (7.0)"):
				return VBCS.VirtualCompiler.InputLanguage.VB7;
			// Every extension other than ".VBP" ends up as VB7.
			default:
				return VBCS.VirtualCompiler.InputLanguage.VB7;
		}
	}
	private void GenerateReport() {
		// Report all errors.
		string project = System.IO.Path.Combine(m_CurrentSharpProjectDir, m_VBShortName + ".csproj");
		string reportDir = System.IO.Path.Combine(m_CurrentSharpProjectDir, "Report");
		VBCS.CSharpProjectCompiler cs = new VBCS.CSharpProjectCompiler();
		VBCS.ICompilerResult results = cs.CompileCSharpProject(project);
		if (results.CompilerResults.Errors.HasErrors) {
			// Compiler errors are added to the run-wide total, so the label accumulates them over
			// all projects.
			m_ErrorLines += results.CompilerResults.Errors.Count;
			UpdateTotalErrors(m_ErrorLines);
			foreach (System.CodeDom.Compiler.CompilerError e in results.CompilerResults.Errors) {
				m_ConversionReports.AddErrorRow(e.FileName, "Error", Math.Max(e.Line - 1, 0).ToString(), e.ErrorNumber, e.ErrorText);
			}
		}

		m_ConversionReports.GenerateReport(reportDir);
	}

	private void myTranslatorComplete(Exception exception)
	{
		if (exception == null)
		{
			m_sccussProjects += 1;
			UpdateSccuessProject(m_sccussProjects);
			UpdateStateMsg("Project completed.");
			GenerateReport();
			// The link opens the report of the current project directory, so it is shown only in
			// single-project runs.
			if (m_TotalProjectNum == 1) {
				lnkReport.Visible = true;
			}
			m_ConvertFailed = false;
		}
		else
		{
		    m_ConvertFailed = true;
			UpdateStateMsg("Project failed:" + exception.Message);
		}

		// The bar is set to full whether the project succeeded or failed.
		UpdateTotalProgress(100);
	}

	private void StartConvertProject()
	{
		bool Valid = !(LicenseManager.IsValid(this.GetType(), this, out lic));
		if (!(IsMutiMode))
		{
			this.UpdateTotalProject(1);
			// Uses the first selected item and throws if nothing is selected. Sub-item 4 holds the
			// input path, and sub-item 1 gives both the short name and the output subfolder.
			ListViewItem selectedNode = this.ActiveTree.SelectedItems[0];
			doIndividualFile(selectedNode.SubItems[4].Text, System.IO.Path.Combine(OutputDir, selectedNode.SubItems[1].Text), selectedNode.SubItems[1].Text, "", new VBCS.ConversionReport(), null);
		}
		else
		{
			this.UpdateTotalProject(this.ActiveTree.Items.Count);
			foreach (ListViewItem item in this.ActiveTree.Items)
			{
				this.doIndividualFile(item.SubItems[4].Text, System.IO.Path.Combine(OutputDir, item.SubItems[1].Text), item.SubItems[1].Text, "", new VBCS.ConversionReport(), null);
			}
		}

	}



	private void myFileBegin(string FileName)
	{
		this.m_CurrentFile = FileName;
		this.UpdateStateMsg("Converting:" + FileName);
		this.UpdateFileProgress(0);
		// While IsInVB6toVB7 holds, the counters and start time carry over, and myFileComplete
		// adds no project row.
		if (!(VBCS.ReportMessage.IsInVB6toVB7))
		{
			this.m_ProjectErrorLines = 0;
			this.m_ProjectEstimateTime = 0;
			this.m_ProjectVBLines = 0;
			this.m_ProjectWarningLines = 0;
			this.m_LastDateTime = DateTime.Now;
		}
	}

	private void myFileComplete()
	{
		if (!(VBCS.ReportMessage.IsInVB6toVB7))
		{
			DateTime endTime = DateTime.Now;
			TimeSpan time = endTime.Subtract(this.m_LastDateTime);
			m_ConversionReports.AddProjectRow(this.m_VBShortName, this.m_CurrentFile, this.m_ProjectVBLines, this.m_ProjectWarningLines.ToString(), this.m_ProjectErrorLines.ToString(), time.ToString());
		}

		this.UpdateStateMsg("Completed:" + this.m_CurrentFile);
		this.UpdateFileProgress(100);
		// Each finished file advances the total bar by the share computed in myFileCountHandler.
		IncTotalProgress(m_FileIncrement);
	}

	private void MySolutionPrcess(int ProgressAmt)
	{
		if (!(VBCS.ReportMessage.IsInVB6toVB7) && (ProgressAmt == 0))
		{
			// A zero progress step outside the VB6-to-VB7 phase clears report rows left by an
			// earlier pass.
			m_ConversionReports.ClearDataSet();
		}
		IncTotalProgress(ProgressAmt);
	}

	private void myFileProgress(int ProgressAmt)
	{
		IncFileProgress(ProgressAmt);
	}

	private void myFileCountHandler(int NumFiles)
	{
		// Integer division: with 4 files each step is 15, with 7 files each step is 8, so the
		// steps add up to 56 rather than 60.
		m_FileIncrement = 60 / NumFiles;
	}

	private void myVBLinesCount(int numLines)
	{
		if (!(VBCS.ReportMessage.IsInVB6toVB7))
		{
			m_ProjectVBLines += numLines;
		}
		m_VBLines += numLines;
		UpdateTotalVBLines(m_VBLines);
	}

	private void UpdateProjectMsg(string Msg)
	{
		this.lblTotal.Text = Msg;
	}

	private void UpdateStateMsg(string Msg)
	{
		this.lblStatus.Text = Msg;
		// Repaints immediately instead of waiting for the message loop, so the new status text
		// appears at once.
		DoApplicationEvent();
	}

	private void UpdateTotalProgress(int ProgressAmt)
	{
		this.pgbTotal.Position = ProgressAmt;
	}

	private void UpdateFileProgress(int ProgressAmt)
	{
	}

	private void IncTotalProgress(int ProgressAmt)
	{
		// The modulo keeps the position within 0 to 100; for example, 95 plus 15 gives 110, which
		// wraps to 9.
		this.pgbTotal.Position = (this.pgbTotal.Position + ProgressAmt) % 101;
	}

	private void IncFileProgress(int ProgressAmt)
	{
	}

	private void UpdateTotalErrors(int Value)
	{
		this.lblCompileErrors.Text = Value.ToString();
	}


	private void UpdateTotalProject(int Value)
	{
		m_TotalProjectNum = Value;
		this.lblProjectTotal.Text = Value.ToString();
	}

	private void UpdateSccuessProject(int Value)
	{
		this.lblProjectSuccess.Text = Value.ToString();
	}

	private void UpdateTotalVBLines(int Value)
	{
		this.lblVBLine.Text = Value.ToString();
	}
	private void UpdateTotalWarnings(int Value)
	{
		this.lblWarning.Text = Value.ToString();
	}

	private void DoApplicationEvent()
	{	
		this.Refresh();
	}

	private void tmrTiger_Tick(object sender, System.EventArgs e)
	{
		// The timer is disabled first so the conversion starts only once.
		this.tmrTiger.Enabled = false;
		this.StartConvertProject();
	}

	private void lnkOpenFolder_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		try{
			// Starting a directory path opens it in the shell; any exception, such as a missing
			// folder, is ignored.
			System.Diagnostics.Process.Start(OutputDir);
		}
		catch (Exception){
		    
		}

	}

	private void m_Converter_OnVBCSMessage(int msgType, string FileName, int LineNo, string Message)
	{
		// Only message type 0 counts as a warning; other message types are dropped here.
		if (msgType == 0)
		{
			this.m_ProjectWarningLines += 1;
			this.m_WarningLines += 1;
			this.lblWarning.Text = Convert.ToString(this.m_WarningLines);
            m_ConversionReports.AddWarningRow(FileName, LineNo, "", Message);
		}
	}

	private void lnkReport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		// This points at the project directory of the most recent conversion.
		string htmlFile = System.IO.Path.Combine(m_CurrentSharpProjectDir, "Report.html");
		Utils.FilobvoVia.ExcuteHtmlFileView(htmlFile);
	}

	private void lblStatus_Click(object sender, System.EventArgs e)
	{

	}
}
}
