/*
 * Keeps a list view of project files to convert and drives conversion from it. Each row holds five
 * columns: number, name, converted status, type and full path; the status comes from whether a
 * matching .csproj exists under the output folder. Rows come from a file dialog or an XML list and
 * can be saved back to XML. Conversion is handed to a modal progress form that receives the list
 * view itself, after which every status is recomputed and the detail panel refreshed.
 * ShowDetailInfo switches between the detail labels and a placeholder picture depending on whether
 * the list has rows.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections;
using Microsoft.Win32;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using Spire.TransKing.License;
using Spire.TransKing.Utils;

namespace WindowsApplication4
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region " Windows 窗体设计器生成的代码 "

        /// <summary>
        /// WinForms requires the single-threaded apartment for dialogs and clipboard work; Run
        /// blocks until the main form closes.
        /// </summary>
        [STAThread]
		static void Main() 
		{
			System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.DoEvents();
			System.Windows.Forms.Application.Run(new frmMain());
		}

		#endregion
		
		private void listBox1_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			
		}
		
		private void frmMain_Resize(System.Object sender, System.EventArgs e)
		{
			
		}
		
		/// <summary>
		/// Upper-cases the extension so the match ignores case and maps it to the label stored in
		/// column 3; any unmatched extension gives string.Empty.
		/// </summary>
		private string GetProjectFileType(string FileName)
		{
			string Ext = System.IO.Path.GetExtension(FileName);
			string UpperExt = Ext.ToUpper();
			if (UpperExt == "" || UpperExt == "")
				return "VB2005";
			else if (UpperExt == "")
				return "VB2003";
			else
				return string.Empty;
		}
		
		private string GetVBProjectName(string FileName)
		{
			// For example "C:\src\App.vbp" gives "App", which is both the row name and the output
			// subfolder name.
			return System.IO.Path.GetFileNameWithoutExtension(FileName);
		}
		
		/// <summary>
		/// Returns the zero-based index of the new row, or -1 when the name is empty or already
		/// listed. With three rows present the new row is numbered "4" and 3 is returned.
		/// </summary>
		private int AddVBProjectFile(string FileName)
		{
			string ProjectName = string.Empty;
			if (GetVBProjectName(FileName) == string.Empty)
			{
                MessageBox.Show("", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return - 1;
			}
			else
			{
				ProjectName = GetVBProjectName(FileName);
				
				// Duplicates are found by name alone, compared case-sensitively, so two files with
				// the same name in different folders cannot both be listed.
				for (int Index = 0; Index < lstProjects.Items.Count; Index++)
				{
					if (lstProjects.Items[Index].SubItems[1].Text == ProjectName)
					{
						MessageBox.Show("", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return - 1;
					}
				}
				
				int ProjectNo = lstProjects.Items.Count + 1;
				// Column order here is the contract every other method relies on: status is read
				// at index 2, type at 3, path at 4, and loading accepts only rows of exactly five
				// fields.
				string[] Project = new string[]{ProjectNo.ToString(), ProjectName, GetProjetConvertedStatus(FileName), GetProjectFileType(FileName), FileName};
				lstProjects.Items.Add(new ListViewItem(Project));
				return ProjectNo - 1;
			}
		}

        /// <summary>
        /// Reads txtOutput.Text at call time, so changing the output folder alters statuses only
        /// when the list is next refreshed.
        /// </summary>
        private bool GetProjectConverted(string FileName)   
        {
            string ProjectName = System.IO.Path.GetFileNameWithoutExtension(FileName);
            // For output "D:\Out" and file "App.vbp" this checks "D:\Out\App\App.csproj".
            string ProjectFile = System.IO.Path.Combine(System.IO.Path.Combine(txtOutput.Text, ProjectName), ProjectName + ".csproj");
            if (System.IO.File.Exists(ProjectFile))
                return true;
            else
                return false;
        }

		private string GetProjetConvertedStatus(string FileName)
		{
            if (GetProjectConverted( FileName))
            {
                return "";
            }
            else
            {
                return "";
            }
		}
		
		/// <summary>
		/// Later rows shift up after RemoveAt, so column 0 is renumbered to stay 1..n.
		/// </summary>
		private void RemoveVBProjectFile(int Index)
		{
			lstProjects.Items.RemoveAt(Index);
			UpdateListNo();
		}

		private void UpdateListNo()
		{
			for (int ItemNo = 0; ItemNo < lstProjects.Items.Count; ItemNo++)
			{
				lstProjects.Items[ItemNo].Text = (ItemNo + 1).ToString();
			}
		}
		
		private void btnAdd_Click(System.Object sender, System.EventArgs e)
		{
			int Index;
		
			if (VBPFileDialog.ShowDialog() == DialogResult.OK)
			{
				Index = AddVBProjectFile(VBPFileDialog.FileName);

				// The new row is selected only when nothing was selected and the add succeeded, so
				// an existing selection is kept.
				if (lstProjects.SelectedItems.Count == 0 && Index >= 0)
				{
					lstProjects.Items[Index].Selected = true;
					lstProjects.Items[Index].StateImageIndex = 0;
					lstProjects.Focus();
				}
			}
		
			ShowDetailInfo(lstProjects.Items.Count > 0);
		}
		
		private void btnRemove_Click(System.Object sender, System.EventArgs e)
		{
			// Only the first selected row is removed.
			if (lstProjects.SelectedItems.Count > 0)
				RemoveVBProjectFile(lstProjects.SelectedItems[0].Index);
			
			ShowDetailInfo(lstProjects.Items.Count > 0);
		}
		
		
		private void AddControlToopTip()
		{
			formTooltip.SetToolTip(lstProjects, "点击鼠标右键以添加、移除要转换的项目。");
			formTooltip.SetToolTip(btnAdd, "点击此按钮以添加要转换的项目。");
			formTooltip.SetToolTip(btnRemove, "点击此按钮以移除要转换的项目。");
			formTooltip.SetToolTip(btnConvert, "将选中的项目转换为VisualC#。");
			formTooltip.SetToolTip(btnReport, "获取转换报告。");
			formTooltip.SetToolTip(btnOpen, "打开选中的项目。");
			formTooltip.SetToolTip(btnOpenSharp, "打开选中的已转换的项目。");
			formTooltip.SetToolTip(btnConvertAll, "将列表中的项目统一转换为VisualC#。");
			formTooltip.SetToolTip(btnLoad, "从XML文件加载要转换的项目列表。");
			formTooltip.SetToolTip(btnSave, "将要转换的项目列表保存到XML文件。");
			formTooltip.SetToolTip(btnAbout, "获取工具信息。");
			formTooltip.SetToolTip(btnClose, "退出工具。");
        }
		
		private void frmMain_Load(System.Object sender, System.EventArgs e)
		{
			bool NotLicensed;

			// Pinning minimum and maximum to the designer size makes the window non-resizable.
			this.MinimumSize = this.Size;
			this.MaximumSize = this.Size;

			// IsValid is false when no valid license is granted; the title and heading then get an
			// unlicensed suffix.
			NotLicensed = !System.ComponentModel.LicenseManager.IsValid(this.GetType(), this, out m_license);
            this.Text = "VB 到 VC# 转换助手";
            lblTitle.Text = "VB 到 VC# 转换助手";
            if (NotLicensed)
            {
                this.Text += "(非正式授权版)";
                lblTitle.Text += "(非正式授权版)";
            }
		
			AddControlToopTip();
			// The default output folder is "Output" beside the executable.
			txtOutput.Text = System.Windows.Forms.Application.StartupPath + @"\Output";

            // The two open buttons are hidden when GetDevInstalledUrl returns a zero-length
            // string.
            if (Spire.TransKing.Utils.FilobvoVia.GetDevInstalledUrl().Length == 0)
            {
                btnOpen.Visible = false;
                btnOpenSharp.Visible = false;
            }
			
			// The detail panel is capped at the list's width and 132 pixels high.
			expDetail.MaximumSize = new System.Drawing.Size(lstProjects.Width, 132);

            // If registering the task pane throws, ExpireUnsafeUnRegister is called instead and
            // the exception goes no further.
            try
            {
                taskPane1.LicenseRegister("3AC85D951AC2005A4357595B55B361CD");
            }
            catch
            {
                taskPane1.ExpireUnsafeUnRegister();
            }
		
			// The list starts empty, so the placeholder picture is shown.
			ShowDetailInfo(false);
		}
		
		/// <summary>
		/// Converts only the selected row; depending on its status text the user is asked first and
		/// answering No cancels.
		/// </summary>
		private void btnConvert_Click(object sender, System.EventArgs e)
		{
            Spire.TransKing.frmProgress ProgressForm;
		
			if (lstProjects.SelectedItems.Count <= 0)
				return ;
            if (lstProjects.SelectedItems[0].SubItems[2].Text == "")
			{
				if (MessageBox.Show("", "", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
				{
					return ;
				}
			}
			
			// The progress form reads the list view directly, with single-project mode and the
			// current output folder. The finally block disposes it even if ShowDialog throws.
			ProgressForm = new Spire.TransKing.frmProgress();
			try
			{
				ProgressForm.ActiveTree = lstProjects;
				ProgressForm.IsMutiMode = false;
				ProgressForm.OutputDir = txtOutput.Text;
				ProgressForm.ShowDialog(this);
				UpdateProjectsListStatus();
				return ;
			}
			finally
			{
                ProgressForm.Dispose();
                ProgressForm = null;
			}
		}

		/// <summary>
		/// Recomputes column 2 of every row from its stored path, then reruns the selection handler
		/// so buttons and details match. EndUpdate sits in finally so redraw is restored even when
		/// the swallowed exception occurs.
		/// </summary>
		private void UpdateProjectsListStatus()
		{
			try
			{
				lstProjects.BeginUpdate();
				System.Windows.Forms.ListViewItem lvi;
				string FileName;
				foreach (ListViewItem lvi_loopVariable in lstProjects.Items)
				{
					lvi = lvi_loopVariable;
					FileName = lvi.SubItems[4].Text;
					lvi.SubItems[2].Text = GetProjetConvertedStatus(FileName);
				}
				lstProjects_SelectedIndexChanged(null, null);
			}
			catch (Exception)
			{
			}
			finally
			{
				lstProjects.EndUpdate();
			}
		}
		
		/// <summary>
		/// The Enabled assignments run before any SelectedItems[0] access that could fail; with no
		/// selection the access at the name label throws, the catch swallows it, and the detail
		/// labels keep their previous values.
		/// </summary>
		private void lstProjects_SelectedIndexChanged(Object sender, EventArgs e)
		{
			System.Resources.ResourceManager rm;
		
			try
			{
				bool Enabled = lstProjects.SelectedItems.Count > 0;
                btnConvert.Enabled = Enabled;
                btnRemove.Enabled = Enabled;
                btnOpen.Enabled = Enabled;
                btnReport.Enabled = Enabled && lstProjects.SelectedItems[0].SubItems[2].Text == "";
                btnOpenSharp.Enabled = btnReport.Enabled;
				// Status and type icons come from the ProjectTypes resources under the keys named
				// below.
				rm = new System.Resources.ResourceManager("WindowsApplication4.ProjectTypes", System.Reflection.Assembly.GetExecutingAssembly());
				lblProjectName.Text = lstProjects.SelectedItems[0].SubItems[1].Text;
				picStatus.Image = (lstProjects.SelectedItems[0].SubItems[2].Text == "") ? (System.Drawing.Image)rm.GetObject("SourceCodeSync") : (System.Drawing.Image)rm.GetObject("ConvertToSharp");
				lblProjectType.Text = lstProjects.SelectedItems[0].SubItems[3].Text;
				picProjectType.Image = (lstProjects.SelectedItems[0].SubItems[3].Text == "") ? (System.Drawing.Image)rm.GetObject("Vb6") : (System.Drawing.Image)rm.GetObject("Vb2002");
				lblProjectPath.Text = lstProjects.SelectedItems[0].SubItems[4].Text;
				return ;
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// True shows the labels and icons and hides picDetail; false does the reverse.
		/// </summary>
		private void ShowDetailInfo(bool showInfo)
		{
			lblTitleName.Visible = showInfo;
			lblTitlePath.Visible = showInfo;
			lblProjectName.Visible = showInfo;
			picStatus.Visible = showInfo;
			lblProjectType.Visible = showInfo;
			picProjectType.Visible = showInfo;
			lblProjectPath.Visible = showInfo;
			lblStatus.Visible = showInfo;
			picDetail.Visible = !showInfo;
		}
		
		/// <summary>
		/// The output folder changes only on OK; the browser is disposed either way.
		/// </summary>
		private void btnFolder_Click(object sender, EventArgs e)
		{
            Spire.TransKing.FolderBrowser Folder = new Spire.TransKing.FolderBrowser();
			try
			{
				if (Folder.ShowDialog(this) != DialogResult.OK)
					return ;
				txtOutput.Text = Folder.DirectoryPath;
			}
			finally
			{
				Folder.Dispose();
				Folder = null;
			}
		}
		
		/// <summary>
		/// Each row becomes one comma-joined value in column order, keyed by the row number under
		/// "Projects". SaveToFile runs after every row, so rows written before an exception stay in
		/// the file.
		/// </summary>
		private void SaveProjectListToFile(string FileName)
		{
            Spire.TransKing.Utils.XMLFile XML = new Spire.TransKing.Utils.XMLFile(FileName);
			string LItems = string.Empty;
			try
			{
				foreach (ListViewItem lvi in lstProjects.Items)
				{
					LItems = string.Empty;
					for (int i = 0; i < lvi.SubItems.Count; i++)
					{
						if (LItems.Length > 0)
						{
							LItems = LItems + "," + lvi.SubItems[i].Text;
						}
						else
						{
							LItems += lvi.SubItems[i].Text;
						}
					}
					XML.WriteValue("Projects", lvi.Text, LItems);
					XML.SaveToFile();
				}
			}
			catch (Exception Ex)
			{
                MessageBox.Show("" + Ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			finally
			{
				XML = null;
			}
		}
		
		/// <summary>
		/// Each entry that ReadValues places in IDs is used as a key to read a stored value. A
		/// value splitting into anything other than five fields, for instance a path containing a
		/// comma, is skipped silently. Loaded status text is taken as saved; the caller recomputes
		/// it.
		/// </summary>
		private void LoadProjectListFromFile(string FileName)
		{
            Spire.TransKing.Utils.XMLFile XML = new Spire.TransKing.Utils.XMLFile();
			System.Collections.ArrayList IDs = new ArrayList();
            string PItems = string.Empty;
			int i;
			string[] VP;
			
			try
			{
				XML.LoadFromFile(FileName);
				XML.ReadValues("Projects", ref IDs);
				i = 0;
				while (i < IDs.Count)
				{
					PItems = XML.ReadValue("Projects", IDs[i].ToString(), string.Empty);
                    VP = PItems.Split(',');
					if (VP.Length == 5)
					{
						lstProjects.Items.Add(new ListViewItem(VP));
					}
					i++;
				}
			}
			catch (Exception Ex)
			{
				MessageBox.Show("加载时发生如下错误:\n" + Ex.Message, "VB2CS转换助手", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			finally
			{
				XML = null;
			}
		}

		/// <summary>
		/// The list is cleared before loading, statuses are recomputed against the current output
		/// folder, and the first row is selected.
		/// </summary>
		private void btnLoad_Click(object sender, EventArgs e)
		{
			if (XMLFileDialog.ShowDialog() == DialogResult.OK)
			{
				lstProjects.Items.Clear();
				LoadProjectListFromFile(XMLFileDialog.FileName);
				UpdateProjectsListStatus();
				if (lstProjects.Items.Count > 0)
					lstProjects.Items[0].Selected = true;
			}
			ShowDetailInfo(lstProjects.Items.Count > 0);
		}
        
        private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        
        /// <summary>
        /// Nothing is written unless the dialog returns OK.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
		{
			if (XMLSaveDialog.ShowDialog() != DialogResult.OK)
			{
				return ;
			}
			else
			{
				SaveProjectListToFile(XMLSaveDialog.FileName);
			}
		}

        /// <summary>
        /// Same flow as btnConvert_Click but in multi-project mode, with no confirmation; an empty
        /// list does nothing.
        /// </summary>
        private void btnConvertAll_Click(object sender, System.EventArgs e)
        {
            Spire.TransKing.frmProgress ProgressForm;
            if (lstProjects.Items.Count <= 0)
                return;

            ProgressForm = new Spire.TransKing.frmProgress();
            try
            {
                ProgressForm.ActiveTree = lstProjects;
                ProgressForm.IsMutiMode = true;
                ProgressForm.OutputDir = txtOutput.Text;
                ProgressForm.ShowDialog(this);
                UpdateProjectsListStatus();
                return;
            }
            finally
            {
                ProgressForm.Dispose();
                ProgressForm = null;
            }
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
