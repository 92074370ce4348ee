/*
 * Holds the state and setup of a spreadsheet user control that draws its own grid. The constructor
 * and ClearAll build the same pieces: a left-docked sheet tab strip holding one worksheet, a
 * formula engine tied to a reference evaluator, hashtables for cell values, formats and comments,
 * a default cell style, and scroll bars sized from the active sheet. The in-place text editor, an
 * off-screen second text box and the suggestion list box are built only if they do not exist yet,
 * so calling ClearAll again reuses them. The public properties are thin wrappers over private
 * fields or the tab strip, and most of them repaint the control after a change. Changing the
 * active sheet first clamps the index, then refreshes, then switches the sheet.
 */
namespace Spire.Spreadsheet.Forms
{
    #region Using directives

    using System;
    using System.Drawing;
    using Font = System.Drawing.Font;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Windows.Forms;
    using System.Drawing.Design;
    using System.Threading;

    using Spire.Spreadsheet.Forms.Collections;
    using Spire.Spreadsheet.Forms.Utility;

    #endregion

    /// <summary>
    /// The spreadsheet control.
    /// </summary>
    public partial class Spreadsheet : UserControl
    {
        #region Constants

        /// <summary>
        /// Sizing and limit constants; the internal ones can be read by other classes in this
        /// assembly as well as by the other parts of this partial class.
        /// </summary>
        private const int DefaultHeaderSize = 20;
        private const int DefaultColumnWidth = 80;
        internal const int HeaderWidth = 20;
        internal const int HeaderHeight = 20;
        private const int MaxRows = 10000;
        internal const int LeftButtonUpMessage = 514;
        internal const int MinimumSelectionCount = 1;

        #endregion

        #region Fields

        // Defaults
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The tab strip that holds the worksheets.
        /// </summary>
        internal SheetTabStrip SheetTabs;

        /// <summary>
        /// The constructor and ClearAll both hand referenceParser to this engine through
        /// SetContext, so whenever one of the two is replaced, the other must be replaced with it.
        /// </summary>
        private FormulaEngine calcEngine;

        /// <summary>
        /// Built with a reference to this control, so the formula engine can resolve references
        /// through the spreadsheet that owns it.
        /// </summary>
        private ReferenceFormulaEvaluator referenceParser;

        private string lastText = "";

        /// <summary>
        /// ClearAll swaps this field, and the format and comment tables below, for new empty
        /// Hashtables, so any reference taken before the call still points at the old contents.
        /// </summary>
        internal Hashtable CellValues;

        internal Hashtable CellFormats;

        internal Hashtable CellComments;

        /// <summary>
        /// Created empty in the constructor and recreated, again empty, in ClearAll.
        /// </summary>
        internal Stack ProcessingStack;

        internal ArrayList CalculationQueue;

        /// <summary>
        /// Container for Sheet NamedRanges and cell references
        /// </summary>
        internal NamedRangeCollection NamedRangeStore;

        /// <summary>
        /// Determines that the state of the border
        /// </summary>
        private BorderStyle frameBorderStyle = BorderStyle.Fixed3D;

        /// <summary>
        /// Style of cell
        /// </summary>
        internal CellStyle DefaultCellStyle;

        /// <summary>
        /// Font of the sheet
        /// </summary>
        internal new Font DefaultFont;

        /// <summary>
        /// Color of the text in cells
        /// </summary>
        internal new Color DefaultForeColor;

        /// <summary>
        /// These three registries are built in the constructor and rebuilt in ClearAll, so their
        /// contents do not survive a reset.
        /// </summary>
        internal ReferenceTable CellSelectionState;

        internal StyleRegistry RangeSelectionState;

        internal RefCountRegistry FormulaEditor;

        private TextBox cellEditor;

        private TextBox formulaBar;

        /// <summary>
        /// Determines the state that if the row header is visible
        /// </summary>
        private bool showRowHeaders = true;

        /// <summary>
        /// Determines the state that if the column header is visible
        /// </summary>
        private bool showColumnHeaders = true;

