/*
 * Collects a user name and serial number in a modal dialog. Both text boxes share
 * txtSN_TextChanged, which enables OK only when each trimmed field is non-empty. OK carries
 * DialogResult.OK, so pressing it closes the dialog with OK, and btnOK_Click passes the untrimmed
 * entries to IsRegistrationValid.
 */
namespace Spire.TransKing.Forms
{
	internal class frmRegister : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblRegister;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Label lblSN;
		private Spire.TransKing.Utils.XPButton btnCancel;
		private System.Windows.Forms.GroupBox grbLine;
		private Spire.TransKing.Utils.XPButton btnOK;
		private System.Windows.Forms.TextBox txtSN;
		
		//Required by the Windows Form Designer
		private System.ComponentModel.Container components = null;
		
		public frmRegister()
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.lblRegister = new System.Windows.Forms.Label();
			this.lblUserName = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblSN = new System.Windows.Forms.Label();
			this.txtSN = new System.Windows.Forms.TextBox();
			this.btnOK = new Spire.TransKing.Utils.XPButton();
			this.btnCancel = new Spire.TransKing.Utils.XPButton();
			this.grbLine = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// lblRegister
			// 
			this.lblRegister.Location = new System.Drawing.Point(8, 8);
			this.lblRegister.Name = "lblRegister";
			this.lblRegister.Size = new System.Drawing.Size(384, 48);
			this.lblRegister.TabIndex = 0;
			this.lblRegister.Text = "Please enter your user name and serial number.";
			// 
			// lblUserName
			// 
			this.lblUserName.Location = new System.Drawing.Point(32, 68);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(61, 16);
			this.lblUserName.TabIndex = 1;
			this.lblUserName.Text = "User name:";
			// 
			// txtUserName
			// 
			this.txtUserName.Location = new System.Drawing.Point(104, 64);
			this.txtUserName.MaxLength = 255;
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(192, 21);
			this.txtUserName.TabIndex = 2;
			this.txtUserName.Text = "";
			this.txtUserName.TextChanged += new System.EventHandler(this.txtSN_TextChanged);
			// 
			// lblSN
			// 
			this.lblSN.Location = new System.Drawing.Point(16, 96);
			this.lblSN.Name = "lblSN";
			this.lblSN.Size = new System.Drawing.Size(88, 23);
			this.lblSN.TabIndex = 3;
			this.lblSN.Text = "Serial number:";
			// 
			// txtSN
			// 
			this.txtSN.Location = new System.Drawing.Point(104, 88);
			this.txtSN.MaxLength = 255;
			this.txtSN.Name = "txtSN";
			this.txtSN.Size = new System.Drawing.Size(192, 21);
			this.txtSN.TabIndex = 2;
			this.txtSN.Text = "";
			this.txtSN.TextChanged += new System.EventHandler(this.txtSN_TextChanged);
			// 
			// btnOK
			// 
			this.btnOK.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnOK.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnOK.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(200, 144);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnCancel.BtnShape = Spire.TransKing.Utils.emunType.BtnShape.Rectangle;
			this.btnCancel.BtnStyle = Spire.TransKing.Utils.emunType.XPStyle.Default;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(280, 144);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			// 
			// grbLine
			// 
			this.grbLine.Location = new System.Drawing.Point(0, 120);
			this.grbLine.Name = "grbLine";
			this.grbLine.Size = new System.Drawing.Size(432, 8);
			this.grbLine.TabIndex = 5;
			this.grbLine.TabStop = false;
			// 
			// frmRegister
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(392, 182);
			this.Controls.Add(this.grbLine);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblSN);
			this.Controls.Add(this.txtUserName);
			this.Controls.Add(this.lblUserName);
			this.Controls.Add(this.lblRegister);
			this.Controls.Add(this.txtSN);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmRegister";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Register";
			this.ResumeLayout(false);
		}

		#endregion

		private void txtSN_TextChanged(object sender, System.EventArgs e)
		{
            // Example: a user name of three spaces trims to length 0 and keeps OK disabled even
            // when a serial number is filled in.
            btnOK.Enabled = txtUserName.Text.Trim().Length > 0 && txtSN.Text.Trim().Length > 0;
		}
		
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			bool bl = Spire.TransKing.License.FormDesignerProtect.IsRegistrationValid(txtUserName.Text, txtSN.Text);
		}
	}
}
