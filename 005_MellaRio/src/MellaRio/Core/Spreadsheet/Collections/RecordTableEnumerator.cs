using System;
using System.Collections;

using MellaRio.Base;
using MellaRio.Base.Model;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Converter.Spreadsheet.ODS;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.HtmlRecord;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Arrangement;
using MellaRio.Core.Spreadsheet.Miscellaneous;


namespace MellaRio.Core.Spreadsheet.Collections
{
    internal partial class RecordTableEnumerator
    {
        #region methods

        /// <summary>
        /// Shifts the column bounds by the given count.
        /// </summary>
        /// <param name="column">The column the shift starts at.</param>
        /// <param name="count">The number of columns to shift.</param>
        /// <returns>true if the shift removes the whole column range; otherwise false.</returns>
        internal bool ᜄ(int column, int count)
        {
            if (count < 0 && column <= eql && column - count - 1 >= eqm)
            {
                return true;
            }

            if (column > eql)
            {
                if (column > eqk)
                {
                    return false;
                }
                throw new System.ArgumentException(Resources.SR.GetString("ArgumentErrorMessageRRO1"));
            }

            eql += count;
            eqp += count;
            eqm += count;
            return false;
        }

        /// <summary>
        /// Shifts rows or columns for the given range in the given direction.
        /// </summary>
        /// <param name="range">The range that is moved.</param>
        /// <param name="count">The number of rows or columns to move.</param>
        /// <param name="direction">The direction of the move.</param>
        /// <returns>true - resulting range is out of bounds; false - nothing out of bounds</returns>
        internal bool ᜀ(apx range, int count, StreamDirection direction)
        {
            switch (direction)
            {
                case StreamDirection.ᜀ:
                    if (range.ᜂ > eql || range.ᜃ < eqm)
                    {
                        return false;
                    }
                    return ᜂ(range.nwh, count);
                case StreamDirection.ᜁ:
                    if (range.nwh > eqj || range.ᜁ < eqk)
                    {
                        return false;
                    }
                    return ᜄ(range.ᜂ, -count);
                case StreamDirection.ᜃ:
                    if (range.nwh > eqj || range.ᜁ < eqk)
                    {
                        return false;
                    }
                    return ᜄ(range.ᜂ, count);
                case StreamDirection.ᜄ:
                    if (range.ᜂ > eql || range.ᜃ < eqm)
                    {
                        return false;
                    }
                    return ᜂ(range.nwh, -count);
                default:
                    return false;
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the stream flag 32.
        /// </summary>
        public bool ᜯ()
        {
            return eqf.ᜀ(32);
        }

        /// <summary>
        /// Sets the stream flag 32.
        /// </summary>
        public void esu(bool value)
        {
            eqf.ᜀ(value, 32);
        }

        /// <summary>
        /// Gets PrintTitles status. True if the page is to include page titles.
        /// </summary>
        public bool etr()
        {
            return eqf.ᜀ(2);
        }

        /// <summary>
        /// Sets PrintTitles status and updates the title ranges.
        /// </summary>
        public void etr(bool value)
        {
            apx FirstCell = ess();
            apx LastCell = ᝊ();
            WorksheetView _gridSheetView = eqa.jxa.ᝇ();

            string _strTitle = String.Concat(new object[] { "'", (FirstCell.nwh + 1), ":", (LastCell.nwh + 1) });
            string strLeftTitle = "'" + bpk.ᜁ(LastCell.ᜂ) + ":" + bpk.ᜁ(LastCell.ᜂ);

            if (value)
            {
                if (_gridSheetView.ᜠ() == null || _gridSheetView.ᜠ().Equals(""))
                {
                    _gridSheetView.ᜂ(_strTitle);
                    _gridSheetView.ᜃ(strLeftTitle);
                }
            }
            else if (etr() && _gridSheetView.ᜠ() != null && _gridSheetView.ᜠ().Equals(_strTitle))
            {
                _gridSheetView.ᜂ(null);
                _gridSheetView.ᜃ(null);
            }

            eqf.ᜀ(value, 2);
        }

        /// <summary>
        /// Gets the workbook option.
        /// </summary>
        public bool ᜠ()
        {
            return erv.ᜁ();
        }

        /// <summary>
        /// Sets the workbook option.
        /// </summary>
        public void ᜃ(bool value)
        {
            erv.ᜀ(value);
        }

        /// <summary>
        /// Gets whether this sheet is the selected one.
        /// </summary>
        public bool ᜦ()
        {
            return ert.ᜀ();
        }

        /// <summary>
        /// Sets whether this sheet is the selected one; selecting it deselects all others.
        /// </summary>
        public void ᜁ(bool value)
        {
            if (value)
            {
                foreach (RecordTableEnumerator reader in eqa)
                {
                    if (reader != this)
                        reader.ert.ᜀ(false);
                    else
                        reader.ert.ᜀ(true);
                }
            }
            else
                ert.ᜀ(value);
        }

        /// <summary>
        /// Gets the underlying book state.
        /// </summary>
        internal byte ᜋ()
        {
            return esl;
        }

        /// <summary>
        /// Sets the underlying book state.
        /// </summary>
        internal void ᜀ(byte value)
        {
            esl = value;
        }

        /// <summary>
        /// Gets bit 0 of the book state.
        /// </summary>
        public bool etc()
        {
            return (esl & (byte)(1 << 0)) != 0;
        }

        /// <summary>
        /// Sets bit 0 of the book state.
        /// </summary>
        public void ᜡ(bool value)
        {
            if (value)
                esl |= (byte)(1 << 0);
            else
                esl &= unchecked((byte)~(1 << 0));
        }

        /// <summary>
        /// Gets bit 1 of the book state.
        /// </summary>
        public bool esx()
        {
            return (esl & (byte)(1 << 1)) != 0;
        }

        /// <summary>
        /// Sets bit 1 of the book state.
        /// </summary>
        public void etd(bool value)
        {
            if (value)
                esl |= (byte)(1 << 1);
            else
                esl &= unchecked((byte)~(1 << 1));
        }

        /// <summary>
        /// Gets bit 2 of the book state.
        /// </summary>
        public bool ᜟ()
        {
            return (esl & (byte)(1 << 2)) != 0;
        }

        /// <summary>
        /// Sets bit 2 of the book state.
        /// </summary>
        public void ᜄ(bool value)
        {
            if (value)
                esl |= (byte)(1 << 2);
            else
                esl &= unchecked((byte)~(1 << 2));
        }

        /// <summary>
        /// Gets bit 3 of the book state.
        /// </summary>
        public bool ᜨ()
        {
            return (esl & (byte)(1 << 3)) != 0;
        }

        /// <summary>
        /// Sets bit 3 of the book state.
        /// </summary>
        public void ᜂ(bool value)
        {
            if (value)
                esl |= (byte)(1 << 3);
            else
                esl &= unchecked((byte)~(1 << 3));
        }

        /// <summary>
        /// Gets bit 4 of the book state.
        /// </summary>
        public bool ᜎ()
        {
            return (esl & (byte)(1 << 4)) != 0;
        }

        /// <summary>
        /// Sets bit 4 of the book state.
        /// </summary>
        public void ᜅ(bool value)
        {
            if (value)
                esl |= (byte)(1 << 4);
            else
                esl &= unchecked((byte)~(1 << 4));
        }

        #endregion

        #region Pivot Table

        /// <summary>
        /// Groups the pivot field at the given index.
        /// </summary>
        /// <param name="idx">The index.</param>
        public void ᜂ(int idx)
        {
            SxView sx = ᝐ().ᜂ(idx);

            if (sx == null || (sx.irh != SxViewParts.ᜁ && sx.irh != SxViewParts.ᜂ))
                throw new System.ArgumentException(Resources.SR.GetString("ArgumentErrorMessageRRO1"));

            ᜁ(sx);
        }

        /// <summary>
        /// Groups the given pivot field by its own value range.
        /// </summary>
        /// <param name="view">The pivot field view.</param>
        public void ᜁ(SxView view)
        {
            if (view == null || (view.irh != SxViewParts.ᜁ && view.irh != SxViewParts.ᜂ))
                throw new System.ArgumentException(Resources.SR.GetString("ArgumentErrorMessageRRO1"));

            var sx = view.irc;
            sx.tcx = new SxRng(sx);
            sx.tcp |= 16;
            SxRng sxrng = sx.tcx;
            sxrng.ᜀ = true;
            sxrng.ᜁ = true;
            sxrng.ᜊ = view.iro;

            if (sx.ᜉ())
            {
                string[] S = sx.ᜑ();
                sxrng.ᜉ = 1;
                sxrng.ᜇ = TypeConvertor.ᝍ(S[0]);
                sxrng.ᜈ = TypeConvertor.ᝍ(S[1]);
                sxrng.ᜃ = new ArrayList();
                if (sx.ᜇ())
                {
                    SxRange blank = new SxRange();
                    blank.ᜀ = null;
                    sxrng.ᜃ.Add(blank);
                }
                object[] Item = sx.ᜀ(sxrng);
                foreach (object spoil in Item)
                {
                    SxRange item = new SxRange();
                    item.ᜀ = spoil;
                    sxrng.ᜃ.Add(item);
                }
                view.ᜇ();
                view.ᜋ();
            }
            else if (sx.tdh())
            {
                string[] S = sx.ᜑ();
                sxrng.ᜂ = aao.ᜅ;
                try
                {
                    sxrng.ᜅ = DateTime.Parse(S[0]);
                    sxrng.ᜆ = DateTime.Parse(S[1]);
                }
                catch (Exception) { }
                sxrng.ᜉ = 1;
                sxrng.ᜃ = new ArrayList();
                object[] Item = sx.ᜀ(sxrng);
                foreach (object spoil in Item)
                {
                    SxRange item = new SxRange();
                    item.ᜀ = spoil;
                    sxrng.ᜃ.Add(item);
                }
                view.ᜇ();
                view.ᜋ();
            }
        }

        /// <summary>
        /// Groups the pivot field at the given index by numeric range.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <param name="minimum">The minimum.</param>
        /// <param name="maximum">The maximum.</param>
        /// <param name="items">The items.</param>
        /// <param name="interval">The interval.</param>
        public void ᜀ(int idx, double minimum, double maximum, ArrayList items, double interval)
        {
            SxView sx = ᝐ().ᜂ(idx);

            if (sx == null || (sx.irh != SxViewParts.ᜁ && sx.irh != SxViewParts.ᜂ))
                throw new System.ArgumentException(Resources.SR.GetString("ArgumentErrorMessageRRO1"));

            ᜀ(sx, minimum, maximum, items, interval);
        }

        /// <summary>
        /// Groups the given pivot field by numeric range.
        /// </summary>
        /// <param name="view">The pivot field view.</param>
        /// <param name="minimum">The minimum.</param>
        /// <param name="maximum">The maximum.</param>
        /// <param name="items">The items.</param>
        /// <param name="interval">The interval.</param>
        public void ᜀ(SxView view, double minimum, double maximum, ArrayList items, double interval)
        {
            if (view == null || (view.irh != SxViewParts.ᜁ && view.irh != SxViewParts.ᜂ))
                throw new System.ArgumentException(Resources.SR.GetString("ArgumentErrorMessageRRO1"));

            if (items == null)
                return;

            var sx = view.irc;
            sx.ᜆ(true);
            sx.tcx = new SxRng(sx);
            SxRng sxrng2 = sx.tcx;
            sxrng2.ᜁ = false;
            sxrng2.ᜀ = false;
            sxrng2.ᜊ = view.iro;

            if (maximum < minimum)
                throw new System.ArgumentException(Resources.SR.GetString("ArgumentErrorMessageRRO1"));
            if (items.Count != 1 || (aao)items[0] != aao.ᜀ)
                throw new System.ArgumentException(Resources.SR.GetString("ArgumentErrorMessageRRO1"));
            if (!(interval > 0))
                throw new System.ArgumentException(Resources.SR.GetString("ArgumentErrorMessageRRO1"));

            sxrng2.ᜇ = minimum;
            sxrng2.ᜈ = maximum;
            sxrng2.ᜉ = interval;
            sxrng2.ᜂ = aao.ᜀ;
            sxrng2.ᜃ = new ArrayList();
            object[] Item = sx.ᜀ(minimum.ToString(), maximum.ToString(), items, interval, aao.ᜀ);
            foreach (object spoil in Item)
            {
                SxRange item = new SxRange();
                item.ᜀ = spoil;
                sxrng2.ᜃ.Add(item);
            }
            view.ᜇ();
            view.ᜋ();
        }

        /// <summary>
        /// Groups the pivot field at the given index by date range.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <param name="minimum">The minimum.</param>
        /// <param name="maximum">The maximum.</param>
        /// <param name="items">The items.</param>
        /// <param name="interval">The interval.</param>
        public void ᜀ(int idx, DateTime minimum, DateTime maximum, ArrayList items, int interval)
        {
            SxView sx = ᝐ().ᜂ(idx);

            if (sx == null || (sx.irh != SxViewParts.ᜁ && sx.irh != SxViewParts.ᜂ))
                throw new System.ArgumentException(Resources.SR.GetString("ArgumentErrorMessageRRO1"));

            ᜀ(sx, minimum, maximum, items, interval);
        }
        #endregion
    }
}
