namespace Spire.Spreadsheet.Forms
{
    /// <summary>
    /// Stores row and column information for a cell at a particular index. Used as an
    /// in/out parameter for those Grid members that need row and column information.
    /// </summary>
    public class CellAdressInfo  {
       /// <summary>
       /// Initializes a new instance of the <see cref='CellAdressInfo'/> class with Column = Row = 0.
       /// </summary>
       public CellAdressInfo() {
          column = 0;
          row = 0;
       }
       
       /// <summary>
       /// Initializes a new instance of the <see cref='CellAdressInfo'/> class with the specified column and row.
       /// </summary>
       public CellAdressInfo(int row, int col) {
          this.row = row;
          this.column = col;
       }

       /// <summary>
       /// Gets / Sets the column.
       /// </summary>
       public int Column {
          get {
             return column;
          }
          set {
             column = value;
          }
       }
       
       /// <summary>
       /// Gets / Sets the row.
       /// </summary>
       public int Row {
          get {
             return row;
          }
          set {
             row = value;
          }
       }
       
       // converts a CellAdressInfo to a string
       public override string ToString() {
          return string.Format("{0} {1}", Row, Column);
       }


       public override bool Equals(object obj) {
          if (obj == null)
             return false;

          if (GetType() != obj.GetType())
             return false;

          CellAdressInfo castObj = (CellAdressInfo)obj;
          return row == castObj.row && column == castObj.column;
       }

       public override int GetHashCode() {
          return row.GetHashCode() ^ column.GetHashCode();
       }

       public static bool operator ==(CellAdressInfo a, CellAdressInfo b) {
          if (object.ReferenceEquals(a, b))
             return true;

          if (null == (object)b)
             return false;

          if (null == (object)a)
             return false;

          return a.row == b.row && a.column == b.column;
       }

       public static bool operator !=(CellAdressInfo a, CellAdressInfo b) {
          return !(a == b);
       }

       private int row = 0; /* Row of a cell at a particular index */
       private int column = 0; /* Column of cell at a particular index */

    }

}
