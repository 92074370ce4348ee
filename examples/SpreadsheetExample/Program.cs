// The short example of 002_Spreadsheet: a form hosting the spreadsheet control. Type into the
// cells, switch and add sheets with the tabs, and use the tool bar for the other jobs.
using System;
using System.Drawing;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;

namespace SpreadsheetExample
{
    internal class MainForm : Form
    {
        private readonly Spreadsheet spreadsheet = new Spreadsheet();

        internal MainForm()
        {
            Text = "Spreadsheet example";
            ClientSize = new Size(900, 560);
            spreadsheet.Dock = DockStyle.Fill;
            spreadsheet.EnableUndo = true;

            ToolStrip tools = new ToolStrip();
            Add(tools, "Add sheet", delegate { spreadsheet.AddWorksheet(); });
            Add(tools, "Sort column", delegate
            {
                Sheet.SortColumn(ActiveColumn);
                spreadsheet.Invalidate();
            });
            Add(tools, "Filter", delegate
            {
                Sheet.CreateRowFilter(1, -1, "");
                Sheet.EnableRowFilter();
                spreadsheet.Invalidate();
            });
            Add(tools, "Merge", delegate
            {
                CellRangeInfo range = Sheet.GetSelectedRange();
                if (range != null)
                {
                    Sheet.Merge(range);
                }
            });
            Add(tools, "Insert row", delegate { Sheet.InsertRow(ActiveRow); });
            Add(tools, "Remove row", delegate { Sheet.RemoveRow(ActiveRow); });
            Add(tools, "Copy", delegate { spreadsheet.Copy(); });
            Add(tools, "Cut", delegate { spreadsheet.Cut(); });
            Add(tools, "Paste", delegate { spreadsheet.Paste(); });
            Add(tools, "Undo", delegate { spreadsheet.Undo(); });
            Add(tools, "Redo", delegate { spreadsheet.Redo(); });

            Controls.Add(spreadsheet);
            Controls.Add(tools);

            // A few values to start from.
            string[] names = { "Name", "Pears", "Apples", "Plums", "Figs" };
            double[] amounts = { 0, 12, 30, 7, 21 };
            Sheet.SetText(0, 0, names[0]);
            Sheet.SetText(0, 1, "Amount");
            for (int row = 1; row < names.Length; row++)
            {
                Sheet.SetText(row, 0, names[row]);
                Sheet.SetNumber(row, 1, amounts[row]);
            }
        }

        private IWorksheet Sheet
        {
            get { return spreadsheet.GetActiveWorksheet(); }
        }

        private int ActiveRow
        {
            get { return Sheet.ActiveCellAdressInfo.Row; }
        }

        private int ActiveColumn
        {
            get { return Sheet.ActiveCellAdressInfo.Column; }
        }

        private static void Add(ToolStrip tools, string text, EventHandler click)
        {
            tools.Items.Add(new ToolStripButton(text, null, click));
        }

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
