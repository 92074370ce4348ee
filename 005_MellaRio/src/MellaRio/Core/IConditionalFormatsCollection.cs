/*
 * Declares a worksheet-level collection of conditional format groups, reached by position or
 * looked up and removed by the cell rectangles they cover, and able to copy in another worksheet's
 * groups through CopyFrom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
    [CLSCompliant(false)]
	public interface IConditionalFormatsCollection
	{
        #region Properties
        #region Public
        /// <summary>
        ///  Gets conditional formats by index.
        /// </summary>
        XlsConditionalFormats this[int fieldIndex] { get; }
		int Capacity { get; set; }
		int Count { get; }
		#endregion
		#endregion

		#region Methods
		#region Public
		XlsConditionalFormats Add();
		XlsConditionalFormats Add(XlsConditionalFormats formats);
        void CopyFrom(XlsWorksheetConditionalFormats srcFormats);
		/// <summary>
		/// Find yields a single group for the given rectangles, while FindAll yields an array of
		/// every group matched for the same argument.
		/// </summary>
		XlsConditionalFormats Find(Rectangle[] arrRanges);
		XlsConditionalFormats[] FindAll(Rectangle[] arrRanges);
		XlsConditionalFormats GetByIndex(int index);
		System.Collections.IEnumerator GetEnumerator();
		void Remove(Rectangle[] arrRanges);
		void RemoveAt(int index);
		#endregion
		#endregion
	}
}
