/*
 * Stores hyperlinks per worksheet cell under a key packed from row and column; address strings are
 * parsed into a row and column, then passed to the numeric indexer or to Add.
 */
using Spire.Spreadsheet.Forms;
using System.Windows.Forms;

namespace Spire.Spreadsheet.Forms.Collections
{
    public partial class HyperlinkCollection : CellObjectCollection
    {
        internal HyperlinkCollection(Worksheet2 worksheet)
            : base(worksheet)
        {

        }

        public IHyperlink this[int row, int col]
        {
            get
            {
                // A null result passes through the cast, while a cell object of any other type
                // throws an invalid cast exception.
                return (HyperlinkCellObject)base.FindCell(row, col); 
            }
        }

        public IHyperlink this[string rangeName]
        {
            get
            {
                int n_row, n_col;
                CellReferenceConverter.ParseCellReference(rangeName, out n_row, out n_col);
                return this[n_row, n_col];
            }
        }

        public void Add(string rangeName, string TargetUrl)
        {
            int n_row, n_col;
            CellReferenceConverter.ParseCellReference(rangeName, out n_row, out n_col);
            Add(n_row, n_col, TargetUrl);
        }
    
        internal void Add(int row, int col, string targetUrl)
        {
            uint key = CellKey.Pack(row, col);
            // Removing first makes a repeat Add on the same cell replace the old hyperlink.
            if (cells.Contains(key))
            {
                RemoveAt(row, col);
            }
            cells.Add(key, new HyperlinkCellObject(owner, row, col, targetUrl));
            // Repaints the spreadsheet control so the new link shows.
            owner.GetSpreadsheet().Invalidate();
        }
}
}
