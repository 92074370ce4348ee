/*
 * Builds the cell objects for one row between nFirstCol and nLastCol and fills each cell's display
 * text. sWindoo fetches each cell and lets it absorb neighbouring columns in one of three ways. It
 * then formats values through xoi and the sFormatNumber overloads. Cells absorbed to the right
 * advance nCol, so they are not fetched again. nCellPosition searches the regions in xnv and is
 * shared with sReformatCellString.
 */
using System;
using System.Collections;
using System.Globalization;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Core.Spreadsheet
{
	internal partial class Worksheet : __n208eb1d30645b263f7582b5b
	{
		/// <summary>
		/// Returns -1 unless a region in xnv, searched newest first, covers the cell and has a
		/// column with positive xog.ᜑ and a row with positive xog.ᜅ. It then packs the region's
		/// first row and column: row 3 and column 5 give 3145733.
		/// </summary>
		private long nCellPosition(int nRow, int nCol)
		{
			sprḩ cell;
			int cr;
			int cc;

			if (xnv == null)
				return -1;
			if (xnv.Count <= 0)
				return -1;

			for(int iRow = xnv.Count - 1; iRow >= 0; iRow--)
			{
				cell = (sprḩ)xnv[iRow];

				if (cell.sde > nRow || cell.ᜂ < nRow || cell.ᜁ > nCol || cell.ᜃ < nCol)
					continue;

				for(cc = cell.ᜁ; cc <= cell.ᜃ; cc++)
				{
					if (xog.ᜑ(cc) <= 0)
						continue;

					for(cr = cell.sde; cr <= cell.ᜂ; cr++)
					{
						if (xog.ᜅ(cr) > 0)
							return(((long)cell.sde << 20) + cell.ᜁ);
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// For example, a measure of 80 gives nGroupSize 8, and Mode 42 gives (42 - 2) / 8 = 5
		/// copies. Any Mode below 10 gives an empty string.
		/// </summary>
		private static string sFormatNumber(int Mode, sprⅭ xfdata)
		{
			int nGroups;
			int nGroupSize;
			string groups;

			groups = "";
			if (xfdata == null)
				return groups;

			nGroupSize = (int)(amz.ᜀ(RecordTableEnumerator.b("", 16), xfdata, 1d) / 10d);
			nGroups = (Mode - 2) / nGroupSize;
			for(int iPos = 0; iPos < nGroups; iPos++)
			{
				groups = groups + RecordTableEnumerator.b("", 16);
			}
			return groups;
		}

		private static string sFormatNumber(int Mode, double number, sprⅭ xfdata)
		{
			string sOption1, sOption2, sResult;
			int nGroups;
			int nGroupSize;
			double dOption1, dOption2;

			sResult = "";
			if (xfdata == null)
				return number.ToString();

			nGroupSize = (int)(amz.ᜀ(RecordTableEnumerator.b("", 13), xfdata, 1d) / 6d);
			nGroups = (Mode - 2) / nGroupSize;
			// Non-negative numbers get at most 11 groups and negative ones 12. A Mode not above
			// nGroupSize yields an empty string.
			if (number >= 0d)
				nGroups = Math.Min(nGroups, 11);
			else
				nGroups = Math.Min(nGroups, 12);

			if (Mode <= nGroupSize)
				return "";
			if (nGroups < 1)
				return RecordTableEnumerator.b("", 13);
			if (number == 0d)
				return RecordTableEnumerator.b("", 13);

			if (Math.Abs(number) > 1e+11)
			{
				sResult = bnz.ᜀ(number, nGroups);
			}
			else
			{
				sOption1 = bnz.ᜀ(number, nGroups);
				sOption2 = bnz.ᜁ(number, nGroups);
				dOption1 = double.Parse(sOption1, NumberFormatInfo.InvariantInfo);
				dOption2 = double.Parse(sOption2, NumberFormatInfo.InvariantInfo);
				// Below 1e11, both bnz conversions are parsed back and the one closer in magnitude
				// to number wins. Ties go to sOption2.
				if (Math.Abs(Math.Abs(dOption1) - Math.Abs(number)) < Math.Abs(Math.Abs(dOption2) - Math.Abs(number)))
					sResult = sOption1;
				else
					sResult = sOption2;
			}

			// An 'E' after the first character selects the other bnz overload for the final
			// layout.
			if (sResult.IndexOf('E') > 0)
				return bnz.ᜁ(nGroups, sResult, nGroupSize, '#');
			return bnz.ᜀ(nGroups, sResult, nGroupSize, '#');
		}

		private ArrayList sWindoo(int nRow, int nFirstRow, int nFirstCol, int nLastRow, int nLastCol)
		{
			ArrayList fWindoo;
			sprᱡ fInsert, fNext, fPrev, fLast, fFollow;
			float fWidth;
			yy item;
			int nCol, nCellWidth, nTextWidth;
			ast fValue;
			bfo fFormat;
			nh sply;

			fWindoo = new ArrayList();
			for(nCol = nFirstCol; nCol <= nLastCol; nCol++)
			{
				// Columns with xog.ᜑ equal to 0 are skipped unless nCellPosition finds them inside
				// a region.
				if (xog.ᜑ(nCol) == 0 && this.nCellPosition(nRow, nCol) < 0)
					continue;

				fInsert = this.ᜀ(nRow, nCol, nFirstRow, nFirstCol, nLastRow, nLastCol);
				// Jumps to column ᜢ().ᜃ, and the loop's increment then moves past it.
				if (fInsert.ᜉ())
				{
					nCol = fInsert.ᜢ().ᜃ;
					continue;
				}
				fWindoo.Add(fInsert);

				if (fInsert.vhz() == bwo.ᜇ && nCol <= nLastCol && fInsert.ᜑ().ᜬ() != bwo.ᜆ)
				{
					// For example, a ᜋ() of 128 gives fWidth 96.
					fWidth = fInsert.ᜋ() / 96f * 72f;
					fNext = this.ᜀ(nRow, nCol + 1, nFirstRow, nFirstCol, nLastRow, nLastCol);
					fPrev = fInsert;
					if (!fInsert.ᜑ().sro() && fInsert.ᜂ() == nh.ᜅ && !fInsert.ᜑ().ᜡ())
					{
						while (!this.sStopSpread(fInsert, fPrev, fNext, ref fWidth, ref nCol, fWindoo) && nCol < ᜩ)
						{
							fNext = this.ᜀ(nRow, nCol + 1, nFirstRow, nFirstCol, nLastRow, nLastCol);
						}
					}
				}
				else if (fInsert.vhz() == bwo.ᜁ)
				{
					if (fInsert.ᜟ())
					{
						fLast = fInsert;
						while (nCol <= nLastCol)
						{
							nCol++;
							fFollow = this.ᜀ(nRow, nCol, nFirstRow, nFirstCol, nLastRow, nLastCol);
							if (fFollow.ᜠ() || fFollow.ᜑ() == null || fFollow.ᜑ().ᜟ() != bwo.ᜂ)
							{
								// Undoes the increment so the outer loop's own step lands on the
								// rejected column, which is then processed normally.
								nCol--;
								break;
							}
							fInsert.ᜁ(fInsert.vid() + 1);
							fLast.ᜀ((sprắ)null);
							fFollow.ᜁ((sprắ)null);
							fLast = fFollow;
						}
					}
				}
				else if (fInsert.vhz() == bwo.ᜈ && fInsert.ᜠ() && !fInsert.ᜁ() && !fInsert.ᜑ().sro()
					&& fInsert.ᜂ() == nh.ᜅ && !fInsert.ᜑ().ᜡ())
				{
					// This depends on fInsert having just been added, since sReformatCellString
					// treats the last entry as fInsert.
					this.sReformatCellString(fWindoo, fInsert);
				}

				if (fInsert.ᜀ() == null || fInsert.ᜀ().Count == 0)
					continue;

				item = (yy)fInsert.ᜀ()[0];
				nCellWidth = fInsert.ᜁ(xog);
				if (fInsert.vgs != null && fInsert.vgs.Count > 0 && fInsert.vgs.Contains(RecordTableEnumerator.b("", 2)))
					nCellWidth -= 16;

				if (fInsert.via() == null)
					continue;

				// For example, nCellWidth 100 and a measure of 12 give 15.9996, truncated to 15,
				// so nTextWidth is 85.
				nTextWidth = nCellWidth - (int)(amz.ᜀ(fInsert.ᜑ().ᜮ(), ᜐ.srm(), 1d) * 1.3333);
				((aex)(object)xoi.ᜀ()).ᜀ((double)(nTextWidth - 2));
				((aex)(object)xoi.ᜀ()).ᜀ(fInsert.via().ᜢ());
				sply = fInsert.ᜂ();
				// nh values without a case leave jjd unchanged.
				switch (sply)
				{
					case nh.ᜀ:
					case nh.ᜂ:
					case nh.ᜄ:
						if (fInsert.ᜂ() == nh.ᜄ && Math.Abs(fInsert.via().ᝆ()) == 0d && !fInsert.vhu())
						{
							item.jjd = "";
							break;
						}
						fValue = fInsert.via().ᜀ(xoi, fInsert.ᜑ());
						if (!fValue.ᜀ())
						{
							item.jjd = fValue.ᜇ();
						}
						else
						{
							fFormat = fInsert.ᜑ();
							// A ᜍ() of 90 takes the text from via().ᜪ() instead of sFormatNumber.
							if (fFormat != null && fFormat.ᜍ() == 90)
								item.jjd = fInsert.via().ᜪ();
							else
								item.jjd = sFormatNumber(nTextWidth, item.ᜁ);
						}
						break;
					case nh.ᜁ:
						if (Math.Abs(fInsert.via().ᝆ()) == 0d && !fInsert.vhu())
						{
							item.jjd = "";
							break;
						}
						fValue = fInsert.via().ᜀ(xoi);
						if (!fValue.ᜀ())
							item.jjd = fValue.ᜇ();
						else
							item.jjd = sFormatNumber(nTextWidth, item.ᜁ);
						break;
				}
			}

			return fWindoo;
		}
	}
}
