using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.VisualBasic;
namespace WindowsApplication4
{
	partial class frmMain : System.Windows.Forms.Form
	{

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.btnConvert = new Spire.TransKing.Utils.XPButton();
			this.btnLoad = new Spire.TransKing.Utils.XPButton();
			this.btnClose = new Spire.TransKing.Utils.XPButton();
			this.btnAbout = new Spire.TransKing.Utils.XPButton();
			this.btnConvertAll = new Spire.TransKing.Utils.XPButton();
			this.button4 = new Spire.TransKing.Utils.XPButton();
			this.lblDest = new System.Windows.Forms.Label();
			this.btnAdd = new Spire.TransKing.Utils.XPButton();
			this.txtOutput = new System.Windows.Forms.TextBox();
			this.btnFolder = new Spire.TransKing.Utils.XPButton();
			this.btnRemove = new Spire.TransKing.Utils.XPButton();
			this.lstProjects = new System.Windows.Forms.ListView();
			this.colNo = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.colProjectName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.colStatus = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.colFileType = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.colProjectPath = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.grbLevel = new System.Windows.Forms.GroupBox();
			this.VBPFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.btnOpen = new Spire.TransKing.Utils.XPButton();
			this.btnReport = new Spire.TransKing.Utils.XPButton();
			this.btnSave = new Spire.TransKing.Utils.XPButton();
			this.XMLFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.XMLSaveDialog = new System.Windows.Forms.SaveFileDialog();
			this.btnOpenSharp = new Spire.TransKing.Utils.XPButton();
			this.formTooltip = new System.Windows.Forms.ToolTip(this.components);
			this.pnlLeftLine = new System.Windows.Forms.Panel();
			this.pnlRightLine = new System.Windows.Forms.Panel();
			this.pnlBottomLine = new System.Windows.Forms.Panel();
			this.pnlCaption = new System.Windows.Forms.Panel();
			this.picHelp = new System.Windows.Forms.PictureBox();
			this.lblIntro = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picClose = new System.Windows.Forms.PictureBox();
			this.picMin = new System.Windows.Forms.PictureBox();
			this.picIcon = new System.Windows.Forms.PictureBox();
			this.taskPane1 = new Spire.TransKing.Utils.TaskPaneEx.TaskPane();
			this.expList = new Spire.TransKing.Utils.TaskPaneEx.ExpandoView();
			this.expConversion = new Spire.TransKing.Utils.TaskPaneEx.ExpandoView();
			this.expDetail = new Spire.TransKing.Utils.TaskPaneEx.ExpandoView();
			this.picProjectType = new System.Windows.Forms.PictureBox();
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblTitleName = new System.Windows.Forms.Label();
			this.lblTitlePath = new System.Windows.Forms.Label();
			this.lblProjectType = new System.Windows.Forms.Label();
			this.picStatus = new System.Windows.Forms.PictureBox();
			this.lblProjectName = new System.Windows.Forms.Label();
			this.lblProjectPath = new System.Windows.Forms.Label();
			this.picDetail = new System.Windows.Forms.PictureBox();
			this.pnlCaption.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.taskPane1)).BeginInit();
			this.taskPane1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expList)).BeginInit();
			this.expList.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expConversion)).BeginInit();
			this.expConversion.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expDetail)).BeginInit();
			this.expDetail.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnConvert
			// 
			this.btnConvert.AccessibleDescription = ((string)(resources.GetObject("btnConvert.AccessibleDescription")));
			this.btnConvert.AccessibleName = ((string)(resources.GetObject("btnConvert.AccessibleName")));
			this.btnConvert.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnConvert.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnConvert.Anchor")));
			this.btnConvert.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnConvert.BackgroundImage")));
			this.btnConvert.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnConvert.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnConvert.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnConvert.Dock")));
			this.btnConvert.Enabled = ((bool)(resources.GetObject("btnConvert.Enabled")));
			this.btnConvert.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnConvert.FlatStyle")));
			this.btnConvert.Font = ((System.Drawing.Font)(resources.GetObject("btnConvert.Font")));
			this.btnConvert.Image = ((System.Drawing.Image)(resources.GetObject("btnConvert.Image")));
			this.btnConvert.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnConvert.ImageAlign")));
			this.btnConvert.ImageIndex = ((int)(resources.GetObject("btnConvert.ImageIndex")));
			this.btnConvert.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnConvert.ImeMode")));
			this.btnConvert.Location = ((System.Drawing.Point)(resources.GetObject("btnConvert.Location")));
			this.btnConvert.Name = "btnConvert";
			this.btnConvert.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnConvert.RightToLeft")));
			this.btnConvert.Size = ((System.Drawing.Size)(resources.GetObject("btnConvert.Size")));
			this.btnConvert.TabIndex = ((int)(resources.GetObject("btnConvert.TabIndex")));
			this.btnConvert.Text = ((string)(resources.GetObject("btnConvert.Text")));
			this.btnConvert.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnConvert.TextAlign")));
			this.formTooltip.SetToolTip(this.btnConvert, ((string)(resources.GetObject("btnConvert.ToolTip"))));
			this.btnConvert.Visible = ((bool)(resources.GetObject("btnConvert.Visible")));
			this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
			// 
			// btnLoad
			// 
			this.btnLoad.AccessibleDescription = ((string)(resources.GetObject("btnLoad.AccessibleDescription")));
			this.btnLoad.AccessibleName = ((string)(resources.GetObject("btnLoad.AccessibleName")));
			this.btnLoad.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnLoad.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnLoad.Anchor")));
			this.btnLoad.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnLoad.BackgroundImage")));
			this.btnLoad.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnLoad.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnLoad.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnLoad.Dock")));
			this.btnLoad.Enabled = ((bool)(resources.GetObject("btnLoad.Enabled")));
			this.btnLoad.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnLoad.FlatStyle")));
			this.btnLoad.Font = ((System.Drawing.Font)(resources.GetObject("btnLoad.Font")));
			this.btnLoad.Image = ((System.Drawing.Image)(resources.GetObject("btnLoad.Image")));
			this.btnLoad.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnLoad.ImageAlign")));
			this.btnLoad.ImageIndex = ((int)(resources.GetObject("btnLoad.ImageIndex")));
			this.btnLoad.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnLoad.ImeMode")));
			this.btnLoad.Location = ((System.Drawing.Point)(resources.GetObject("btnLoad.Location")));
			this.btnLoad.Name = "btnLoad";
			this.btnLoad.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnLoad.RightToLeft")));
			this.btnLoad.Size = ((System.Drawing.Size)(resources.GetObject("btnLoad.Size")));
			this.btnLoad.TabIndex = ((int)(resources.GetObject("btnLoad.TabIndex")));
			this.btnLoad.Text = ((string)(resources.GetObject("btnLoad.Text")));
			this.btnLoad.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnLoad.TextAlign")));
			this.formTooltip.SetToolTip(this.btnLoad, ((string)(resources.GetObject("btnLoad.ToolTip"))));
			this.btnLoad.Visible = ((bool)(resources.GetObject("btnLoad.Visible")));
			this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
			// 
			// btnClose
			// 
			this.btnClose.AccessibleDescription = ((string)(resources.GetObject("btnClose.AccessibleDescription")));
			this.btnClose.AccessibleName = ((string)(resources.GetObject("btnClose.AccessibleName")));
			this.btnClose.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnClose.Anchor")));
			this.btnClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnClose.BackgroundImage")));
			this.btnClose.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnClose.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnClose.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnClose.Dock")));
			this.btnClose.Enabled = ((bool)(resources.GetObject("btnClose.Enabled")));
			this.btnClose.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnClose.FlatStyle")));
			this.btnClose.Font = ((System.Drawing.Font)(resources.GetObject("btnClose.Font")));
			this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
			this.btnClose.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnClose.ImageAlign")));
			this.btnClose.ImageIndex = ((int)(resources.GetObject("btnClose.ImageIndex")));
			this.btnClose.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnClose.ImeMode")));
			this.btnClose.Location = ((System.Drawing.Point)(resources.GetObject("btnClose.Location")));
			this.btnClose.Name = "btnClose";
			this.btnClose.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnClose.RightToLeft")));
			this.btnClose.Size = ((System.Drawing.Size)(resources.GetObject("btnClose.Size")));
			this.btnClose.TabIndex = ((int)(resources.GetObject("btnClose.TabIndex")));
			this.btnClose.Text = ((string)(resources.GetObject("btnClose.Text")));
			this.btnClose.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnClose.TextAlign")));
			this.formTooltip.SetToolTip(this.btnClose, ((string)(resources.GetObject("btnClose.ToolTip"))));
			this.btnClose.Visible = ((bool)(resources.GetObject("btnClose.Visible")));
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnAbout
			// 
			this.btnAbout.AccessibleDescription = ((string)(resources.GetObject("btnAbout.AccessibleDescription")));
			this.btnAbout.AccessibleName = ((string)(resources.GetObject("btnAbout.AccessibleName")));
			this.btnAbout.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnAbout.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnAbout.Anchor")));
			this.btnAbout.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAbout.BackgroundImage")));
			this.btnAbout.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnAbout.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnAbout.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnAbout.Dock")));
			this.btnAbout.Enabled = ((bool)(resources.GetObject("btnAbout.Enabled")));
			this.btnAbout.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnAbout.FlatStyle")));
			this.btnAbout.Font = ((System.Drawing.Font)(resources.GetObject("btnAbout.Font")));
			this.btnAbout.Image = ((System.Drawing.Image)(resources.GetObject("btnAbout.Image")));
			this.btnAbout.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnAbout.ImageAlign")));
			this.btnAbout.ImageIndex = ((int)(resources.GetObject("btnAbout.ImageIndex")));
			this.btnAbout.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnAbout.ImeMode")));
			this.btnAbout.Location = ((System.Drawing.Point)(resources.GetObject("btnAbout.Location")));
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnAbout.RightToLeft")));
			this.btnAbout.Size = ((System.Drawing.Size)(resources.GetObject("btnAbout.Size")));
			this.btnAbout.TabIndex = ((int)(resources.GetObject("btnAbout.TabIndex")));
			this.btnAbout.Text = ((string)(resources.GetObject("btnAbout.Text")));
			this.btnAbout.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnAbout.TextAlign")));
			this.formTooltip.SetToolTip(this.btnAbout, ((string)(resources.GetObject("btnAbout.ToolTip"))));
			this.btnAbout.Visible = ((bool)(resources.GetObject("btnAbout.Visible")));
			this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
			// 
			// btnConvertAll
			// 
			this.btnConvertAll.AccessibleDescription = ((string)(resources.GetObject("btnConvertAll.AccessibleDescription")));
			this.btnConvertAll.AccessibleName = ((string)(resources.GetObject("btnConvertAll.AccessibleName")));
			this.btnConvertAll.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnConvertAll.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnConvertAll.Anchor")));
			this.btnConvertAll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnConvertAll.BackgroundImage")));
			this.btnConvertAll.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnConvertAll.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnConvertAll.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnConvertAll.Dock")));
			this.btnConvertAll.Enabled = ((bool)(resources.GetObject("btnConvertAll.Enabled")));
			this.btnConvertAll.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnConvertAll.FlatStyle")));
			this.btnConvertAll.Font = ((System.Drawing.Font)(resources.GetObject("btnConvertAll.Font")));
			this.btnConvertAll.Image = ((System.Drawing.Image)(resources.GetObject("btnConvertAll.Image")));
			this.btnConvertAll.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnConvertAll.ImageAlign")));
			this.btnConvertAll.ImageIndex = ((int)(resources.GetObject("btnConvertAll.ImageIndex")));
			this.btnConvertAll.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnConvertAll.ImeMode")));
			this.btnConvertAll.Location = ((System.Drawing.Point)(resources.GetObject("btnConvertAll.Location")));
			this.btnConvertAll.Name = "btnConvertAll";
			this.btnConvertAll.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnConvertAll.RightToLeft")));
			this.btnConvertAll.Size = ((System.Drawing.Size)(resources.GetObject("btnConvertAll.Size")));
			this.btnConvertAll.TabIndex = ((int)(resources.GetObject("btnConvertAll.TabIndex")));
			this.btnConvertAll.Text = ((string)(resources.GetObject("btnConvertAll.Text")));
			this.btnConvertAll.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnConvertAll.TextAlign")));
			this.formTooltip.SetToolTip(this.btnConvertAll, ((string)(resources.GetObject("btnConvertAll.ToolTip"))));
			this.btnConvertAll.Visible = ((bool)(resources.GetObject("btnConvertAll.Visible")));
			this.btnConvertAll.Click += new System.EventHandler(this.btnConvertAll_Click);
			// 
			// button4
			// 
			this.button4.AccessibleDescription = ((string)(resources.GetObject("button4.AccessibleDescription")));
			this.button4.AccessibleName = ((string)(resources.GetObject("button4.AccessibleName")));
			this.button4.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.button4.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("button4.Anchor")));
			this.button4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button4.BackgroundImage")));
			this.button4.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.button4.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.button4.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("button4.Dock")));
			this.button4.Enabled = ((bool)(resources.GetObject("button4.Enabled")));
			this.button4.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("button4.FlatStyle")));
			this.button4.Font = ((System.Drawing.Font)(resources.GetObject("button4.Font")));
			this.button4.Image = ((System.Drawing.Image)(resources.GetObject("button4.Image")));
			this.button4.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("button4.ImageAlign")));
			this.button4.ImageIndex = ((int)(resources.GetObject("button4.ImageIndex")));
			this.button4.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("button4.ImeMode")));
			this.button4.Location = ((System.Drawing.Point)(resources.GetObject("button4.Location")));
			this.button4.Name = "button4";
			this.button4.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("button4.RightToLeft")));
			this.button4.Size = ((System.Drawing.Size)(resources.GetObject("button4.Size")));
			this.button4.TabIndex = ((int)(resources.GetObject("button4.TabIndex")));
			this.button4.Text = ((string)(resources.GetObject("button4.Text")));
			this.button4.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("button4.TextAlign")));
			this.formTooltip.SetToolTip(this.button4, ((string)(resources.GetObject("button4.ToolTip"))));
			this.button4.Visible = ((bool)(resources.GetObject("button4.Visible")));
			// 
			// lblDest
			// 
			this.lblDest.AccessibleDescription = ((string)(resources.GetObject("lblDest.AccessibleDescription")));
			this.lblDest.AccessibleName = ((string)(resources.GetObject("lblDest.AccessibleName")));
			this.lblDest.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblDest.Anchor")));
			this.lblDest.AutoSize = ((bool)(resources.GetObject("lblDest.AutoSize")));
			this.lblDest.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblDest.Dock")));
			this.lblDest.Enabled = ((bool)(resources.GetObject("lblDest.Enabled")));
			this.lblDest.Font = ((System.Drawing.Font)(resources.GetObject("lblDest.Font")));
			this.lblDest.Image = ((System.Drawing.Image)(resources.GetObject("lblDest.Image")));
			this.lblDest.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDest.ImageAlign")));
			this.lblDest.ImageIndex = (int)(resources.GetObject("lblDest.ImageIndex"));
			this.lblDest.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblDest.ImeMode")));
			this.lblDest.Location = ((System.Drawing.Point)(resources.GetObject("lblDest.Location")));
			this.lblDest.Name = "lblDest";
			this.lblDest.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblDest.RightToLeft")));
			this.lblDest.Size = ((System.Drawing.Size)(resources.GetObject("lblDest.Size")));
			this.lblDest.TabIndex = ((int)(resources.GetObject("lblDest.TabIndex")));
			this.lblDest.Text = ((string)(resources.GetObject("lblDest.Text")));
			this.lblDest.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDest.TextAlign")));
			this.formTooltip.SetToolTip(this.lblDest, ((string)(resources.GetObject("lblDest.ToolTip"))));
			this.lblDest.Visible = ((bool)(resources.GetObject("lblDest.Visible")));
			// 
			// btnAdd
			// 
			this.btnAdd.AccessibleDescription = ((string)(resources.GetObject("btnAdd.AccessibleDescription")));
			this.btnAdd.AccessibleName = ((string)(resources.GetObject("btnAdd.AccessibleName")));
			this.btnAdd.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnAdd.Anchor")));
			this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
			this.btnAdd.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnAdd.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnAdd.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnAdd.Dock")));
			this.btnAdd.Enabled = ((bool)(resources.GetObject("btnAdd.Enabled")));
			this.btnAdd.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnAdd.FlatStyle")));
			this.btnAdd.Font = ((System.Drawing.Font)(resources.GetObject("btnAdd.Font")));
			this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
			this.btnAdd.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnAdd.ImageAlign")));
			this.btnAdd.ImageIndex = ((int)(resources.GetObject("btnAdd.ImageIndex")));
			this.btnAdd.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnAdd.ImeMode")));
			this.btnAdd.Location = ((System.Drawing.Point)(resources.GetObject("btnAdd.Location")));
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnAdd.RightToLeft")));
			this.btnAdd.Size = ((System.Drawing.Size)(resources.GetObject("btnAdd.Size")));
			this.btnAdd.TabIndex = ((int)(resources.GetObject("btnAdd.TabIndex")));
			this.btnAdd.Text = ((string)(resources.GetObject("btnAdd.Text")));
			this.btnAdd.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnAdd.TextAlign")));
			this.formTooltip.SetToolTip(this.btnAdd, ((string)(resources.GetObject("btnAdd.ToolTip"))));
			this.btnAdd.Visible = ((bool)(resources.GetObject("btnAdd.Visible")));
			this.btnAdd.Click += new System.EventHandler(btnAdd_Click);
			// 
			// txtOutput
			// 
			this.txtOutput.AccessibleDescription = ((string)(resources.GetObject("txtOutput.AccessibleDescription")));
			this.txtOutput.AccessibleName = ((string)(resources.GetObject("txtOutput.AccessibleName")));
			this.txtOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtOutput.Anchor")));
			this.txtOutput.AutoSize = ((bool)(resources.GetObject("txtOutput.AutoSize")));
			this.txtOutput.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtOutput.BackgroundImage")));
			this.txtOutput.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtOutput.Dock")));
			this.txtOutput.Enabled = ((bool)(resources.GetObject("txtOutput.Enabled")));
			this.txtOutput.Font = ((System.Drawing.Font)(resources.GetObject("txtOutput.Font")));
			this.txtOutput.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtOutput.ImeMode")));
			this.txtOutput.Location = ((System.Drawing.Point)(resources.GetObject("txtOutput.Location")));
			this.txtOutput.MaxLength = ((int)(resources.GetObject("txtOutput.MaxLength")));
			this.txtOutput.Multiline = ((bool)(resources.GetObject("txtOutput.Multiline")));
			this.txtOutput.Name = "txtOutput";
			this.txtOutput.PasswordChar = ((char)(resources.GetObject("txtOutput.PasswordChar")));
			this.txtOutput.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtOutput.RightToLeft")));
			this.txtOutput.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtOutput.ScrollBars")));
			this.txtOutput.Size = ((System.Drawing.Size)(resources.GetObject("txtOutput.Size")));
			this.txtOutput.TabIndex = ((int)(resources.GetObject("txtOutput.TabIndex")));
			this.txtOutput.Text = ((string)(resources.GetObject("txtOutput.Text")));
			this.txtOutput.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtOutput.TextAlign")));
			this.formTooltip.SetToolTip(this.txtOutput, ((string)(resources.GetObject("txtOutput.ToolTip"))));
			this.txtOutput.Visible = ((bool)(resources.GetObject("txtOutput.Visible")));
			this.txtOutput.WordWrap = ((bool)(resources.GetObject("txtOutput.WordWrap")));
			// 
			// btnFolder
			// 
			this.btnFolder.AccessibleDescription = ((string)(resources.GetObject("btnFolder.AccessibleDescription")));
			this.btnFolder.AccessibleName = ((string)(resources.GetObject("btnFolder.AccessibleName")));
			this.btnFolder.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnFolder.Anchor")));
			this.btnFolder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFolder.BackgroundImage")));
			this.btnFolder.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnFolder.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnFolder.Dock")));
			this.btnFolder.Enabled = ((bool)(resources.GetObject("btnFolder.Enabled")));
			this.btnFolder.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnFolder.FlatStyle")));
			this.btnFolder.Font = ((System.Drawing.Font)(resources.GetObject("btnFolder.Font")));
			this.btnFolder.Image = ((System.Drawing.Image)(resources.GetObject("btnFolder.Image")));
			this.btnFolder.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnFolder.ImageAlign")));
			this.btnFolder.ImageIndex = ((int)(resources.GetObject("btnFolder.ImageIndex")));
			this.btnFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnFolder.ImeMode")));
			this.btnFolder.Location = ((System.Drawing.Point)(resources.GetObject("btnFolder.Location")));
			this.btnFolder.Name = "btnFolder";
			this.btnFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnFolder.RightToLeft")));
			this.btnFolder.Size = ((System.Drawing.Size)(resources.GetObject("btnFolder.Size")));
			this.btnFolder.TabIndex = ((int)(resources.GetObject("btnFolder.TabIndex")));
			this.btnFolder.Text = ((string)(resources.GetObject("btnFolder.Text")));
			this.btnFolder.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnFolder.TextAlign")));
			this.formTooltip.SetToolTip(this.btnFolder, ((string)(resources.GetObject("btnFolder.ToolTip"))));
			this.btnFolder.Visible = ((bool)(resources.GetObject("btnFolder.Visible")));
			this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.AccessibleDescription = ((string)(resources.GetObject("btnRemove.AccessibleDescription")));
			this.btnRemove.AccessibleName = ((string)(resources.GetObject("btnRemove.AccessibleName")));
			this.btnRemove.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnRemove.Anchor")));
			this.btnRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImage")));
			this.btnRemove.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnRemove.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnRemove.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnRemove.Dock")));
			this.btnRemove.Enabled = ((bool)(resources.GetObject("btnRemove.Enabled")));
			this.btnRemove.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnRemove.FlatStyle")));
			this.btnRemove.Font = ((System.Drawing.Font)(resources.GetObject("btnRemove.Font")));
			this.btnRemove.Image = ((System.Drawing.Image)(resources.GetObject("btnRemove.Image")));
			this.btnRemove.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnRemove.ImageAlign")));
			this.btnRemove.ImageIndex = ((int)(resources.GetObject("btnRemove.ImageIndex")));
			this.btnRemove.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnRemove.ImeMode")));
			this.btnRemove.Location = ((System.Drawing.Point)(resources.GetObject("btnRemove.Location")));
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnRemove.RightToLeft")));
			this.btnRemove.Size = ((System.Drawing.Size)(resources.GetObject("btnRemove.Size")));
			this.btnRemove.TabIndex = ((int)(resources.GetObject("btnRemove.TabIndex")));
			this.btnRemove.Text = ((string)(resources.GetObject("btnRemove.Text")));
			this.btnRemove.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnRemove.TextAlign")));
			this.formTooltip.SetToolTip(this.btnRemove, ((string)(resources.GetObject("btnRemove.ToolTip"))));
			this.btnRemove.Visible = ((bool)(resources.GetObject("btnRemove.Visible")));
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// lstProjects
			// 
			this.lstProjects.AccessibleDescription = ((string)(resources.GetObject("lstProjects.AccessibleDescription")));
			this.lstProjects.AccessibleName = ((string)(resources.GetObject("lstProjects.AccessibleName")));
			this.lstProjects.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("lstProjects.Alignment")));
			this.lstProjects.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstProjects.Anchor")));
			this.lstProjects.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstProjects.BackgroundImage")));
			this.lstProjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.colNo,
			this.colProjectName,
			this.colStatus,
			this.colFileType,
			this.colProjectPath});
			this.lstProjects.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstProjects.Dock")));
			this.lstProjects.Enabled = ((bool)(resources.GetObject("lstProjects.Enabled")));
			this.lstProjects.Font = ((System.Drawing.Font)(resources.GetObject("lstProjects.Font")));
			this.lstProjects.FullRowSelect = true;
			this.lstProjects.HideSelection = false;
			this.lstProjects.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstProjects.ImeMode")));
			this.lstProjects.LabelWrap = ((bool)(resources.GetObject("lstProjects.LabelWrap")));
			this.lstProjects.Location = ((System.Drawing.Point)(resources.GetObject("lstProjects.Location")));
			this.lstProjects.MultiSelect = false;
			this.lstProjects.Name = "lstProjects";
			this.lstProjects.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstProjects.RightToLeft")));
			this.lstProjects.Size = ((System.Drawing.Size)(resources.GetObject("lstProjects.Size")));
			this.lstProjects.TabIndex = ((int)(resources.GetObject("lstProjects.TabIndex")));
			this.lstProjects.Text = ((string)(resources.GetObject("lstProjects.Text")));
			this.formTooltip.SetToolTip(this.lstProjects, ((string)(resources.GetObject("lstProjects.ToolTip"))));
			this.lstProjects.View = System.Windows.Forms.View.Details;
			this.lstProjects.Visible = ((bool)(resources.GetObject("lstProjects.Visible")));
			this.lstProjects.DoubleClick += new System.EventHandler(this.lstProjects_DoubleClick);
			this.lstProjects.SelectedIndexChanged += new System.EventHandler(this.lstProjects_SelectedIndexChanged);
			// 
			// colNo
			// 
			this.colNo.Text = ((string)(resources.GetObject("colNo.Text")));
			this.colNo.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("colNo.TextAlign")));
			this.colNo.Width = ((int)(resources.GetObject("colNo.Width")));
			// 
			// colProjectName
			// 
			this.colProjectName.Text = ((string)(resources.GetObject("colProjectName.Text")));
			this.colProjectName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("colProjectName.TextAlign")));
			this.colProjectName.Width = ((int)(resources.GetObject("colProjectName.Width")));
			// 
			// colStatus
			// 
			this.colStatus.Text = ((string)(resources.GetObject("colStatus.Text")));
			this.colStatus.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("colStatus.TextAlign")));
			this.colStatus.Width = ((int)(resources.GetObject("colStatus.Width")));
			// 
			// colFileType
			// 
			this.colFileType.Text = ((string)(resources.GetObject("colFileType.Text")));
			this.colFileType.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("colFileType.TextAlign")));
			this.colFileType.Width = ((int)(resources.GetObject("colFileType.Width")));
			// 
			// colProjectPath
			// 
			this.colProjectPath.Text = ((string)(resources.GetObject("colProjectPath.Text")));
			this.colProjectPath.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("colProjectPath.TextAlign")));
			this.colProjectPath.Width = ((int)(resources.GetObject("colProjectPath.Width")));
			// 
			// grbLevel
			// 
			this.grbLevel.AccessibleDescription = ((string)(resources.GetObject("grbLevel.AccessibleDescription")));
			this.grbLevel.AccessibleName = ((string)(resources.GetObject("grbLevel.AccessibleName")));
			this.grbLevel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grbLevel.Anchor")));
			this.grbLevel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grbLevel.BackgroundImage")));
			this.grbLevel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grbLevel.Dock")));
			this.grbLevel.Enabled = ((bool)(resources.GetObject("grbLevel.Enabled")));
			this.grbLevel.Font = ((System.Drawing.Font)(resources.GetObject("grbLevel.Font")));
			this.grbLevel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grbLevel.ImeMode")));
			this.grbLevel.Location = ((System.Drawing.Point)(resources.GetObject("grbLevel.Location")));
			this.grbLevel.Name = "grbLevel";
			this.grbLevel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grbLevel.RightToLeft")));
			this.grbLevel.Size = ((System.Drawing.Size)(resources.GetObject("grbLevel.Size")));
			this.grbLevel.TabIndex = ((int)(resources.GetObject("grbLevel.TabIndex")));
			this.grbLevel.TabStop = false;
			this.grbLevel.Text = ((string)(resources.GetObject("grbLevel.Text")));
			this.formTooltip.SetToolTip(this.grbLevel, ((string)(resources.GetObject("grbLevel.ToolTip"))));
			this.grbLevel.Visible = ((bool)(resources.GetObject("grbLevel.Visible")));
			// 
			// VBPFileDialog
			// 
			this.VBPFileDialog.Filter = ((string)(resources.GetObject("VBPFileDialog.Filter")));
			this.VBPFileDialog.Title = ((string)(resources.GetObject("VBPFileDialog.Title")));
			// 
			// btnOpen
			// 
			this.btnOpen.AccessibleDescription = ((string)(resources.GetObject("btnOpen.AccessibleDescription")));
			this.btnOpen.AccessibleName = ((string)(resources.GetObject("btnOpen.AccessibleName")));
			this.btnOpen.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnOpen.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnOpen.Anchor")));
			this.btnOpen.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOpen.BackgroundImage")));
			this.btnOpen.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnOpen.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnOpen.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnOpen.Dock")));
			this.btnOpen.Enabled = ((bool)(resources.GetObject("btnOpen.Enabled")));
			this.btnOpen.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnOpen.FlatStyle")));
			this.btnOpen.Font = ((System.Drawing.Font)(resources.GetObject("btnOpen.Font")));
			this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
			this.btnOpen.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOpen.ImageAlign")));
			this.btnOpen.ImageIndex = ((int)(resources.GetObject("btnOpen.ImageIndex")));
			this.btnOpen.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnOpen.ImeMode")));
			this.btnOpen.Location = ((System.Drawing.Point)(resources.GetObject("btnOpen.Location")));
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnOpen.RightToLeft")));
			this.btnOpen.Size = ((System.Drawing.Size)(resources.GetObject("btnOpen.Size")));
			this.btnOpen.TabIndex = ((int)(resources.GetObject("btnOpen.TabIndex")));
			this.btnOpen.Text = ((string)(resources.GetObject("btnOpen.Text")));
			this.btnOpen.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOpen.TextAlign")));
			this.formTooltip.SetToolTip(this.btnOpen, ((string)(resources.GetObject("btnOpen.ToolTip"))));
			this.btnOpen.Visible = ((bool)(resources.GetObject("btnOpen.Visible")));
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnReport
			// 
			this.btnReport.AccessibleDescription = ((string)(resources.GetObject("btnReport.AccessibleDescription")));
			this.btnReport.AccessibleName = ((string)(resources.GetObject("btnReport.AccessibleName")));
			this.btnReport.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnReport.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnReport.Anchor")));
			this.btnReport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnReport.BackgroundImage")));
			this.btnReport.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnReport.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnReport.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnReport.Dock")));
			this.btnReport.Enabled = ((bool)(resources.GetObject("btnReport.Enabled")));
			this.btnReport.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnReport.FlatStyle")));
			this.btnReport.Font = ((System.Drawing.Font)(resources.GetObject("btnReport.Font")));
			this.btnReport.Image = ((System.Drawing.Image)(resources.GetObject("btnReport.Image")));
			this.btnReport.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnReport.ImageAlign")));
			this.btnReport.ImageIndex = ((int)(resources.GetObject("btnReport.ImageIndex")));
			this.btnReport.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnReport.ImeMode")));
			this.btnReport.Location = ((System.Drawing.Point)(resources.GetObject("btnReport.Location")));
			this.btnReport.Name = "btnReport";
			this.btnReport.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnReport.RightToLeft")));
			this.btnReport.Size = ((System.Drawing.Size)(resources.GetObject("btnReport.Size")));
			this.btnReport.TabIndex = ((int)(resources.GetObject("btnReport.TabIndex")));
			this.btnReport.Text = ((string)(resources.GetObject("btnReport.Text")));
			this.btnReport.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnReport.TextAlign")));
			this.formTooltip.SetToolTip(this.btnReport, ((string)(resources.GetObject("btnReport.ToolTip"))));
			this.btnReport.Visible = ((bool)(resources.GetObject("btnReport.Visible")));
			this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
			// 
			// btnSave
			// 
			this.btnSave.AccessibleDescription = ((string)(resources.GetObject("btnSave.AccessibleDescription")));
			this.btnSave.AccessibleName = ((string)(resources.GetObject("btnSave.AccessibleName")));
			this.btnSave.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnSave.Anchor")));
			this.btnSave.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSave.BackgroundImage")));
			this.btnSave.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnSave.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnSave.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnSave.Dock")));
			this.btnSave.Enabled = ((bool)(resources.GetObject("btnSave.Enabled")));
			this.btnSave.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnSave.FlatStyle")));
			this.btnSave.Font = ((System.Drawing.Font)(resources.GetObject("btnSave.Font")));
			this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
			this.btnSave.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnSave.ImageAlign")));
			this.btnSave.ImageIndex = ((int)(resources.GetObject("btnSave.ImageIndex")));
			this.btnSave.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnSave.ImeMode")));
			this.btnSave.Location = ((System.Drawing.Point)(resources.GetObject("btnSave.Location")));
			this.btnSave.Name = "btnSave";
			this.btnSave.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnSave.RightToLeft")));
			this.btnSave.Size = ((System.Drawing.Size)(resources.GetObject("btnSave.Size")));
			this.btnSave.TabIndex = ((int)(resources.GetObject("btnSave.TabIndex")));
			this.btnSave.Text = ((string)(resources.GetObject("btnSave.Text")));
			this.btnSave.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnSave.TextAlign")));
			this.formTooltip.SetToolTip(this.btnSave, ((string)(resources.GetObject("btnSave.ToolTip"))));
			this.btnSave.Visible = ((bool)(resources.GetObject("btnSave.Visible")));
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// XMLFileDialog
			// 
			this.XMLFileDialog.Filter = ((string)(resources.GetObject("XMLFileDialog.Filter")));
			this.XMLFileDialog.Title = ((string)(resources.GetObject("XMLFileDialog.Title")));
			// 
			// XMLSaveDialog
			// 
			this.XMLSaveDialog.Filter = ((string)(resources.GetObject("XMLSaveDialog.Filter")));
			this.XMLSaveDialog.Title = ((string)(resources.GetObject("XMLSaveDialog.Title")));
			// 
			// btnOpenSharp
			// 
			this.btnOpenSharp.AccessibleDescription = ((string)(resources.GetObject("btnOpenSharp.AccessibleDescription")));
			this.btnOpenSharp.AccessibleName = ((string)(resources.GetObject("btnOpenSharp.AccessibleName")));
			this.btnOpenSharp.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnOpenSharp.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnOpenSharp.Anchor")));
			this.btnOpenSharp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOpenSharp.BackgroundImage")));
			this.btnOpenSharp.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnOpenSharp.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnOpenSharp.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnOpenSharp.Dock")));
			this.btnOpenSharp.Enabled = ((bool)(resources.GetObject("btnOpenSharp.Enabled")));
			this.btnOpenSharp.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnOpenSharp.FlatStyle")));
			this.btnOpenSharp.Font = ((System.Drawing.Font)(resources.GetObject("btnOpenSharp.Font")));
			this.btnOpenSharp.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenSharp.Image")));
			this.btnOpenSharp.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOpenSharp.ImageAlign")));
			this.btnOpenSharp.ImageIndex = ((int)(resources.GetObject("btnOpenSharp.ImageIndex")));
			this.btnOpenSharp.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnOpenSharp.ImeMode")));
			this.btnOpenSharp.Location = ((System.Drawing.Point)(resources.GetObject("btnOpenSharp.Location")));
			this.btnOpenSharp.Name = "btnOpenSharp";
			this.btnOpenSharp.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnOpenSharp.RightToLeft")));
			this.btnOpenSharp.Size = ((System.Drawing.Size)(resources.GetObject("btnOpenSharp.Size")));
			this.btnOpenSharp.TabIndex = ((int)(resources.GetObject("btnOpenSharp.TabIndex")));
			this.btnOpenSharp.Text = ((string)(resources.GetObject("btnOpenSharp.Text")));
			this.btnOpenSharp.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOpenSharp.TextAlign")));
			this.formTooltip.SetToolTip(this.btnOpenSharp, ((string)(resources.GetObject("btnOpenSharp.ToolTip"))));
			this.btnOpenSharp.Visible = ((bool)(resources.GetObject("btnOpenSharp.Visible")));
			this.btnOpenSharp.Click += new System.EventHandler(this.btnOpenSharp_Click);
			// 
			// pnlLeftLine
			// 
			this.pnlLeftLine.AccessibleDescription = ((string)(resources.GetObject("pnlLeftLine.AccessibleDescription")));
			this.pnlLeftLine.AccessibleName = ((string)(resources.GetObject("pnlLeftLine.AccessibleName")));
			this.pnlLeftLine.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlLeftLine.Anchor")));
			this.pnlLeftLine.AutoScroll = ((bool)(resources.GetObject("pnlLeftLine.AutoScroll")));
			this.pnlLeftLine.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlLeftLine.AutoScrollMargin")));
			this.pnlLeftLine.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlLeftLine.AutoScrollMinSize")));
			this.pnlLeftLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlLeftLine.BackgroundImage")));
			this.pnlLeftLine.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlLeftLine.Dock")));
			this.pnlLeftLine.Enabled = ((bool)(resources.GetObject("pnlLeftLine.Enabled")));
			this.pnlLeftLine.Font = ((System.Drawing.Font)(resources.GetObject("pnlLeftLine.Font")));
			this.pnlLeftLine.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlLeftLine.ImeMode")));
			this.pnlLeftLine.Location = ((System.Drawing.Point)(resources.GetObject("pnlLeftLine.Location")));
			this.pnlLeftLine.Name = "pnlLeftLine";
			this.pnlLeftLine.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlLeftLine.RightToLeft")));
			this.pnlLeftLine.Size = ((System.Drawing.Size)(resources.GetObject("pnlLeftLine.Size")));
			this.pnlLeftLine.TabIndex = ((int)(resources.GetObject("pnlLeftLine.TabIndex")));
			this.pnlLeftLine.Text = ((string)(resources.GetObject("pnlLeftLine.Text")));
			this.formTooltip.SetToolTip(this.pnlLeftLine, ((string)(resources.GetObject("pnlLeftLine.ToolTip"))));
			this.pnlLeftLine.Visible = ((bool)(resources.GetObject("pnlLeftLine.Visible")));
			// 
			// pnlRightLine
			// 
			this.pnlRightLine.AccessibleDescription = ((string)(resources.GetObject("pnlRightLine.AccessibleDescription")));
			this.pnlRightLine.AccessibleName = ((string)(resources.GetObject("pnlRightLine.AccessibleName")));
			this.pnlRightLine.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlRightLine.Anchor")));
			this.pnlRightLine.AutoScroll = ((bool)(resources.GetObject("pnlRightLine.AutoScroll")));
			this.pnlRightLine.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlRightLine.AutoScrollMargin")));
			this.pnlRightLine.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlRightLine.AutoScrollMinSize")));
			this.pnlRightLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlRightLine.BackgroundImage")));
			this.pnlRightLine.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlRightLine.Dock")));
			this.pnlRightLine.Enabled = ((bool)(resources.GetObject("pnlRightLine.Enabled")));
			this.pnlRightLine.Font = ((System.Drawing.Font)(resources.GetObject("pnlRightLine.Font")));
			this.pnlRightLine.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlRightLine.ImeMode")));
			this.pnlRightLine.Location = ((System.Drawing.Point)(resources.GetObject("pnlRightLine.Location")));
			this.pnlRightLine.Name = "pnlRightLine";
			this.pnlRightLine.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlRightLine.RightToLeft")));
			this.pnlRightLine.Size = ((System.Drawing.Size)(resources.GetObject("pnlRightLine.Size")));
			this.pnlRightLine.TabIndex = ((int)(resources.GetObject("pnlRightLine.TabIndex")));
			this.pnlRightLine.Text = ((string)(resources.GetObject("pnlRightLine.Text")));
			this.formTooltip.SetToolTip(this.pnlRightLine, ((string)(resources.GetObject("pnlRightLine.ToolTip"))));
			this.pnlRightLine.Visible = ((bool)(resources.GetObject("pnlRightLine.Visible")));
			// 
			// pnlBottomLine
			// 
			this.pnlBottomLine.AccessibleDescription = ((string)(resources.GetObject("pnlBottomLine.AccessibleDescription")));
			this.pnlBottomLine.AccessibleName = ((string)(resources.GetObject("pnlBottomLine.AccessibleName")));
			this.pnlBottomLine.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlBottomLine.Anchor")));
			this.pnlBottomLine.AutoScroll = ((bool)(resources.GetObject("pnlBottomLine.AutoScroll")));
			this.pnlBottomLine.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlBottomLine.AutoScrollMargin")));
			this.pnlBottomLine.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlBottomLine.AutoScrollMinSize")));
			this.pnlBottomLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlBottomLine.BackgroundImage")));
			this.pnlBottomLine.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlBottomLine.Dock")));
			this.pnlBottomLine.Enabled = ((bool)(resources.GetObject("pnlBottomLine.Enabled")));
			this.pnlBottomLine.Font = ((System.Drawing.Font)(resources.GetObject("pnlBottomLine.Font")));
			this.pnlBottomLine.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlBottomLine.ImeMode")));
			this.pnlBottomLine.Location = ((System.Drawing.Point)(resources.GetObject("pnlBottomLine.Location")));
			this.pnlBottomLine.Name = "pnlBottomLine";
			this.pnlBottomLine.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlBottomLine.RightToLeft")));
			this.pnlBottomLine.Size = ((System.Drawing.Size)(resources.GetObject("pnlBottomLine.Size")));
			this.pnlBottomLine.TabIndex = ((int)(resources.GetObject("pnlBottomLine.TabIndex")));
			this.pnlBottomLine.Text = ((string)(resources.GetObject("pnlBottomLine.Text")));
			this.formTooltip.SetToolTip(this.pnlBottomLine, ((string)(resources.GetObject("pnlBottomLine.ToolTip"))));
			this.pnlBottomLine.Visible = ((bool)(resources.GetObject("pnlBottomLine.Visible")));
			// 
			// pnlCaption
			// 
			this.pnlCaption.AccessibleDescription = ((string)(resources.GetObject("pnlCaption.AccessibleDescription")));
			this.pnlCaption.AccessibleName = ((string)(resources.GetObject("pnlCaption.AccessibleName")));
			this.pnlCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlCaption.Anchor")));
			this.pnlCaption.AutoScroll = ((bool)(resources.GetObject("pnlCaption.AutoScroll")));
			this.pnlCaption.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlCaption.AutoScrollMargin")));
			this.pnlCaption.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlCaption.AutoScrollMinSize")));
			this.pnlCaption.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlCaption.BackgroundImage")));
			this.pnlCaption.Controls.Add(this.picHelp);
			this.pnlCaption.Controls.Add(this.lblIntro);
			this.pnlCaption.Controls.Add(this.lblTitle);
			this.pnlCaption.Controls.Add(this.picClose);
			this.pnlCaption.Controls.Add(this.picMin);
			this.pnlCaption.Controls.Add(this.picIcon);
			this.pnlCaption.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlCaption.Dock")));
			this.pnlCaption.Enabled = ((bool)(resources.GetObject("pnlCaption.Enabled")));
			this.pnlCaption.Font = ((System.Drawing.Font)(resources.GetObject("pnlCaption.Font")));
			this.pnlCaption.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlCaption.ImeMode")));
			this.pnlCaption.Location = ((System.Drawing.Point)(resources.GetObject("pnlCaption.Location")));
			this.pnlCaption.Name = "pnlCaption";
			this.pnlCaption.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlCaption.RightToLeft")));
			this.pnlCaption.Size = ((System.Drawing.Size)(resources.GetObject("pnlCaption.Size")));
			this.pnlCaption.TabIndex = ((int)(resources.GetObject("pnlCaption.TabIndex")));
			this.pnlCaption.Text = ((string)(resources.GetObject("pnlCaption.Text")));
			this.formTooltip.SetToolTip(this.pnlCaption, ((string)(resources.GetObject("pnlCaption.ToolTip"))));
			this.pnlCaption.Visible = ((bool)(resources.GetObject("pnlCaption.Visible")));
			this.pnlCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlCaption_MouseDown);
			// 
			// picHelp
			// 
			this.picHelp.AccessibleDescription = ((string)(resources.GetObject("picHelp.AccessibleDescription")));
			this.picHelp.AccessibleName = ((string)(resources.GetObject("picHelp.AccessibleName")));
			this.picHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("picHelp.Anchor")));
			this.picHelp.BackColor = System.Drawing.Color.Transparent;
			this.picHelp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picHelp.BackgroundImage")));
			this.picHelp.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("picHelp.Dock")));
			this.picHelp.Enabled = ((bool)(resources.GetObject("picHelp.Enabled")));
			this.picHelp.Font = ((System.Drawing.Font)(resources.GetObject("picHelp.Font")));
			this.picHelp.Image = ((System.Drawing.Image)(resources.GetObject("picHelp.Image")));
			this.picHelp.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("picHelp.ImeMode")));
			this.picHelp.Location = ((System.Drawing.Point)(resources.GetObject("picHelp.Location")));
			this.picHelp.Name = "picHelp";
			this.picHelp.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("picHelp.RightToLeft")));
			this.picHelp.Size = ((System.Drawing.Size)(resources.GetObject("picHelp.Size")));
			this.picHelp.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("picHelp.SizeMode")));
			this.picHelp.TabIndex = ((int)(resources.GetObject("picHelp.TabIndex")));
			this.picHelp.TabStop = false;
			this.picHelp.Text = ((string)(resources.GetObject("picHelp.Text")));
			this.formTooltip.SetToolTip(this.picHelp, ((string)(resources.GetObject("picHelp.ToolTip"))));
			this.picHelp.Visible = ((bool)(resources.GetObject("picHelp.Visible")));
			this.picHelp.Click += new System.EventHandler(this.picHelp_Click);
			// 
			// lblIntro
			// 
			this.lblIntro.AccessibleDescription = ((string)(resources.GetObject("lblIntro.AccessibleDescription")));
			this.lblIntro.AccessibleName = ((string)(resources.GetObject("lblIntro.AccessibleName")));
			this.lblIntro.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblIntro.Anchor")));
			this.lblIntro.AutoSize = ((bool)(resources.GetObject("lblIntro.AutoSize")));
			this.lblIntro.BackColor = System.Drawing.Color.Transparent;
			this.lblIntro.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblIntro.Dock")));
			this.lblIntro.Enabled = ((bool)(resources.GetObject("lblIntro.Enabled")));
			this.lblIntro.Font = ((System.Drawing.Font)(resources.GetObject("lblIntro.Font")));
			this.lblIntro.ForeColor = System.Drawing.SystemColors.Control;
			this.lblIntro.Image = ((System.Drawing.Image)(resources.GetObject("lblIntro.Image")));
			this.lblIntro.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblIntro.ImageAlign")));
			this.lblIntro.ImageIndex = (int)(resources.GetObject("lblIntro.ImageIndex"));
			this.lblIntro.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblIntro.ImeMode")));
			this.lblIntro.Location = ((System.Drawing.Point)(resources.GetObject("lblIntro.Location")));
			this.lblIntro.Name = "lblIntro";
			this.lblIntro.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblIntro.RightToLeft")));
			this.lblIntro.Size = ((System.Drawing.Size)(resources.GetObject("lblIntro.Size")));
			this.lblIntro.TabIndex = ((int)(resources.GetObject("lblIntro.TabIndex")));
			this.lblIntro.Text = ((string)(resources.GetObject("lblIntro.Text")));
			this.lblIntro.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblIntro.TextAlign")));
			this.formTooltip.SetToolTip(this.lblIntro, ((string)(resources.GetObject("lblIntro.ToolTip"))));
			this.lblIntro.Visible = ((bool)(resources.GetObject("lblIntro.Visible")));
			this.lblIntro.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlCaption_MouseDown);
			// 
			// lblTitle
			// 
			this.lblTitle.AccessibleDescription = ((string)(resources.GetObject("lblTitle.AccessibleDescription")));
			this.lblTitle.AccessibleName = ((string)(resources.GetObject("lblTitle.AccessibleName")));
			this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblTitle.Anchor")));
			this.lblTitle.AutoSize = ((bool)(resources.GetObject("lblTitle.AutoSize")));
			this.lblTitle.BackColor = System.Drawing.Color.Transparent;
			this.lblTitle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblTitle.Dock")));
			this.lblTitle.Enabled = ((bool)(resources.GetObject("lblTitle.Enabled")));
			this.lblTitle.Font = ((System.Drawing.Font)(resources.GetObject("lblTitle.Font")));
			this.lblTitle.ForeColor = System.Drawing.SystemColors.Control;
			this.lblTitle.Image = ((System.Drawing.Image)(resources.GetObject("lblTitle.Image")));
			this.lblTitle.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblTitle.ImageAlign")));
			this.lblTitle.ImageIndex = (int)(resources.GetObject("lblTitle.ImageIndex"));
			this.lblTitle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblTitle.ImeMode")));
			this.lblTitle.Location = ((System.Drawing.Point)(resources.GetObject("lblTitle.Location")));
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblTitle.RightToLeft")));
			this.lblTitle.Size = ((System.Drawing.Size)(resources.GetObject("lblTitle.Size")));
			this.lblTitle.TabIndex = ((int)(resources.GetObject("lblTitle.TabIndex")));
			this.lblTitle.Text = ((string)(resources.GetObject("lblTitle.Text")));
			this.lblTitle.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblTitle.TextAlign")));
			this.formTooltip.SetToolTip(this.lblTitle, ((string)(resources.GetObject("lblTitle.ToolTip"))));
			this.lblTitle.Visible = ((bool)(resources.GetObject("lblTitle.Visible")));
			this.lblTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlCaption_MouseDown);
			// 
			// picClose
			// 
			this.picClose.AccessibleDescription = ((string)(resources.GetObject("picClose.AccessibleDescription")));
			this.picClose.AccessibleName = ((string)(resources.GetObject("picClose.AccessibleName")));
			this.picClose.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("picClose.Anchor")));
			this.picClose.BackColor = System.Drawing.Color.Transparent;
			this.picClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picClose.BackgroundImage")));
			this.picClose.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("picClose.Dock")));
			this.picClose.Enabled = ((bool)(resources.GetObject("picClose.Enabled")));
			this.picClose.Font = ((System.Drawing.Font)(resources.GetObject("picClose.Font")));
			this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
			this.picClose.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("picClose.ImeMode")));
			this.picClose.Location = ((System.Drawing.Point)(resources.GetObject("picClose.Location")));
			this.picClose.Name = "picClose";
			this.picClose.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("picClose.RightToLeft")));
			this.picClose.Size = ((System.Drawing.Size)(resources.GetObject("picClose.Size")));
			this.picClose.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("picClose.SizeMode")));
			this.picClose.TabIndex = ((int)(resources.GetObject("picClose.TabIndex")));
			this.picClose.TabStop = false;
			this.picClose.Text = ((string)(resources.GetObject("picClose.Text")));
			this.formTooltip.SetToolTip(this.picClose, ((string)(resources.GetObject("picClose.ToolTip"))));
			this.picClose.Visible = ((bool)(resources.GetObject("picClose.Visible")));
			this.picClose.Click += new System.EventHandler(this.picClose_Click);
			this.picClose.MouseEnter += new System.EventHandler(this.picClose_MouseEnter);
			this.picClose.MouseLeave += new System.EventHandler(this.picClose_MouseLeave);
			this.picClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picClose_MouseDown);
			// 
			// picMin
			// 
			this.picMin.AccessibleDescription = ((string)(resources.GetObject("picMin.AccessibleDescription")));
			this.picMin.AccessibleName = ((string)(resources.GetObject("picMin.AccessibleName")));
			this.picMin.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("picMin.Anchor")));
			this.picMin.BackColor = System.Drawing.Color.Transparent;
			this.picMin.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picMin.BackgroundImage")));
			this.picMin.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("picMin.Dock")));
			this.picMin.Enabled = ((bool)(resources.GetObject("picMin.Enabled")));
			this.picMin.Font = ((System.Drawing.Font)(resources.GetObject("picMin.Font")));
			this.picMin.Image = ((System.Drawing.Image)(resources.GetObject("picMin.Image")));
			this.picMin.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("picMin.ImeMode")));
			this.picMin.Location = ((System.Drawing.Point)(resources.GetObject("picMin.Location")));
			this.picMin.Name = "picMin";
			this.picMin.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("picMin.RightToLeft")));
			this.picMin.Size = ((System.Drawing.Size)(resources.GetObject("picMin.Size")));
			this.picMin.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("picMin.SizeMode")));
			this.picMin.TabIndex = ((int)(resources.GetObject("picMin.TabIndex")));
			this.picMin.TabStop = false;
			this.picMin.Text = ((string)(resources.GetObject("picMin.Text")));
			this.formTooltip.SetToolTip(this.picMin, ((string)(resources.GetObject("picMin.ToolTip"))));
			this.picMin.Visible = ((bool)(resources.GetObject("picMin.Visible")));
			this.picMin.Click += new System.EventHandler(this.picMin_Click);
			this.picMin.MouseEnter += new System.EventHandler(this.picMin_MouseEnter);
			this.picMin.MouseLeave += new System.EventHandler(this.picMin_MouseLeave);
			this.picMin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picMin_MouseDown);
			// 
			// picIcon
			// 
			this.picIcon.AccessibleDescription = ((string)(resources.GetObject("picIcon.AccessibleDescription")));
			this.picIcon.AccessibleName = ((string)(resources.GetObject("picIcon.AccessibleName")));
			this.picIcon.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("picIcon.Anchor")));
			this.picIcon.BackColor = System.Drawing.Color.Transparent;
			this.picIcon.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picIcon.BackgroundImage")));
			this.picIcon.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("picIcon.Dock")));
			this.picIcon.Enabled = ((bool)(resources.GetObject("picIcon.Enabled")));
			this.picIcon.Font = ((System.Drawing.Font)(resources.GetObject("picIcon.Font")));
			this.picIcon.Image = ((System.Drawing.Image)(resources.GetObject("picIcon.Image")));
			this.picIcon.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("picIcon.ImeMode")));
			this.picIcon.Location = ((System.Drawing.Point)(resources.GetObject("picIcon.Location")));
			this.picIcon.Name = "picIcon";
			this.picIcon.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("picIcon.RightToLeft")));
			this.picIcon.Size = ((System.Drawing.Size)(resources.GetObject("picIcon.Size")));
			this.picIcon.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("picIcon.SizeMode")));
			this.picIcon.TabIndex = ((int)(resources.GetObject("picIcon.TabIndex")));
			this.picIcon.TabStop = false;
			this.picIcon.Text = ((string)(resources.GetObject("picIcon.Text")));
			this.formTooltip.SetToolTip(this.picIcon, ((string)(resources.GetObject("picIcon.ToolTip"))));
			this.picIcon.Visible = ((bool)(resources.GetObject("picIcon.Visible")));
			// 
			// taskPane1
			// 
			this.taskPane1.AccessibleDescription = ((string)(resources.GetObject("taskPane1.AccessibleDescription")));
			this.taskPane1.AccessibleName = ((string)(resources.GetObject("taskPane1.AccessibleName")));
			this.taskPane1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("taskPane1.Anchor")));
			this.taskPane1.AutoScroll = ((bool)(resources.GetObject("taskPane1.AutoScroll")));
			this.taskPane1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("taskPane1.AutoScrollMargin")));
			this.taskPane1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("taskPane1.AutoScrollMinSize")));
			this.taskPane1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("taskPane1.Dock")));
			this.taskPane1.Enabled = ((bool)(resources.GetObject("taskPane1.Enabled")));
			this.taskPane1.Expandos.AddRange(new Spire.TransKing.Utils.TaskPaneEx.ExpandoView[] {
			this.expList,
			this.expConversion});
			this.taskPane1.Font = ((System.Drawing.Font)(resources.GetObject("taskPane1.Font")));
			this.taskPane1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("taskPane1.ImeMode")));
			this.taskPane1.Location = ((System.Drawing.Point)(resources.GetObject("taskPane1.Location")));
			this.taskPane1.Name = "taskPane1";
			this.taskPane1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("taskPane1.RightToLeft")));
			this.taskPane1.Size = ((System.Drawing.Size)(resources.GetObject("taskPane1.Size")));
			this.taskPane1.TabIndex = ((int)(resources.GetObject("taskPane1.TabIndex")));
			this.taskPane1.Text = ((string)(resources.GetObject("taskPane1.Text")));
			this.formTooltip.SetToolTip(this.taskPane1, ((string)(resources.GetObject("taskPane1.ToolTip"))));
			this.taskPane1.Visible = ((bool)(resources.GetObject("taskPane1.Visible")));
			// 
			// expList
			// 
			this.expList.AccessibleDescription = ((string)(resources.GetObject("expList.AccessibleDescription")));
			this.expList.AccessibleName = ((string)(resources.GetObject("expList.AccessibleName")));
			this.expList.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("expList.Anchor")));
			this.expList.BoldTitle = false;
			this.expList.ContentPanel.Font = new System.Drawing.Font("expList.Font1", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.expList.ContentStyle.BackColor = System.Drawing.Color.Transparent;
			this.expList.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("expList.Dock")));
			this.expList.Enabled = ((bool)(resources.GetObject("expList.Enabled")));
			this.expList.ExpandoHeight = 170;
			this.expList.Font = ((System.Drawing.Font)(resources.GetObject("expList.Font")));
			this.expList.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("expList.ImeMode")));
			this.expList.Items.AddRange(new System.Windows.Forms.Control[] {
			this.btnRemove,
			this.btnAdd,
			this.btnLoad,
			this.btnSave});
			this.expList.Location = ((System.Drawing.Point)(resources.GetObject("expList.Location")));
			this.expList.Name = "expList";
			this.expList.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("expList.RightToLeft")));
			this.expList.Size = ((System.Drawing.Size)(resources.GetObject("expList.Size")));
			this.expList.TabIndex = ((int)(resources.GetObject("expList.TabIndex")));
			this.expList.Text = ((string)(resources.GetObject("expList.Text")));
			this.formTooltip.SetToolTip(this.expList, ((string)(resources.GetObject("expList.ToolTip"))));
			this.expList.Visible = ((bool)(resources.GetObject("expList.Visible")));
			// 
			// expConversion
			// 
			this.expConversion.AccessibleDescription = ((string)(resources.GetObject("expConversion.AccessibleDescription")));
			this.expConversion.AccessibleName = ((string)(resources.GetObject("expConversion.AccessibleName")));
			this.expConversion.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("expConversion.Anchor")));
			this.expConversion.BoldTitle = false;
			this.expConversion.ContentPanel.Font = new System.Drawing.Font("expConversion.Font1", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.expConversion.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("expConversion.Dock")));
			this.expConversion.Enabled = ((bool)(resources.GetObject("expConversion.Enabled")));
			this.expConversion.ExpandoHeight = 280;
			this.expConversion.Font = ((System.Drawing.Font)(resources.GetObject("expConversion.Font")));
			this.expConversion.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("expConversion.ImeMode")));
			this.expConversion.Items.AddRange(new System.Windows.Forms.Control[] {
			this.btnOpenSharp,
			this.btnOpen,
			this.btnReport,
			this.btnConvert,
			this.btnConvertAll,
			this.btnAbout,
			this.btnClose});
			this.expConversion.Location = ((System.Drawing.Point)(resources.GetObject("expConversion.Location")));
			this.expConversion.Name = "expConversion";
			this.expConversion.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("expConversion.RightToLeft")));
			this.expConversion.Size = ((System.Drawing.Size)(resources.GetObject("expConversion.Size")));
			this.expConversion.TabIndex = ((int)(resources.GetObject("expConversion.TabIndex")));
			this.expConversion.Text = ((string)(resources.GetObject("expConversion.Text")));
			this.formTooltip.SetToolTip(this.expConversion, ((string)(resources.GetObject("expConversion.ToolTip"))));
			this.expConversion.Visible = ((bool)(resources.GetObject("expConversion.Visible")));
			// 
			// expDetail
			// 
			this.expDetail.AccessibleDescription = ((string)(resources.GetObject("expDetail.AccessibleDescription")));
			this.expDetail.AccessibleName = ((string)(resources.GetObject("expDetail.AccessibleName")));
			this.expDetail.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("expDetail.Anchor")));
			this.expDetail.BoldTitle = false;
			this.expDetail.ContentPanel.BackColor = System.Drawing.Color.DarkGray;
			this.expDetail.ContentPanel.BackColor2 = System.Drawing.Color.White;
			this.expDetail.ContentPanel.TitleBackColor = System.Drawing.Color.RoyalBlue;
			this.expDetail.ContentPanel.TitleForeColor = System.Drawing.Color.White;
			this.expDetail.ContentPanel.UseSystemTitleBarColor = true;
			this.expDetail.ContentStyle.BackColor = System.Drawing.Color.WhiteSmoke;
			this.expDetail.ContentStyle.BorderColor = System.Drawing.Color.Silver;
			this.expDetail.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("expDetail.Dock")));
			this.expDetail.Enabled = ((bool)(resources.GetObject("expDetail.Enabled")));
			this.expDetail.ExpandoHeight = 140;
			this.expDetail.Font = ((System.Drawing.Font)(resources.GetObject("expDetail.Font")));
			this.expDetail.ForeColor = System.Drawing.Color.White;
			this.expDetail.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("expDetail.ImeMode")));
			this.expDetail.Items.AddRange(new System.Windows.Forms.Control[] {
			this.picProjectType,
			this.lblStatus,
			this.lblTitleName,
			this.lblTitlePath,
			this.lblProjectType,
			this.picStatus,
			this.lblProjectName,
			this.lblProjectPath,
			this.picDetail});
			this.expDetail.Location = ((System.Drawing.Point)(resources.GetObject("expDetail.Location")));
			this.expDetail.Name = "expDetail";
			this.expDetail.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("expDetail.RightToLeft")));
			this.expDetail.Size = ((System.Drawing.Size)(resources.GetObject("expDetail.Size")));
			this.expDetail.TabIndex = ((int)(resources.GetObject("expDetail.TabIndex")));
			this.expDetail.Text = ((string)(resources.GetObject("expDetail.Text")));
			this.formTooltip.SetToolTip(this.expDetail, ((string)(resources.GetObject("expDetail.ToolTip"))));
			this.expDetail.Visible = ((bool)(resources.GetObject("expDetail.Visible")));
			// 
			// picProjectType
			// 
			this.picProjectType.AccessibleDescription = ((string)(resources.GetObject("picProjectType.AccessibleDescription")));
			this.picProjectType.AccessibleName = ((string)(resources.GetObject("picProjectType.AccessibleName")));
			this.picProjectType.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("picProjectType.Anchor")));
			this.picProjectType.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picProjectType.BackgroundImage")));
			this.picProjectType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picProjectType.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("picProjectType.Dock")));
			this.picProjectType.Enabled = ((bool)(resources.GetObject("picProjectType.Enabled")));
			this.picProjectType.Font = ((System.Drawing.Font)(resources.GetObject("picProjectType.Font")));
			this.picProjectType.Image = ((System.Drawing.Image)(resources.GetObject("picProjectType.Image")));
			this.picProjectType.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("picProjectType.ImeMode")));
			this.picProjectType.Location = ((System.Drawing.Point)(resources.GetObject("picProjectType.Location")));
			this.picProjectType.Name = "picProjectType";
			this.picProjectType.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("picProjectType.RightToLeft")));
			this.picProjectType.Size = ((System.Drawing.Size)(resources.GetObject("picProjectType.Size")));
			this.picProjectType.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("picProjectType.SizeMode")));
			this.picProjectType.TabIndex = ((int)(resources.GetObject("picProjectType.TabIndex")));
			this.picProjectType.TabStop = false;
			this.picProjectType.Text = ((string)(resources.GetObject("picProjectType.Text")));
			this.formTooltip.SetToolTip(this.picProjectType, ((string)(resources.GetObject("picProjectType.ToolTip"))));
			this.picProjectType.Visible = ((bool)(resources.GetObject("picProjectType.Visible")));
			// 
			// lblStatus
			// 
			this.lblStatus.AccessibleDescription = ((string)(resources.GetObject("lblStatus.AccessibleDescription")));
			this.lblStatus.AccessibleName = ((string)(resources.GetObject("lblStatus.AccessibleName")));
			this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblStatus.Anchor")));
			this.lblStatus.AutoSize = ((bool)(resources.GetObject("lblStatus.AutoSize")));
			this.lblStatus.BackColor = System.Drawing.Color.Transparent;
			this.lblStatus.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblStatus.Dock")));
			this.lblStatus.Enabled = ((bool)(resources.GetObject("lblStatus.Enabled")));
			this.lblStatus.Font = ((System.Drawing.Font)(resources.GetObject("lblStatus.Font")));
			this.lblStatus.ForeColor = System.Drawing.Color.Black;
			this.lblStatus.Image = ((System.Drawing.Image)(resources.GetObject("lblStatus.Image")));
			this.lblStatus.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblStatus.ImageAlign")));
			this.lblStatus.ImageIndex = (int)(resources.GetObject("lblStatus.ImageIndex"));
			this.lblStatus.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblStatus.ImeMode")));
			this.lblStatus.Location = ((System.Drawing.Point)(resources.GetObject("lblStatus.Location")));
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblStatus.RightToLeft")));
			this.lblStatus.Size = ((System.Drawing.Size)(resources.GetObject("lblStatus.Size")));
			this.lblStatus.TabIndex = ((int)(resources.GetObject("lblStatus.TabIndex")));
			this.lblStatus.Text = ((string)(resources.GetObject("lblStatus.Text")));
			this.lblStatus.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblStatus.TextAlign")));
			this.formTooltip.SetToolTip(this.lblStatus, ((string)(resources.GetObject("lblStatus.ToolTip"))));
			this.lblStatus.Visible = ((bool)(resources.GetObject("lblStatus.Visible")));
			// 
			// lblTitleName
			// 
			this.lblTitleName.AccessibleDescription = ((string)(resources.GetObject("lblTitleName.AccessibleDescription")));
			this.lblTitleName.AccessibleName = ((string)(resources.GetObject("lblTitleName.AccessibleName")));
			this.lblTitleName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblTitleName.Anchor")));
			this.lblTitleName.AutoSize = ((bool)(resources.GetObject("lblTitleName.AutoSize")));
			this.lblTitleName.BackColor = System.Drawing.Color.Transparent;
			this.lblTitleName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblTitleName.Dock")));
			this.lblTitleName.Enabled = ((bool)(resources.GetObject("lblTitleName.Enabled")));
			this.lblTitleName.Font = ((System.Drawing.Font)(resources.GetObject("lblTitleName.Font")));
			this.lblTitleName.ForeColor = System.Drawing.Color.Black;
			this.lblTitleName.Image = ((System.Drawing.Image)(resources.GetObject("lblTitleName.Image")));
			this.lblTitleName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblTitleName.ImageAlign")));
			this.lblTitleName.ImageIndex = (int)(resources.GetObject("lblTitleName.ImageIndex"));
			this.lblTitleName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblTitleName.ImeMode")));
			this.lblTitleName.Location = ((System.Drawing.Point)(resources.GetObject("lblTitleName.Location")));
			this.lblTitleName.Name = "lblTitleName";
			this.lblTitleName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblTitleName.RightToLeft")));
			this.lblTitleName.Size = ((System.Drawing.Size)(resources.GetObject("lblTitleName.Size")));
			this.lblTitleName.TabIndex = ((int)(resources.GetObject("lblTitleName.TabIndex")));
			this.lblTitleName.Text = ((string)(resources.GetObject("lblTitleName.Text")));
			this.lblTitleName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblTitleName.TextAlign")));
			this.formTooltip.SetToolTip(this.lblTitleName, ((string)(resources.GetObject("lblTitleName.ToolTip"))));
			this.lblTitleName.Visible = ((bool)(resources.GetObject("lblTitleName.Visible")));
			// 
			// lblTitlePath
			// 
			this.lblTitlePath.AccessibleDescription = ((string)(resources.GetObject("lblTitlePath.AccessibleDescription")));
			this.lblTitlePath.AccessibleName = ((string)(resources.GetObject("lblTitlePath.AccessibleName")));
			this.lblTitlePath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblTitlePath.Anchor")));
			this.lblTitlePath.AutoSize = ((bool)(resources.GetObject("lblTitlePath.AutoSize")));
			this.lblTitlePath.BackColor = System.Drawing.Color.Transparent;
			this.lblTitlePath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblTitlePath.Dock")));
			this.lblTitlePath.Enabled = ((bool)(resources.GetObject("lblTitlePath.Enabled")));
			this.lblTitlePath.Font = ((System.Drawing.Font)(resources.GetObject("lblTitlePath.Font")));
			this.lblTitlePath.ForeColor = System.Drawing.Color.Black;
			this.lblTitlePath.Image = ((System.Drawing.Image)(resources.GetObject("lblTitlePath.Image")));
			this.lblTitlePath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblTitlePath.ImageAlign")));
			this.lblTitlePath.ImageIndex = (int)(resources.GetObject("lblTitlePath.ImageIndex"));
			this.lblTitlePath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblTitlePath.ImeMode")));
			this.lblTitlePath.Location = ((System.Drawing.Point)(resources.GetObject("lblTitlePath.Location")));
			this.lblTitlePath.Name = "lblTitlePath";
			this.lblTitlePath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblTitlePath.RightToLeft")));
			this.lblTitlePath.Size = ((System.Drawing.Size)(resources.GetObject("lblTitlePath.Size")));
			this.lblTitlePath.TabIndex = ((int)(resources.GetObject("lblTitlePath.TabIndex")));
			this.lblTitlePath.Text = ((string)(resources.GetObject("lblTitlePath.Text")));
			this.lblTitlePath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblTitlePath.TextAlign")));
			this.formTooltip.SetToolTip(this.lblTitlePath, ((string)(resources.GetObject("lblTitlePath.ToolTip"))));
			this.lblTitlePath.Visible = ((bool)(resources.GetObject("lblTitlePath.Visible")));
			// 
			// lblProjectType
			// 
			this.lblProjectType.AccessibleDescription = ((string)(resources.GetObject("lblProjectType.AccessibleDescription")));
			this.lblProjectType.AccessibleName = ((string)(resources.GetObject("lblProjectType.AccessibleName")));
			this.lblProjectType.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblProjectType.Anchor")));
			this.lblProjectType.AutoSize = ((bool)(resources.GetObject("lblProjectType.AutoSize")));
			this.lblProjectType.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblProjectType.Dock")));
			this.lblProjectType.Enabled = ((bool)(resources.GetObject("lblProjectType.Enabled")));
			this.lblProjectType.Font = ((System.Drawing.Font)(resources.GetObject("lblProjectType.Font")));
			this.lblProjectType.ForeColor = System.Drawing.Color.Black;
			this.lblProjectType.Image = ((System.Drawing.Image)(resources.GetObject("lblProjectType.Image")));
			this.lblProjectType.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblProjectType.ImageAlign")));
			this.lblProjectType.ImageIndex = (int)(resources.GetObject("lblProjectType.ImageIndex"));
			this.lblProjectType.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblProjectType.ImeMode")));
			this.lblProjectType.Location = ((System.Drawing.Point)(resources.GetObject("lblProjectType.Location")));
			this.lblProjectType.Name = "lblProjectType";
			this.lblProjectType.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblProjectType.RightToLeft")));
			this.lblProjectType.Size = ((System.Drawing.Size)(resources.GetObject("lblProjectType.Size")));
			this.lblProjectType.TabIndex = ((int)(resources.GetObject("lblProjectType.TabIndex")));
			this.lblProjectType.Text = ((string)(resources.GetObject("lblProjectType.Text")));
			this.lblProjectType.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblProjectType.TextAlign")));
			this.formTooltip.SetToolTip(this.lblProjectType, ((string)(resources.GetObject("lblProjectType.ToolTip"))));
			this.lblProjectType.Visible = ((bool)(resources.GetObject("lblProjectType.Visible")));
			// 
			// picStatus
			// 
			this.picStatus.AccessibleDescription = ((string)(resources.GetObject("picStatus.AccessibleDescription")));
			this.picStatus.AccessibleName = ((string)(resources.GetObject("picStatus.AccessibleName")));
			this.picStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("picStatus.Anchor")));
			this.picStatus.BackColor = System.Drawing.Color.Transparent;
			this.picStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picStatus.BackgroundImage")));
			this.picStatus.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("picStatus.Dock")));
			this.picStatus.Enabled = ((bool)(resources.GetObject("picStatus.Enabled")));
			this.picStatus.Font = ((System.Drawing.Font)(resources.GetObject("picStatus.Font")));
			this.picStatus.Image = ((System.Drawing.Image)(resources.GetObject("picStatus.Image")));
			this.picStatus.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("picStatus.ImeMode")));
			this.picStatus.Location = ((System.Drawing.Point)(resources.GetObject("picStatus.Location")));
			this.picStatus.Name = "picStatus";
			this.picStatus.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("picStatus.RightToLeft")));
			this.picStatus.Size = ((System.Drawing.Size)(resources.GetObject("picStatus.Size")));
			this.picStatus.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("picStatus.SizeMode")));
			this.picStatus.TabIndex = ((int)(resources.GetObject("picStatus.TabIndex")));
			this.picStatus.TabStop = false;
			this.picStatus.Text = ((string)(resources.GetObject("picStatus.Text")));
			this.formTooltip.SetToolTip(this.picStatus, ((string)(resources.GetObject("picStatus.ToolTip"))));
			this.picStatus.Visible = ((bool)(resources.GetObject("picStatus.Visible")));
			// 
			// lblProjectName
			// 
			this.lblProjectName.AccessibleDescription = ((string)(resources.GetObject("lblProjectName.AccessibleDescription")));
			this.lblProjectName.AccessibleName = ((string)(resources.GetObject("lblProjectName.AccessibleName")));
			this.lblProjectName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblProjectName.Anchor")));
			this.lblProjectName.AutoSize = ((bool)(resources.GetObject("lblProjectName.AutoSize")));
			this.lblProjectName.BackColor = System.Drawing.Color.Transparent;
			this.lblProjectName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblProjectName.Dock")));
			this.lblProjectName.Enabled = ((bool)(resources.GetObject("lblProjectName.Enabled")));
			this.lblProjectName.Font = ((System.Drawing.Font)(resources.GetObject("lblProjectName.Font")));
			this.lblProjectName.ForeColor = System.Drawing.Color.Black;
			this.lblProjectName.Image = ((System.Drawing.Image)(resources.GetObject("lblProjectName.Image")));
			this.lblProjectName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblProjectName.ImageAlign")));
			this.lblProjectName.ImageIndex = (int)(resources.GetObject("lblProjectName.ImageIndex"));
			this.lblProjectName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblProjectName.ImeMode")));
			this.lblProjectName.Location = ((System.Drawing.Point)(resources.GetObject("lblProjectName.Location")));
			this.lblProjectName.Name = "lblProjectName";
			this.lblProjectName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblProjectName.RightToLeft")));
			this.lblProjectName.Size = ((System.Drawing.Size)(resources.GetObject("lblProjectName.Size")));
			this.lblProjectName.TabIndex = ((int)(resources.GetObject("lblProjectName.TabIndex")));
			this.lblProjectName.Text = ((string)(resources.GetObject("lblProjectName.Text")));
			this.lblProjectName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblProjectName.TextAlign")));
			this.formTooltip.SetToolTip(this.lblProjectName, ((string)(resources.GetObject("lblProjectName.ToolTip"))));
			this.lblProjectName.Visible = ((bool)(resources.GetObject("lblProjectName.Visible")));
			// 
			// lblProjectPath
			// 
			this.lblProjectPath.AccessibleDescription = ((string)(resources.GetObject("lblProjectPath.AccessibleDescription")));
			this.lblProjectPath.AccessibleName = ((string)(resources.GetObject("lblProjectPath.AccessibleName")));
			this.lblProjectPath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblProjectPath.Anchor")));
			this.lblProjectPath.AutoSize = ((bool)(resources.GetObject("lblProjectPath.AutoSize")));
			this.lblProjectPath.BackColor = System.Drawing.Color.Transparent;
			this.lblProjectPath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblProjectPath.Dock")));
			this.lblProjectPath.Enabled = ((bool)(resources.GetObject("lblProjectPath.Enabled")));
			this.lblProjectPath.Font = ((System.Drawing.Font)(resources.GetObject("lblProjectPath.Font")));
			this.lblProjectPath.ForeColor = System.Drawing.Color.Black;
			this.lblProjectPath.Image = ((System.Drawing.Image)(resources.GetObject("lblProjectPath.Image")));
			this.lblProjectPath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblProjectPath.ImageAlign")));
			this.lblProjectPath.ImageIndex = (int)(resources.GetObject("lblProjectPath.ImageIndex"));
			this.lblProjectPath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblProjectPath.ImeMode")));
			this.lblProjectPath.Location = ((System.Drawing.Point)(resources.GetObject("lblProjectPath.Location")));
			this.lblProjectPath.Name = "lblProjectPath";
			this.lblProjectPath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblProjectPath.RightToLeft")));
			this.lblProjectPath.Size = ((System.Drawing.Size)(resources.GetObject("lblProjectPath.Size")));
			this.lblProjectPath.TabIndex = ((int)(resources.GetObject("lblProjectPath.TabIndex")));
			this.lblProjectPath.Text = ((string)(resources.GetObject("lblProjectPath.Text")));
			this.lblProjectPath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblProjectPath.TextAlign")));
			this.formTooltip.SetToolTip(this.lblProjectPath, ((string)(resources.GetObject("lblProjectPath.ToolTip"))));
			this.lblProjectPath.Visible = ((bool)(resources.GetObject("lblProjectPath.Visible")));
			// 
			// picDetail
			// 
			this.picDetail.AccessibleDescription = ((string)(resources.GetObject("picDetail.AccessibleDescription")));
			this.picDetail.AccessibleName = ((string)(resources.GetObject("picDetail.AccessibleName")));
			this.picDetail.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("picDetail.Anchor")));
			this.picDetail.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picDetail.BackgroundImage")));
			this.picDetail.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("picDetail.Dock")));
			this.picDetail.Enabled = ((bool)(resources.GetObject("picDetail.Enabled")));
			this.picDetail.Font = ((System.Drawing.Font)(resources.GetObject("picDetail.Font")));
			this.picDetail.Image = ((System.Drawing.Image)(resources.GetObject("picDetail.Image")));
			this.picDetail.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("picDetail.ImeMode")));
			this.picDetail.Location = ((System.Drawing.Point)(resources.GetObject("picDetail.Location")));
			this.picDetail.Name = "picDetail";
			this.picDetail.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("picDetail.RightToLeft")));
			this.picDetail.Size = ((System.Drawing.Size)(resources.GetObject("picDetail.Size")));
			this.picDetail.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("picDetail.SizeMode")));
			this.picDetail.TabIndex = ((int)(resources.GetObject("picDetail.TabIndex")));
			this.picDetail.TabStop = false;
			this.picDetail.Text = ((string)(resources.GetObject("picDetail.Text")));
			this.formTooltip.SetToolTip(this.picDetail, ((string)(resources.GetObject("picDetail.ToolTip"))));
			this.picDetail.Visible = ((bool)(resources.GetObject("picDetail.Visible")));
			// 
			// frmMain
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.expDetail);
			this.Controls.Add(this.taskPane1);
			this.Controls.Add(this.pnlCaption);
			this.Controls.Add(this.pnlBottomLine);
			this.Controls.Add(this.pnlRightLine);
			this.Controls.Add(this.pnlLeftLine);
			this.Controls.Add(this.grbLevel);
			this.Controls.Add(this.lstProjects);
			this.Controls.Add(this.lblDest);
			this.Controls.Add(this.txtOutput);
			this.Controls.Add(this.btnFolder);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "$this";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = ((string)(resources.GetObject("$this.Text")));
			this.formTooltip.SetToolTip(this, ((string)(resources.GetObject("$this.ToolTip"))));
			this.Resize += new System.EventHandler(this.frmMain_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.pnlCaption.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.taskPane1)).EndInit();
			this.taskPane1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.expList)).EndInit();
			this.expList.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.expConversion)).EndInit();
			this.expConversion.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.expDetail)).EndInit();
			this.expDetail.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