        private Color headerBackColor = SystemColors.Control;

        private Color headerTextColor = SystemColors.ActiveCaptionText;

        private Color gridLineColor = SystemColors.ControlLight;

        private Color altRowColor = Color.AliceBlue;

        private Color cellBackColor = Color.White;

        private Color gradientEndColor = Color.Lavender;

        private Color textColor = SystemColors.ControlText;

        private Color activeCellColor = Color.PaleGoldenrod;

        /// <summary>
        /// An alpha of 128 over the system highlight colour gives a half-transparent fill, so
        /// whatever is drawn under it stays visible.
        /// </summary>
        private Color fillColor = Color.FromArgb(128, SystemColors.Highlight);

        private Font smallFont;

        private int leftOffset = 40;

        private int HeaderHeight2 = 20;

        private Graphics graphics;

        /// <summary>
        /// Set to the entry at index 0 of the tab strip's worksheet collection, both at
        /// construction and in ClearAll; because the cast uses as, this is null if that entry is
        /// not a Worksheet2.
        /// </summary>
        private Worksheet2 sheet;

        internal CellRangeInfo selectionRange;

        private CellRangeInfo anchorRange;

        private bool isEditing;

        private Point SplitterStartPoint = new Point(0, 0);

        private CellAdressInfo SplitterAnchorCell;

        private bool IsResizePending;

        private bool isRangeSelecting;

        private bool allowEdit = true;

        private CellStyle activeStyle;

        private TextStyle activeRange;

        /// <summary>
        /// The format name ends in a new GUID for each instance, so every control registers its own
        /// clipboard format name, and data placed under one instance's name is not found under
        /// another's.
        /// </summary>
        private DataFormats.Format clipboardFormat = DataFormats.GetFormat("CellRangeInfo" + Guid.NewGuid().ToString());

        private Panel mainPanel;

        private Splitter splitter;

        private HScrollBar horizontalScroll;

        private VScrollBar verticalScroll;

        private ContextMenu contextMenu;

        private MenuItem PasteMenuItem;

        private MenuItem CutMenuItem;

        private MenuItem CopyMenuItem;

        private MenuItem ClearMenuItem;

        private MenuItem SeparatorMenuItem;

        private MenuItem InsertColumnMenuItem;

        private MenuItem AutoFitRowMenuItem;

        private MenuItem ColumnWidthMenuItem;

        private MenuItem MergeMenuItem;

        private MenuItem UnmergeMenuItem;

        private MenuItem FormatBorderMenuItem;

        private MenuItem FormatCellsMenuItem;

        private MenuItem DeleteRowMenuItem;

        private MenuItem DeleteColumnMenuItem;

        private MenuItem AutoFitColumnMenuItem;

        private MenuItem RowHeightMenuItem;

        /// <summary>
        /// Added to the control hidden at construction and hidden again by ClearAll.
        /// </summary>
        private NoteBubble cellEditor2;

        /// <summary>
        /// Auto completion list box
        /// </summary>
        private ListBox suggestionList;

        private bool isDropDownOpen;

        private bool isSelectionEnabled = true;

        private bool isResizeDragging;

        private bool isEditingFormula;

        private bool isColumnSelected;

        private bool isRecalcPending;

        private bool isResizing;

        private bool hasPendingInput;

        private bool listVisible = true;

        private MenuItem InsertRowMenuItem;

        private bool r1c1Enabled;

        private ArrayList pendingEdits;

        private ArrayList pendingRefreshes;

        private bool IsReadOnly;

        private bool includeHeaders = true;

        private int clipTop;

        private int clipHeight;

        private int zoomLevel;

        private IDictionary filterValues;

        private bool showGridLines;

        private bool showSheetTabs;

        private bool enableAutoCalculate = true;

        private MenuItem ClearFormatMenuItem;

        private MenuItem ExtraMenuItemTwo;

        private UndoHistory stateStore;

        private object[] clipboardItems;

        private int lastRow;

