/*
 * Reads and writes a form's status flags and rebuilds the grouping range of pivot fields. The
 * boolean flags live in four places: bits of the shared Cache, the Bookmarks and Lock objects, and
 * a local flags byte. The pivot routines can take an index into PrimaryRecords, check that the
 * field is a row or column field, and pass it to a worker that takes the field directly. Each
 * worker replaces cache.aqnq with a new SxRng and fills its dre list with CacheItem wrappers
 * around values from cache.aqon. It then calls field.qnc and field.qnb, in that order.
 */
using System;
using System.Collections;

internal partial class FormatOptions
{
	public bool GetStatusBit32()
	{
		return Cache.amay(32);
	}

	public void SetStatusBit32(bool value)
	{
		Cache.amay(value, 32);
	}

	public bool GetStatusBit2()
	{
		return Cache.amay(2);
	}

	/// <summary>
	/// Cache bit 2 is written only at the end, so the else branch tests the value from before this
	/// call. Turning the flag on fills the format text only when it is null or empty. Turning it
	/// off clears the text only if it still equals the generated text, so text that differs from it
	/// is kept.
	/// </summary>
	public void UpdateRangeText(bool value)
	{
		CellRange4 start = gcb();
		CellRange4 end = gcc();
		CellFormat11 format = Context.tke.lpe();
		string text = "" + (start.aedv + 1) + "" + (end.aedv + 1);
		string text2 = "" + DateConverter.avfu(end.aedx) + "" + DateConverter.avfu(end.aedx);
		if (value)
		{
			if (format.wgi() == null || format.wgi().Equals(""))
			{
				format.wgj(text);
				format.wgh(text2);
			}
		}
		else if (GetStatusBit2())
		{
			if (format.wgi() != null && format.wgi().Equals(text))
			{
				format.wgj(null);
				format.wgh(null);
			}
		}
		Cache.amay(value, 2);
	}

	public bool GetTracked()
	{
		return Bookmarks.geq();
	}

	public void SetTracked(bool value)
	{
		Bookmarks.geq(value);
	}

	public bool IsLocked3()
	{
		return Lock.adki();
	}

	/// <summary>
	/// When value is true, every item in Context is visited and only this one stays locked, so at
	/// most one item is locked afterwards. When value is false, only this item is unlocked and the
	/// others are left alone.
	/// </summary>
	public void ApplyLockToItems(bool value)
	{
		if (value)
		{
			IEnumerator enumerator = Context.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					FormatOptions item = (FormatOptions)enumerator.Current;
					if (item != this)
					{
						item.Lock.adki(false);
					}
					else
					{
						item.Lock.adki(true);
					}
				}
				// Returning here skips the single-item assignment below, and the finally block
				// still disposes the enumerator.
				return;
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		Lock.adki(value);
	}

	internal byte GetFlags()
	{
		return flags;
	}

	internal void SetFlags(byte value)
	{
		flags = value;
	}

	/// <summary>
	/// Each flag pair tests one bit of flags. The setter ORs the bit in to set it, or ANDs with the
	/// inverted mask to clear it. For example, 0xFE clears bit 1 and keeps the other seven.
	/// </summary>
	public bool GetFlagBit1()
	{
		return (flags & 1) != 0;
	}

	public void SetFlagBit1(bool value)
	{
		if (value)
		{
			flags = (byte)(flags | 1);
		}
		else
		{
			flags = (byte)(flags & 0xFE);
		}
	}

	public bool GetFlagBit2()
	{
		return (flags & 2) != 0;
	}

	public void SetFlagBit2(bool value)
	{
		if (value)
		{
			flags = (byte)(flags | 2);
		}
		else
		{
			flags = (byte)(flags & 0xFD);
		}
	}

	public bool GetFlagBit4()
	{
		return (flags & 4) != 0;
	}

	public void SetFlagBit4(bool value)
	{
		if (value)
		{
			flags = (byte)(flags | 4);
		}
		else
		{
			flags = (byte)(flags & 0xFB);
		}
	}

	public bool GetFlagBit8()
	{
		return (flags & 8) != 0;
	}

	public void SetFlagBit8(bool value)
	{
		if (value)
		{
			flags = (byte)(flags | 8);
		}
		else
		{
			flags = (byte)(flags & 0xF7);
		}
	}

	public bool GetFlagBit16()
	{
		return (flags & 0x10) != 0;
	}

	public void SetFlagBit16(bool value)
	{
		if (value)
		{
			flags = (byte)(flags | 0x10);
		}
		else
		{
			flags = (byte)(flags & 0xEF);
		}
	}

	/// <summary>
	/// Throws ArgumentException with no message if the index yields no field or the field is
	/// neither a row nor a column field.
	/// </summary>
	public void ResolvePivotSource(int index)
	{
		PivotField2 field = PrimaryRecords().aqsu(index);
		if (field == null)
		{
			throw new ArgumentException(null);
		}
		if (field.qmh == LayoutMode.Column || field.qmh == LayoutMode.Row)
		{
			ApplyPivotCache(field);
		}
		else
		{
			throw new ArgumentException(null);
		}
	}

