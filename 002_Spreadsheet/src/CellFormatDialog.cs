/*
 * A modal WinForms dialog that edits a cell's number format, font, font and background colors,
 * borders and a fill flag. A caller sets Tag, FormatText, SelectedFont, FontColor and
 * BackgroundColor and calls ApplyStyle before showing it. After OK it reads those properties back
 * and calls SaveStyle. The constructor builds the controls and then Init fills the font and
 * number-format lists; the initialized flag keeps preview and border handlers idle while values
 * are being loaded. Border state lives in the six-entry styles array, which hidden checkboxes
 * drive and panel_example paints. Number patterns are rebuilt into lists and fields as options
 * change, and btnOK_Click copies the one for the chosen category into FormatText.
 */
using System;
using System.Collections;
using System.Drawing;
using Font = System.Drawing.Font;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Utility;

#pragma warning disable

internal class CellFormatDialog : Form
{
	#region 控件
	private System.Windows.Forms.TabControl tabControlProp;
	private System.Windows.Forms.TabPage tabPageNum;
	private System.Windows.Forms.TabPage tabPageFont;
	private System.Windows.Forms.TabPage tabPageBorder;
	private System.Windows.Forms.TabPage tabPagePat;
	private System.Windows.Forms.GroupBox gb_FormatClass;
	private System.Windows.Forms.GroupBox gb_FormatForm;
	private System.Windows.Forms.Label lb_FormatClass;
	private System.Windows.Forms.Label lb_FormatForm;
	private System.Windows.Forms.ComboBox comboBox_NumType;
	private System.Windows.Forms.ComboBox cb_decimalPlaces;
	private System.Windows.Forms.CheckBox cb_useDot;
	private System.Windows.Forms.CheckBox cb_negRed;
	private System.Windows.Forms.CheckBox cb_leaderZero;
	private System.Windows.Forms.Label lb_fontName;
	private System.Windows.Forms.Label lb_fontStyle;
	private System.Windows.Forms.Label lb_fontSize;
	private System.Windows.Forms.ListBox lb_name;
	private System.Windows.Forms.ListBox lb_style;
	private System.Windows.Forms.ListBox lb_size;
	private System.Windows.Forms.TextBox txt_fontName;
	private System.Windows.Forms.TextBox txt_fontStyle;
	private System.Windows.Forms.TextBox txt_fontSize;
	private System.Windows.Forms.Label lb_effect;
	private System.Windows.Forms.ColorDialog colorDlg;
	private System.Windows.Forms.CheckBox cb_underLine;
	private System.Windows.Forms.CheckBox cb_strIKe;
	private System.Windows.Forms.Label lb_example;
	private System.Windows.Forms.GroupBox gb_example;
	private System.Windows.Forms.Label lb_color;
	private System.ComponentModel.Container components = null;
	/// <summary>
	/// Backing store for the Tag property, which hides Form.Tag; it holds the cell value that every
	/// format sample is rendered from.
	/// </summary>
	private object current;
	/// <summary>
	/// Backing store for FormatText: the format pattern read by SyncFromFormat and written by
	/// btnOK_Click.
	/// </summary>
	private string currentName;
	/// <summary>
	/// Family, size and style are kept apart so UpdatePreview can change one of them and
	/// SelectedFont can recombine them on demand.
	/// </summary>
	private FontFamily fname;
	private float fsize;
	private FontStyle fstyle;
	/// <summary>
	/// Mirrors the checked state of cb_reverseOblique through its CheckedChanged handler.
	/// </summary>
	private bool flag;
	private System.Windows.Forms.Panel panel_example;
	private System.Windows.Forms.GroupBox group_preset;
	private System.Windows.Forms.GroupBox gb_style;
	private System.Windows.Forms.GroupBox gb_linecolor;
	private System.Windows.Forms.CheckBox cb_bottom;
	private System.Windows.Forms.CheckBox cb_top;
	private System.Windows.Forms.CheckBox cb_left;
	private System.Windows.Forms.CheckBox cb_right;
	private System.Windows.Forms.CheckBox cb_horLine;
	private System.Windows.Forms.CheckBox cb_verLine;
	private System.Windows.Forms.Label lb_line;
	private System.Windows.Forms.Label lb_style2;
	private System.Windows.Forms.ListBox lb_style2LB;
	private System.Windows.Forms.CheckBox cb_oblique;
	private System.Windows.Forms.CheckBox cb_reverseOblique;
	private System.Windows.Forms.TabPage tabPageOther;
	private System.Windows.Forms.Label lb_backginColor;
	private System.Windows.Forms.Label lblDescription;
	private System.Windows.Forms.GroupBox gbSample;
	private System.Windows.Forms.Label lblSample;
	private System.Windows.Forms.ListBox lstCategory;
	private System.Windows.Forms.Label lblDecimalPlaces;
	private System.Windows.Forms.Label lblCurrencySymbol;
	private System.Windows.Forms.ComboBox cbCurrencySymbol;
	private System.Windows.Forms.Label lblNegative;
	private System.Windows.Forms.ListBox lstNegative;
	private System.Windows.Forms.CheckBox chkThousands;
	private System.Windows.Forms.Label lblType;
	private System.Windows.Forms.TextBox txtCustom;
	private System.Windows.Forms.ListBox lstCustom;
	private System.Windows.Forms.NumericUpDown numDecimalPlaces;
	/// <summary>
	/// False until Init finishes and again during ApplyStyle; UpdatePreview and SetBorder return at
	/// once while it is false, so loading values does not overwrite state.
	/// </summary>
	private bool initialized;
	/// <summary>
	/// The decimal-place code takes the first n characters of this string, with n up to
	/// numDecimalPlaces' maximum of 30, so it must be at least that long or Substring throws.
	/// </summary>
	private static string decimalZeros = "";
	private System.Windows.Forms.ListBox lstDate;
	private System.Windows.Forms.ListBox lstTime;
	private System.Windows.Forms.Panel panel_buttons;
	private System.Windows.Forms.Button btnOK;
	private System.Windows.Forms.Splitter splitter_buttons;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.Button btn_horLine;
	private System.Windows.Forms.Button btn_top;
	private System.Windows.Forms.Button btn_bottom;
	private System.Windows.Forms.Button btn_verLine;
	private System.Windows.Forms.Button btn_right;
	private System.Windows.Forms.Button btn_left;
	private System.Windows.Forms.Button btn_outline;
	private System.Windows.Forms.Button btn_none;
	private System.Windows.Forms.Label panel_BackGround;
	private System.Windows.Forms.Label lb_backGround;
	/// <summary>
	/// One entry per border, indexed 0 to 5 in the same order as the BorderType casts in ApplyStyle
	/// and SaveStyle; SetBorder writes entries and DrawBorders reads them.
	/// </summary>
	private BorderStyleInfo[] styles = new BorderStyleInfo[6];
	/// <summary>
	/// Font color; the working value is shown as the BackColor of the lb_example swatch and read
	/// back from it in UpdatePreview.
	/// </summary>
	private System.Drawing.Color tColor = System.Drawing.Color.Black;
	/// <summary>
	/// Background color, where Color.Empty means no background was chosen.
	/// </summary>
	private System.Drawing.Color backOfColor = System.Drawing.Color.White;
	/// <summary>
	/// The five negative-number patterns from FillNegativeFormats, in the same order as the
	/// lstNegative items, so a list index selects its pattern.
	/// </summary>
	private System.Collections.ArrayList borderString = new System.Collections.ArrayList();
	/// <summary>
	/// Currency symbols kept parallel to cbCurrencySymbol's items; index 0 is the blank entry added
	/// before the culture symbols.
	/// </summary>
	private System.Collections.ArrayList borderNumberString = new System.Collections.ArrayList();
	/// <summary>
	/// Single patterns for the accounting, percentage and scientific categories, rebuilt by their
	/// Update methods and compared against FormatText in SyncFromFormat.
	/// </summary>
	private string borderOneness = "";
	private string borderDiagonal = "";
	private string borderReverseDiagonal = "";
	/// <summary>
	/// Date patterns kept parallel to the lstDate items.
	/// </summary>
	private System.Collections.ArrayList borderOblique = new System.Collections.ArrayList();

	/// <summary>
	/// Time patterns kept parallel to the lstTime items.
	/// </summary>
	private System.Collections.ArrayList borderVLineFormat = new System.Collections.ArrayList();
	#endregion

	public CellFormatDialog()
	{
		//
		// Windows 窗体设计器支持所必需的
		//
		InitializeComponent();

		// Enter and Esc are routed to the OK and Cancel buttons; Init runs last because it fills
		// controls that InitializeComponent creates.
		this.AcceptButton = this.btnOK;
		this.CancelButton = this.btnCancel;
		Init();
	}

	#region 设置对话框每个选项卡的初始数据

	/// <summary>
	/// Selecting default items here raises the list handlers, but UpdatePreview returns early
	/// because initialized is still false; it becomes true only on the final line.
	/// </summary>
	private void Init()
	{
		InitNumberFormats();
		this.comboBox_NumType.SelectedIndex = 0;
		this.cb_decimalPlaces.SelectedIndex = 1;
		lb_name.Items.Clear();
		// lb_name gets the families in FontFamily.Families order, so UpdatePreview can map the
		// list index straight back to a family.
		FontFamily[] families = FontFamily.Families;
		for (int i = 0; i < families.Length; i++)
		{
			lb_name.Items.Add(families[i].Name);
		}
		lb_name.SelectedIndex = 0;
		txt_fontName.Text = families[0].Name;
		lb_style.SelectedIndex = 0;
		txt_fontStyle.Text = lb_style.SelectedItem.ToString();
		lb_size.SelectedIndex = 2;
		txt_fontSize.Text = lb_size.SelectedItem.ToString();
		fname = families[0];
		// The starting size is parsed from the same list item that was just selected, keeping
		// fsize in step with txt_fontSize.
		fsize = Convert.ToSingle(lb_size.Items[2].ToString());
		fstyle = FontStyle.Regular;
		initialized = true;
	}

