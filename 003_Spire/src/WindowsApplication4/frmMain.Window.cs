/*
 * Handles the main window's buttons, caption dragging, minimize and close glyphs and a popup
 * window menu, and also defines a task that finds types by base type. The report, open and exe
 * buttons each read the first selected row of lstProjects and build or take a file path. They open
 * that file through FilobvoVia when it exists, and otherwise show a message box. WndProc
 * intercepts one message and pops up a menu that createContextMenu builds fresh each time.
 * TypeBaseTypeSearchTask walks assemblyList, adds matches with AddResult, and posts a partial
 * batch after each assembly and a final one at the end.
 */
#pragma warning disable 0168, 0219

using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using Spire.TransKing.Utils;

#pragma warning disable 1591

namespace WindowsApplication4
{
	
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form	{

		private void btnReport_Click(System.Object sender, System.EventArgs e) {
			string fileName = "";
			string currentResultFile = "";
			
			if (lstProjects.SelectedItems.Count <= 0)
			{
				return;
			}
			
			fileName = lstProjects.SelectedItems[0].SubItems[1].Text;
			// Column 1 holds the project name, and its folder sits under the output directory:
			// with txtOutput "C:\out" and name "Demo", this gives C:\out\Demo\Report.html.
			currentResultFile = System.IO.Path.Combine(System.IO.Path.Combine(txtOutput.Text, fileName), "Report.html");
			
			if (System.IO.File.Exists(currentResultFile))
			{
				FilobvoVia.ExcuteHtmlFileView(currentResultFile);
				return;
			}
			
			// Only reached when the report is missing; the message includes the folder that was
			// checked.
			System.Windows.Forms.MessageBox.Show("" + System.IO.Path.GetDirectoryName(currentResultFile), "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
		}
		
		private void btnOpen_Click(System.Object sender, System.EventArgs e) {
			string fileName = "";
			string msg = "";
			
			if (lstProjects.SelectedItems.Count <= 0)
			{
				return;
			}
			
			// Unlike the other buttons, this uses column 4 as a full file path as it stands,
			// without joining it to the output folder.
			fileName = lstProjects.SelectedItems[0].SubItems[4].Text;
			
			if (System.IO.File.Exists(fileName))
			{
				FilobvoVia.ExcuteProjectFileView(fileName);
				return;
			}
			
			msg = string.Format("", System.IO.Path.GetFileName(fileName), System.IO.Path.GetDirectoryName(fileName));
			System.Windows.Forms.MessageBox.Show(msg, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
		}
		
		private void btnOpenSharp_Click(System.Object sender, System.EventArgs e) {
			string fileName = "";
			string currentExeFile = "";
			
			if (lstProjects.SelectedItems.Count <= 0)
			{
				return;
			}
			
			fileName = lstProjects.SelectedItems[0].SubItems[1].Text;
			// The executable is named after the project: C:\out and "Demo" give
			// C:\out\Demo\Demo.exe.
			currentExeFile = System.IO.Path.Combine(System.IO.Path.Combine(txtOutput.Text, fileName), fileName + ".exe");
			
			if (System.IO.File.Exists(currentExeFile))
			{
				FilobvoVia.ExcuteProjectFileView(currentExeFile);
				return;
			}
			
			System.Windows.Forms.MessageBox.Show(string.Format("", System.IO.Path.GetFileName(currentExeFile)), "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
		}
		
		private void lstProjects_DoubleClick(System.Object sender, System.EventArgs e) {
			if (lstProjects.SelectedItems.Count <= 0)
			{
				return;
			}
			
			// Double-clicking a selected row reuses the convert button's handler and passes on the
			// same sender and args.
			btnConvert_Click(sender, e);
		}
		
		private void btnAbout_Click(System.Object sender, System.EventArgs e) {
			Spire.TransKing.Forms.AboutDataExport.ShowAbout(true);
		}
		
		/// <summary>
		/// Clips the window to a shape with rounded top corners 8 pixels across; the region is
		/// built from the current Width and Height, so a later resize leaves it unchanged.
		/// </summary>
		private void CreatRoundRect()
		{
			// The region CreateRoundRectRgn(0, 0, Width + 1, Height + 8, 8, 8) gave, built in managed code:
			// Mono has no user32 and its gdi32 lacks CreateRoundRectRgn.
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddArc(0, 0, 8, 8, 180, 90);
			// The top-right arc starts at Width - 7 so that it ends at Width + 1; on a form 400
			// pixels wide it spans x 393 to 401.
			path.AddArc(this.Width + 1 - 8, 0, 8, 8, 270, 90);
			// The bottom edge lies 8 pixels below Height, so the lower corners fall outside the
			// form and only the top corners look rounded.
			path.AddLine(this.Width + 1, this.Height + 8, 0, this.Height + 8);
			path.CloseFigure();
			this.Region = new Region(path);
		}
		
		
		private void pnlCaption_MouseDown(System.Object eventSender, System.Windows.Forms.MouseEventArgs eventArgs)
		{
			try
			{
				// Mouse capture is released first, and then the system command goes to the form's
				// own handle.
				ReleaseCapture(); 
				SendMessage(this.Handle, WM_SYSCOMMAND, 0xF012, 0);
			}
			catch (DllNotFoundException)
			{
				// Mono has no user32: the window is not dragged by its caption there.
			}
		}
		
		private void picMin_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.WindowState = FormWindowState.Minimized;
		}
		
		private void picClose_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.Close();
		}
		
		private void picMin_MouseEnter(System.Object eventSender, System.EventArgs eventArgs)
		{
			ResourceManager resources;
			
			resources = new ResourceManager("", Assembly.GetExecutingAssembly());
			// A new ResourceManager is created on every hover, leave or press; the loaded object
			// is cast to Image, so a resource of any other type throws InvalidCastException.
			this.picMin.Image = ((Image)(resources.GetObject("")));
		}
		
		private void picMin_MouseLeave(System.Object eventSender, System.EventArgs eventArgs)
		{
			ResourceManager resources;
			
			resources = new ResourceManager("", Assembly.GetExecutingAssembly());
			this.picMin.Image = ((Image)(resources.GetObject("")));
		}
		
		private void picMin_MouseDown(System.Object eventSender, System.Windows.Forms.MouseEventArgs eventArgs)
		{
			ResourceManager resources;
			
			resources = new ResourceManager("", Assembly.GetExecutingAssembly());
			this.picMin.Image = ((Image)(resources.GetObject("")));
		}
		
		private void picClose_MouseEnter(System.Object eventSender, System.EventArgs eventArgs)
		{
			ResourceManager resources;
			
			resources = new ResourceManager("", Assembly.GetExecutingAssembly());
			this.picClose.Image = ((Image)(resources.GetObject("")));
		}
		
		private void picClose_MouseLeave(System.Object eventSender, System.EventArgs eventArgs)
		{
			ResourceManager resources;
			
			resources = new ResourceManager("", Assembly.GetExecutingAssembly());
			this.picClose.Image = ((Image)(resources.GetObject("")));
		}
		
		private void picClose_MouseDown(System.Object eventSender, System.Windows.Forms.MouseEventArgs eventArgs)
		{
			ResourceManager resources;
			
			resources = new ResourceManager("", Assembly.GetExecutingAssembly());
			this.picClose.Image = ((Image)(resources.GetObject("")));
		}

		/// <summary>
		/// The menu is rebuilt for each popup so that Enabled reflects the current WindowState:
		/// Restore only when minimized, Minimize only when normal, Maximize never, and Close
		/// always.
		/// </summary>
		private ContextMenu createContextMenu() {
			MenuItem menuItem = null;
			ContextMenu contextMenu = new ContextMenu();

			menuItem = new MenuItem();
			menuItem.Text = "";
			menuItem.Visible = true;
			menuItem.Enabled = false;
			menuItem.Click += new EventHandler(OnMenuRestoreClick);
			contextMenu.MenuItems.Add(menuItem);
			if (this.WindowState == FormWindowState.Minimized)
			{
				menuItem.Enabled = true;
			}

			menuItem = new MenuItem();
			menuItem.Text = "";
			menuItem.Enabled = false;
			menuItem.Click += new EventHandler(OnMenuMinimizeClick);
			contextMenu.MenuItems.Add(menuItem);
			if (this.WindowState == FormWindowState.Normal)
			{
				menuItem.Enabled = true;
			}

			menuItem = new MenuItem();
			menuItem.Text = "";
			menuItem.Enabled = false;
			menuItem.Click += new EventHandler(OnMenuMaximizeClick);
			contextMenu.MenuItems.Add(menuItem);

			// This fourth item has no click handler.
			menuItem = new MenuItem();
			menuItem.Text = "";
			contextMenu.MenuItems.Add(menuItem);

			menuItem = new MenuItem();
			menuItem.Text = "";
			menuItem.Click += new EventHandler(OnMenuCloseClick);
			contextMenu.MenuItems.Add(menuItem);

			// Any value other than Yes on the form, including Inherit, gives the menu No.
			if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
			{
				contextMenu.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}
			else
			{
				contextMenu.RightToLeft = System.Windows.Forms.RightToLeft.No;
			}

			return contextMenu;
		}
		
		protected override void WndProc(ref Message m) {
			ContextMenu contextMenu = default(ContextMenu);
			int messageCode = m.Msg;
			
			// This message is fully handled here and never reaches base.WndProc.
			if (messageCode == 0x313)
			{
				Point cursorPosition = new Point(0);
				// The low 16 bits of LParam give X and the bits above them give Y: 0x00C80064
				// yields X 100 and Y 200.
				cursorPosition.Y = Convert.ToInt32(m.LParam.ToInt64() >> 16);
				cursorPosition.X = Convert.ToInt32(m.LParam.ToInt64() & 0xFFFF);
                // hiddenForm is shown only around the popup so the menu has a visible control to
                // anchor to, and it is hidden again right after.
                hiddenForm.Show();
				contextMenu = createContextMenu();
                contextMenu.Show(hiddenForm, cursorPosition);
                hiddenForm.Hide();
				return;
			}
			
			base.WndProc(ref m);
		}
		
		private void OnMenuRestoreClick(Object sender, EventArgs e)
		{
			this.WindowState = FormWindowState.Normal;
		}
		
		private void OnMenuMaximizeClick(Object sender, EventArgs e)
		{
			this.WindowState = FormWindowState.Maximized;
		}
		
		private void OnMenuMinimizeClick(Object sender, EventArgs e)
		{
			this.WindowState = FormWindowState.Minimized;
		}
		
		private void OnMenuCloseClick(Object sender, EventArgs e)
		{
			this.Close();
		}
		
		private void picHelp_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				// Any failure to start the process is swallowed, so the click then does nothing.
				System.Diagnostics.Process.Start("");
			}
			catch 
			{
			}
		}
    }
}