        private int bufferOffset;

        private ComboBoxCell itemSource;

        private int clickCount;

        private bool bufferFull;

        private System.Threading.Mutex loadMutex;

        private int cellRow;

        private int cellColumn;

        private System.Threading.Thread backgroundThread;

        private bool isWorkerRunning;

        internal bool IsDesignMode;

        private FindReplaceDialog displayScaler;

        /// <summary>
        /// Static screen resolution shared by all instances; the static constructor sets it once
        /// before any instance exists.
        /// </summary>
        internal static float DpiX;
        internal static float DpiY;

        private bool changePending;

        /// <summary>
        /// Indicates context menu.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip cellContextMenu;

        /// <summary>
        /// Items of the ContextMenuStrip that ContextMenuVisible attaches to or detaches from the
        /// control.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem CutStripItem;
        private System.Windows.Forms.ToolStripMenuItem CopyStripItem;
        private System.Windows.Forms.ToolStripMenuItem PasteStripItem;
        private System.Windows.Forms.ToolStripSeparator StripSeparatorOne;
        private System.Windows.Forms.ToolStripMenuItem ClearStripItem;
        private System.Windows.Forms.ToolStripMenuItem ClearFormatsStripItem;
        private System.Windows.Forms.ToolStripSeparator StripSeparatorTwo;
        private System.Windows.Forms.ToolStripMenuItem AutoFitRowStripItem;
        private System.Windows.Forms.ToolStripMenuItem FormatStripItem;
        private bool isInitializing;
        private bool isLicenseValid = true;

        internal bool IsRunningInDesigner;

        /// <summary>
        /// The license for the control.
        /// </summary>
        private System.ComponentModel.License license;

        /// <summary>
        /// Delegate fields invoked directly rather than through events, so each call needs a null
        /// check first, as RaiseCellAction shows.
        /// </summary>
        private System.EventHandler activeSheetChanged;

        private CellDataEventHandler cellDataChanged;

        private CellDataEventHandler cellDeselectedRelay;

        private RowChangedHandler cellEventHub;

        private ColumnEventHandler cellComboBoxCopy;

        private CellActionEventHandler cellClickHandler;

        private CellActionEventHandler cellClick;

        private CellActionEventHandler cellDoubleClick;

        private CellKeyEventHandler cellKeyHandler;

        private HeaderClickHandler columnHeaderClickHandler;

        private HeaderClickHandler rowHeaderClickHandler;

        private HeaderClickHandler columnHeaderClick;

        private HeaderClickHandler columnAutoFitRequested;

        private ColumnChangedHandler afterInsertRowsHandler;

        private ColumnChangedHandler afterInsertColumnsHandler;

        private WorksheetChangedHandler cellButtonClickHandler;

        private WorksheetChangedHandler cellCheckedChangedHandler;

        private CellValueChangedHandler beforeCellEdit;

        private ToolBarActionHandler cellFormat;

        private SelectionChangedHandler keyboardRouter;

        private RangeChangedHandler cellFormatChangedHandler;

        private ColumnChangedHandler rowColumnHiddenChangedHandler;

        private System.EventHandler activeSheetChanged2;

        private int lastLayoutVersion;

        #endregion

        /// <summary>
        /// Takes mouse capture for a window handle, so mouse messages keep reaching it while the
        /// pointer is outside its bounds; ReleaseCapture below gives the capture back.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetCapture", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern IntPtr SetCapture(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ReleaseCapture", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern bool ReleaseCapture();

        /// <summary>
        /// PeekMessage, TranslateMessage and DispatchMessage together let code pump the Windows
        /// message queue by hand, reading messages into a NativeMessage and sending them on to
        /// their windows.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "PeekMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern bool PeekMessage([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref NativeMessage msg, IntPtr hWnd, int messageFilterMin, int messageFilterMax, int flags);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "TranslateMessage", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern bool TranslateMessage([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref NativeMessage m);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "DispatchMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern IntPtr DispatchMessage([System.Runtime.InteropServices.In] ref NativeMessage msg);