	public void ApplyPivotCache(PivotField2 field)
	{
		if (field == null)
		{
			throw new ArgumentException(null);
		}
		if (field.qmh != LayoutMode.Row && field.qmh != LayoutMode.Column)
		{
			throw new ArgumentException(null);
		}
		PivotCache cache = field.qmc;
		cache.aqnq = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(cache);
		// Bit 0x10 of aqni is set on the cache whenever a range is attached here.
		cache.aqni = (byte)(cache.aqni | 0x10);
		MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng sxRng = cache.aqnq;
		sxRng.dqz = true;
		sxRng.dra = true;
		sxRng.drl = field.qmo;
		// If neither aqor nor aqoq is true, the new range keeps no item list and qnc and qnb are
		// not called.
		if (cache.aqor())
		{
			string[] bounds = cache.aqok();
			sxRng.drk = 1.0;
			sxRng.dri = ValueFormatter.anhr(bounds[0]);
			sxRng.drj = ValueFormatter.anhr(bounds[1]);
			sxRng.dre = new ArrayList();
			// When aqou is true, an item with a null value goes first in the list, ahead of the
			// computed values.
			if (cache.aqou())
			{
				CacheItem emptyItem = new CacheItem
				{
					lvg = null
				};
				sxRng.dre.Add(emptyItem);
			}
			object[] values = cache.aqon(sxRng);
			for (int j = 0; j < values.Length; j++)
			{
				object obj2 = values[j];
				CacheItem item2 = new CacheItem
				{
					lvg = obj2
				};
				sxRng.dre.Add(item2);
			}
			field.qnc();
			field.qnb();
		}
		else if (cache.aqoq())
		{
			string[] dates = cache.aqok();
			sxRng.drb = DateFormatKind.Months;
			// If either date fails to parse, the exception is swallowed and parsing stops. The
			// range still gets an interval of 1 and its items.
			try
			{
				sxRng.drg = DateTime.Parse(dates[0]);
				sxRng.drh = DateTime.Parse(dates[1]);
			}
			catch (Exception)
			{
			}
			sxRng.drk = 1.0;
			sxRng.dre = new ArrayList();
			object[] items = cache.aqon(sxRng);
			for (int i = 0; i < items.Length; i++)
			{
				object obj = items[i];
				CacheItem item = new CacheItem
				{
					lvg = obj
				};
				sxRng.dre.Add(item);
			}
			field.qnc();
			field.qnb();
		}
	}

	public void ApplyNumericItems(int index, double start, double end, ArrayList kinds, double interval)
	{
		PivotField2 field = PrimaryRecords().aqsu(index);
		if (field == null)
		{
			throw new ArgumentException(null);
		}
		if (field.qmh == LayoutMode.Column || field.qmh == LayoutMode.Row)
		{
			ApplyNumericSource(field, start, end, kinds, interval);
		}
		else
		{
			throw new ArgumentException(null);
		}
	}

	public void ApplyNumericSource(PivotField2 field, double start, double end, ArrayList kinds, double interval)
	{
		if (field == null)
		{
			throw new ArgumentException(null);
		}
		if (field.qmh != LayoutMode.Row && field.qmh != LayoutMode.Column)
		{
			throw new ArgumentException(null);
		}
		// A null kinds list returns before the cache is touched.
		if (kinds == null)
		{
			return;
		}
		PivotCache cache = field.qmc;
		// The cache's range is replaced before the argument checks below, so a rejected call still
		// leaves the new SxRng attached, with no items.
		cache.aqop(true);
		cache.aqnq = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(cache);
		MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng sxRng = cache.aqnq;
		sxRng.dra = false;
		sxRng.dqz = false;
		sxRng.drl = field.qmo;
		// Written as a negation, so a NaN start or end is rejected too. For example, start 0, end
		// 100 and interval 10 pass, but an interval of 0 throws.
		if (!(end >= start))
		{
			throw new ArgumentException(null);
		}
		if (kinds.Count != 1)
		{
			throw new ArgumentException(null);
		}
		if ((DateFormatKind)kinds[0] != DateFormatKind.Numeric)
		{
			throw new ArgumentException(null);
		}
		if (!(interval > 0.0))
		{
			throw new ArgumentException(null);
		}
		sxRng.dri = start;
		sxRng.drj = end;
		sxRng.drk = interval;
		sxRng.drb = DateFormatKind.Numeric;
		sxRng.dre = new ArrayList();
		// The bounds are passed as strings produced by double.ToString, which follows the current
		// culture.
		object[] array = cache.aqon(start.ToString(), end.ToString(), kinds, interval, DateFormatKind.Numeric);
		foreach (object obj in array)
		{
			CacheItem item = new CacheItem
			{
				lvg = obj
			};
			sxRng.dre.Add(item);
		}
		field.qnc();
		field.qnb();
	}

	public void ApplyDateItems(int index, DateTime start, DateTime end, ArrayList kinds, int interval)
	{
		PivotField2 field = PrimaryRecords().aqsu(index);
		if (field == null)
		{
			throw new ArgumentException(null);
		}
		if (field.qmh == LayoutMode.Column || field.qmh == LayoutMode.Row)
		{
			BuildDateCache(field, start, end, kinds, interval);
		}
		else
		{
			throw new ArgumentException(null);
		}
	}
}