#pragma warning restore 1591

namespace Spire.TransKing.SearchType
{
    /// <summary>
    /// BaseType Search process
    /// </summary>
    internal sealed class TypeBaseTypeSearchTask : TypeSearchTask
    {
        /// <summary>
        /// searching type BaseType
        /// </summary>
        Type _searchType;
        /// <summary>
        /// directly inherited base type of other types
        /// </summary>
        bool _directOnly;

        public TypeBaseTypeSearchTask(Type projectData, Type searchType, bool directOnly)
            : base(projectData)
        {
            _searchType = searchType;
            _directOnly = directOnly;
        }

        protected override void PerformSearch()
        {
            foreach (Assembly item in assemblyList)
            {
                Type[] types;

                // ShowNonPublicMembers widens the scan from exported types to all types in the
                // assembly.
                if (ShowNonPublicMembers)
                    types = item.GetTypes();
                else
                    types = item.GetExportedTypes();

                int size = types.Length;

                for (int i = 0; i < size; i++)
                {
                    Type type = types[i];

                    // Types in the global namespace are skipped.
                    if (type.Namespace == null)
                        continue;

                    bool goodFlag;
                    // Direct mode compares BaseType exactly, so grandchildren and interface
                    // implementers fail. Otherwise IsAssignableFrom also accepts _searchType
                    // itself and deeper subclasses, and for an interface it accepts its
                    // implementers.
                    if (_directOnly)
                        goodFlag = type.BaseType == _searchType;
                    else
                        goodFlag = _searchType.IsAssignableFrom(type);

                    if (goodFlag)
                        AddResult(type);

                    // Cancellation is checked after each type, and the matching check below then
                    // leaves the assembly loop as well.
                    if (IsCanceled)
                        break;
                }

                if (IsCanceled)
                    break;

                // Progress counts whole assemblies, and a partial batch is posted after each one.
                SearchItemsProcessed++;
                PostResults(false);
            }

            // Both breaks lead here, so the final post still runs after a cancel.
            PostResults(true);
        }
    }
}