	private void InitNumberFormats()
	{
		cbCurrencySymbol.Items.Clear();
		borderNumberString.Clear();
		// Both lists get a leading blank item so that a combo index and a symbol index always
		// refer to the same culture.
		cbCurrencySymbol.Items.Add("");
		borderNumberString.Add("");
		CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures);
		for (int i = 0; i < cultures.Length; i++)
		{
			borderNumberString.Add(cultures[i].NumberFormat.CurrencySymbol);
			cbCurrencySymbol.Items.Add(cultures[i].NumberFormat.CurrencySymbol + "" + cultures[i].EnglishName);
		}
		// IndexOf returns the first culture whose symbol matches the current one, or -1, which
		// leaves the combo with no selection.
		cbCurrencySymbol.SelectedIndex = borderNumberString.IndexOf(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol);
		LoadDateFormats();
		LoadTimeFormats();
		HideNumberOptions();
	}

	/// <summary>
	/// Resets the number tab to no options and no sample; lstCategory_SelectedIndexChanged calls it
	/// first and then shows only the controls its category needs.
	/// </summary>
	private void HideNumberOptions()
	{
		lblSample.Text = "";
		lblType.Visible = false;
		lblDecimalPlaces.Visible = false;
		numDecimalPlaces.Visible = false;
		txtCustom.Visible = false;
		lstCustom.Visible = false;
		lstDate.Visible = false;
		lstTime.Visible = false;
		lblNegative.Visible = false;
		lstNegative.Visible = false;
		chkThousands.Visible = false;
		cbCurrencySymbol.Visible = false;
		lblCurrencySymbol.Visible = false;
	}

	private void LoadDateFormats()
	{
		// The culture's date separator is substituted into the patterns, which are then rendered
		// with a fixed sample date so each lstDate item shows its pattern's output at the same
		// index.
		string separator = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
		borderOblique.Clear();
		string format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		borderOblique.Add(format);
		format = "";
		borderOblique.Add(format);
		format = "";
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator) + "";
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		format = format.Replace("", separator);
		borderOblique.Add(format);
		format = "";
		borderOblique.Add(format);
		format = "";
		borderOblique.Add(format);
		DateTime sample = new DateTime(2001, 3, 14, 13, 30, 0);
		lstDate.Items.Clear();
		Color color = Color.Empty;
		for (int i = 0; i < borderOblique.Count; i++)
		{
			lstDate.Items.Add(CellValueFormatter.FormatDateTime(sample, (string)borderOblique[i], ref color));
		}
	}

	private void LoadTimeFormats()
	{
		// Six time patterns, rendered with a sample time that includes seconds so patterns that
		// differ only in seconds look different in lstTime.
		borderVLineFormat.Clear();
		borderVLineFormat.Add("");
		borderVLineFormat.Add("");
		borderVLineFormat.Add("");
		borderVLineFormat.Add("");
		borderVLineFormat.Add("");
		borderVLineFormat.Add("");
		DateTime sample = new DateTime(2001, 3, 14, 13, 30, 55);
		lstTime.Items.Clear();
		Color color = Color.Empty;
		for (int i = 0; i < borderVLineFormat.Count; i++)
		{
			lstTime.Items.Add(CellValueFormatter.FormatDateTime(sample, (string)borderVLineFormat[i], ref color));
		}
	}
	#endregion

	//刷新字体预览
	private void UpdatePreview()
	{
		// Rebuilds the preview font and colors from the controls; it runs for every font, size,
		// effect or color change once initialized is true.
		if (!initialized)
			return;
		int index = lb_name.SelectedIndex;
		if (index >= 0)
			fname = FontFamily.Families[index];
		index = lb_style.SelectedIndex;
		// The style list order is regular, italic, bold, bold italic; any other index, including
		// -1, is treated as bold italic.
		if (index == 0)
			fstyle = FontStyle.Regular;
		else if (index == 1)
			fstyle = FontStyle.Italic;
		else if (index == 2)
			fstyle = FontStyle.Bold;
		else
			fstyle = FontStyle.Bold | FontStyle.Italic;
		// When the family cannot draw the chosen style, the code falls back to Italic; underline
		// and strikeout are added after this check.
		if (!fname.IsStyleAvailable(fstyle))
			fstyle = FontStyle.Italic;
		if (cb_underLine.Checked)
			fstyle |= FontStyle.Underline;
		if (cb_strIKe.Checked)
			fstyle |= FontStyle.Strikeout;
		// A size text that does not parse resets the size list to item 2; setting
		// txt_fontSize.Text raises TextChanged, which calls this method again with the restored
		// value.
		try
		{
			fsize = Convert.ToSingle(txt_fontSize.Text);
		}
		catch (Exception)
		{
			lb_size.SelectedIndex = 2;
			txt_fontSize.Text = lb_size.SelectedItem.ToString();
			fsize = Convert.ToSingle(lb_size.Items[2].ToString());
		}
		// The font color is taken from the lb_example swatch rather than from tColor.
		tColor = lb_example.BackColor;
		// A white swatch means no background only while none has been chosen: with BackgroundColor
		// Empty and the swatch white, backOfColor stays Empty, but once a color is set, later
		// picking white stores white.
		if (panel_BackGround.BackColor != Color.White || !backOfColor.IsEmpty)
			backOfColor = panel_BackGround.BackColor;
		else
			backOfColor = Color.Empty;
		lb_color.Font = new Font(fname, fsize, fstyle);
		lb_color.ForeColor = tColor;
		if (!backOfColor.IsEmpty)
			lb_color.BackColor = backOfColor;
		else
			lb_color.BackColor = Color.White;
	}

	/// <summary>
	/// Maps the line-style list to a dash style and width in the order lb_style2LB_DrawItem draws
	/// them; for example index 7 gives Dash at width 2, while index 0 and no selection (-1) give
	/// Solid at width 0.
	/// </summary>
	private BorderLineType GetSelectedLineType()
	{
		DashStyle dashStyle;
		float width;
		switch (lb_style2LB.SelectedIndex)
		{
			case 0:
				dashStyle = DashStyle.Solid;
				width = 0f;
				break;
			case 1:
				dashStyle = DashStyle.Dot;
				width = 1f;
				break;
			case 2:
				dashStyle = DashStyle.Dash;
				width = 1f;
				break;
			case 3:
				dashStyle = DashStyle.DashDot;
				width = 1f;
				break;
			case 4:
				dashStyle = DashStyle.DashDotDot;
				width = 1f;
				break;
			case 5:
				dashStyle = DashStyle.Solid;
				width = 1f;
				break;
			case 6:
				dashStyle = DashStyle.Dot;
				width = 2f;
				break;
			case 7:
				dashStyle = DashStyle.Dash;
				width = 2f;
				break;
			case 8:
				dashStyle = DashStyle.DashDot;
				width = 2f;
				break;
			case 9:
				dashStyle = DashStyle.DashDotDot;
				width = 2f;
				break;
			case 10:
				dashStyle = DashStyle.Solid;
				width = 2f;
				break;
			case 11:
				dashStyle = DashStyle.Solid;
				width = 3f;
				break;
			default:
				dashStyle = DashStyle.Solid;
				width = 0f;
				break;
		}
		return CellStyle.ToBorderLineType(dashStyle, width);
	}

	//绘制边框线
	private void DrawBorders(Graphics g)
	{
		// The rectangle is inset 10 px at the left and top and 13 px at the right and bottom of
		// the panel, because Width - 23 added to the 10 px offset ends 13 px from the edge.
		Rectangle rect = new Rectangle(10, 10, panel_example.Width - 23, panel_example.Height - 23);
		// One pen is reconfigured for each line, and dashStyle and width go by ref so
		// CellStyle.GetDashStyle can fill them for each entry.
		Pen pen = new Pen(Color.Black);
		DashStyle dashStyle = DashStyle.Solid;
		float width = 0f;
		// Entries 0 to 3 are drawn as the left, right, top and bottom edges and entries 4 and 5 as
		// the two diagonals.
		DrawBorderLine(g, pen, 0, new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Top), ref dashStyle, ref width);
		DrawBorderLine(g, pen, 1, new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Top), ref dashStyle, ref width);
		DrawBorderLine(g, pen, 2, new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top), ref dashStyle, ref width);
		DrawBorderLine(g, pen, 3, new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom), ref dashStyle, ref width);
		DrawBorderLine(g, pen, 4, new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Bottom), ref dashStyle, ref width);
		DrawBorderLine(g, pen, 5, new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Top), ref dashStyle, ref width);
		pen.Dispose();
	}

	private void DrawBorderLine(Graphics g, Pen pen, int index, Point start, Point end, ref DashStyle dashStyle, ref float width)
	{
		// Entries set to None are skipped, so a border that is turned off leaves no line.
		if (styles[index].Style == BorderLineType.None)
			return;
		CellStyle.GetDashStyle(styles[index].Style, ref dashStyle, ref width);
		pen.DashStyle = dashStyle;
		pen.Width = width;
		pen.Color = styles[index].Color;
		g.DrawLine(pen, start, end);
	}

	/// <summary>
	/// 清理所有正在使用的资源。
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		// Disposes designer components only on an explicit Dispose, and not from the finalizer
		// path.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The five tab pages are laid out here. On the number tab, lstDate, lstTime, lstCustom and
	/// lstNegative share a position and are switched by visibility. The six border checkboxes are
	/// hidden and driven only by the image buttons and code.
	/// </summary>
	private void InitializeComponent()
	{
		this.tabControlProp = new System.Windows.Forms.TabControl();
		this.tabPageOther = new System.Windows.Forms.TabPage();
		this.lstTime = new System.Windows.Forms.ListBox();
		this.lstCustom = new System.Windows.Forms.ListBox();
		this.txtCustom = new System.Windows.Forms.TextBox();
		this.lstDate = new System.Windows.Forms.ListBox();
		this.lblType = new System.Windows.Forms.Label();
		this.chkThousands = new System.Windows.Forms.CheckBox();
		this.lstNegative = new System.Windows.Forms.ListBox();
		this.lblNegative = new System.Windows.Forms.Label();
		this.cbCurrencySymbol = new System.Windows.Forms.ComboBox();
		this.lblCurrencySymbol = new System.Windows.Forms.Label();
		this.numDecimalPlaces = new System.Windows.Forms.NumericUpDown();
		this.lblDecimalPlaces = new System.Windows.Forms.Label();
		this.gbSample = new System.Windows.Forms.GroupBox();
		this.lblSample = new System.Windows.Forms.Label();
		this.lblDescription = new System.Windows.Forms.Label();
		this.lstCategory = new System.Windows.Forms.ListBox();
		this.lb_backginColor = new System.Windows.Forms.Label();
		this.tabPageNum = new System.Windows.Forms.TabPage();
		this.gb_FormatForm = new System.Windows.Forms.GroupBox();
		this.cb_leaderZero = new System.Windows.Forms.CheckBox();
		this.cb_negRed = new System.Windows.Forms.CheckBox();
		this.cb_useDot = new System.Windows.Forms.CheckBox();
		this.gb_FormatClass = new System.Windows.Forms.GroupBox();
		this.cb_decimalPlaces = new System.Windows.Forms.ComboBox();
		this.comboBox_NumType = new System.Windows.Forms.ComboBox();
		this.lb_FormatForm = new System.Windows.Forms.Label();
		this.lb_FormatClass = new System.Windows.Forms.Label();
		this.tabPageFont = new System.Windows.Forms.TabPage();
		this.gb_example = new System.Windows.Forms.GroupBox();
		this.lb_color = new System.Windows.Forms.Label();
		this.lb_example = new System.Windows.Forms.Label();
		this.lb_effect = new System.Windows.Forms.Label();
		this.cb_strIKe = new System.Windows.Forms.CheckBox();
		this.cb_underLine = new System.Windows.Forms.CheckBox();
		this.lb_size = new System.Windows.Forms.ListBox();
		this.lb_style = new System.Windows.Forms.ListBox();
		this.lb_name = new System.Windows.Forms.ListBox();
		this.txt_fontSize = new System.Windows.Forms.TextBox();
		this.txt_fontStyle = new System.Windows.Forms.TextBox();
		this.lb_fontSize = new System.Windows.Forms.Label();
		this.lb_fontStyle = new System.Windows.Forms.Label();
		this.lb_fontName = new System.Windows.Forms.Label();
		this.txt_fontName = new System.Windows.Forms.TextBox();
		this.tabPageBorder = new System.Windows.Forms.TabPage();
		this.cb_verLine = new System.Windows.Forms.CheckBox();
		this.gb_linecolor = new System.Windows.Forms.GroupBox();
		this.lb_style2 = new System.Windows.Forms.Label();
		this.lb_line = new System.Windows.Forms.Label();
		this.lb_style2LB = new System.Windows.Forms.ListBox();
		this.cb_horLine = new System.Windows.Forms.CheckBox();
		this.gb_style = new System.Windows.Forms.GroupBox();
		this.btn_horLine = new System.Windows.Forms.Button();
		this.btn_top = new System.Windows.Forms.Button();
		this.btn_bottom = new System.Windows.Forms.Button();
		this.btn_verLine = new System.Windows.Forms.Button();
		this.btn_right = new System.Windows.Forms.Button();
		this.btn_left = new System.Windows.Forms.Button();
		this.panel_example = new System.Windows.Forms.Panel();
		this.cb_right = new System.Windows.Forms.CheckBox();
		this.group_preset = new System.Windows.Forms.GroupBox();
		this.btn_outline = new System.Windows.Forms.Button();
		this.btn_none = new System.Windows.Forms.Button();
		this.cb_left = new System.Windows.Forms.CheckBox();
		this.cb_bottom = new System.Windows.Forms.CheckBox();
		this.cb_top = new System.Windows.Forms.CheckBox();
		this.tabPagePat = new System.Windows.Forms.TabPage();
		this.panel_BackGround = new System.Windows.Forms.Label();
		this.lb_backGround = new System.Windows.Forms.Label();
		this.cb_oblique = new System.Windows.Forms.CheckBox();
		this.cb_reverseOblique = new System.Windows.Forms.CheckBox();
		this.colorDlg = new System.Windows.Forms.ColorDialog();
		this.panel_buttons = new System.Windows.Forms.Panel();
		this.btnOK = new System.Windows.Forms.Button();
		this.splitter_buttons = new System.Windows.Forms.Splitter();
		this.btnCancel = new System.Windows.Forms.Button();
		this.tabControlProp.SuspendLayout();
		this.tabPageOther.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.numDecimalPlaces)).BeginInit();
		this.gbSample.SuspendLayout();
		this.tabPageNum.SuspendLayout();
		this.gb_FormatForm.SuspendLayout();
		this.gb_FormatClass.SuspendLayout();
		this.tabPageFont.SuspendLayout();
		this.gb_example.SuspendLayout();
		this.tabPageBorder.SuspendLayout();
		this.gb_linecolor.SuspendLayout();
		this.gb_style.SuspendLayout();
		this.group_preset.SuspendLayout();
		this.tabPagePat.SuspendLayout();
		this.panel_buttons.SuspendLayout();
		this.SuspendLayout();
		// 
		// tabControlProp
		// 
		this.tabControlProp.Controls.Add(this.tabPageOther);
		this.tabControlProp.Controls.Add(this.tabPageNum);
		this.tabControlProp.Controls.Add(this.tabPageFont);
		this.tabControlProp.Controls.Add(this.tabPageBorder);
		this.tabControlProp.Controls.Add(this.tabPagePat);
		this.tabControlProp.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tabControlProp.ItemSize = new System.Drawing.Size(100, 18);
		this.tabControlProp.Location = new System.Drawing.Point(0, 0);
		this.tabControlProp.Name = "";
		this.tabControlProp.SelectedIndex = 0;
		this.tabControlProp.Size = new System.Drawing.Size(585, 429);
		this.tabControlProp.TabIndex = 3;
		// 
		// tabPageOther
		// 
		this.tabPageOther.BackColor = System.Drawing.Color.White;
		this.tabPageOther.Controls.Add(this.lstTime);
		this.tabPageOther.Controls.Add(this.lstCustom);
		this.tabPageOther.Controls.Add(this.txtCustom);
		this.tabPageOther.Controls.Add(this.lstDate);
		this.tabPageOther.Controls.Add(this.lblType);
		this.tabPageOther.Controls.Add(this.chkThousands);
		this.tabPageOther.Controls.Add(this.lstNegative);
		this.tabPageOther.Controls.Add(this.lblNegative);
		this.tabPageOther.Controls.Add(this.cbCurrencySymbol);
		this.tabPageOther.Controls.Add(this.lblCurrencySymbol);
		this.tabPageOther.Controls.Add(this.numDecimalPlaces);
		this.tabPageOther.Controls.Add(this.lblDecimalPlaces);
		this.tabPageOther.Controls.Add(this.gbSample);
		this.tabPageOther.Controls.Add(this.lblDescription);
		this.tabPageOther.Controls.Add(this.lstCategory);
		this.tabPageOther.Controls.Add(this.lb_backginColor);
		this.tabPageOther.Location = new System.Drawing.Point(4, 22);
		this.tabPageOther.Name = "";
		this.tabPageOther.Size = new System.Drawing.Size(577, 403);
		this.tabPageOther.TabIndex = 5;
		this.tabPageOther.Text = "";
		// 
		// lstTime
		// 
		this.lstTime.Location = new System.Drawing.Point(171, 165);
		this.lstTime.Name = "";
		this.lstTime.Size = new System.Drawing.Size(246, 95);
		this.lstTime.TabIndex = 15;
		this.lstTime.Visible = false;
		this.lstTime.SelectedIndexChanged += new System.EventHandler(this.lstTime_SelectedIndexChanged);
		// 
		// lstCustom
		// 
		this.lstCustom.Location = new System.Drawing.Point(171, 165);
		this.lstCustom.Name = "";
		this.lstCustom.Size = new System.Drawing.Size(246, 69);
		this.lstCustom.TabIndex = 14;
		this.lstCustom.Visible = false;
		// 
		// txtCustom
		// 
		this.txtCustom.Font = new System.Drawing.Font("", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.txtCustom.Location = new System.Drawing.Point(255, 111);
		this.txtCustom.Name = "";
		this.txtCustom.Size = new System.Drawing.Size(246, 21);
		this.txtCustom.TabIndex = 13;
		this.txtCustom.Visible = false;
		// 
		// lstDate
		// 
		this.lstDate.Location = new System.Drawing.Point(171, 165);
		this.lstDate.Name = "";
		this.lstDate.Size = new System.Drawing.Size(246, 95);
		this.lstDate.TabIndex = 12;
		this.lstDate.Visible = false;
		this.lstDate.SelectedIndexChanged += new System.EventHandler(this.lstDate_SelectedIndexChanged);
		// 
		// lblType
		// 
		this.lblType.Location = new System.Drawing.Point(168, 146);
		this.lblType.Name = "";
		this.lblType.Size = new System.Drawing.Size(150, 19);
		this.lblType.TabIndex = 11;
		this.lblType.Text = "";
		this.lblType.Visible = false;
		// 
		// chkThousands
		// 
		this.chkThousands.Location = new System.Drawing.Point(171, 112);
		this.chkThousands.Name = "";
		this.chkThousands.Size = new System.Drawing.Size(143, 20);
		this.chkThousands.TabIndex = 10;
		this.chkThousands.Text = "";
		this.chkThousands.Visible = false;
		this.chkThousands.CheckedChanged += new System.EventHandler(this.chkThousands_CheckedChanged);
		// 
		// lstNegative
		// 
		this.lstNegative.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		this.lstNegative.ItemHeight = 17;
		this.lstNegative.Location = new System.Drawing.Point(171, 165);
		this.lstNegative.Name = "";
		this.lstNegative.Size = new System.Drawing.Size(154, 72);
		this.lstNegative.TabIndex = 9;
		this.lstNegative.Visible = false;
		this.lstNegative.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lstNegative_DrawItem);
		this.lstNegative.SelectedIndexChanged += new System.EventHandler(this.lstNegative_SelectedIndexChanged);
		// 
		// lblNegative
		// 
		this.lblNegative.Location = new System.Drawing.Point(168, 145);
		this.lblNegative.Name = "";
		this.lblNegative.Size = new System.Drawing.Size(100, 19);
		this.lblNegative.TabIndex = 8;
		this.lblNegative.Text = "";
		this.lblNegative.Visible = false;
		// 
		// cbCurrencySymbol
		// 
		this.cbCurrencySymbol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbCurrencySymbol.Location = new System.Drawing.Point(260, 111);
		this.cbCurrencySymbol.Name = "";
		this.cbCurrencySymbol.Size = new System.Drawing.Size(154, 21);
		this.cbCurrencySymbol.TabIndex = 7;
		this.cbCurrencySymbol.Visible = false;
		this.cbCurrencySymbol.SelectedIndexChanged += new System.EventHandler(this.cbCurrencySymbol_SelectedIndexChanged);
		// 
		// lblCurrencySymbol
		// 
		this.lblCurrencySymbol.Location = new System.Drawing.Point(169, 114);
		this.lblCurrencySymbol.Name = "";
		this.lblCurrencySymbol.Size = new System.Drawing.Size(46, 19);
		this.lblCurrencySymbol.TabIndex = 6;
		this.lblCurrencySymbol.Text = "";
		this.lblCurrencySymbol.Visible = false;
		// 
		// numDecimalPlaces
		// 
		this.numDecimalPlaces.Location = new System.Drawing.Point(260, 79);
		this.numDecimalPlaces.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
		this.numDecimalPlaces.Name = "";
		this.numDecimalPlaces.Size = new System.Drawing.Size(86, 20);
		this.numDecimalPlaces.TabIndex = 5;
		this.numDecimalPlaces.Visible = false;
		this.numDecimalPlaces.ValueChanged += new System.EventHandler(this.numDecimalPlaces_ValueChanged);
		// 
		// lblDecimalPlaces
		// 
		this.lblDecimalPlaces.Location = new System.Drawing.Point(168, 81);
		this.lblDecimalPlaces.Name = "";
		this.lblDecimalPlaces.Size = new System.Drawing.Size(90, 19);
		this.lblDecimalPlaces.TabIndex = 4;
		this.lblDecimalPlaces.Text = "";
		this.lblDecimalPlaces.Visible = false;
		// 
		// gbSample
		// 
		this.gbSample.Controls.Add(this.lblSample);
		this.gbSample.Location = new System.Drawing.Point(165, 18);
		this.gbSample.Name = "";
		this.gbSample.Size = new System.Drawing.Size(404, 52);
		this.gbSample.TabIndex = 3;
		this.gbSample.TabStop = false;
		this.gbSample.Text = "";
		// 
		// lblSample
		// 
		this.lblSample.Location = new System.Drawing.Point(17, 21);
		this.lblSample.Name = "";
		this.lblSample.Size = new System.Drawing.Size(217, 20);
		this.lblSample.TabIndex = 0;
		// 
		// lblDescription
		// 
		this.lblDescription.Location = new System.Drawing.Point(8, 324);
		this.lblDescription.Name = "";
		this.lblDescription.Size = new System.Drawing.Size(524, 42);
		this.lblDescription.TabIndex = 2;
		// 
		// lstCategory
		// 
		this.lstCategory.Items.AddRange(new object[] {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""});
		this.lstCategory.Location = new System.Drawing.Point(11, 33);
		this.lstCategory.Name = "";
		this.lstCategory.Size = new System.Drawing.Size(133, 277);
		this.lstCategory.TabIndex = 1;
		this.lstCategory.SelectedIndexChanged += new System.EventHandler(this.lstCategory_SelectedIndexChanged);
		// 
		// lb_backginColor
		// 
		this.lb_backginColor.Location = new System.Drawing.Point(8, 7);
		this.lb_backginColor.Name = "";
		this.lb_backginColor.Size = new System.Drawing.Size(71, 19);
		this.lb_backginColor.TabIndex = 0;
		this.lb_backginColor.Text = "";
		// 
		// tabPageNum
		// 
		this.tabPageNum.BackColor = System.Drawing.Color.White;
		this.tabPageNum.Controls.Add(this.gb_FormatForm);
		this.tabPageNum.Controls.Add(this.gb_FormatClass);
		this.tabPageNum.Location = new System.Drawing.Point(4, 22);
		this.tabPageNum.Name = "";
		this.tabPageNum.Size = new System.Drawing.Size(577, 403);
		this.tabPageNum.TabIndex = 0;
		this.tabPageNum.Text = "";
		// 
		// gb_FormatForm
		// 
		this.gb_FormatForm.Controls.Add(this.cb_leaderZero);
		this.gb_FormatForm.Controls.Add(this.cb_negRed);
		this.gb_FormatForm.Controls.Add(this.cb_useDot);
		this.gb_FormatForm.Location = new System.Drawing.Point(10, 156);
		this.gb_FormatForm.Name = "";
		this.gb_FormatForm.Size = new System.Drawing.Size(433, 104);
		this.gb_FormatForm.TabIndex = 3;
		this.gb_FormatForm.TabStop = false;
		this.gb_FormatForm.Text = "";
		// 
		// cb_leaderZero
		// 
		this.cb_leaderZero.Location = new System.Drawing.Point(16, 46);
		this.cb_leaderZero.Name = "";
		this.cb_leaderZero.Size = new System.Drawing.Size(104, 19);
		this.cb_leaderZero.TabIndex = 2;
		this.cb_leaderZero.Text = "";
		// 
		// cb_negRed
		// 
		this.cb_negRed.Location = new System.Drawing.Point(160, 24);
		this.cb_negRed.Name = "";
		this.cb_negRed.Size = new System.Drawing.Size(104, 16);
		this.cb_negRed.TabIndex = 1;
		this.cb_negRed.Text = "";
		// 
		// cb_useDot
		// 
		this.cb_useDot.Location = new System.Drawing.Point(16, 24);
		this.cb_useDot.Name = "";
		this.cb_useDot.Size = new System.Drawing.Size(104, 16);
		this.cb_useDot.TabIndex = 0;
		this.cb_useDot.Text = "";
		// 
		// gb_FormatClass
		// 
		this.gb_FormatClass.Controls.Add(this.cb_decimalPlaces);
		this.gb_FormatClass.Controls.Add(this.comboBox_NumType);
		this.gb_FormatClass.Controls.Add(this.lb_FormatForm);
		this.gb_FormatClass.Controls.Add(this.lb_FormatClass);
		this.gb_FormatClass.Location = new System.Drawing.Point(10, 10);
		this.gb_FormatClass.Name = "";
		this.gb_FormatClass.Size = new System.Drawing.Size(433, 140);
		this.gb_FormatClass.TabIndex = 1;
		this.gb_FormatClass.TabStop = false;
		this.gb_FormatClass.Text = "";
		// 
		// cb_decimalPlaces
		// 
		this.cb_decimalPlaces.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cb_decimalPlaces.Items.AddRange(new object[] {
			"",
			"",
			""});
		this.cb_decimalPlaces.Location = new System.Drawing.Point(16, 95);
		this.cb_decimalPlaces.Name = "";
		this.cb_decimalPlaces.Size = new System.Drawing.Size(120, 21);
		this.cb_decimalPlaces.TabIndex = 3;
		// 
		// comboBox_NumType
		// 
		this.comboBox_NumType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBox_NumType.Items.AddRange(new object[] {
			"",
			"",
			"",
			""});
		this.comboBox_NumType.Location = new System.Drawing.Point(16, 42);
		this.comboBox_NumType.Name = "";
		this.comboBox_NumType.Size = new System.Drawing.Size(120, 21);
		this.comboBox_NumType.TabIndex = 2;
		// 
		// lb_FormatForm
		// 
		this.lb_FormatForm.Location = new System.Drawing.Point(16, 74);
		this.lb_FormatForm.Name = "";
		this.lb_FormatForm.Size = new System.Drawing.Size(64, 16);
		this.lb_FormatForm.TabIndex = 1;
		this.lb_FormatForm.Text = "";
		// 
		// lb_FormatClass
		// 
		this.lb_FormatClass.Location = new System.Drawing.Point(13, 21);
		this.lb_FormatClass.Name = "";
		this.lb_FormatClass.Size = new System.Drawing.Size(64, 16);
		this.lb_FormatClass.TabIndex = 0;
		this.lb_FormatClass.Text = "";
		// 
		// tabPageFont
		// 
		this.tabPageFont.BackColor = System.Drawing.Color.White;
		this.tabPageFont.Controls.Add(this.gb_example);
		this.tabPageFont.Controls.Add(this.lb_example);
		this.tabPageFont.Controls.Add(this.lb_effect);
		this.tabPageFont.Controls.Add(this.cb_strIKe);
		this.tabPageFont.Controls.Add(this.cb_underLine);
		this.tabPageFont.Controls.Add(this.lb_size);
		this.tabPageFont.Controls.Add(this.lb_style);
		this.tabPageFont.Controls.Add(this.lb_name);
		this.tabPageFont.Controls.Add(this.txt_fontSize);
		this.tabPageFont.Controls.Add(this.txt_fontStyle);
		this.tabPageFont.Controls.Add(this.lb_fontSize);
		this.tabPageFont.Controls.Add(this.lb_fontStyle);
		this.tabPageFont.Controls.Add(this.lb_fontName);
		this.tabPageFont.Controls.Add(this.txt_fontName);
		this.tabPageFont.Location = new System.Drawing.Point(4, 22);
		this.tabPageFont.Name = "";
		this.tabPageFont.Size = new System.Drawing.Size(577, 403);
		this.tabPageFont.TabIndex = 1;
		this.tabPageFont.Text = "";
		// 
		// gb_example
		// 
		this.gb_example.Controls.Add(this.lb_color);
		this.gb_example.Location = new System.Drawing.Point(330, 214);
		this.gb_example.Name = "";
		this.gb_example.Size = new System.Drawing.Size(208, 104);
		this.gb_example.TabIndex = 14;
		this.gb_example.TabStop = false;
		this.gb_example.Text = "";
		// 
		// lb_color
		// 
		this.lb_color.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
		this.lb_color.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
		this.lb_color.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.lb_color.Location = new System.Drawing.Point(8, 53);
		this.lb_color.Name = "";
		this.lb_color.Size = new System.Drawing.Size(192, 43);
		this.lb_color.TabIndex = 0;
		this.lb_color.Text = "";
		this.lb_color.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// lb_example
		// 
		this.lb_example.BackColor = System.Drawing.SystemColors.ControlText;
		this.lb_example.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lb_example.Location = new System.Drawing.Point(375, 177);
		this.lb_example.Name = "";
		this.lb_example.Size = new System.Drawing.Size(124, 18);
		this.lb_example.TabIndex = 13;
		this.lb_example.Click += new System.EventHandler(this.lb_example_Click);
		// 
		// lb_effect
		// 
		this.lb_effect.Location = new System.Drawing.Point(331, 178);
		this.lb_effect.Name = "";
		this.lb_effect.Size = new System.Drawing.Size(64, 16);
		this.lb_effect.TabIndex = 12;
		this.lb_effect.Text = "";
		// 
		// cb_strIKe
		// 
		this.cb_strIKe.Location = new System.Drawing.Point(16, 200);
		this.cb_strIKe.Name = "";
		this.cb_strIKe.Size = new System.Drawing.Size(104, 24);
		this.cb_strIKe.TabIndex = 10;
		this.cb_strIKe.Text = "";
		this.cb_strIKe.CheckedChanged += new System.EventHandler(this.cb_strIKe_CheckedChanged);
		// 
		// cb_underLine
		// 
		this.cb_underLine.Location = new System.Drawing.Point(16, 176);
		this.cb_underLine.Name = "";
		this.cb_underLine.Size = new System.Drawing.Size(104, 24);
		this.cb_underLine.TabIndex = 9;
		this.cb_underLine.Text = "";
		this.cb_underLine.CheckedChanged += new System.EventHandler(this.cb_underLine_CheckedChanged);
		// 
		// lb_size
		// 
		this.lb_size.Items.AddRange(new object[] {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""});
		this.lb_size.Location = new System.Drawing.Point(458, 48);
		this.lb_size.Name = "";
		this.lb_size.Size = new System.Drawing.Size(87, 108);
		this.lb_size.TabIndex = 8;
		this.lb_size.SelectedIndexChanged += new System.EventHandler(this.lb_size_SelectedIndexChanged);
		// 
		// lb_style
		// 
		this.lb_style.Items.AddRange(new object[] {
			"",
			"",
			"",
			""});
		this.lb_style.Location = new System.Drawing.Point(330, 48);
		this.lb_style.Name = "";
		this.lb_style.Size = new System.Drawing.Size(105, 108);
		this.lb_style.TabIndex = 7;
		this.lb_style.SelectedIndexChanged += new System.EventHandler(this.lb_style_SelectedIndexChanged);
		// 
		// lb_name
		// 
		this.lb_name.Location = new System.Drawing.Point(10, 48);
		this.lb_name.Name = "";
		this.lb_name.Size = new System.Drawing.Size(296, 108);
		this.lb_name.TabIndex = 6;
		this.lb_name.SelectedIndexChanged += new System.EventHandler(this.lb_name_SelectedIndexChanged);
		// 
		// txt_fontSize
		// 
		this.txt_fontSize.Location = new System.Drawing.Point(458, 24);
		this.txt_fontSize.MaxLength = 8;
		this.txt_fontSize.Name = "";
		this.txt_fontSize.Size = new System.Drawing.Size(80, 20);
		this.txt_fontSize.TabIndex = 5;
		this.txt_fontSize.TextChanged += new System.EventHandler(this.txt_fontSize_TextChanged);
		// 
		// txt_fontStyle
		// 
		this.txt_fontStyle.Location = new System.Drawing.Point(330, 24);
		this.txt_fontStyle.Name = "";
		this.txt_fontStyle.Size = new System.Drawing.Size(96, 20);
		this.txt_fontStyle.TabIndex = 4;
		// 
		// lb_fontSize
		// 
		this.lb_fontSize.Location = new System.Drawing.Point(455, 8);
		this.lb_fontSize.Name = "";
		this.lb_fontSize.Size = new System.Drawing.Size(64, 16);
		this.lb_fontSize.TabIndex = 3;
		this.lb_fontSize.Text = "";
		// 
		// lb_fontStyle
		// 
		this.lb_fontStyle.Location = new System.Drawing.Point(327, 8);
		this.lb_fontStyle.Name = "";
		this.lb_fontStyle.Size = new System.Drawing.Size(72, 16);
		this.lb_fontStyle.TabIndex = 2;
		this.lb_fontStyle.Text = "";
		// 
		// lb_fontName
		// 
		this.lb_fontName.Location = new System.Drawing.Point(8, 8);
		this.lb_fontName.Name = "";
		this.lb_fontName.Size = new System.Drawing.Size(40, 16);
		this.lb_fontName.TabIndex = 1;
		this.lb_fontName.Text = "";
		// 
		// txt_fontName
		// 
		this.txt_fontName.Location = new System.Drawing.Point(8, 24);
		this.txt_fontName.Name = "";
		this.txt_fontName.Size = new System.Drawing.Size(298, 20);
		this.txt_fontName.TabIndex = 0;
		// 
		// tabPageBorder
		// 
		this.tabPageBorder.BackColor = System.Drawing.Color.White;
		this.tabPageBorder.Controls.Add(this.cb_verLine);
		this.tabPageBorder.Controls.Add(this.gb_linecolor);
		this.tabPageBorder.Controls.Add(this.cb_horLine);
		this.tabPageBorder.Controls.Add(this.gb_style);
		this.tabPageBorder.Controls.Add(this.cb_right);
		this.tabPageBorder.Controls.Add(this.group_preset);
		this.tabPageBorder.Controls.Add(this.cb_left);
		this.tabPageBorder.Controls.Add(this.cb_bottom);
		this.tabPageBorder.Controls.Add(this.cb_top);
		this.tabPageBorder.Location = new System.Drawing.Point(4, 22);
		this.tabPageBorder.Name = "";
		this.tabPageBorder.Size = new System.Drawing.Size(577, 403);
		this.tabPageBorder.TabIndex = 2;
		this.tabPageBorder.Text = "";
		// 
		// cb_verLine
		// 
		this.cb_verLine.Location = new System.Drawing.Point(40, 334);
		this.cb_verLine.Name = "";
		this.cb_verLine.Size = new System.Drawing.Size(11, 16);
		this.cb_verLine.TabIndex = 6;
		this.cb_verLine.Text = "";
		this.cb_verLine.Visible = false;
		this.cb_verLine.CheckedChanged += new System.EventHandler(this.cb_verLine_CheckedChanged);
		// 
		// gb_linecolor
		// 
		this.gb_linecolor.Controls.Add(this.lb_style2);
		this.gb_linecolor.Controls.Add(this.lb_line);
		this.gb_linecolor.Controls.Add(this.lb_style2LB);
		this.gb_linecolor.Location = new System.Drawing.Point(18, 19);
		this.gb_linecolor.Name = "";
		this.gb_linecolor.Size = new System.Drawing.Size(207, 288);
		this.gb_linecolor.TabIndex = 3;
		this.gb_linecolor.TabStop = false;
		this.gb_linecolor.Text = "";
		// 
		// lb_style2
		// 
		this.lb_style2.BackColor = System.Drawing.Color.Black;
		this.lb_style2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lb_style2.Location = new System.Drawing.Point(9, 246);
		this.lb_style2.Name = "";
		this.lb_style2.Size = new System.Drawing.Size(174, 18);
		this.lb_style2.TabIndex = 15;
		this.lb_style2.Click += new System.EventHandler(this.lb_style2_Click);
		// 
		// lb_line
		// 
		this.lb_line.Location = new System.Drawing.Point(6, 214);
		this.lb_line.Name = "";
		this.lb_line.Size = new System.Drawing.Size(40, 16);
		this.lb_line.TabIndex = 14;
		this.lb_line.Text = "";
		// 
		// lb_style2LB
		// 
		this.lb_style2LB.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		this.lb_style2LB.Items.AddRange(new object[] {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""});
		this.lb_style2LB.Location = new System.Drawing.Point(8, 24);
		this.lb_style2LB.Name = "";
		this.lb_style2LB.Size = new System.Drawing.Size(175, 147);
		this.lb_style2LB.TabIndex = 0;
		this.lb_style2LB.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lb_style2LB_DrawItem);
		// 
		// cb_horLine
		// 
		this.cb_horLine.Location = new System.Drawing.Point(40, 334);
		this.cb_horLine.Name = "";
		this.cb_horLine.Size = new System.Drawing.Size(11, 16);
		this.cb_horLine.TabIndex = 5;
		this.cb_horLine.Text = "";
		this.cb_horLine.Visible = false;
		this.cb_horLine.CheckedChanged += new System.EventHandler(this.cb_horLine_CheckedChanged);
		// 
		// gb_style
		// 
		this.gb_style.Controls.Add(this.btn_horLine);
		this.gb_style.Controls.Add(this.btn_top);
		this.gb_style.Controls.Add(this.btn_bottom);
		this.gb_style.Controls.Add(this.btn_verLine);
		this.gb_style.Controls.Add(this.btn_right);
		this.gb_style.Controls.Add(this.btn_left);
		this.gb_style.Controls.Add(this.panel_example);
		this.gb_style.Location = new System.Drawing.Point(264, 123);
		this.gb_style.Name = "";
		this.gb_style.Size = new System.Drawing.Size(287, 184);
		this.gb_style.TabIndex = 2;
		this.gb_style.TabStop = false;
		this.gb_style.Text = "";
		// 
		// btn_horLine
		// 
		this.btn_horLine.Image = ImageResources.BitmapResource4;
		this.btn_horLine.Location = new System.Drawing.Point(244, 147);
		this.btn_horLine.Name = "";
		this.btn_horLine.Size = new System.Drawing.Size(26, 24);
		this.btn_horLine.TabIndex = 18;
		this.btn_horLine.UseVisualStyleBackColor = true;
		this.btn_horLine.Click += new System.EventHandler(this.btn_horLine_Click);
		// 
		// btn_top
		// 
		this.btn_top.Image = ImageResources.BitmapResource19;
		this.btn_top.Location = new System.Drawing.Point(208, 147);
		this.btn_top.Name = "";
		this.btn_top.Size = new System.Drawing.Size(26, 24);
		this.btn_top.TabIndex = 17;
		this.btn_top.UseVisualStyleBackColor = true;
		this.btn_top.Click += new System.EventHandler(this.btn_top_Click);
		// 
		// btn_bottom
		// 
		this.btn_bottom.Image = ImageResources.BitmapResource14;
		this.btn_bottom.Location = new System.Drawing.Point(53, 147);
		this.btn_bottom.Name = "";
		this.btn_bottom.Size = new System.Drawing.Size(26, 24);
		this.btn_bottom.TabIndex = 16;
		this.btn_bottom.UseVisualStyleBackColor = true;
		this.btn_bottom.Click += new System.EventHandler(this.btn_bottom_Click);
		// 
		// btn_verLine
		// 
		this.btn_verLine.Image = ImageResources.BitmapResource12;
		this.btn_verLine.Location = new System.Drawing.Point(15, 147);
		this.btn_verLine.Name = "";
		this.btn_verLine.Size = new System.Drawing.Size(26, 24);
		this.btn_verLine.TabIndex = 15;
		this.btn_verLine.UseVisualStyleBackColor = true;
		this.btn_verLine.Click += new System.EventHandler(this.btn_verLine_Click);
		// 
		// btn_right
		// 
		this.btn_right.Image = ImageResources.BitmapResource0;
		this.btn_right.Location = new System.Drawing.Point(16, 114);
		this.btn_right.Name = "";
		this.btn_right.Size = new System.Drawing.Size(26, 24);
		this.btn_right.TabIndex = 10;
		this.btn_right.UseVisualStyleBackColor = true;
		this.btn_right.Click += new System.EventHandler(this.btn_right_Click);
		// 
		// btn_left
		// 
		this.btn_left.Image = ImageResources.BitmapResource18;
		this.btn_left.Location = new System.Drawing.Point(16, 19);
		this.btn_left.Name = "";
		this.btn_left.Size = new System.Drawing.Size(26, 24);
		this.btn_left.TabIndex = 8;
		this.btn_left.UseVisualStyleBackColor = true;
		this.btn_left.Click += new System.EventHandler(this.btn_left_Click);
		// 
		// panel_example
		// 
		this.panel_example.BackColor = System.Drawing.SystemColors.ControlLightLight;
		this.panel_example.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.panel_example.Location = new System.Drawing.Point(55, 24);
		this.panel_example.Name = "";
		this.panel_example.Size = new System.Drawing.Size(178, 114);
		this.panel_example.TabIndex = 0;
		this.panel_example.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_example_Paint);
		// 
		// cb_right
		// 
		this.cb_right.Location = new System.Drawing.Point(40, 334);
		this.cb_right.Name = "";
		this.cb_right.Size = new System.Drawing.Size(11, 16);
		this.cb_right.TabIndex = 4;
		this.cb_right.Text = "";
		this.cb_right.Visible = false;
		this.cb_right.CheckedChanged += new System.EventHandler(this.cb_right_CheckedChanged);
		// 
		// group_preset
		// 
		this.group_preset.Controls.Add(this.btn_outline);
		this.group_preset.Controls.Add(this.btn_none);
		this.group_preset.Location = new System.Drawing.Point(264, 19);
		this.group_preset.Name = "";
		this.group_preset.Size = new System.Drawing.Size(287, 88);
		this.group_preset.TabIndex = 1;
		this.group_preset.TabStop = false;
		this.group_preset.Text = "";
		// 
		// btn_outline
		// 
		this.btn_outline.Image = ImageResources.BitmapResource17;
		this.btn_outline.Location = new System.Drawing.Point(85, 24);
		this.btn_outline.Name = "";
		this.btn_outline.Size = new System.Drawing.Size(45, 40);
		this.btn_outline.TabIndex = 7;
		this.btn_outline.UseVisualStyleBackColor = true;
		this.btn_outline.Click += new System.EventHandler(this.btn_outline_Click);
		// 
		// btn_none
		// 
		this.btn_none.Image = ImageResources.BitmapResource3;
		this.btn_none.Location = new System.Drawing.Point(16, 24);
		this.btn_none.Name = "";
		this.btn_none.Size = new System.Drawing.Size(45, 40);
		this.btn_none.TabIndex = 6;
		this.btn_none.UseVisualStyleBackColor = true;
		this.btn_none.Click += new System.EventHandler(this.btn_none_Click);
		// 
		// cb_left
		// 
		this.cb_left.Location = new System.Drawing.Point(40, 334);
		this.cb_left.Name = "";
		this.cb_left.Size = new System.Drawing.Size(11, 16);
		this.cb_left.TabIndex = 3;
		this.cb_left.Text = "";
		this.cb_left.Visible = false;
		this.cb_left.CheckedChanged += new System.EventHandler(this.cb_left_CheckedChanged);
		// 
		// cb_bottom
		// 
		this.cb_bottom.Location = new System.Drawing.Point(40, 334);
		this.cb_bottom.Name = "";
		this.cb_bottom.Size = new System.Drawing.Size(11, 16);
		this.cb_bottom.TabIndex = 1;
		this.cb_bottom.Text = "";
		this.cb_bottom.Visible = false;
		this.cb_bottom.CheckedChanged += new System.EventHandler(this.cb_bottom_CheckedChanged);
		// 
		// cb_top
		// 
		this.cb_top.Location = new System.Drawing.Point(40, 334);
		this.cb_top.Name = "";
		this.cb_top.Size = new System.Drawing.Size(11, 16);
		this.cb_top.TabIndex = 2;
		this.cb_top.Text = "";
		this.cb_top.Visible = false;
		this.cb_top.CheckedChanged += new System.EventHandler(this.cb_top_CheckedChanged);
		// 
		// tabPagePat
		// 
		this.tabPagePat.BackColor = System.Drawing.Color.White;
		this.tabPagePat.Controls.Add(this.panel_BackGround);
		this.tabPagePat.Controls.Add(this.lb_backGround);
		this.tabPagePat.Controls.Add(this.cb_oblique);
		this.tabPagePat.Controls.Add(this.cb_reverseOblique);
		this.tabPagePat.Location = new System.Drawing.Point(4, 22);
		this.tabPagePat.Name = "";
		this.tabPagePat.Size = new System.Drawing.Size(577, 403);
		this.tabPagePat.TabIndex = 4;
		this.tabPagePat.Text = "";
		// 
		// panel_BackGround
		// 
		this.panel_BackGround.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
		this.panel_BackGround.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.panel_BackGround.Location = new System.Drawing.Point(16, 76);
		this.panel_BackGround.Name = "";
		this.panel_BackGround.Size = new System.Drawing.Size(114, 18);
		this.panel_BackGround.TabIndex = 18;
		this.panel_BackGround.Click += new System.EventHandler(this.panel_BackGround_Click);
		// 
		// lb_backGround
		// 
		this.lb_backGround.Location = new System.Drawing.Point(13, 59);
		this.lb_backGround.Name = "";
		this.lb_backGround.Size = new System.Drawing.Size(135, 16);
		this.lb_backGround.TabIndex = 17;
		this.lb_backGround.Text = "";
		// 
		// cb_oblique
		// 
		this.cb_oblique.Location = new System.Drawing.Point(16, 32);
		this.cb_oblique.Name = "";
		this.cb_oblique.Size = new System.Drawing.Size(104, 24);
		this.cb_oblique.TabIndex = 12;
		this.cb_oblique.Text = "";
		// 
		// cb_reverseOblique
		// 
		this.cb_reverseOblique.Location = new System.Drawing.Point(16, 8);
		this.cb_reverseOblique.Name = "";
		this.cb_reverseOblique.Size = new System.Drawing.Size(104, 24);
		this.cb_reverseOblique.TabIndex = 11;
		this.cb_reverseOblique.Text = "";
		this.cb_reverseOblique.CheckedChanged += new System.EventHandler(this.cb_reverseOblique_CheckedChanged);
		// 
		// panel_buttons
		// 
		this.panel_buttons.Controls.Add(this.btnOK);
		this.panel_buttons.Controls.Add(this.splitter_buttons);
		this.panel_buttons.Controls.Add(this.btnCancel);
		this.panel_buttons.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.panel_buttons.Location = new System.Drawing.Point(0, 394);
		this.panel_buttons.Name = "";
		this.panel_buttons.Padding = new System.Windows.Forms.Padding(10, 7, 2, 5);
		this.panel_buttons.Size = new System.Drawing.Size(585, 35);
		this.panel_buttons.TabIndex = 4;
		// 
		// btnOK
		// 
		this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOK.Dock = System.Windows.Forms.DockStyle.Right;
		this.btnOK.Location = new System.Drawing.Point(415, 7);
		this.btnOK.Name = "";
		this.btnOK.Size = new System.Drawing.Size(80, 23);
		this.btnOK.TabIndex = 1;
		this.btnOK.Text = "";
		this.btnOK.UseVisualStyleBackColor = true;
		this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
		// 
		// splitter_buttons
		// 
		this.splitter_buttons.Dock = System.Windows.Forms.DockStyle.Right;
		this.splitter_buttons.Enabled = false;
		this.splitter_buttons.Location = new System.Drawing.Point(495, 7);
		this.splitter_buttons.Name = "";
		this.splitter_buttons.Size = new System.Drawing.Size(8, 23);
		this.splitter_buttons.TabIndex = 2;
		this.splitter_buttons.TabStop = false;
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Dock = System.Windows.Forms.DockStyle.Right;
		this.btnCancel.Location = new System.Drawing.Point(503, 7);
		this.btnCancel.Name = "";
		this.btnCancel.Size = new System.Drawing.Size(80, 23);
		this.btnCancel.TabIndex = 1;
		this.btnCancel.Text = "";
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
		// 
		// CellFormatDialog
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(585, 429);
		this.Controls.Add(this.panel_buttons);
		this.Controls.Add(this.tabControlProp);
		this.Font = new System.Drawing.Font("", 8.25F);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Name = "";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "";
		this.tabControlProp.ResumeLayout(false);
		this.tabPageOther.ResumeLayout(false);
		this.tabPageOther.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.numDecimalPlaces)).EndInit();
		this.gbSample.ResumeLayout(false);
		this.tabPageNum.ResumeLayout(false);
		this.gb_FormatForm.ResumeLayout(false);
		this.gb_FormatClass.ResumeLayout(false);
		this.tabPageFont.ResumeLayout(false);
		this.tabPageFont.PerformLayout();
		this.gb_example.ResumeLayout(false);
		this.tabPageBorder.ResumeLayout(false);
		this.gb_linecolor.ResumeLayout(false);
		this.gb_style.ResumeLayout(false);
		this.group_preset.ResumeLayout(false);
		this.tabPagePat.ResumeLayout(false);
		this.panel_buttons.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	#region 对齐属性
	/// <summary>
	/// Reads and writes the selected index of comboBox_NumType; an out-of-range value makes the
	/// ComboBox throw.
	/// </summary>
	public int HorizontalAlignIndex
	{
		get {return comboBox_NumType.SelectedIndex;}
		set {comboBox_NumType.SelectedIndex = value;}
	}

	/// <summary>
	/// Reads and writes the selected index of cb_decimalPlaces, which Init sets to 1.
	/// </summary>
	public int VerticalAlignIndex
	{
		get {return cb_decimalPlaces.SelectedIndex;}
		set {cb_decimalPlaces.SelectedIndex = value;}
	}

	/// <summary>
	/// Backed by cb_useDot, the same checkbox as WrapTextChecked.
	/// </summary>
	public bool WrapText
	{
		get {return cb_useDot.Checked;}
		set {cb_useDot.Checked = value;}
	}

	/// <summary>
	/// Read-only view of cb_negRed; MergeCells below is the write-only side of the same checkbox.
	/// </summary>
	public bool FormatTextColor
	{
		get {return cb_negRed.Checked;}
	}

	public bool MergeCells
	{
		set {cb_negRed.Checked = value;}
	}

	/// <summary>
	/// Backed by cb_leaderZero, the same checkbox as ShrinkToFitChecked.
	/// </summary>
	public bool ShrinkToFit
	{
		get {return cb_leaderZero.Checked;}
		set {cb_leaderZero.Checked = value;}
	}

	public bool WrapTextChecked
	{
		get {return cb_useDot.Checked;}
		set {cb_useDot.Checked = value;}
	}

	public bool ShrinkToFitChecked
	{
		get {return cb_leaderZero.Checked;}
		set {cb_leaderZero.Checked = value;}
	}
	#endregion

	#region 字体属性
	/// <summary>
	/// The getter builds a new Font on each call, so the caller owns it and should dispose it.
	/// </summary>
	public Font SelectedFont
	{
		get {return new Font(fname, fsize, fstyle);}
		set
		{
			Font font = value;
			fname = font.FontFamily;
			fsize = font.Size;
			fstyle = font.Style;
			// Only the whole part of the size is used to find the list item. Once initialized,
			// selecting that item rewrites txt_fontSize and UpdatePreview re-reads fsize, so a
			// size of 10.5 comes back as 10.
			int size = (int)fsize;
			// FindString matches the first name that starts with the given text and is
			// case-insensitive; with no match the index is -1, and the name handler ignores it.
			lb_name.SelectedIndex = lb_name.FindString(fname.Name);
			textBoxFontChange(size);
			bool bold = (font.Style & FontStyle.Bold) == FontStyle.Bold;
			bool italic = (font.Style & FontStyle.Italic) == FontStyle.Italic;
			if (bold && italic)
				lb_style.SelectedIndex = 3;
			else if (bold)
				lb_style.SelectedIndex = 2;
			else if (italic)
				lb_style.SelectedIndex = 1;
			else
				lb_style.SelectedIndex = 0;
			// Strikeout and underline are only ever switched on here, so a box that is already
			// checked stays checked when the new font lacks the effect.
			if (FontStyle.Strikeout.Equals(FontStyle.Strikeout & font.Style))
				cb_strIKe.Checked = true;
			if (FontStyle.Underline.Equals(FontStyle.Underline & font.Style))
				cb_underLine.Checked = true;
		}
	}

	//选中字号，列表中没有时按大小插入
	private void textBoxFontChange(int getData)
	{
		// Selects the size if its text is already listed; otherwise it inserts the size after the
		// last listed size that is smaller. Every item must parse as an integer.
		int index = lb_size.FindStringExact(getData.ToString());
		if (index != -1)
		{
			lb_size.SelectedIndex = index;
			return;
		}
		int insertAt = -1;
		int count = lb_size.Items.Count;
		for (int i = 0; i < count; i++)
		{
			int value = int.Parse((string)lb_size.Items[i]);
			if (getData > value)
				insertAt = i;
		}
		// Example: with items 8, 10, 12 and size 11, insertAt ends on the 10 at index 1, so 11
		// goes in at index 2. A size below every item gives -1 + 1 = 0.
		insertAt++;
		lb_size.Items.Insert(insertAt, getData.ToString());
		lb_size.SelectedIndex = insertAt;
	}

	/// <summary>
	/// This hides Form.Tag with new, so code that holds the dialog as a Form reaches the base Tag
	/// instead. It holds the cell value used for the format samples.
	/// </summary>
	public new object Tag
	{
		get {return current;}
		set {current = value;}
	}

	public string FormatText
	{
		get {return currentName;}
		set {currentName = value;}
	}

	public Color FontColor
	{
		get {return tColor;}
		set 
		{
			tColor = value;
			// The value is painted onto the swatch because UpdatePreview reads the font color back
			// from lb_example.
			lb_example.BackColor  = tColor ;
		}
	}
	
	public Color BackgroundColor
	{
		get {return backOfColor;}
		set 
		{
			backOfColor = value;
			// An Empty color is shown as a white swatch, which UpdatePreview then reads back as no
			// background.
			if (!backOfColor.IsEmpty )
				panel_BackGround.BackColor = backOfColor;
			else
				panel_BackGround.BackColor = Color.White ;
		}
	}

	public bool FillFlag
	{
		get {return cb_reverseOblique.Checked;}
		set {cb_reverseOblique.Checked = value;}
	}
	#endregion

	private void btnCancel_Click(object sender, EventArgs e)
	{
		// Setting DialogResult before Close is what lets ShowDialog return Cancel.
		DialogResult = DialogResult.Cancel;
		Close();
	}

	private void btnOK_Click(object sender, EventArgs e)
	{
		// Each category sets FormatText from its own pattern store. The negative, date and time
		// branches index their lists with the visible list's SelectedIndex, which the category
		// handlers set to 0 or more. If no category is selected, FormatText is left unchanged.
		string category = (string)lstCategory.SelectedItem;
		if (category == "")
			FormatText = "";
		else if (category == "")
			FormatText = (string)borderString[lstNegative.SelectedIndex];
		else if (category == "")
			FormatText = (string)borderString[lstNegative.SelectedIndex];
		else if (category == "")
			FormatText = borderOneness;
		else if (category == "")
			FormatText = (string)borderOblique[lstDate.SelectedIndex];
		else if (category == "")
			FormatText = (string)borderVLineFormat[lstTime.SelectedIndex];
		else if (category == "")
			FormatText = borderDiagonal;
		else if (category == "")
			FormatText = borderReverseDiagonal;
		else if (category == "")
			FormatText = "";
		DialogResult = DialogResult.OK;
		Close();
	}

	#region 字体属性变化函数
	private void lb_example_Click(object sender, EventArgs e)
	{
		// The one colorDlg is shared by all three color pickers, so it opens on the last color
		// chosen in any of them.
		DialogResult result = colorDlg.ShowDialog(lb_example);
		if (result.Equals(DialogResult.OK))
			lb_example.BackColor = colorDlg.Color;
		// The preview is refreshed even when the dialog is cancelled; this does nothing harmful
		// because the swatch is unchanged.
		UpdatePreview();
	}

	private void txt_fontSize_TextChanged(object sender, EventArgs e)
	{
		UpdatePreview();
	}

	private void lb_name_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Index -1 can occur, for example after a font-name lookup fails in SelectedFont, and is
		// ignored.
		if (lb_name.SelectedIndex < 0)
			return;
		txt_fontName.Text = lb_name.Items[lb_name.SelectedIndex].ToString();
		UpdatePreview();
	}

	private void lb_style_SelectedIndexChanged(object sender, EventArgs e)
	{
		txt_fontStyle.Text = lb_style.Items[lb_style.SelectedIndex].ToString();
		UpdatePreview();
	}

	private void lb_size_SelectedIndexChanged(object sender, EventArgs e)
	{
		// This only sets the text; the preview update comes through txt_fontSize_TextChanged.
		txt_fontSize.Text = lb_size.Items[lb_size.SelectedIndex].ToString();
	}

	private void cb_underLine_CheckedChanged(object sender, EventArgs e)
	{
		UpdatePreview();
	}

	private void cb_strIKe_CheckedChanged(object sender, EventArgs e)
	{
		UpdatePreview();
	}
	#endregion

	private void panel_BackGround_Click(object sender, EventArgs e)
	{
		// Picks the background swatch color, which UpdatePreview turns into backOfColor under its
		// white-means-none rule.
		DialogResult result = colorDlg.ShowDialog(lb_example);
		if (result.Equals(DialogResult.OK))
			panel_BackGround.BackColor = colorDlg.Color;
		UpdatePreview();
	}

	#region 边框
	private void panel_example_Paint(object sender, PaintEventArgs e)
	{
		Graphics g = e.Graphics;
		DrawBorders(g);
	}

	private void lb_style2LB_DrawItem(object sender, DrawItemEventArgs e)
	{
		Graphics g = e.Graphics;
		// Each list item draws its line sample in lb_style2's color, 5 px below the item's top and
		// from x 10 to 75, in the same index order that GetSelectedLineType maps.
		lb_style2LB.DrawMode = DrawMode.OwnerDrawFixed;
		e.DrawBackground();
		int index = e.Index;
		Point start = new Point(10, 5 + e.Bounds.Y);
		Point end = new Point(75, 5 + e.Bounds.Y);
		Pen pen = new Pen(lb_style2.BackColor, 1f);
		switch (index)
		{
			case 1:
				pen.DashStyle = DashStyle.Dot;
				break;
			case 2:
				pen.DashStyle = DashStyle.Dash;
				break;
			case 3:
				pen.DashStyle = DashStyle.DashDot;
				break;
			case 4:
				pen.DashStyle = DashStyle.DashDotDot;
				break;
			case 5:
				pen.DashStyle = DashStyle.Solid;
				break;
			case 6:
				pen.DashStyle = DashStyle.Dot;
				pen.Width = 2f;
				break;
			case 7:
				pen.DashStyle = DashStyle.Dash;
				pen.Width = 2f;
				break;
			case 8:
				pen.DashStyle = DashStyle.DashDot;
				pen.Width = 2f;
				break;
			case 9:
				pen.DashStyle = DashStyle.DashDotDot;
				pen.Width = 2f;
				break;
			case 10:
				pen.DashStyle = DashStyle.Solid;
				pen.Width = 2f;
				break;
			case 11:
				pen.DashStyle = DashStyle.Solid;
				pen.Width = 3f;
				break;
		}
		// Item 0 has no line, so its caption is drawn as text instead.
		if (index != 0)
		{
			g.DrawLine(pen, start, end);
		}
		else
		{
			Brush brush = new SolidBrush(Color.Black);
			g.DrawString("", e.Font, brush, e.Bounds);
			brush.Dispose();
		}
		pen.Dispose();
		e.DrawFocusRectangle();
	}

	private void lb_style2_Click(object sender, EventArgs e)
	{
		// Invalidate redraws the samples in the new color; borders already set keep their old
		// color until their checkbox is switched on again.
		DialogResult result = colorDlg.ShowDialog(lb_style2);
		if (result.Equals(DialogResult.OK))
		{
			lb_style2.BackColor = colorDlg.Color;
			lb_style2LB.Invalidate();
		}
	}

	private void SetBorder(int index, bool on)
	{
		// Skips updates while ApplyStyle is ticking checkboxes, so the loaded styles are not
		// replaced with the current list choice.
		if (!initialized)
			return;
		if (on)
		{
			// Color and line type are captured when the border is switched on, so later changes to
			// the style list or color do not restyle existing borders.
			styles[index].Color = lb_style2.BackColor;
			styles[index].Style = GetSelectedLineType();
		}
		else
		{
			styles[index].Color = Color.Empty;
			styles[index].Style = BorderLineType.None;
		}
		panel_example.Invalidate();
	}

	private void cb_bottom_CheckedChanged(object sender, EventArgs e)
	{
		// The checkbox handlers map bottom, top, left, right, horizontal and vertical to entries 0
		// through 5.
		SetBorder(0, cb_bottom.Checked);
	}

	private void cb_top_CheckedChanged(object sender, EventArgs e)
	{
		SetBorder(1, cb_top.Checked);
	}

	private void cb_left_CheckedChanged(object sender, EventArgs e)
	{
		SetBorder(2, cb_left.Checked);
	}

	private void cb_right_CheckedChanged(object sender, EventArgs e)
	{
		SetBorder(3, cb_right.Checked);
	}

	private void cb_horLine_CheckedChanged(object sender, EventArgs e)
	{
		SetBorder(4, cb_horLine.Checked);
	}

	private void cb_verLine_CheckedChanged(object sender, EventArgs e)
	{
		SetBorder(5, cb_verLine.Checked);
	}

	private void btn_none_Click(object sender, EventArgs e)
	{
		// CheckedChanged fires only for boxes that actually change, so only borders that were on
		// go through SetBorder.
		cb_bottom.Checked = false;
		cb_top.Checked = false;
		cb_left.Checked = false;
		cb_right.Checked = false;
		cb_horLine.Checked = false;
		cb_verLine.Checked = false;
	}

	private void btn_outline_Click(object sender, EventArgs e)
	{
		// Edges that are already checked raise no event and keep their earlier style; only edges
		// newly switched on take the current style and color.
		cb_bottom.Checked = true;
		cb_top.Checked = true;
		cb_left.Checked = true;
		cb_right.Checked = true;
		cb_horLine.Checked = false;
		cb_verLine.Checked = false;
	}

	private void btn_left_Click(object sender, EventArgs e)
	{
		// The image buttons toggle the hidden checkboxes, whose CheckedChanged handlers do the
		// real work.
		cb_left.Checked = !cb_left.Checked;
	}

	private void btn_right_Click(object sender, EventArgs e)
	{
		cb_right.Checked = !cb_right.Checked;
	}

	private void btn_bottom_Click(object sender, EventArgs e)
	{
		cb_bottom.Checked = !cb_bottom.Checked;
	}

	private void btn_top_Click(object sender, EventArgs e)
	{
		cb_top.Checked = !cb_top.Checked;
	}

	private void btn_verLine_Click(object sender, EventArgs e)
	{
		cb_verLine.Checked = !cb_verLine.Checked;
	}

	private void btn_horLine_Click(object sender, EventArgs e)
	{
		cb_horLine.Checked = !cb_horLine.Checked;
	}

	public void ApplyStyle(CellStyle cs)
	{
		// BorderType values 0 to 5 are cast from the loop index, so the enum order must match the
		// styles array.
		for (int i = 0; i < 6; i++)
		{
			styles[i].Style = cs.GetBorderLineType((BorderType)i);
			styles[i].Color = cs.GetBorderColor((BorderType)i);
		}
		// initialized is turned off so the Checked changes below do not run SetBorder. Boxes are
		// only switched on, never off, so a box that is already checked stays checked when the
		// style has no border there.
		initialized = false;
		if (styles[0].Style != BorderLineType.None)
			cb_bottom.Checked = true;
		if (styles[1].Style != BorderLineType.None)
			cb_top.Checked = true;
		if (styles[2].Style != BorderLineType.None)
			cb_left.Checked = true;
		if (styles[3].Style != BorderLineType.None)
			cb_right.Checked = true;
		if (styles[4].Style != BorderLineType.None)
			cb_horLine.Checked = true;
		if (styles[5].Style != BorderLineType.None)
			cb_verLine.Checked = true;
		initialized = true;
	}

	public void SaveStyle(CellStyle cs)
	{
		for (int i = 0; i < 6; i++)
		{
			// All six entries are written back, including None and Empty for borders that are
			// switched off.
			cs.SetBorderLine((BorderType)i, styles[i].Style);
			cs.SetBorderColor((BorderType)i, styles[i].Color);
		}
	}
	#endregion

	private void cb_reverseOblique_CheckedChanged(object sender, EventArgs e)
	{
		flag = cb_reverseOblique.Checked;
	}

	#region 数字格式
	private void lstCategory_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Hides every option, then each branch matches one category, shows its controls and
		// rebuilds that category's pattern and sample.
		HideNumberOptions();
		string category = (string)lstCategory.SelectedItem;
		if (category == "")
		{
			ShowGeneralSample();
			return;
		}
		if (category == "")
		{
			lblDecimalPlaces.Visible = true;
			numDecimalPlaces.Visible = true;
			chkThousands.Visible = true;
			lblNegative.Visible = true;
			lstNegative.Visible = true;
			UpdateNumberFormats();
			return;
		}
		if (category == "")
		{
			lblDecimalPlaces.Visible = true;
			numDecimalPlaces.Visible = true;
			cbCurrencySymbol.Visible = true;
			lblCurrencySymbol.Visible = true;
			lblNegative.Visible = true;
			lstNegative.Visible = true;
			UpdateCurrencyFormats();
			return;
		}
		if (category == "")
		{
			lblDecimalPlaces.Visible = true;
			numDecimalPlaces.Visible = true;
			cbCurrencySymbol.Visible = true;
			lblCurrencySymbol.Visible = true;
			UpdateAccountingFormat();
			return;
		}
		if (category == "")
		{
			lblType.Visible = true;
			lstDate.Visible = true;
			UpdateDateSample();
			return;
		}
		if (category == "")
		{
			lblType.Visible = true;
			lstTime.Visible = true;
			UpdateTimeSample();
			return;
		}
		if (category == "")
		{
			lblDecimalPlaces.Visible = true;
			numDecimalPlaces.Visible = true;
			UpdatePercentageFormat();
			return;
		}
		if (category == "")
		{
			// This branch clears the description text before showing the decimal-place control.
			lblDescription.Text = "";
			lblDecimalPlaces.Visible = true;
			numDecimalPlaces.Visible = true;
			UpdateScientificFormat();
			return;
		}
		if (category == "")
		{
			Color color = Color.Empty;
			// This branch formats the sample with a fixed pattern and stores no pattern for
			// btnOK_Click.
			lblSample.Text = CellValueFormatter.FormatValue(Tag, "", ref color);
			return;
		}
		if (category == "")
		{
			// This branch only reveals the type box and list; it builds no pattern and renders no
			// sample.
			lblType.Visible = true;
			txtCustom.Visible = true;
			lstCustom.Visible = true;
		}
	}

	private void ShowGeneralSample()
	{
		// Shows the raw value with no pattern, or nothing when there is no value.
		if (Tag != null)
			lblSample.Text = Tag.ToString();
		else
			lblSample.Text = "";
	}

	private void UpdateNumberFormats()
	{
		// The previous negative-format choice is carried into the rebuilt list, with -1 treated as
		// the first entry.
		int selected = lstNegative.SelectedIndex;
		if (selected < 0)
			selected = 0;
		string pattern;
		if (chkThousands.Checked)
			pattern = "";
		else
			pattern = "";
		int decimals = (int)numDecimalPlaces.Value;
		// The decimal part is a separator plus the first n characters of decimalZeros; for example
		// 2 decimal places adds two of them.
		if (decimals > 0)
			pattern = pattern + "" + decimalZeros.Substring(0, decimals);
		FillNegativeFormats(pattern, selected);
	}

	private void UpdateCurrencyFormats()
	{
		int selected = lstNegative.SelectedIndex;
		if (selected < 0)
			selected = 0;
		string pattern = "";
		int decimals = (int)numDecimalPlaces.Value;
		if (decimals > 0)
			pattern = pattern + "" + decimalZeros.Substring(0, decimals);
		// Index 0 is the blank entry and -1 means no selection, so neither one adds a symbol
		// prefix.
		if (cbCurrencySymbol.SelectedIndex > 0)
			pattern = (string)borderNumberString[cbCurrencySymbol.SelectedIndex] + "" + pattern;
		FillNegativeFormats(pattern, selected);
	}

	//生成负数格式列表并刷新示例
	private void FillNegativeFormats(string pattern, int selected)
	{
		// Builds five negative-number variants of the pattern, fills lstNegative with each applied
		// to -1234, and selects the given index, which must be below 5.
		borderString.Clear();
		borderString.Add(pattern + "" + pattern + "");
		borderString.Add(pattern + "" + pattern + "");
		borderString.Add(pattern + "" + pattern);
		borderString.Add(pattern + "");
		borderString.Add(pattern + "" + pattern + "");
		int sample = -1234;
		lstNegative.Items.Clear();
		Color color = Color.Empty;
		for (int i = 0; i < borderString.Count; i++)
		{
			string text = CellValueFormatter.FormatInt(sample, (string)borderString[i], ref color);
			// When the formatter reports a color, a marker is appended to the item text;
			// lstNegative_DrawItem looks for it, paints the item red and strips the marker.
			if (!color.IsEmpty)
				text += "";
			lstNegative.Items.Add(text);
			// The ref color carries out of each call, so it is reset so one red variant does not
			// mark the next one.
			color = Color.Empty;
		}
		lstNegative.SelectedIndex = selected;
		lblSample.Text = CellValueFormatter.FormatValue(Tag, (string)borderString[lstNegative.SelectedIndex], ref color);
	}

	private void UpdateAccountingFormat()
	{
		string pattern = "";
		int decimals = (int)numDecimalPlaces.Value;
		if (decimals > 0)
			pattern = pattern + "" + decimalZeros.Substring(0, decimals);
		// With a symbol chosen, the symbol is placed in both the positive part and the closing
		// part of the accounting pattern; without one, pattern pieces alone make up the string.
		if (cbCurrencySymbol.SelectedIndex > 0)
		{
			pattern = "" + (string)borderNumberString[cbCurrencySymbol.SelectedIndex] + "" + pattern;
			borderOneness = string.Concat(new string[] { pattern, "", pattern, "", (string)borderNumberString[cbCurrencySymbol.SelectedIndex], "" });
		}
		else
		{
			borderOneness = string.Concat(new string[] { pattern, "", pattern, "", pattern, "" });
		}
		Color color = Color.Empty;
		lblSample.Text = CellValueFormatter.FormatValue(Tag, borderOneness, ref color);
	}

	private void UpdatePercentageFormat()
	{
		string pattern = "";
		int decimals = (int)numDecimalPlaces.Value;
		if (decimals > 0)
			pattern = pattern + "" + decimalZeros.Substring(0, decimals);
		pattern += "";
		// Stored so btnOK_Click can apply it and SyncFromFormat can compare FormatText against it.
		borderDiagonal = pattern;
		Color color = Color.Empty;
		lblSample.Text = CellValueFormatter.FormatValue(Tag, borderDiagonal, ref color);
	}

	private void UpdateScientificFormat()
	{
		string pattern = "";
		int decimals = (int)numDecimalPlaces.Value;
		if (decimals > 0)
			pattern = pattern + "" + decimalZeros.Substring(0, decimals);
		pattern += "";
		// Stored for the same apply-and-compare use as the percentage pattern.
		borderReverseDiagonal = pattern;
		Color color = Color.Empty;
		lblSample.Text = CellValueFormatter.FormatValue(Tag, borderReverseDiagonal, ref color);
	}

	private void UpdateDateSample()
	{
		// Defaults to the first pattern. Setting SelectedIndex re-enters through
		// lstDate_SelectedIndexChanged, but the second call finds an index of 0 or more and just
		// renders the sample.
		if (lstDate.SelectedIndex < 0)
			lstDate.SelectedIndex = 0;
		Color color = Color.Empty;
		lblSample.Text = CellValueFormatter.FormatValue(Tag, (string)borderOblique[lstDate.SelectedIndex], ref color);
	}

	private void UpdateTimeSample()
	{
		if (lstTime.SelectedIndex < 0)
			lstTime.SelectedIndex = 0;
		Color color = Color.Empty;
		lblSample.Text = CellValueFormatter.FormatValue(Tag, (string)borderVLineFormat[lstTime.SelectedIndex], ref color);
	}

	private void numDecimalPlaces_ValueChanged(object sender, EventArgs e)
	{
		// Only the branch for the category on screen rebuilds its pattern. SyncFromFormat also
		// triggers this when it sets Value to a different number.
		if ((string)lstCategory.SelectedItem == "")
			UpdateNumberFormats();
		if ((string)lstCategory.SelectedItem == "")
			UpdateCurrencyFormats();
		if ((string)lstCategory.SelectedItem == "")
			UpdateAccountingFormat();
		if ((string)lstCategory.SelectedItem == "")
			UpdatePercentageFormat();
		if ((string)lstCategory.SelectedItem == "")
			UpdateScientificFormat();
	}

	private void chkThousands_CheckedChanged(object sender, EventArgs e)
	{
		// Runs for any category, so in SyncFromFormat toggling this box rebuilds borderString as a
		// side effect.
		UpdateNumberFormats();
	}

	private void cbCurrencySymbol_SelectedIndexChanged(object sender, EventArgs e)
	{
		// This also fires while InitNumberFormats sets the first index; no category is selected
		// then, so SelectedItem is null and neither branch runs.
		if ((string)lstCategory.SelectedItem == "")
			UpdateCurrencyFormats();
		if ((string)lstCategory.SelectedItem == "")
			UpdateAccountingFormat();
	}

	private void lstNegative_SelectedIndexChanged(object sender, EventArgs e)
	{
		Color color = Color.Empty;
		// Re-renders the sample with the negative variant at the new index for the number and
		// currency categories.
		if ((string)lstCategory.SelectedItem == "")
			lblSample.Text = CellValueFormatter.FormatValue(Tag, (string)borderString[lstNegative.SelectedIndex], ref color);
		if ((string)lstCategory.SelectedItem == "")
			lblSample.Text = CellValueFormatter.FormatValue(Tag, (string)borderString[lstNegative.SelectedIndex], ref color);
	}

	private void lstTime_SelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateTimeSample();
	}

	private void lstDate_SelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateDateSample();
	}

	private void lstNegative_DrawItem(object sender, DrawItemEventArgs e)
	{
		// Draws the item in red if it carries the marker that FillNegativeFormats adds for colored
		// variants, then draws it without the marker.
		lstNegative.DrawMode = DrawMode.OwnerDrawFixed;
		e.DrawBackground();
		Brush brush = Brushes.Black;
		if (lstNegative.Items[e.Index].ToString().IndexOf("") >= 0)
			brush = Brushes.Red;
		e.Graphics.DrawString(lstNegative.Items[e.Index].ToString().Replace("", ""), e.Font, brush, e.Bounds, StringFormat.GenericDefault);
		e.DrawFocusRectangle();
	}

	//根据当前格式字符串选中对应的分类
	internal void SyncFromFormat()
	{
		// Works out the category and options from FormatText by regenerating each candidate
		// pattern and comparing strings exactly, so a format written any other way falls through
		// to later checks. A null format clears the category selection.
		if (FormatText == null)
		{
			lstCategory.SelectedIndex = -1;
			return;
		}
		if (FormatText == "")
		{
			lstCategory.SelectedItem = "";
			return;
		}
		if (FormatText == "")
		{
			lstCategory.SelectedItem = "";
			return;
		}
		// Date and time values are looked up in the date list first, then the time list. With no
		// match, the non-number check below returns without selecting anything.
		if (Tag is DateTime)
		{
			for (int i = 0; i < borderOblique.Count; i++)
			{
				if (FormatText == (string)borderOblique[i])
				{
					lstCategory.SelectedItem = "";
					lstDate.SelectedIndex = i;
					return;
				}
			}
			for (int i = 0; i < borderVLineFormat.Count; i++)
			{
				if (FormatText == (string)borderVLineFormat[i])
				{
					lstCategory.SelectedItem = "";
					lstTime.SelectedIndex = i;
					return;
				}
			}
		}
		if (!(Tag is int) && !(Tag is double) && Tag != null)
			return;
		Color color = Color.Empty;
		// The value is formatted with the current pattern and trimmed, and the decimal count is
		// read from the rendered text rather than from the pattern.
		string text = CellValueFormatter.FormatValue(Tag, FormatText, ref color).Trim();
		int decimals = 0;
		string pattern = "";
		Match match = Regex.Match(text, pattern, RegexOptions.Compiled);
		// The match is one character longer than the decimal count; for example a four-character
		// match gives 3 decimal places.
		if (match.Success)
			decimals = match.Value.Length - 1;
		numDecimalPlaces.Value = decimals;
		// The percentage and scientific patterns are rebuilt with the inferred decimal count
		// before they are compared, because those fields hold whatever was generated last.
		UpdatePercentageFormat();
		if (FormatText == borderDiagonal)
		{
			lstCategory.SelectedItem = "";
			return;
		}
		UpdateScientificFormat();
		if (FormatText == borderReverseDiagonal)
		{
			lstCategory.SelectedItem = "";
			return;
		}
		pattern = "";
		match = Regex.Match(text, pattern, RegexOptions.Compiled);
		if (match.Success)
		{
			// The matched text is taken as a currency symbol and looked up in borderNumberString;
			// with no match the index is -1 and the combo is left with no selection.
			cbCurrencySymbol.SelectedIndex = borderNumberString.IndexOf(match.Value);
			chkThousands.Checked = true;
			UpdateAccountingFormat();
			// An exact accounting match wins; otherwise the value is treated as currency, and a
			// negative variant is selected only if FormatText equals one of the five rebuilt
			// patterns.
			if (borderOneness == FormatText)
			{
				lstCategory.SelectedItem = "";
				chkThousands.Checked = true;
				return;
			}
			lstCategory.SelectedItem = "";
			UpdateCurrencyFormats();
			int currencyIndex = borderString.IndexOf(FormatText);
			if (currencyIndex >= 0)
				lstNegative.SelectedIndex = currencyIndex;
			return;
		}
		// The separator counts only when it appears after the first character; when it is absent
		// (-1) or at position 0, the thousands box is cleared.
		if (FormatText.IndexOf("") <= 0)
			chkThousands.Checked = false;
		else
			chkThousands.Checked = true;
		lstCategory.SelectedItem = "";
		UpdateNumberFormats();
		// A format that matches none of the five rebuilt number variants keeps the number category
		// but leaves the previous negative selection.
		int numberIndex = borderString.IndexOf(FormatText);
		if (numberIndex >= 0)
			lstNegative.SelectedIndex = numberIndex;
	}
	#endregion
}
