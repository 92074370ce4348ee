/*
 * Lets a cell's text run into neighbouring columns and splits strings to a width.
 * Worksheet.sWindoo calls sStopSpread repeatedly until it returns true, and each false return
 * advances nCol through the ref argument. sReformatCellString scans back over the cells already
 * gathered.
 */
using System;
using System.Collections;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Core.Spreadsheet
{
	internal partial class Worksheet
	{
		/// <summary>
		/// Returns true to stop spreading. On false it unlinks fNext from fPrev and moves nCol on
		/// by one, so the caller fetches the following column.
		/// </summary>
		internal bool sStopSpread(sprᱡ fInsert, sprᱡ fPrev, sprᱡ fNext, ref float fWidth, ref int nCol, ArrayList fWindoo)
		{
			double nNeeded;
			bool fFits;

			if (xog.ᜑ(fNext.ᜊ()) != 0)
			{
				if (fNext.ᜠ() || fNext.ᜁ())
					return true;
				if (fNext.ᜂ() != nh.ᜃ && fNext.ᜀ() != null)
					return true;
			}

			nNeeded = fInsert.ᜀ(xog);
			if (!(fWidth >= nNeeded))
				return true;

			fFits = false;
			if (fInsert.ᜑ() != null && fNext.ᜑ() != null && fInsert.ᜑ().ᜯ() == fNext.ᜑ().ᜯ())
				fFits = true;
			else if (fInsert.ᜑ() == null && fNext.ᜑ() == null)
				fFits = true;
			else if (fWidth >= nNeeded + 1d)
				fFits = true;

			if (!fFits)
				return true;

			fNext.ᜁ((sprắ)null);
			fPrev.ᜀ((sprắ)null);
			if (xog.ᜑ(fNext.ᜊ()) != 0)
				fInsert.ᜁ(fInsert.vid() + 1);
			nCol = nCol + 1;
			return false;
		}

		/// <summary>
		/// Cuts at nWidth using an average width per character, nValueWidth divided by the length.
		/// For example, 10 characters at width 100 with nWidth 40 give a cut after 4.
		/// </summary>
		internal void sCutCellString(int nWidth, string sValue, int nValueWidth, sprⅭ fXF, out string sOut, out string sOut2, out int nFirstWidth)
		{
			int extend;
			int iReplace;
			double nFactor;
			double nRest;

			sOut = sValue;
			sOut2 = null;
			nFirstWidth = 0;

			if (Math.Abs(nValueWidth - nWidth) <= 2)
				return;

			nFactor = ((double)nValueWidth)/((double)sValue.Length);
			iReplace = (int)(nWidth/nFactor);
			if (sValue.Length < iReplace || iReplace < 0)
				return;

			sOut = sValue.Substring(0, iReplace);
			extend = amz.ᜀ(sOut, fXF, 1d, 0);
			// A miss of more than 2 is turned into characters. With extend 46, nWidth 40 and
			// factor 10, nRest is -0.6, which moves the cut to 3.
			if (Math.Abs(extend - nWidth) > 2)
			{
				nRest = (nWidth - extend)/nFactor;
				if (Math.Abs(nRest) > 0.5 && (int)(iReplace + nRest) != iReplace)
				{
					if (iReplace + nRest <= iReplace / 2f)
					{
						nFactor = ((double)extend)/((double)sOut.Length);
						iReplace = (int)(nWidth/nFactor);
					}
					else
					{
						iReplace = (int)(iReplace + nRest);
						if (iReplace > sValue.Length)
						{
							sOut = sValue;
							return;
						}
					}
					sOut = sValue.Substring(0, iReplace);
				}
			}

			if (iReplace < sValue.Length)
			{
				sOut2 = sValue.Substring(iReplace, sValue.Length - iReplace);
				nFirstWidth = amz.ᜀ(sOut2, fXF, 1d, 0);
			}
		}

		/// <summary>
		/// alCells ends with sInsert itself, so the backward scan starts at Count - 2.
		/// </summary>
		private void sReformatCellString(ArrayList alCells, sprᱡ sInsert)
		{
			int num3;
			int cut;
			int nSpan;
			sprᱡ fF1;
			sprᱡ fPrev;

			fPrev = sInsert;
			if (alCells.Count == 0)
				return;
			if (sInsert.via() != null && (sInsert.via().keb() == xl.ᜃ || sInsert.via().keb() == xl.ᜈ))
				return;

			cut = sInsert.ᜋ() - sInsert.ᜁ(xog);
			if (cut <= 0)
				return;

			nSpan = 1;
			// Each absorbed cell lowers cut by its column's xog.ᜑ value. For example, cut 30 over
			// columns of 20 and 15 absorbs both and ends with nSpan 3.
			for (num3 = alCells.Count - 2; num3 >= 0 && cut > 0; num3--)
			{
				fF1 = (sprᱡ)alCells[num3];
				if (fF1.ᜀ() != null || this.nCellPosition(sInsert.ᜇ(), fF1.ᜊ()) >= 0)
					break;

				cut -= xog.ᜑ(fF1.ᜊ());
				sInsert.vht = -1;
				nSpan++;
				fF1.ᜀ((sprắ)null);
				fPrev.ᜁ((sprắ)null);
				fPrev = fF1;
			}
			sInsert.ᜁ(nSpan);
		}
	}
}
