/*
 * Builds cell formats from style names, reads property elements from XML into a PropertyBag, and
 * links record entries to scale percent-stacked chart formats. ReadProperties walks one element's
 * children and recurses into nested extLst blocks. ResolveSeries pairs each entry in apje with its
 * linked entry. It then uses the key pairs stored in attributeCache to choose, for each
 * percent-stacked chart, one entry whose format values are multiplied by 100. Both steps throw a
 * SpreadsheetException when a linked entry or key cannot be found.
 */
using System;
using System.Xml;
using System.Collections;

internal partial class SheetXmlReader
{
	/// <summary>
	/// Style names not listed here keep ContentKind.None. Only "ArialBlack" and "TextStyle" get an
	/// extra sba call, and every format ends with the same two WriteMode calls.
	/// </summary>
	private CellFormat3 CreateFormat(string styleName)
	{
		ContentKind kind = ContentKind.None;
		if (styleName == "PassageText")
		{
			kind = ContentKind.None;
		}
		else if (styleName == "TextCenter")
		{
			kind = ContentKind.Bold;
		}
		else if (styleName == "TitlePassageTextLeft")
		{
			kind = ContentKind.None;
		}
		else if (styleName == "TextSuperscript")
		{
			kind = ContentKind.Italic;
		}
		CellFormat3 format = new CellFormat3(kind, true, workbook2);
		if (styleName == "ArialBlack")
		{
			format.sba(CellValueKind.SubScript);
		}
		else if (styleName == "TextStyle")
		{
			format.sba(CellValueKind.SuperScript);
		}
		format.sba(WriteMode.None);
		format.sbi(WriteMode.Subscript);
		return format;
	}

