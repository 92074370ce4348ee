/*
 * Writes an XML section for the items returned by agso.lkb(), keeping only those whose jyp()
 * collection is non-empty, and writes nothing at all when none remain. WriteSheetData first counts
 * how many child elements it will emit and writes that count as an attribute on the enclosing
 * element. It then hands each item to WriteRecord in slices of at most 100 entries. WriteRecord
 * emits one element per slice, with attributes only for values that differ from their defaults and
 * up to two child elements holding normalised text.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetWriter2
{
	private void WriteSheetData(XmlTextWriter A_0)
	{
		// Filtering first lets the empty case return before any element is started, so no empty
		// wrapper is written; each enumerated item is cast, so an entry of another type throws
		// here.
		ArrayList arrayList = new ArrayList(agso.lkb().Count);
		IEnumerator enumerator = agso.lkb().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ExtendedFormat2 format = (ExtendedFormat2)enumerator.Current;
				if (format.jyp().Count > 0)
				{
					arrayList.Add(format);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		int num = arrayList.Count;
		if (num == 0)
		{
			return;
		}
		int blockSize = 100;
		A_0.WriteStartElement(RecordTableEnumerator.b("", 6));
		int blockCount = 0;
		// This loop must predict exactly the slices the second loop writes, because the count
		// attribute comes before them. For 250 entries, 249/100 = 2 plus 1 gives 3; for exactly
		// 100 the branch is skipped and the count is 1.
		for (int i = 0; i < num; i++)
		{
			ExtendedFormat2 format2 = (ExtendedFormat2)arrayList[i];
			if (format2.jyp().Count > blockSize)
			{
				blockCount += (format2.jyp().Count - 1) / blockSize;
			}
			blockCount++;
		}
		A_0.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueFormatter.amge(blockCount));
		for (int i = 0; i < num; i++)
		{
			ExtendedFormat2 format2 = (ExtendedFormat2)arrayList[i];
			if (format2.jyp().Count > blockSize)
			{
				// Whole slices come first, then a remainder slice: for 250 entries, [0,100),
				// [100,200), then [200,250). For 200 the remainder [200,200) is empty and
				// WriteRecord returns without output, which keeps the total at 2 as counted above.
				int num2 = format2.jyp().Count / blockSize;
				for (int j = 0; j < num2; j++)
				{
					WriteRecord(format2, j * blockSize, (j + 1) * blockSize, A_0);
				}
				WriteRecord(format2, num2 * blockSize, format2.jyp().Count, A_0);
			}
			else
			{
				WriteRecord(format2, 0, format2.jyp().Count, A_0);
			}
		}
		A_0.WriteEndElement();
	}

	/// <summary>
	/// Writes one element covering entries A_1 up to but excluding A_2 of A_0.jyp(); an empty range
	/// writes nothing.
	/// </summary>
	private void WriteRecord(ExtendedFormat2 A_0, int A_1, int A_2, XmlTextWriter A_3)
	{
		if (A_1 >= A_2)
		{
			return;
		}
		A_3.WriteStartElement(RecordTableEnumerator.b("", 0));
		// Stop gets no attribute here, and neither does any kind other than Information or
		// Warning.
		if (A_0.jyb() != ErrorKind2.Stop)
		{
			if (A_0.jyb() == ErrorKind2.Information)
			{
				A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			}
			else if (A_0.jyb() == ErrorKind2.Warning)
			{
				A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			}
		}
		if (A_0.jyc() != NodeKind2.None)
		{
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueFormatter.amep(A_0.jyc()));
		}
		// Between and None are both left out of this attribute.
		if (A_0.jya() != DataType2.Between && A_0.jya() != DataType2.None)
		{
			string text2 = ValueFormatter.amep(A_0.jya());
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), text2);
		}
		if (A_0.jym())
		{
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		if (A_0.jyc() == NodeKind2.List && !A_0.jyk())
		{
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		if (A_0.jyj())
		{
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		if (A_0.jyl())
		{
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		if (!string.IsNullOrEmpty(A_0.jyf()))
		{
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), A_0.jyf());
		}
		if (!string.IsNullOrEmpty(A_0.jyd()))
		{
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), A_0.jyd());
		}
		if (!string.IsNullOrEmpty(A_0.jyi()))
		{
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), A_0.jyi());
		}
		if (!string.IsNullOrEmpty(A_0.jyh()))
		{
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), A_0.jyh());
		}
		if ((int)A_0.jys() != 0)
		{
			A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueFormatter.amep(A_0.jys()));
		}
		// Only the current slice goes into this attribute, so an item that is split repeats every
		// other attribute on each slice.
		string rangeText = ValueFormatter.amep(A_0.jyp(), A_1, A_2);
		A_3.WriteAttributeString(RecordTableEnumerator.b("", 0), rangeText);
		if (!string.IsNullOrEmpty(A_0.jyo()))
		{
			string text = A_0.jyo();
			// The IsNullOrEmpty check above guarantees that text[0] exists. A leading '=' is
			// dropped; otherwise, text that does not already start with a double quote is wrapped.
			if (A_0.jyc() == NodeKind2.List)
			{
				if (text[0] == '=')
				{
					text = text.Substring(1);
				}
				else if (text[0] != '"')
				{
					text = RecordTableEnumerator.b("", 0) + text + RecordTableEnumerator.b("", 0);
				}
			}
			else if (A_0.jyc() == NodeKind2.Date || A_0.jyc() == NodeKind2.Time)
			{
				if (text[0] == '=')
				{
					text = text.Substring(1);
				}
				// When babt rejects the text, it is parsed with DateTime.Parse under the current
				// culture. A time keeps only its fraction of a day, so 18:00 becomes 0.75, while a
				// date goes through DateConverter.auab with a setting taken from agsn. If parsing
				// throws, the text falls back to amgl, as other kinds do.
				if (!RangeHelper.babt(text))
				{
					try
					{
						DateTime dateTime = DateTime.Parse(text);
						if (A_0.jyc() == NodeKind2.Time)
						{
							TimeSpan timeSpan = dateTime.TimeOfDay;
							text = ValueFormatter.amep(timeSpan.TotalDays);
						}
						else
						{
							text = ValueFormatter.amep(DateConverter.auab(dateTime, agsn.aeov().ywi()));
						}
					}
					catch
					{
						text = ValueFormatter.amgl(text);
					}
				}
			}
			else
			{
				text = ValueFormatter.amgl(text);
			}
			A_3.WriteStartElement(RecordTableEnumerator.b("", 0));
			A_3.WriteString(ValueFormatter.amer(text));
			A_3.WriteEndElement();
		}
		if ((A_0.jya() == DataType2.Between || A_0.jya() == DataType2.NotBetween) && !string.IsNullOrEmpty(A_0.jyq()))
		{
			A_3.WriteStartElement(RecordTableEnumerator.b("", 0));
			// Unlike the first value, this one passes through amgl before the date and time check
			// and gets no '=' handling.
			string text3 = ValueFormatter.amgl(A_0.jyq());
			if ((A_0.jyc() == NodeKind2.Date || A_0.jyc() == NodeKind2.Time) && !RangeHelper.babt(text3))
			{
				try
				{
					DateTime dateTime2 = DateTime.Parse(text3);
					if (A_0.jyc() == NodeKind2.Time)
					{
						TimeSpan timeSpan2 = dateTime2.TimeOfDay;
						text3 = ValueFormatter.amep(timeSpan2.TotalDays);
					}
					else
					{
						text3 = ValueFormatter.amep(DateConverter.auab(dateTime2, agsn.aeov().ywi()));
					}
				}
				catch
				{
					text3 = ValueFormatter.amgl(text3);
				}
			}
			A_3.WriteString(ValueFormatter.amer(text3));
			A_3.WriteEndElement();
		}
		A_3.WriteEndElement();
	}
}
