/*
 * Holds a fill pattern, foreground and background colors, and two integer settings kept in
 * milliseconds and exposed both as whole seconds and as ratios from 0 to 1. The color setters
 * store an RGB value or a replacement store, then call orm on the owner when the owner is an
 * AttrList. Colors are read through the WorkbookContext3 given at construction, and CopyFrom turns
 * theme colors into RGB when copying between different contexts.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Data.Common;
using System.Resources;
using System.Web;
using Acme.Xls.Core.Spreadsheet.Collections;
using Acme.Xls.Core.Converter.Spreadsheet.ExcelStyle;
internal class CacheEntryStyle
{
	private const string ExpiryRatioMessage = "肆姺愭劰微慨恱摐敦攺嗶摹息攮显攠慸楰扡敩ⱻ柹愥攠搢摽搼搱楶";
	private const string SlidingRatioMessage = "牓挰挲挴挶挸挺扈杓恆";
	private int expiry;
	private int sliding;
	private FillPattern4 pattern;
	internal ColorValue ForeColorStore;
	internal ColorValue BackColorStore;
	private object owner;
	private WorkbookContext3 context;
	internal CacheEntryStyle(object owner, WorkbookContext3 context)
	{
		this.owner = owner;
		this.context = context;
		// Both settings start at 100000 ms, that is 100 seconds, which ExpiryRatio and
		// SlidingRatio report as 0.
		this.expiry = 100000;
		this.sliding = 100000;
		this.ForeColorStore = new ColorValue(true);
		this.BackColorStore = new ColorValue(true);
	}
	public FillPattern4 Pattern
	{
		get
		{
			return this.pattern;
		}
		set
		{
			this.pattern = value;
		}
	}
	public Color ForeColor
	{
		get
		{
			return this.ForeColorStore.GetColor(this.context);
		}
		set
		{
			// Stores the color as the RGB kind with its packed ARGB integer, then lets an AttrList
			// owner react through orm; an owner of any other type is not notified.
			this.ForeColorStore.SetKind(BorderLineStyle.Rgb, value.ToArgb());
			if (this.owner is AttrList)
			{
				AttrList list = (AttrList)this.owner;
				list.orm();
			}
		}
	}
	public CellsColor ForeColorSource
	{
		get
		{
			return new CellsColor(this.context, this.ForeColorStore);
		}
		set
		{
			this.ForeColorStore = value.bhk;
			if (this.owner is AttrList)
			{
				AttrList list = (AttrList)this.owner;
				list.orm();
			}
		}
	}
	public Color BackColor
	{
		get
		{
			return this.BackColorStore.GetColor(this.context);
		}
		set
		{
			this.BackColorStore.SetKind(BorderLineStyle.Rgb, value.ToArgb());
			if (this.owner is AttrList)
			{
				AttrList list = (AttrList)this.owner;
				list.orm();
			}
		}
	}
	public CellsColor BackColorSource
	{
		get
		{
			return new CellsColor(this.context, this.BackColorStore);
		}
		set
		{
			this.BackColorStore = value.bhk;
			if (this.owner is AttrList)
			{
				AttrList list = (AttrList)this.owner;
				list.orm();
			}
		}
	}
	internal int ExpirySeconds
	{
		get
		{
			// Integer division drops leftover milliseconds, so 1500 reads as 1.
			return this.expiry / 1000;
		}
		set
		{
			this.expiry = value * 1000;
		}
	}
	internal double ExpiryRatio
	{
		get
		{
			// Maps seconds onto a ratio counted down from 100: 75 seconds gives (100 - 75) / 100 =
			// 0.25, rounded to two decimals, and more than 100 seconds gives a negative ratio.
			return global::System.Math.Round((100 - this.ExpirySeconds) / 100.0, 2);
		}
		set
		{
			// Only 0 through 1 inclusive is accepted; the ratio is turned back into seconds, so
			// 0.25 becomes 100 - 25 = 75 seconds, stored as 75000 ms, and the int cast drops
			// digits past hundredths.
			if (value < 0.0 || value > 1.0)
			{
				throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b(ExpiryRatioMessage, 8));
			}
			int seconds = 100 - (int)(value * 100.0);
			this.ExpirySeconds = seconds;
		}
	}
	internal int SlidingSeconds
	{
		get
		{
			return this.sliding / 1000;
		}
		set
		{
			this.sliding = value * 1000;
		}
	}
	internal double SlidingRatio
	{
		get
		{
			// Uses the same mapping as ExpiryRatio, applied to the sliding value.
			return global::System.Math.Round((100 - this.SlidingSeconds) / 100.0, 2);
		}
		set
		{
			if (value < 0.0 || value > 1.0)
			{
				throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b(SlidingRatioMessage, 11));
			}
			int seconds = 100 - (int)(value * 100.0);
			this.SlidingSeconds = seconds;
		}
	}
	internal void CopyFrom(CacheEntryStyle source)
	{
		this.expiry = source.expiry;
		this.sliding = source.sliding;
		this.pattern = source.pattern;
		// A theme color is resolved to a fixed ARGB value through the source's own context when
		// the two contexts differ, so the copy keeps the color it showed in the source; with the
		// same context the store is copied as it is.
		if (source.ForeColorStore.Kind() == BorderLineStyle.Theme && source.context != this.context)
		{
			this.ForeColorStore.SetKind(BorderLineStyle.Rgb, source.ForeColorStore.GetArgbValue(source.context));
		}
		else
		{
			this.ForeColorStore.CopyFrom(source.ForeColorStore);
		}
		if (source.BackColorStore.Kind() == BorderLineStyle.Theme && source.context != this.context)
		{
			this.BackColorStore.SetKind(BorderLineStyle.Rgb, source.BackColorStore.GetArgbValue(source.context));
			// Returns early so that the plain copy below runs only when the background was not
			// resolved.
			return;
		}
		this.BackColorStore.CopyFrom(source.BackColorStore);
	}
}