        /// <summary>
        /// Fills the given point with the cursor position in screen coordinates, not client
        /// coordinates.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetCursorPos", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern bool GetCursorPos([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out]NativePoint pt);

        /// <summary>
        /// Returns the state of a virtual key; by the Win32 convention the high-order bit is set
        /// while the key is held down.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetKeyState")]
        internal static extern short GetKeyState(int vKey);

        /// <summary>
        /// Get license type for the library.
        /// </summary>
        /// <returns>License type.</returns>
        internal static Spire.License.LicenseType GetLicenseType(System.ComponentModel.License ins)
        {
            // A null license maps to None, so this method never throws for a missing license.
            if (ins != null)
            {
                // The check compares exact types, so an instance of a class derived from
                // LicenseInfo also falls through to None.
                if (ins.GetType() == typeof(Spire.License.LicenseInfo))
                {
                    // Expired update rights take priority over the stored Type, so even a Licensed
                    // instance returns None once they have expired; any Type other than Licensed
                    // maps to Trial.
                    if (((Spire.License.LicenseInfo)ins).IsUpdateRightExpired)
                    {
                        return Spire.License.LicenseType.None;
                    }
                    else if (((Spire.License.LicenseInfo)ins).Type == Spire.License.LicenseType.Licensed)
                    {
                        return Spire.License.LicenseType.Licensed;
                    }
                    else
                    {
                        return Spire.License.LicenseType.Trial;
                    }
                }
                else
                {
                    return Spire.License.LicenseType.None;
                }
            }
            else
            {
                return Spire.License.LicenseType.None;
            }
        }
        #region Constructors

