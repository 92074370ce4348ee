/*
 * Reads style-related XML into the cell object held by the ElementReadState passed to each method.
 * ReadSheetFlags and ReadChildElements walk a node's element children and route them by local name
 * to narrower readers. Those readers write into context.afxn, its fjk() result and a font record
 * reached through fhr. Text, comment and whitespace nodes are skipped throughout.
 * ReadAttributeValues2 also uses the class's Bindings lookup, and ReadColorElements uses its theme
 * field.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XmlStyleReader
{
	/// <summary>
	/// The flag starts true and a matching child clears it, but fhz is written only while it stays
	/// true, so a clearing child leaves any earlier fhz value in place instead of writing false.
	/// </summary>
	private void ReadSheetFlags(XmlElement element, ElementReadState context)
	{
		XmlNodeList nllist = element.ChildNodes;
		bool enabled = true;
		for (int i = 0; i < nllist.Count; i++)
		{
			if (!(nllist[i] is XmlElement))
				continue;

			XmlElement child = (XmlElement)nllist[i];
			string stemp = child.LocalName;

			if (stemp == RecordTableEnumerator.b("", 11))
			{
				ReadMarginValues(child, context);
			}
			else if (stemp == RecordTableEnumerator.b("", 11))
			{
				ReadFillPattern(child, context);
			}
			else if (stemp == RecordTableEnumerator.b("", 11))
			{
				enabled = false;
			}
		}
		if (enabled)
		{
			context.afxn.fhz = enabled;
		}
	}

	private void ReadMarginValues(XmlElement element, ElementReadState context)
	{
		MarginSettings margins = context.afxn.fjk();
		// Each of the four attributes is optional, and a missing one leaves its setter uncalled.
		// Values are divided by 100000, so an attribute of 250000 is passed on as 2.5.
		string svalue = XmlHelper.alnw(element, RecordTableEnumerator.b("", 19));
		double number = 0d;
		if (svalue != null)
		{
			number = XmlHelper.alpl(svalue);
			margins.fgl(number / 100000d);
		}

		svalue = XmlHelper.alnw(element, RecordTableEnumerator.b("", 19));
		if (svalue != null)
		{
			number = XmlHelper.alpl(svalue);
			margins.fgj(number / 100000d);
		}

		svalue = XmlHelper.alnw(element, RecordTableEnumerator.b("", 19));
		if (svalue != null)
		{
			number = XmlHelper.alpl(svalue);
			margins.fgm(number / 100000d);
		}

		svalue = XmlHelper.alnw(element, RecordTableEnumerator.b("", 19));
		if (svalue != null)
		{
			number = XmlHelper.alpl(svalue);
			margins.fgh(number / 100000d);
		}
	}

	/// <summary>
	/// Children matching the first name go to ReadColorElements. Every other child has its
	/// converted color appended to fgf, which is created on first use, and may then also set flags
	/// or numbers on the same fjk() object.
	/// </summary>
	private void ReadFillPattern(XmlElement element, ElementReadState context)
	{
		XmlNodeList nllist = element.ChildNodes;
		for (int i = 0; i < nllist.Count; i++)
		{
			if (!(nllist[i] is XmlElement))
				continue;

			XmlElement child = (XmlElement)nllist[i];
			string stemp = child.LocalName;

			if (stemp == RecordTableEnumerator.b("", 15))
			{
				ReadColorElements(child, context);
			}
			else
			{
				if (context.afxn.fjk().fgf == null)
					context.afxn.fjk().fgf = new ArrayList();
				context.afxn.fjk().fgf.Add(ColorConverter3.mfu(child));

				if (stemp == RecordTableEnumerator.b("", 15))
				{
					context.afxn.fjk().fgm(true);
					// GetAttribute returns an empty string for a missing attribute, so this check
					// keeps GetAttributeNode from yielding null before .Value is read;
					// double.Parse uses the current culture.
					if (!string.IsNullOrEmpty(child.GetAttribute(RecordTableEnumerator.b("", 15))))
						context.afxn.fjk().fgp(double.Parse(child.GetAttributeNode(RecordTableEnumerator.b("", 15)).Value));
				}
				else if (stemp == RecordTableEnumerator.b("", 15))
				{
					if (!string.IsNullOrEmpty(child.GetAttribute(RecordTableEnumerator.b("", 15))))
						context.afxn.fjk().fgo(double.Parse(child.GetAttributeNode(RecordTableEnumerator.b("", 15)).Value));
					if (!string.IsNullOrEmpty(child.GetAttribute(RecordTableEnumerator.b("", 15))))
						context.afxn.fjk().fgn(double.Parse(child.GetAttributeNode(RecordTableEnumerator.b("", 15)).Value));
				}
				else if (stemp == RecordTableEnumerator.b("", 15))
				{
					context.afxn.fjk().fgh(true);
				}
			}
		}
	}

	/// <summary>
	/// The record is assigned to fge only when both color children were found; with one or none,
	/// fge is left unchanged and the partial record is dropped.
	/// </summary>
	private void ReadColorElements(XmlElement element, ElementReadState context)
	{
		StyleRecord3 record = new StyleRecord3();
		XmlNodeList nllist = element.ChildNodes;
		for (int i = 0; i < nllist.Count; i++)
		{
			if (!(nllist[i] is XmlElement))
				continue;

			XmlElement child = (XmlElement)nllist[i];
			string stemp = child.LocalName;

			if (stemp == RecordTableEnumerator.b("", 7))
			{
				XmlTextReader reader = CreateElementReader(child);
				ColorData colorData = new ColorData();
				record.akil = new CellsColor(theme);
				record.akil.bet = ColorReader.azng(reader, colorData);
				// ColorReader fills colorData while parsing, and the index is stored only when one
				// was read.
				object index = colorData.qml(ValueKind.ColorIndex);
				if (index != null)
					record.akim = (int)index;
			}
			else if (stemp == RecordTableEnumerator.b("", 7))
			{
				XmlTextReader reader = CreateElementReader(child);
				ColorData colorData = new ColorData();
				record.akin = new CellsColor(theme);
				record.akin.bet = ColorReader.azng(reader, colorData);
				object index = colorData.qml(ValueKind.ColorIndex);
				if (index != null)
					record.akio = (int)index;
			}
		}

		if (record.akil != null && record.akin != null)
		{
			context.afxn.fjk().fge = record;
		}
	}

	private void ReadChildElements(XmlElement element, ElementReadState context)
	{
		XmlNodeList nllist = element.ChildNodes;
		for (int i = 0; i < nllist.Count; i++)
		{
			if (!(nllist[i] is XmlElement))
				continue;

			XmlElement child = (XmlElement)nllist[i];
			// Only children with this one local name are passed on; all others are ignored.
			if (child.LocalName == RecordTableEnumerator.b("", 7))
			{
				ReadAttributeValues2(child, context);
			}
		}
	}

	private void ReadAttributeValues2(XmlElement element, ElementReadState context)
	{
		CellObject cell = context.afxn;
		FontRecord font = null;
		// When jwt is null, every font assignment below is skipped while the cell-level setters
		// still run.
		if (context.afxn.fhr.alsn.jwt != null)
		{
			font = context.afxn.fhr.alsn.jwt.xbn.tsy;
		}

		foreach (XmlAttribute attribute in element.Attributes)
		{
			string name = attribute.Name;
			string svalue = attribute.Value;

			if (name == RecordTableEnumerator.b("", 14))
			{
				cell.fiy(XmlHelper.aloa(svalue));
			}
			else if (name == RecordTableEnumerator.b("", 14))
			{
				if (font != null)
					font.mga = svalue;
			}
			else if (name == RecordTableEnumerator.b("", 14))
			{
				cell.fja(svalue);
			}
			else if (name == RecordTableEnumerator.b("", 14))
			{
				cell.fjc(svalue);
			}
			else if (name == RecordTableEnumerator.b("", 14) && svalue == RecordTableEnumerator.b("", 14))
			{
				cell.fjc(true);
			}
		}

		XmlNodeList nllist = element.ChildNodes;
		for (int i = 0; i < nllist.Count; i++)
		{
			if (!(nllist[i] is XmlElement))
				continue;

			XmlElement child = (XmlElement)nllist[i];
			string stemp = child.LocalName;

			if (stemp == RecordTableEnumerator.b("", 14))
			{
				if (font != null)
					font.mgb = ColorConverter3.mfu(child);

				// The key looks up a FormatEntry in Bindings, and a missing key or entry leaves
				// the cell untouched. A leading '#' is stripped before fjw, so "#ABC" is passed as
				// "ABC".
				string key = XmlHelper.alnw(child, RecordTableEnumerator.b("", 14));
				if (key != null)
				{
					object entry = Bindings[key];
					if (entry != null)
					{
						FormatEntry format = (FormatEntry)entry;
						string text = format.aaix;
						if (text[0] == '#')
							text = text.Substring(1);
						cell.fjw(text);
					}
				}
			}
			else if (stemp == RecordTableEnumerator.b("", 14))
			{
				if (font != null)
					font.mgc = ColorConverter3.mfu(child);
			}
		}
	}
}
