/*
 * Wraps one CellData so a chart data cell can be read and written as row, column, text, number or
 * raw value, with each member going to the wrapped cell. Worksheet name and index come through a
 * ChartWorksheet built over the cell's axwh() result. Equality and hashing follow the wrapped
 * cell, so two wrappers over one cell compare equal.
 */
using System;

namespace Spire.Presentation.Charts
{
    public class CellRange
    {
        private CellData cell;

        internal CellRange(CellData cellData)
        {
            cell = cellData;
        }

        public int Row
        {
            get
            {
                return cell.axwm();
            }
        }

        public int Column
        {
            get
            {
                return cell.axwn();
            }
        }

        public double NumberValue
        {
            get
            {
                // Only a boxed double counts, so a stored string or a boxed int such as 5 reads as
                // 0.
                if (cell.axwl() is double)
                {
                    return (double)cell.axwl();
                }
                return 0d;
            }
            set
            {
                cell.axwg(value);
            }
        }

        public string Text
        {
            get
            {
                return cell.axwo();
            }
            set
            {
                cell.axwg(value);
                // Unlike the Value and NumberValue setters, a text write also sets amcy on the
                // axwh() object.
                cell.axwh().amcy = true;
            }
        }

        public object Value
        {
            get
            {
                return cell.axwl();
            }
            set
            {
                cell.axwg(value);
            }
        }

        internal ChartWorksheet ChartDataWorksheet
        {
            get
            {
                // A new wrapper is built on every access, so WorksheetName and WorksheetIndex each
                // create their own.
                return new ChartWorksheet(cell.axwh());
            }
        }

        public string WorksheetName
        {
            get
            {
                return ChartDataWorksheet.aqdd();
            }
        }

        public int WorksheetIndex
        {
            get
            {
                return ChartDataWorksheet.aqde();
            }
        }

        public bool Equals(CellRange cellRange)
        {
            return InternalCell.Equals((object)cellRange.InternalCell);
        }

        /// <summary>
        /// A CellData argument is compared with the wrapped cell directly. A CellRange is unwrapped
        /// and passed back through the CellData branch. Any other type falls back to reference
        /// equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            CellData otherCell = obj as CellData;
            if (otherCell != null)
            {
                return InternalCell.Equals((object)otherCell);
            }
            CellRange otherRange = obj as CellRange;
            if (otherRange != null)
            {
                return Equals((object)otherRange.InternalCell);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Hashing the wrapped cell keeps equal wrappers giving equal hash codes, matching
            // Equals.
            return cell.GetHashCode();
        }

        internal CellData InternalCell
        {
            get
            {
                return cell;
            }
        }
    }
}