	private void ReadProperties(XmlTextReader reader, PropertyBag properties)
	{
		string colorValue = null;
		string hslValue = null;
		string envValue = null;
		string extValue = null;
		Brush2 brush = null;
		// vpq starts as false, so it stays false unless an ext child sets it.
		properties.vpq(false);
		reader.Read();
		// Non-element nodes are skipped. A child value of "0" maps to false, any other value maps
		// to true, and a null value leaves the setting unchanged.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "scrgbClr")
			{
				colorValue = ReadStringValue(reader);
				if (colorValue != null)
				{
					properties.vps(colorValue != "0");
				}
			}
			else if (reader.LocalName == "hsl")
			{
				hslValue = ReadStringValue(reader);
				if (hslValue != null)
				{
					properties.vpi(hslValue != "0");
				}
			}
			else if (reader.LocalName == "env")
			{
				envValue = ReadStringValue(reader);
				if (envValue != null)
				{
					properties.vpt(envValue != "0");
				}
			}
			else if (reader.LocalName == "ext")
			{
				extValue = ReadStringValue(reader);
				if (extValue != null)
				{
					properties.vpq(extValue != "0");
				}
			}
			else if (reader.LocalName == "srgbClr")
			{
				// Both hsl and srgbClr write through vpi, so the later child wins. A brush changes
				// vpi only when its amwx is present.
				brush = ReadBrush(reader);
				if (brush.amwx != null)
				{
					brush.amxe(workbook2, false);
					properties.vpi(ValueConverter.akpo(brush.amwx, formatter));
				}
			}
			else if (reader.LocalName == "extLst" && !reader.IsEmptyElement)
			{
				// A non-empty extLst fills the nested bag returned by vpu. An empty extLst falls
				// through to Skip.
				ReadProperties(reader, properties.vpu());
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the closing tag so the caller continues after this element.
		reader.ReadEndElement();
	}

	private void ResolveSeries()
	{
		bool shared = false;
		// At most the first four entries are paired, and entries that already have lgz are left
		// alone.
		int count = System.Math.Min(apje.Count, 4);
		for (int index = 0; index < count; index++)
		{
			RecordEntry entry = (RecordEntry)apje[index];
			if (entry.lgz != null)
			{
				continue;
			}
			RecordEntry linked = LinkEntry(entry);
			if (linked == null)
			{
				throw new SpreadsheetException(ErrorCode.Coding, "标签多编号:" + entry.lhb + "格式错误");
			}
			// Values are copied in both directions so the two entries end up matching.
			CopyEntryValues(entry, linked);
			CopyEntryValues(linked, entry);
			// Italic entries are registered with false and leave lhf unset.
			if (entry.lgy.saz() == ContentKind.Italic)
			{
				workbook2.psz(false, entry.lgy);
				continue;
			}
			// Only the first pair registered here gets shared false and lhf true. For example,
			// with entries Italic, Bold, Bold, entry 1 and its linked entry get lhf true, and
			// entry 2 and its linked entry get false.
			workbook2.psz(shared, entry.lgy);
			workbook2.psz(shared, linked.lgy);
			entry.lhf = !shared;
			linked.lhf = !shared;
			shared = true;
		}

		IDictionaryEnumerator enumerator = attributeCache.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ChartObject chart = (ChartObject)enumerator.Key;
			string keys = (string)enumerator.Value;
			if (keys == null || keys == "")
			{
				continue;
			}
			// Each value must hold at least two space-separated keys.
			string[] parts = keys.Split(' ');
			RecordEntry firstEntry = FindEntryByKey(parts[0]);
			RecordEntry secondEntry = FindEntryByKey(parts[1]);
			if (firstEntry == null)
			{
				throw new SpreadsheetException(ErrorCode.Coding, "标签多编号:" + parts[0] + "格式错误");
			}
			if (secondEntry == null)
			{
				throw new SpreadsheetException(ErrorCode.Coding, "标签多编号:" + parts[1] + "格式错误");
			}
			// This flag is set before the chart-type check, so every chart with keys receives it.
			chart.aies(!firstEntry.lhf);
			if (firstEntry.lgy.saz() == ContentKind.Italic || !MatchKey(chart))
			{
				continue;
			}
			// The first entry is used unless its kind is None, in which case the second entry is
			// used. If that choice is not Bold, the entry linked to the first entry is used
			// instead.
			RecordEntry target = firstEntry;
			if (firstEntry.lgy.saz() == ContentKind.None)
			{
				target = secondEntry;
			}
			if (target.lgy.saz() != ContentKind.Bold)
			{
				target = LinkEntry(firstEntry);
			}
			// lhg makes sure each target is scaled only once, even when several charts share it.
			// For example, an sbp of 0.25 becomes an sbq of 25.
			if (target.lhg)
			{
				continue;
			}
			CellFormat3 format = target.lgy;
			if (format.sbp() > 0d)
			{
				format.sbq(100d * format.sbp());
			}
			if (format.sbu() > 0d)
			{
				format.sbs(100d * format.sbu());
			}
			if (format.scb() == ScaleMode.Percentage && format.sca() != 0d)
			{
				format.sbj(100d * format.sca());
			}
			// sbj is read here after the percentage branch may already have replaced it.
			if (!format.sbm())
			{
				format.sbn((object)(100d * (double)format.sbj()));
			}
			if (!format.sbe())
			{
				format.sbi((object)(100d * (double)format.sbh()));
			}
			target.lhg = true;
		}
	}

	private bool MatchKey(ChartObject chart)
	{
		// Returns true only for the fourteen percent-stacked chart types listed.
		switch (chart.aien())
		{
			case ObjectFlag.ColumnPercentStacked:
			case ObjectFlag.Column3DPercentStacked:
			case ObjectFlag.BarPercentStacked:
			case ObjectFlag.Bar3DPercentStacked:
			case ObjectFlag.LinePercentStacked:
			case ObjectFlag.LineMarkersPercentStacked:
			case ObjectFlag.AreaPercentStacked:
			case ObjectFlag.Area3DPercentStacked:
			case ObjectFlag.ConeColumnPercentStacked:
			case ObjectFlag.ConeBarPercentStacked:
			case ObjectFlag.CylinderColumnPercentStacked:
			case ObjectFlag.CylinderBarPercentStacked:
			case ObjectFlag.PyramidColumnPercentStacked:
			case ObjectFlag.PyramidBarPercentStacked:
				return true;
			default:
				return false;
		}
	}
}
