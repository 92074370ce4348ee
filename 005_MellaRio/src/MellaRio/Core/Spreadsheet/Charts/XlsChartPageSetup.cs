/*
 * Adds chart page setup on top of the shared page setup base. The fit-to-pages-tall and
 * fit-to-pages-wide flags are kept as 0 or 1 in the page setup's first-page and last-page values.
 * Clone accepts only a worksheet parent and attaches a copy of this page setup, bound to that
 * worksheet's workbook.
 */
using System;
using MellaRio.Atts;
using MellaRio.Charts;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Chart;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class XlsChartPageSetup : XlsPageSetupBase, IExcelApplication, IChartPageSetup, IPageSetupBase
	{
		private XlsWorksheetBase parentWorksheet;
		internal XlsChartPageSetup(object object_1) : base(object_1)
		{
			// This field is null when the constructor argument is not an XlsWorksheetBase.
			this.parentWorksheet = (object_1 as XlsWorksheetBase);
		}
		public new bool FitToPagesTall
		{
			get
			{
				return this.pageSetup.GetFirstPage() != 0;
			}
			set
			{
				ushort num = value ? (ushort)1 : (ushort)0;
				// Writes only on a change, so setting true while 1 is stored leaves the record
				// untouched.
				if (this.pageSetup.GetFirstPage() != num)
				{
					this.pageSetup.SetFirstPage(num);
				}
			}
		}
		public new bool FitToPagesWide
		{
			get
			{
				return this.pageSetup.GetLastPage() != 0;
			}
			set
			{
				ushort num = value ? (ushort)1 : (ushort)0;
				if (this.pageSetup.GetLastPage() != num)
				{
					this.pageSetup.SetLastPage(num);
				}
			}
		}
		public new XlsChartPageSetup Clone(object parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (!(parent is XlsWorksheet))
			{
				throw new ArgumentNullException("Parent object cannot be found.");
			}
			ChartPageSetup chartPageSetup = new ChartPageSetup(parent);
			PageSetup2 copy = new PageSetup2((parent as XlsWorksheet).innerBook);
			copy.CopyFrom(this.pageSetup, new CopyContext());
			chartPageSetup.pageSetup = copy;
			return chartPageSetup;
		}
	}
}
