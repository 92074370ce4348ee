/*
 * A borderless main window built as a partial class whose constructor runs InitializeComponent,
 * calls CreatRoundRect, switches the form to owner-drawn painting and prepares a separate
 * one-pixel helper form that is created but not shown here. The Win32 imports supply window
 * dragging via SendMessage with WM_SYSCOMMAND after ReleaseCapture, plus rounded-rectangle window
 * regions via CreateRoundRectRgn and SetWindowRgn. The remaining fields are the designer's
 * controls, which all exist only after InitializeComponent has run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TaskPane = Spire.TransKing.Utils.TaskPaneEx.TaskPane;
using Expando = Spire.TransKing.Utils.TaskPaneEx.ExpandoView;
namespace WindowsApplication4
{
[LicenseProvider(typeof(global::Spire.TransKing.License.FormDesignerLicenseProvider))]
    public partial class frmMain : System.Windows.Forms.Form
	{
        public frmMain()
		{
			
			// Must come first, since the steps below style a form whose child controls have to
			// exist already.
			InitializeComponent();

            ////creat System.Windows.Forms.Form need to hide 
            CreatRoundRect();
            // UserPaint makes the form draw itself, and AllPaintingInWmPaint skips the separate
            // background erase, which cuts flicker; UpdateStyles applies the new flags to the live
            // window.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            UpdateStyles();

            // Manual start position is required for the Top and Left values of 0 to take effect;
            // otherwise Windows would choose where the 1x1 form opens.
            hiddenForm = new System.Windows.Forms.Form();
            hiddenForm.Width = 1;
            hiddenForm.Height = 1;
            hiddenForm.StartPosition = FormStartPosition.Manual;
            hiddenForm.Top = 0;
            hiddenForm.Left = 0;
            // Background and TransparencyKey share one colour, so the whole client area of the
            // helper form renders as see-through.
            hiddenForm.BackColor = transparentColor;
            hiddenForm.TransparencyKey = transparentColor;
            // No border and no taskbar entry leave nothing of the helper form visible to the user.
            hiddenForm.FormBorderStyle = FormBorderStyle.None;
            hiddenForm.ShowInTaskbar = false;
        }

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
		{
			// True only for an explicit Dispose call; on the finalizer path managed objects such
			// as components may already be gone and are left alone.
			if (disposing)
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}
            // Always runs, whatever the branch above did, so the base form still releases its
            // window handle.
            base.Dispose(disposing);
        }

        #region moveWindow
        /// <summary>
        /// Win32 system-command message id, sent through SendMessage.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x112;


        [DllImport("user32.dll")]
        public static extern long SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Handles are passed as int; with bRedraw true the window repaints right after its visible
        /// area is clipped to the region.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern int SetWindowRgn(int hWnd, int hRgn, bool bRedraw);

        /// <summary>
        /// X1,Y1 is the top-left and X2,Y2 the bottom-right corner; X3,Y3 are the width and height
        /// of the ellipse rounding each corner, so (0,0,400,300,20,20) gives a 400x300 region with
        /// 20-pixel corner curves.
        /// </summary>
        [DllImport("gdi32", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern int CreateRoundRectRgn(int X1, int Y1, int X2, int Y2, int X3, int Y3);
        #endregion

        private System.ComponentModel.License m_license = null;
        private Form hiddenForm = null;
        /// <summary>
        /// Shared as both background and key colour of the helper form, so any pixel painted this
        /// colour there is see-through.
        /// </summary>
        private System.Drawing.Color transparentColor = Color.Pink;

        
        private System.Windows.Forms.Label lblDest;
        private Spire.TransKing.Utils.XPButton button4;
        private Spire.TransKing.Utils.XPButton btnConvert;
        private Spire.TransKing.Utils.XPButton btnClose;
        private Spire.TransKing.Utils.XPButton btnConvertAll;
        private System.Windows.Forms.GroupBox grbLevel;
        private System.Windows.Forms.ColumnHeader colNo;
        private System.Windows.Forms.ColumnHeader colFileType;
        private System.Windows.Forms.ColumnHeader colProjectName;
        private System.Windows.Forms.OpenFileDialog VBPFileDialog;
        private System.Windows.Forms.ListView lstProjects;
        private System.Windows.Forms.ColumnHeader colProjectPath;
        private System.Windows.Forms.TextBox txtOutput;
        private Spire.TransKing.Utils.XPButton btnRemove;
        private System.Windows.Forms.ColumnHeader colStatus;
        private Spire.TransKing.Utils.XPButton btnFolder;
        private Spire.TransKing.Utils.XPButton btnOpen;
        private System.Windows.Forms.OpenFileDialog XMLFileDialog;
        private System.Windows.Forms.SaveFileDialog XMLSaveDialog;
        private Spire.TransKing.Utils.XPButton btnLoad;
        private Spire.TransKing.Utils.XPButton btnAbout;
        private Spire.TransKing.Utils.XPButton btnSave;
        private Spire.TransKing.Utils.XPButton btnReport;
        private Spire.TransKing.Utils.XPButton btnOpenSharp;
        private System.Windows.Forms.ToolTip formTooltip;
        private Spire.TransKing.Utils.XPButton btnAdd;
        /// <summary>
        /// Container released in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlLeftLine;
        private System.Windows.Forms.Panel pnlRightLine;
        private System.Windows.Forms.Panel pnlBottomLine;
        private System.Windows.Forms.Panel pnlCaption;
        private System.Windows.Forms.Label lblIntro;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picClose;
        private System.Windows.Forms.PictureBox picMin;
        private System.Windows.Forms.PictureBox picIcon;
        private TaskPane taskPane1;
        private Expando expDetail;
        private System.Windows.Forms.PictureBox picHelp;
        private Expando expList;
        private Expando expConversion;
        private System.Windows.Forms.PictureBox picProjectType;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblTitleName;
        private System.Windows.Forms.Label lblTitlePath;
        private System.Windows.Forms.Label lblProjectType;
        private System.Windows.Forms.PictureBox picStatus;
        private System.Windows.Forms.Label lblProjectName;
        private System.Windows.Forms.Label lblProjectPath;
        private System.Windows.Forms.PictureBox picDetail;
    }
}
