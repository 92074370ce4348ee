/*
 * Builds a cell or shape object from already-parsed element state and then walks XML child
 * elements to fill its nested chart data, color values, list data and shape settings. TryReadCell
 * chooses an objectFactory overload from the flag, mode and kind held in the context and stores
 * the result in context.afxn. Every other method here reads context.afxn.fhr.alsn, so TryReadCell
 * must succeed first; ReadRowChildren returns early when it does not. ReadSheetElement fills the
 * ChildCollection, and ReadAttributeValues descends into ReadItemList, ReadContentElements and the
 * other readers.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XmlStyleReader
{
	/// <summary>
	/// Returns false only in the last branch, when afwm exceeds 1048575; no object is stored then.
	/// Otherwise the new object ends up in context.afxn with a fresh SheetEntry.
	/// </summary>
	private bool TryReadCell(ElementReadState context)
	{
		CellObject cell;
		// This default is kept when afwj is null; otherwise XmlHelper.alot converts afwj.
		CellReference2 reference = (CellReference2)2;
		if (context.afwj != null)
		{
			reference = XmlHelper.alot(context.afwj);
		}
		// When afxq returns 4095, the overload is chosen by the kind from afxo. Any other value is
		// passed straight to the factory as the first argument.
		if (context.afxq() == (CellFlags)4095)
		{
			if (context.afxf == RecordTableEnumerator.b("", 15))
			{
				cell = objectFactory.uqc(context.afxo());
				context.afxn = cell;
				context.afxp();
			}
			else if (IsRecordMode)
			{
				// Each double is scaled by 4000 and truncated toward zero, so 0.25 gives 1000 and
				// 1.0009 (4003.6) gives 4003.
				cell = objectFactory.uqc(context.afxo(), reference, (int)(context.afws * 4000.0), (int)(context.afwt * 4000.0), (int)(context.afwu * 4000.0), (int)(context.afwv * 4000.0));
			}
			else if ((int)context.afxo() == 0)
			{
				// Kind zero gets its own SheetEntry here, but the common tail below assigns afxn
				// and a new SheetEntry again, replacing these values.
				cell = objectFactory.uqc((ItemKind2)0);
				context.afxn = cell;
				context.afxp();
				cell.fhr = new SheetEntry(true);
			}
			else if (context.afxf == RecordTableEnumerator.b("", 15))
			{
				cell = objectFactory.uqc(context.afxo(), context.afwm, context.afwn, context.afwk, context.afwl, context.afwx, context.afww);
				cell.fiv(reference);
			}
			else
			{
				cell = objectFactory.uqc(context.afxo(), reference, context.afwm, context.afwn, context.afwk, context.afwl, context.afwq, context.afwr, context.afwo, context.afwp, (byte[])null);
			}
		}
		else if (context.afxf == RecordTableEnumerator.b("", 15))
		{
			cell = objectFactory.uqc(context.afxq(), 0, 0, 0, 0);
			context.afxn = cell;
			context.afxp();
		}
		else if (IsRecordMode)
		{
			// Unlike the afxo record path, afwt comes before afws, and the last two arguments are
			// spans. With afws 1 and afwu 3, the span is (3 - 1) * 4000 = 8000.
			cell = objectFactory.uqm(context.afxq(), (int)(context.afwt * 4000.0), (int)(context.afws * 4000.0), (int)((context.afwv - context.afwt) * 4000.0), (int)((context.afwu - context.afws) * 4000.0));
		}
		else if (context.afxf == RecordTableEnumerator.b("", 15))
		{
			cell = objectFactory.uqc(context.afxq(), context.afwm, context.afwn, context.afwk, context.afwl, context.afwx, context.afww);
			cell.fiv(reference);
		}
		else
		{
			// An oversized afwm rejects the cell, while an oversized afwq is clamped instead. For
			// example, afwq of 2000000 becomes 1048575.
			if (context.afwm > 1048575)
			{
				return false;
			}
			if (context.afwq > 1048575)
			{
				context.afwq = 1048575;
			}
			cell = objectFactory.uqc(context.afxq(), context.afwm, context.afwn, context.afwk, context.afwl, context.afwq, context.afwr, context.afwo, context.afwp);
			// The factory result's format gets absm(false) before the optional reference is
			// applied.
			cell.fjd().absm(false);
			// The reference is set only when afwj was present, so the default value is never
			// applied in this branch.
			if (context.afwj != null)
			{
				cell.fiv(reference);
			}
		}
		// Every successful path reaches here, so afxn always ends as this cell and its fhr is
		// always a newly created SheetEntry.
		context.afxn = cell;
		cell.fhr = new SheetEntry(true);
		// Kind 6 objects are treated as ShapeObject, and their formatted text is flagged through
		// IsModified(true).
		if (context.afxo() == (ItemKind2)6)
		{
			((ShapeObject)(object)cell).fnl().IsModified(true);
		}
		return true;
	}

	private void ReadRowChildren(XmlElement element, ElementReadState context)
	{
		if (!TryReadCell(context))
		{
			return;
		}
		_ = context.afxn.fhr.alsn;
		// When afxe is set, the element itself is dispatched instead of its children.
		if (context.afxe)
		{
			ReadSheetElement(element, context);
			return;
		}
		XmlNodeList childNodes = element.ChildNodes;
		// Only element children are dispatched; text and comment nodes are skipped.
		for (int num = 0; num < childNodes.Count; num++)
		{
			if (childNodes[num] is XmlElement)
			{
				ReadSheetElement((XmlElement)childNodes[num], context);
			}
		}
	}

	private void ReadSheetElement(XmlElement element, ElementReadState context)
	{
		// Relies on TryReadCell having stored afxn with a SheetEntry, since fhr.alsn is read
		// without a null check.
		ChildCollection children = context.afxn.fhr.alsn;
		string localName = element.LocalName;
		XmlElement xmlElement = element;
		if (localName == RecordTableEnumerator.b("", 1))
		{
			// ChartData must exist before ReadAttributeValues runs, because that method reads jwt
			// without checking it.
			children.jwt = new ChartData();
			ReadAttributeValues(xmlElement, context);
		}
		else if (localName == RecordTableEnumerator.b("", 1))
		{
			children.jwt = new ChartData();
			// This variant differs only by setting xbh to true.
			children.jwt.xbh = true;
			ReadAttributeValues(xmlElement, context);
		}
		else if (localName == RecordTableEnumerator.b("", 1))
		{
			children.jwu = ColorConverter3.mfu(xmlElement);
		}
		else if (localName == RecordTableEnumerator.b("", 1))
		{
			children.jwv = ColorConverter3.mfu(xmlElement);
		}
		else if (localName == RecordTableEnumerator.b("", 1))
		{
			children.jww = ColorConverter3.mfu(xmlElement);
		}
	}

	/// <summary>
	/// Copies up to four attributes into the ChartData; two of them are also pushed to the cell
	/// through fio and fis. Child elements are then handed to the matching readers.
	/// </summary>
	private void ReadAttributeValues(XmlElement element, ElementReadState context)
	{
		ChartData chartData = context.afxn.fhr.alsn.jwt;
		foreach (XmlAttribute item in element.Attributes)
		{
			string localName = item.LocalName;
			string value = item.Value;
			if (localName == RecordTableEnumerator.b("", 17))
			{
				chartData.xbj = value;
			}
			else if (localName == RecordTableEnumerator.b("", 17))
			{
				chartData.xbk = value;
				context.afxn.fio(value);
			}
			else if (localName == RecordTableEnumerator.b("", 17))
			{
				chartData.xbl = value;
				context.afxn.fis(value);
			}
			else if (localName == RecordTableEnumerator.b("", 17))
			{
				chartData.xbm = value;
			}
		}
		// If no content child is found, the cell's shape settings are cleared with fiv(null) after
		// the loop.
		bool hasContent = false;
		XmlNodeList childNodes = element.ChildNodes;
		for (int num = 0; num < childNodes.Count; num++)
		{
			XmlElement xmlElement = childNodes[num] as XmlElement;
			if (xmlElement == null)
			{
				continue;
			}
			string localName2 = xmlElement.LocalName;
			if (localName2 == RecordTableEnumerator.b("", 17) || localName2 == RecordTableEnumerator.b("", 17))
			{
				// ListData is created first because ReadItemList reads xbn from the same
				// ChartData.
				chartData.xbn = new ListData();
				ReadItemList(xmlElement, context);
			}
			else if (localName2 == RecordTableEnumerator.b("", 17))
			{
				chartData.xbo = new FormatOptions();
				ParseElement(xmlElement, context);
			}
			else if (localName2 == RecordTableEnumerator.b("", 17))
			{
				// The converted value is stored before ReadSheetData runs and is then passed to
				// CollectMatchingKeys.
				chartData.xbq = ColorConverter3.mfu(xmlElement);
				ReadSheetData(xmlElement, context);
				CollectMatchingKeys(chartData.xbq);
			}
			else if (localName2 == RecordTableEnumerator.b("", 17))
			{
				chartData.xbp = ColorConverter3.mfu(xmlElement);
				ReadContentElements(xmlElement, context);
				hasContent = true;
			}
		}
		if (!hasContent)
		{
			context.afxn.fiv((ShapeSettings)null);
		}
	}

	/// <summary>
	/// Creates ShapeSettings from fkz when the cell has none, then fills arei, arek, arej and arel
	/// from matching child elements. Each child is read through its own XmlTextReader.
	/// </summary>
	private void ReadContentElements(XmlElement element, ElementReadState context)
	{
		// Options stay null when there is no ChartData, and the layout check below then finds no
		// override.
		FormatOptions options = null;
		if (context.afxn.fhr.alsn.jwt != null)
		{
			options = context.afxn.fhr.alsn.jwt.xbo;
		}
		if (context.afxn.fiu() == null)
		{
			context.afxn.fiv(new ShapeSettings(context.afxn.fkz()));
		}
		ShapeSettings settings = context.afxn.fiu();
		XmlNodeList xmlNodeList = element.ChildNodes;
		for (int num = 0; num < xmlNodeList.Count; num++)
		{
			XmlElement xmlElement = xmlNodeList[num] as XmlElement;
			if (xmlElement == null)
			{
				continue;
			}
			string localName = xmlElement.LocalName;
			if (localName == RecordTableEnumerator.b("", 16))
			{
				XmlTextReader reader = CreateElementReader(xmlElement);
				settings.arei.aren = reader.GetAttribute(RecordTableEnumerator.b("", 16));
				ColorData colorData = new ColorData();
				ColorValue colorValue = ColorReader.azng(reader, colorData);
				settings.arei.areo = colorValue;
				bool hasLayoutOverride = false;
				if (options != null && options.aajr != null)
				{
					DefaultLayout layout = options.aajr;
					// Any one of the four layout fields being set counts as an override, which
					// leaves the cell format untouched.
					if (layout.jwh != null || layout.jwj != null || layout.jwk != null || layout.jwi != null)
					{
						hasLayoutOverride = true;
					}
				}
				if (!hasLayoutOverride)
				{
					CellFormat2 format = context.afxn.fjd();
					if (settings.arei.aren == RecordTableEnumerator.b("", 16))
					{
						format.absm(false);
					}
					else
					{
						// The color is resolved against the reader's theme through gpx before it
						// is converted to a Color.
						format.absm(Color.FromArgb(colorValue.gpx(theme)));
						object transparency = colorData.qml((ValueKind)10);
						if (transparency != null)
						{
							// The raw value is divided by 100000, so 50000 becomes 0.5.
							format.absp((int)transparency / 100000.0);
						}
					}
				}
			}
			else if (localName == RecordTableEnumerator.b("", 16))
			{
				XmlTextReader reader = CreateElementReader(xmlElement);
				settings.arek.aren = reader.GetAttribute(RecordTableEnumerator.b("", 16));
				// For an empty element only the attribute is stored, and areo keeps its previous
				// value.
				if (!reader.IsEmptyElement)
				{
					ColorData colorData = new ColorData();
					ColorValue colorValue = ColorReader.azng(reader, colorData);
					settings.arek.areo = colorValue;
				}
			}
			else if (localName == RecordTableEnumerator.b("", 16))
			{
				XmlTextReader reader = CreateElementReader(xmlElement);
				string text = reader.GetAttribute(RecordTableEnumerator.b("", 16));
				settings.arej.aren = text;
				FormattedText formattedText = context.afxn.fnl();
				// Null and empty text are not forwarded to whj.
				if (text != null && text != "")
				{
					formattedText.Format().whj(text);
				}
				if (!reader.IsEmptyElement)
				{
					ColorValue colorValue = ColorReader.azng(reader, (ColorData)null);
					settings.arej.areo = colorValue;
					// The color is copied to wgw only when whl with flag 16 returns false, so an
					// existing setting is kept.
					if (!formattedText.Format().whl((ColorFlag)16))
					{
						formattedText.Format().wgw = colorValue;
					}
				}
			}
			else if (localName == RecordTableEnumerator.b("", 16))
			{
				XmlTextReader reader = CreateElementReader(xmlElement);
				settings.arel.aren = reader.GetAttribute(RecordTableEnumerator.b("", 16));
				if (!reader.IsEmptyElement)
				{
					settings.arel.areo = ColorReader.azng(reader, (ColorData)null);
				}
			}
		}
	}

	/// <summary>
	/// When there is no ChartData, listData stays null. The child readers are still called, but
	/// nothing is stored on the list.
	/// </summary>
	private void ReadItemList(XmlElement element, ElementReadState context)
	{
		ListData listData = null;
		if (context.afxn.fhr.alsn.jwt != null)
		{
			listData = context.afxn.fhr.alsn.jwt.xbn;
		}
		XmlNodeList childNodes = element.ChildNodes;
		for (int num = 0; num < childNodes.Count; num++)
		{
			if (!(childNodes[num] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)childNodes[num];
			string localName = xmlElement.LocalName;
			if (localName == RecordTableEnumerator.b("", 0))
			{
				if (listData != null)
				{
					listData.tsy = new FontRecord();
				}
				ReadAttributeValues2(xmlElement, context);
			}
			else if (localName == RecordTableEnumerator.b("", 0) || localName == RecordTableEnumerator.b("", 0) || localName == RecordTableEnumerator.b("", 0))
			{
				if (listData != null)
				{
					listData.tsz = ColorConverter3.mfu(xmlElement);
				}
				ReadDocumentProperty(xmlElement, context);
			}
		}
	}
}
