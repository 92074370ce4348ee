namespace Spire.TransKing.Forms
{
	internal class AboutDataExport : System.Windows.Forms.Form
	{
		public AboutDataExport()
		{
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                if ((components != null))
                {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.Container components = null;

		private Spire.TransKing.Utils.XPButton btnOK;
		private System.Windows.Forms.Label lbVerInfo;
		private System.Windows.Forms.Label lbCopyRight;
		private System.Windows.Forms.LinkLabel lbCompanyHomePage;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lbVersion;
		private System.Windows.Forms.LinkLabel lbRegisterNow;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label laWarn;
		private System.Windows.Forms.Label lblHint;
		private System.Windows.Forms.Label lblCopy;
		private Spire.TransKing.Utils.XPButton btnRegister;

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.btnOK = new Spire.TransKing.Utils.XPButton();
			this.lbVerInfo = new System.Windows.Forms.Label();
			this.lbCopyRight = new System.Windows.Forms.Label();
			this.lbCompanyHomePage = new System.Windows.Forms.LinkLabel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lbVersion = new System.Windows.Forms.Label();
			this.lbRegisterNow = new System.Windows.Forms.LinkLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.laWarn = new System.Windows.Forms.Label();
			this.lblHint = new System.Windows.Forms.Label();
			this.lblCopy = new System.Windows.Forms.Label();
			this.btnRegister = new Spire.TransKing.Utils.XPButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnOK.BackColor = System.Drawing.SystemColors.Control;
			this.btnOK.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnOK.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(344, 184);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(90, 25);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// lbVerInfo
			// 
			this.lbVerInfo.AutoSize = true;
			this.lbVerInfo.Location = new System.Drawing.Point(8, 8);
			this.lbVerInfo.Name = "lbVerInfo";
			this.lbVerInfo.Size = new System.Drawing.Size(116, 17);
			this.lbVerInfo.TabIndex = 2;
			this.lbVerInfo.Text = "Version 2.3.1";
			// 
			// lbCopyRight
			// 
			this.lbCopyRight.AutoSize = true;
			this.lbCopyRight.Location = new System.Drawing.Point(8, 24);
			this.lbCopyRight.Name = "lbCopyRight";
			this.lbCopyRight.Size = new System.Drawing.Size(345, 17);
			this.lbCopyRight.TabIndex = 4;
			this.lbCopyRight.Text = "Copyright (C) {YEAR}. All rights reserved.";
			// 
			// lbCompanyHomePage
			// 
			this.lbCompanyHomePage.Location = new System.Drawing.Point(80, 56);
			this.lbCompanyHomePage.Name = "lbCompanyHomePage";
			this.lbCompanyHomePage.Size = new System.Drawing.Size(200, 17);
			this.lbCompanyHomePage.TabIndex = 7;
			this.lbCompanyHomePage.TabStop = true;
			this.lbCompanyHomePage.Text = "http://www.company.example";
			this.lbCompanyHomePage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbCompanyHomePage_LinkClicked);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lbVersion);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.groupBox1.Location = new System.Drawing.Point(8, 104);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(392, 64);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			// 
			// lbVersion
			// 
			this.lbVersion.ForeColor = System.Drawing.Color.Red;
			this.lbVersion.Location = new System.Drawing.Point(16, 24);
			this.lbVersion.Name = "lbVersion";
			this.lbVersion.Size = new System.Drawing.Size(224, 32);
			this.lbVersion.TabIndex = 0;
			this.lbVersion.Text = "Unregistered version";
			// 
			// lbRegisterNow
			// 
			this.lbRegisterNow.AutoSize = true;
			this.lbRegisterNow.Location = new System.Drawing.Point(16, 176);
			this.lbRegisterNow.Name = "lbRegisterNow";
			this.lbRegisterNow.Size = new System.Drawing.Size(48, 17);
			this.lbRegisterNow.TabIndex = 1;
			this.lbRegisterNow.TabStop = true;
			this.lbRegisterNow.Text = "Buy now";
			this.lbRegisterNow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbRegisterNow_LinkClicked);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Location = new System.Drawing.Point(8, 216);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(593, 4);
			this.panel1.TabIndex = 12;
			// 
			// laWarn
			// 
			this.laWarn.Location = new System.Drawing.Point(8, 232);
			this.laWarn.Name = "laWarn";
			this.laWarn.Size = new System.Drawing.Size(424, 72);
			this.laWarn.TabIndex = 13;
			this.laWarn.Text = "Warning: This program is protected by copyright law and international treaties.";
			// 
			// lblHint
			// 
			this.lblHint.Location = new System.Drawing.Point(11, 56);
			this.lblHint.Name = "lblHint";
			this.lblHint.Size = new System.Drawing.Size(64, 16);
			this.lblHint.TabIndex = 14;
			this.lblHint.Text = "Home page:";
			// 
			// lblCopy
			// 
			this.lblCopy.Location = new System.Drawing.Point(8, 80);
			this.lblCopy.Name = "lblCopy";
			this.lblCopy.Size = new System.Drawing.Size(280, 16);
			this.lblCopy.TabIndex = 15;
			this.lblCopy.Text = "All rights reserved.";
			// 
			// btnRegister
			// 
			this.btnRegister.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnRegister.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnRegister.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnRegister.Location = new System.Drawing.Point(248, 184);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.Size = new System.Drawing.Size(90, 25);
			this.btnRegister.TabIndex = 16;
			this.btnRegister.Text = "Register";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// AboutDataExport
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(442, 304);
			this.Controls.Add(this.btnRegister);
			this.Controls.Add(this.lblCopy);
			this.Controls.Add(this.lblHint);
			this.Controls.Add(this.laWarn);
			this.Controls.Add(this.lbCopyRight);
			this.Controls.Add(this.lbVerInfo);
			this.Controls.Add(this.lbRegisterNow);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.lbCompanyHomePage);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDataExport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			this.Load += new System.EventHandler(this.AboutDataExport_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Returns true only when the dialog closes with DialogResult.OK, which btnOK carries;
		/// closing from the title bar yields Cancel and so false. The flag is stored before
		/// ShowDialog because the Load handler reads it.
		/// </summary>
		public static bool ShowAbout(bool DesignMode)
		{
			AboutDataExport f = new AboutDataExport();
			f.m_DesignMode = DesignMode;
			return (f.ShowDialog() == System.Windows.Forms.DialogResult.OK);
		}

		private void AboutDataExport_Load(object sender, System.EventArgs e)
		{
				// On a rerun from btnRegister_Click the placeholder is already gone, so Replace
				// finds nothing and the text stays as it is.
				lbCopyRight.Text = lbCopyRight.Text.Replace("{YEAR}", System.DateTime.Now.Year.ToString());
				string s = Spire.TransKing.License.FormDesignerProtect.GetStringPatternFromRegistry(Spire.TransKing.License.DesignerCommon.REGISTRY_KEY, "PRODUCT-GUID-PLACEHOLDER");
				// The same registry string is passed to GetUserName below, so a valid pattern also
				// supplies the displayed name.
				if (Spire.TransKing.License.FormDesignerProtect.IsPatternValid(s))
				{
					lbVersion.ForeColor = System.Drawing.Color.Black;
					lbVersion.Text = string.Format("Registered to {0}", Spire.TransKing.License.FormDesignerProtect.GetUserName(s));
					lbRegisterNow.Visible = false;
					btnRegister.Visible = false;
				}
				else
				{
					lbVersion.ForeColor = System.Drawing.Color.Red;
					lbVersion.Text = string.Format("This evaluation version trial period is {0} days. ", 0);
					// In the evaluation view the Register button shows only when m_DesignMode is
					// true; the Buy now link's visibility is not touched here.
					btnRegister.Visible = m_DesignMode;
				}
		}

		private bool m_DesignMode = false;


		#region "Windows API Hex Calls"

		private const int SW_SHOWNORMAL = 1;

	

		// Opens lpFile as the shell would; Process.Start does the same on Windows and also runs on Mono, which has no shell32.
		private static int ShellExecute(System.IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd)
		{
			// Returns 0 on every call, and the shown callers ignore it; every argument except
			// lpFile is unused. An exception thrown by Process.Start reaches the link handler that
			// called it.
			System.Diagnostics.Process.Start(lpFile);
			return 0;
		}

		#endregion

		private void lbCompanyHomePage_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			 // The label's own displayed text is the target, so changing lbCompanyHomePage.Text
			 // also changes where the link leads.
			 ShellExecute(base.Handle, "open", ((System.Windows.Forms.LinkLabel) sender).Text, null, null, SW_SHOWNORMAL);
		}

		private void lbProductHomePage_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			 ShellExecute(base.Handle, "open", ((System.Windows.Forms.LinkLabel) sender).Text, null, null, SW_SHOWNORMAL);
		}

		private void lbProductDownload_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ShellExecute(base.Handle, "open", ((System.Windows.Forms.LinkLabel) sender).Text, null, null, SW_SHOWNORMAL);
		}

		
		private void lbRegisterNow_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string tbLicenseInfo = "http://www.shop.example/register.aspx";
			ShellExecute(base.Handle, "open", tbLicenseInfo, null, null, SW_SHOWNORMAL);
		}
		
		private void lbLicense_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
		}
		private void btnRegister_Click(object sender, System.EventArgs e)
		{
			frmRegister f = new frmRegister();
			if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Called directly with null sender and args, which the handler does not use, to
				// refresh the registration view in the open form.
				AboutDataExport_Load(null, null);
			}
		}
	}
}