        /// <summary>
        /// Determine whether the control is created using the LicenseProvider.
        /// </summary>
        private void ValidateLicense()
        {
            // Both fields are reset first, so nothing from an earlier call is left over when
            // ClearAll runs this again.
            isLicenseValid = true;
            license = null;
            System.ComponentModel.License l = null;
            // The granted license, possibly null, comes back through l; only that out value is
            // used afterwards, and GetLicenseType turns it into a type.
            LicenseManager.IsValid(typeof(Spreadsheet), this, out l);
            license = l;
            Spire.License.LicenseType type = Spire.Spreadsheet.Forms.Spreadsheet.GetLicenseType(l);
            // None and Trial both set the flag to true and Licensed sets it to false; any other
            // enum value keeps the true assigned on the first line.
            switch (type)
            {
                case Spire.License.LicenseType.None:
                    {
                        isLicenseValid = true;
                        break;
                    }
                case Spire.License.LicenseType.Trial:
                    {
                        isLicenseValid = true;
                        break;
                    }
                case Spire.License.LicenseType.Licensed:
                    {
                        isLicenseValid = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Static constructor
        /// </summary>
        static Spreadsheet()
        {
            // 96 is stored first, so the fields already hold a value before the bitmap's Graphics
            // reports the real resolution.
            DpiX = 96f;
            DpiY = 96f;
            // A small in-memory bitmap provides a Graphics object without needing a window handle,
            // which a static constructor does not have.
            Bitmap b = new Bitmap(10, 10);
            try
            {
                Graphics g = Graphics.FromImage(b);
                DpiX = g.DpiX;
                DpiY = g.DpiY;
                g.Dispose();
                b.Dispose();
            }
            finally
            {
                // Runs even if Graphics.FromImage throws, so the bitmap is disposed on that path
                // too; the exception then still leaves the static constructor.
                if (b != null)
                {
                    ((IDisposable)b).Dispose();
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Spreadsheet()
        {
            // The undo history is built before InitializeComponent, and InitializeComponent must
            // run before mainPanel is used on the next lines.
            stateStore = new UndoHistory();
            InitializeComponent();
            SheetTabs = new SheetTabStrip(this);
            SheetTabs.Dock = DockStyle.Left;
            SheetTabs.Name = "sheetTabs";
            // Index 0 is selected before any worksheet is added; the single worksheet is added
            // further down.
            SheetTabs.SetSelectedIndex(0);
            SheetTabs.Size = new Size(400, 20);
            SheetTabs.TabIndex = 4;
            // The tab strip goes inside mainPanel, not straight into the control, and is docked to
            // its left edge.
            mainPanel.Controls.Add(SheetTabs);
            CellSelectionState = new ReferenceTable();
            RangeSelectionState = new StyleRegistry();
            FormulaEditor = new RefCountRegistry();
            // Default style: built-in format 0, no text wrapping, general horizontal alignment,
            // vertical centring, and empty colours for both background and foreground.
            DefaultCellStyle = new CellStyle(this);
            DefaultCellStyle.BuiltInFormatIndex = 0;
            DefaultCellStyle.WrapText = false;
            DefaultCellStyle.HorizontalAlignment = HorizontalAlignmentType.General;
            DefaultCellStyle.VerticalAlignment = VerticalAlignmentType.Centred;
            DefaultCellStyle.BackgroundColor = Color.Empty;
            DefaultCellStyle.ForegroundColor = Color.Empty;
            DefaultFont = new Font("Verdana", 9F);
            DefaultForeColor = Color.Black;
            smallFont = new Font("Verdana", 8F);
            showGridLines = true;
            showSheetTabs = true;
            // The reference evaluator is built before the engine so it can be passed to SetContext
            // right away.
            referenceParser = new ReferenceFormulaEvaluator(this);
            calcEngine = new FormulaEngine();
            calcEngine.SetContext(referenceParser);
            CellValues = new Hashtable();
            CellFormats = new Hashtable();
            CellComments = new Hashtable();
            ProcessingStack = new Stack();
            NamedRangeStore = new NamedRangeCollection();

            // Set flags
            SetStyle(ControlStyles.UserPaint, true);
            // UserPaint together with AllPaintingInWmPaint makes the control do all its own
            // drawing in the paint handler with no separate background erase, and DoubleBuffer
            // draws off-screen first; together they reduce flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

            // Adding one worksheet guarantees that index 0 exists before it is read and cached in
            // sheet.
            SheetTabs.GetWorksheets().Add();
            sheet = SheetTabs.GetWorksheets()[0] as Worksheet2;
            // The license check runs before InitComponent and before the scroll bars are sized.
            ValidateLicense();
            InitComponent();

            // Minimum and Value start at zero so the view opens at the top-left cell; the maxima
            // come from the active sheet's extent.
            horizontalScroll.Minimum = 0;
            verticalScroll.Minimum = 0;
            horizontalScroll.Value = 0;
            verticalScroll.Value = 0;
            horizontalScroll.Maximum = sheet.ActMaxColumn();
            verticalScroll.Maximum = sheet.ActMaxRow();
            // The editor and the second text box are built only while cellEditor is still null, so
            // their event handlers are attached once and not again on later calls.
            if (cellEditor == null)
            {
                cellEditor = new TextBox();
                cellEditor.BorderStyle = System.Windows.Forms.BorderStyle.None;

                // Make sure the textbox expands to the bottom of the visible panel if we ever resize the form.
                cellEditor.AutoSize = false;
                // With AutoSize off and Multiline on, the text box height can be set freely to
                // match a cell.
                cellEditor.Multiline = true;
                cellEditor.ScrollBars = System.Windows.Forms.ScrollBars.None;
                cellEditor.Name = "txtValue";
                cellEditor.TabIndex = 0;
                cellEditor.Text = "";
                cellEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnSheetKeyDown);
                cellEditor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HandleEditorKeyPress);
                cellEditor.Enter += new EventHandler(this.OnEditorEntered);
                // Each text change in the in-place editor goes to RaiseActiveSheetChanged.
                cellEditor.TextChanged += new EventHandler(this.RaiseActiveSheetChanged);
                cellEditor.Visible = false;
                cellEditor.WordWrap = false;
                this.Controls.Add(cellEditor);
                // Visible, but placed at negative coordinates, so it sits outside the visible
                // client area; its key presses are handled by HandleCellKeyPress.
                formulaBar = new TextBox();
                formulaBar.Visible = true;
                formulaBar.Left = -200;
                formulaBar.Top = -200;
                formulaBar.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HandleCellKeyPress);
                this.Controls.Add(formulaBar);
            }
            if (suggestionList == null)
            {
                // The editor's TabIndex becomes 1 here, replacing the 0 set when it was created.
                cellEditor.TabIndex = 1;
                suggestionList = new System.Windows.Forms.ListBox();
                suggestionList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                suggestionList.SelectedIndexChanged += new System.EventHandler(this.HandleListSelectionChanged);
                suggestionList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleSuggestionKeyDown);
                // Mouse wheel events on the list go to HideListOnOutsideMouse.
                suggestionList.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.HideListOnOutsideMouse);
                suggestionList.Visible = false;
                // listVisible is set to true even though the list box itself starts hidden; the
                // flag and the control's Visible property are set separately.
                listVisible = true;
                this.Controls.Add(suggestionList);
            }

            //Hook spreadsheet events.
            this._SelectedCellChanged += new CellDataEventHandler(this.RaiseCellAction);
            // No filter values at start; the note bubble is added to the control but kept hidden
            // until something shows it.
            this.filterValues = null;
            this.cellEditor2 = new NoteBubble();
            this.Controls.Add(this.cellEditor2);
            this.cellEditor2.Visible = false;

            // These two lists are created only here; ClearAll does not replace them, so their
            // contents survive a reset.
            this.pendingEdits = new ArrayList();
            this.pendingRefreshes = new ArrayList();
        }

        /// <summary>
        /// Raises the cell action event with the data of the given arguments.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaiseCellAction(object sender, SenderEventArgs e)
        {
            // Registered on _SelectedCellChanged in the constructor, so selection changes reach
            // cellClickHandler subscribers, receiving the payload from e.GetData(); with no
            // subscribers nothing happens.
            if (this.cellClickHandler != null)
            {
                this.cellClickHandler(sender, e.GetData());
            }
        }

        #endregion

        /// <summary>
        /// Clear all resources used
        /// </summary>
        public void ClearAll()
        {
            // Repeats the constructor's setup on a live control: registries, default style, fonts,
            // formula engine and cell tables are all replaced with new instances, while
            // stateStore, SheetTabs and the pending lists are kept.
            CellSelectionState = new ReferenceTable();
            RangeSelectionState = new StyleRegistry();
            FormulaEditor = new RefCountRegistry();
            DefaultCellStyle = new CellStyle(this);
            DefaultCellStyle.BuiltInFormatIndex = 0;
            DefaultCellStyle.WrapText = false;
            DefaultCellStyle.HorizontalAlignment = HorizontalAlignmentType.General;
            DefaultCellStyle.VerticalAlignment = VerticalAlignmentType.Centred;
            DefaultCellStyle.BackgroundColor = Color.Empty;
            DefaultCellStyle.ForegroundColor = Color.Empty;
            DefaultFont = new Font("Verdana", 9F);
            DefaultForeColor = Color.Black;
            smallFont = new Font("Verdana", 8F);
            showGridLines = true;
            showSheetTabs = true;
            referenceParser = new ReferenceFormulaEvaluator(this);
            calcEngine = new FormulaEngine();
            calcEngine.SetContext(referenceParser);
            CellValues = new Hashtable();
            CellFormats = new Hashtable();
            CellComments = new Hashtable();
            ProcessingStack = new Stack();
            NamedRangeStore = new NamedRangeCollection();

            // Set flags
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

            // Resets the existing worksheet collection instead of adding a new sheet, then clears
            // frozen rows and columns on index 0 before caching it in sheet.
            SheetTabs.GetWorksheets().ResetToDefault();
            SheetTabs.GetWorksheets()[0].FrozenColumns = 0;
            SheetTabs.GetWorksheets()[0].FrozenRows = 0;
            sheet = SheetTabs.GetWorksheets()[0] as Worksheet2;
            // Clears the selection on the cached sheet so no old selection remains after the
            // reset.
            sheet.ClearSelection();
            ValidateLicense();
            InitComponent();

            horizontalScroll.Minimum = 0;
            verticalScroll.Minimum = 0;
            horizontalScroll.Value = 0;
            verticalScroll.Value = 0;
            horizontalScroll.Maximum = sheet.ActMaxColumn();
            verticalScroll.Maximum = sheet.ActMaxRow();
            // In this path only the editor is built if it is missing; the second text box is
            // created only in the constructor.
            if (cellEditor == null)
            {
                cellEditor = new TextBox();
                cellEditor.BorderStyle = System.Windows.Forms.BorderStyle.None;

                // Make sure the textbox expands to the bottom of the visible panel if we ever resize the form.
                cellEditor.AutoSize = false;
                cellEditor.Multiline = true;
                cellEditor.ScrollBars = System.Windows.Forms.ScrollBars.None;
                cellEditor.Name = "txtValue";
                cellEditor.TabIndex = 0;
                cellEditor.Text = "";
                cellEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnSheetKeyDown);
                cellEditor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HandleEditorKeyPress);
                cellEditor.Enter += new EventHandler(this.OnEditorEntered);
                cellEditor.TextChanged += new EventHandler(this.RaiseActiveSheetChanged);
                cellEditor.Visible = false;
                cellEditor.WordWrap = false;
                this.Controls.Add(cellEditor);
            }
            if (suggestionList == null)
            {
                cellEditor.TabIndex = 1;
                suggestionList = new System.Windows.Forms.ListBox();
                suggestionList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                suggestionList.SelectedIndexChanged += new System.EventHandler(this.HandleListSelectionChanged);
                suggestionList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleSuggestionKeyDown);
                suggestionList.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.HideListOnOutsideMouse);
                suggestionList.Visible = false;
                listVisible = true;
                this.Controls.Add(suggestionList);
            }
            // The note bubble built in the constructor is hidden again here, not recreated.
            filterValues = null;
            cellEditor2.Visible = false;
        }
        #region Properties

        /// <summary>
        /// Get or sets the default font of the cells.
        /// </summary>
        public override Font Font
        {
            // Returns the control's own DefaultFont field, not the base Font, so the getter and
            // setter work on the font used to draw cells; the setter only stores the value and
            // requests no repaint.
            get
            {
                return DefaultFont;
            }

            set
            {
                DefaultFont = value;
            }
        }

        /// <summary>
        /// Get or sets the default color of the cell text.
        /// </summary>
        public override Color ForeColor
        {
            // Like Font, this works on DefaultForeColor, the cell text colour, and repaints
            // nothing on set.
            get
            {
                return DefaultForeColor;
            }

            set
            {
                DefaultForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether column header is visible.
        /// </summary>
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.DefaultValue(true), System.ComponentModel.Description("Indicates whether column header is visible.")]
        public bool ColumnHeaderVisible
        {
            get
            {
                return showColumnHeaders;
            }

            set
            {
                // Invalidate schedules a repaint so the header row appears or disappears on the
                // next paint.
                showColumnHeaders = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether row header is visible.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Indicates whether row header is visible.")]
        public bool RowHeaderVisible
        {
            get
            {
                return showRowHeaders;
            }

            set
            {
                // Invalidate schedules a repaint so the header column appears or disappears on the
                // next paint.
                showRowHeaders = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or select whether change show address from A1 to R1C1.
        /// </summary>
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Description("Indicates whether using R1C1 range.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool UseR1C1Address
        {
            get
            {
                return r1c1Enabled;
            }

            set
            {
                // Only the flag changes here; the repaint lets drawing code that reads r1c1Enabled
                // show addresses in the new style.
                r1c1Enabled = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the context menu is shown.
        /// </summary>
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Description("Indicates whether show context menu.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool ContextMenuVisible
        {
            get
            {
                return isSelectionEnabled;
            }

            set
            {
                // Backed by isSelectionEnabled; false removes the ContextMenuStrip from the
                // control, and true attaches cellContextMenu again.
                isSelectionEnabled = value;

                if (isSelectionEnabled == false)
                {
                    this.ContextMenuStrip = null;
                }
                else
                {
                    this.ContextMenuStrip = cellContextMenu;
                }
            }
        }

        /// <summary>
        /// Gets or sets the border style for the spreadsheet.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Indicates the border style for the spreadsheet.")]
        [System.ComponentModel.DefaultValue(BorderStyle.Fixed3D)]
        public System.Windows.Forms.BorderStyle BorderStyle
        {
            get
            {
                return frameBorderStyle;
            }

            set
            {
                // Values outside the enum, such as a cast integer with no matching member, throw
                // InvalidEnumArgumentException; setting the value the control already has does
                // nothing.
                if (!Enum.IsDefined(typeof(BorderStyle), value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException("BorderStyle", (int)value, typeof(BorderStyle));
                }
                else if (frameBorderStyle != value)
                {
                    // UpdateStyles makes the control re-read its style bits, so the new frame can
                    // be applied without recreating the control.
                    frameBorderStyle = value;

                    // Force change
                    this.UpdateStyles();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether sheet bar is visible.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Indicates whether sheet bar is visible.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool SheetsBarVisible
        {
            get
            {
                // Visibility is read from the tab strip width, so any width above zero counts as
                // visible.
                if (SheetTabs.Width > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                // Showing always restores a width of 400, whatever the width was before hiding;
                // for example 250, then hidden, then shown gives 400. The splitter is shown or
                // hidden along with it.
                if (value == false)
                {
                    this.SheetTabs.Width = 0;
                }
                else
                {
                    this.SheetTabs.Width = 400;
                }

                this.splitter.Visible = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets width of sheet bar.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description(" Gets or sets width of sheet bar.")]
        [System.ComponentModel.DefaultValue(true)]
        public int SheetTabControlWidth
        {
            // A width of 0 set through this property makes SheetsBarVisible report false, but the
            // splitter's visibility does not change.
            get
            {
                return SheetTabs.Width;
            }

            set
            {
                this.SheetTabs.Width = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Retrieves the active worksheet in this spreadsheet.
        /// </summary>
        /// <returns></returns>
        public IWorksheet GetActiveWorksheet()
        {
            // Reads the Worksheets collection at the tab strip's selected index.
            return Worksheets[ActiveSheetIndex];
        }

        /// <summary>
        /// Gets or sets index of current worksheet.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int ActiveSheetIndex
        {
            get
            {
                return SheetTabs.GetSelectedIndex();
            }

            set
            {
                // Clamps the index into the valid tab range: with 3 tabs, 5 becomes 2 and -1
                // becomes 0; with no tabs, count minus one is -1, which then becomes 0.
                int index = value;

                if (index >= SheetTabs.GetTabCount())
                {
                    index = SheetTabs.GetTabCount() - 1;
                }

                if (index < 0)
                {
                    index = 0;
                }

                // Order: the tab is selected first, then the control repaints, and
                // SwitchActiveSheet runs last.
                SheetTabs.SetSelectedIndex(index);
                Refresh();
                SwitchActiveSheet();
            }
        }

        /// <summary>
        /// Gets active sheet.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public IWorksheet ActiveWorksheet
        {
            get
            {
                // Returns null if the tab strip reports a negative selected index, and does not
                // read Worksheets in that case.
                if (ActiveSheetIndex >= 0)
                {
                    return Worksheets[ActiveSheetIndex];
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Gets named range collection.
        /// </summary>
        public NamedRangeCollection NamedRanges
        {
            get
            {
                // Returns the current store; ClearAll replaces it with a new collection, so a
                // reference taken earlier no longer matches what this property returns.
                return NamedRangeStore;
            }
        }
        #endregion
    }
}
