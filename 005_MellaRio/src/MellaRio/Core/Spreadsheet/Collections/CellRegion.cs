/*
 * Holds a rectangular span of a sheet as first and last row and column numbers. It can be built
 * from a CellBounds record, from a single row and column, or from all four values. Regions sort by
 * their top-left corner only, and print as two coordinate pairs.
 */
using System;
using System.Text;

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal struct CellRegion : IComparable
    {
        #region Fields

        public int FirstRow;
        public int FirstColumn;
        public int LastRow;
        public int LastColumn;

        #endregion Fields

        #region Methods

        public int CompareTo(object obj)
        {
          // The cast throws when obj is not a CellRegion, and also when obj is null, because a
          // null cannot be unboxed to a struct.
          CellRegion rec = (CellRegion)obj;

          // Rows decide first and columns only break ties. LastRow and LastColumn are ignored, so
          // (2,5) against (2,3) gives 1 whatever their extents.
          if (FirstRow > rec.FirstRow)
            return (1);
          else if (FirstRow < rec.FirstRow)
            return (-1);
          else
          {
            if ( FirstColumn > rec.FirstColumn )
              return 1;

            if ( FirstColumn < rec.FirstColumn )
              return -1;

            return 0;
          }
        }

        /// <summary>
        /// Main constructor.
        /// </summary>
        /// <param name="cell">Base cell record.</param>
        public CellRegion( CellBounds cell ) :
          this( cell.addb, cell.addd, cell.addc, cell.adde )
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="row">Row number.</param>
        /// <param name="column">Column number.</param>
        public CellRegion( int row, int column )
        {
          this.FirstRow = row;
          this.FirstColumn = column;
          // A struct constructor must assign every field, so the end corner is zeroed here.
          this.LastRow = 0;
          this.LastColumn = 0;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="row">Row number.</param>
        /// <param name="column">Column number.</param>
        /// <param name="lastRow">Last row.</param>
        /// <param name="lastColumn">Last column.</param>
        public CellRegion(int row, int column, int lastRow, int lastColumn)
        {
          this.FirstRow = row;
          this.FirstColumn = column;
          this.LastRow = lastRow;
          this.LastColumn = lastColumn;
        }

        public override string ToString()
        {
          StringBuilder sb = new StringBuilder();
          sb.Append(FirstRow);
          // The separator inside each pair comes from RecordTableEnumerator.b, and a single space
          // joins the two pairs.
          sb.Append( RecordTableEnumerator.b( "⳿", 9 ));
          sb.Append(FirstColumn);
          sb.Append( ' ' );
          sb.Append(LastRow);
          sb.Append( RecordTableEnumerator.b( "⳿", 9 ));
          sb.Append(LastColumn);

          return sb.ToString();
        }

        #endregion Methods
    }
}
