/*
 * Formula bar control in which a name box shows the active cell's name and an editor shows its
 * formula or value, and input in the editor is written back to the active cell. Assigning the
 * Spreadsheet property subscribes to the sheet's selection, cell data and cell text box events
 * along with size changes. The constructor that takes a spreadsheet only stores it, so those
 * events are wired through the property setter. The isUpdatingCell flag is raised while the editor
 * writes a value, so text box notifications during that write do not overwrite the editor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Spire.Spreadsheet.Forms.ToolBar
{
    public partial class FormulaBox : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pan_cellName;
        private System.Windows.Forms.Splitter spl_cell;
        private System.Windows.Forms.Button btn_Formula;
        /// <summary>
        /// Editor for the active cell's content; its InputReceived event is handled by
        /// OnFormulaInput.
        /// </summary>
        private EditorTextBox txt_formula;
        /// <summary>
        /// Name box showing the active cell's name; its enter-pressed handler is
        /// OnNameBoxEnterPressed.
        /// </summary>
        private ComboBoxControl pan_cellValue;
        private Spreadsheet spreadsheet;
        
        /// <summary>
        /// Last known editor height, refreshed at construction and whenever the editor resizes.
        /// </summary>
        private int formulaHeight;
        /// <summary>
        /// True only while OnFormulaInput writes to the cell; OnCellTextBoxChanging returns early
        /// while it is set.
        /// </summary>
        private bool isUpdatingCell = false;

        protected override void Dispose(bool disposing)
        {
            if ((disposing == true) && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pan_cellName = new System.Windows.Forms.Panel();
            this.spl_cell = new System.Windows.Forms.Splitter();
            this.btn_Formula = new System.Windows.Forms.Button();
            this.pan_cellValue = new ComboBoxControl();
            this.txt_formula = new EditorTextBox();
            this.pan_cellName.SuspendLayout();
            this.SuspendLayout();

            //
            //pan_cellName
            //
            this.pan_cellName.BackColor = System.Drawing.SystemColors.Control;
            this.pan_cellName.Controls.Add(this.txt_formula);
            this.pan_cellName.Controls.Add(this.btn_Formula);
            this.pan_cellName.Controls.Add(this.spl_cell);
            this.pan_cellName.Controls.Add(this.pan_cellValue);
            this.pan_cellName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pan_cellName.Location = new System.Drawing.Point(0, 0);
            this.pan_cellName.Margin = new System.Windows.Forms.Padding(0);
            this.pan_cellName.Name = "pan_cellName";
            this.pan_cellName.Size = new System.Drawing.Size(409, 27);
            this.pan_cellName.TabIndex = 3;

            //
            //spl_cell
            //
            this.spl_cell.Location = new System.Drawing.Point(116, 0);
            this.spl_cell.Name = "spl_cell";
            this.spl_cell.Size = new System.Drawing.Size(3, 27);
            this.spl_cell.TabIndex = 3;
            this.spl_cell.TabStop = false;

            //
            //btn_Formula
            //
            this.btn_Formula.Dock = System.Windows.Forms.DockStyle.Left;
            this.btn_Formula.Enabled = false;
            this.btn_Formula.FlatAppearance.BorderSize = 0;
            this.btn_Formula.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Formula.Image = ((System.Drawing.Image)(ImageResources.BitmapResource14Alt()));
            this.btn_Formula.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.btn_Formula.Location = new System.Drawing.Point(119, 0);
            this.btn_Formula.Name = "btn_Formula";
            this.btn_Formula.Size = new System.Drawing.Size(28, 27);
            this.btn_Formula.TabIndex = 4;
            this.btn_Formula.UseVisualStyleBackColor = true;

            //
            //pan_cellValue
            //
            this.pan_cellValue.BackColor = System.Drawing.SystemColors.Control;
            this.pan_cellValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.pan_cellValue.Location = new System.Drawing.Point(0, 0);
            this.pan_cellValue.Margin = new System.Windows.Forms.Padding(0);
            this.pan_cellValue.Name = "pan_cellValue";
            this.pan_cellValue.Size = new System.Drawing.Size(116, 27);
            this.pan_cellValue.TabIndex = 1;

            //
            //txt_formula
            //
            this.txt_formula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_formula.Location = new System.Drawing.Point(147, 0);
            this.txt_formula.Margin = new System.Windows.Forms.Padding(0);
            this.txt_formula.Name = "txt_formula";
            this.txt_formula.Size = new System.Drawing.Size(262, 27);
            this.txt_formula.TabIndex = 5;

            //
            //FormulaBox
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pan_cellName);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "FormulaBox";
            this.Size = new System.Drawing.Size(409, 27);
            this.pan_cellName.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Gets or sets a Spreadsheet that formla textbox attch to.
        /// </summary>
        [Category("Behavior")]
        [Description("Gets or sets a Spreadsheet that formla textbox attch to.")]
        public Spreadsheet Spreadsheet
        {
            get
            {
                return spreadsheet;
            }
            set
            {
                spreadsheet = value;
                // Subscribes handlers on each assignment, and the value must be non-null because
                // its events are accessed directly.
                AttachSpreadsheetEvents();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Formula icon is visible.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether Formula icon is visible.")]
        public bool FormulaIconVisible
        {
            get
            {
                return btn_Formula.Visible;
            }
            set
            {
                btn_Formula.Visible = value;
            }
        }

        private void AttachSpreadsheetEvents()
        {
            txt_formula.SizeChanged += new EventHandler(OnFormulaTextBoxSizeChanged);
            spreadsheet._SelectedCellChanged += new CellDataEventHandler(OnSelectedCellChanged);
            spreadsheet.CellDataChanged += new CellDataEventHandler(OnCellDataChanged);
            spreadsheet.CellTextBoxChanging += new System.EventHandler(OnCellTextBoxChanging);
            this.SizeChanged += new System.EventHandler(OnBoxSizeChanged);
        }

        void OnBoxSizeChanged(object sender, EventArgs e)
        {
            // The editor gets the width the name box leaves; at the designer sizes this is 409 -
            // 116 = 293.
            txt_formula.Width = this.Width - pan_cellValue.Width;
        }

        void OnFormulaTextBoxSizeChanged(object sender, EventArgs e)
        {
            formulaHeight = txt_formula.Height;
            // The control's height follows the editor's height, keeping the control's current
            // width.
            this.Size = new System.Drawing.Size(this.Width, txt_formula.Height);
        }

        void OnCellTextBoxChanging(object sender, EventArgs e)
        {
            // Skips echoes of text box changes caused by this control's own write.
            if (isUpdatingCell)
                return;
            // The sender must be a TextBox, or the cast throws.
            TextBox txt = (TextBox)sender;
            txt_formula.EditorText = txt.Text;
        }

        void OnCellTextBoxTextChanged(object sender, EventArgs e)
        {
            if (!isUpdatingCell)
            {
                TextBox txt = (TextBox)sender;
                // Leaves the editor untouched while it has focus, so typing there is not
                // overwritten.
                if (!txt_formula.Focused)
                    txt_formula.EditorText = txt.Text;
            }
        }

        #region initialized and bind event handler

        public FormulaBox()
        {
            InitializeComponent();
            InitializeEvents();
            formulaHeight = txt_formula.Height;
        }

        public FormulaBox(Spreadsheet _spreadsheet)
        {
            InitializeComponent();
            // Stores the spreadsheet without calling AttachSpreadsheetEvents.
            spreadsheet = _spreadsheet;
            InitializeEvents();
            formulaHeight = txt_formula.Height;
        }

        private void InitializeEvents()
        {
            pan_cellValue.AddEnterPressedHandler(new EventHandler(OnNameBoxEnterPressed));
            txt_formula.InputReceived += new EventHandler(OnFormulaInput);
            txt_formula.Width = this.Width - pan_cellValue.Width;
        }

        private void OnFormulaInput(object sender, EventArgs e)
        {
            // Set before the write, so any cell text box change raised during it is ignored.
            isUpdatingCell = true;
            SheetCell activeCell = spreadsheet.GetActiveWorksheet().GetActiveCell() as SheetCell;
            // Layout is suspended around both the write and the repaint request.
            base.SuspendLayout();
            activeCell.SetCellValue(txt_formula.EditorText);
            // Invalidate(false) requests a repaint of the spreadsheet without its child controls.
            spreadsheet.Invalidate(false);
            base.ResumeLayout(true);
            isUpdatingCell = false;
        }

        private void OnSelectedCellChanged(object sender, SenderEventArgs e)
        {
            pan_cellValue.SetText(e.GetData().GetName());
            // Formula cells show their formula text; other cells show their value, where
            // Convert.ToString turns null into an empty string.
            if (e.GetData().IsFormula())
            {
                txt_formula.EditorText = e.GetData().GetFormula();
            }
            else
            {
                txt_formula.EditorText = Convert.ToString(e.GetData().GetValue());
            }
        }

        private void OnCellDataChanged(object sender, SenderEventArgs e)
        {
            // Same display rule as OnSelectedCellChanged, without touching the name box.
            if (e.GetData().IsFormula())
            {
                txt_formula.EditorText = e.GetData().GetFormula();
            }
            else
            {
                txt_formula.EditorText = Convert.ToString(e.GetData().GetValue());
            }
        }
        #endregion
    }
}
