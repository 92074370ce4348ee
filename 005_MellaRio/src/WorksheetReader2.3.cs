/*
 * Reads sheet-level settings and chartsheet content from spreadsheet XML into worksheet and chart
 * objects. ReadChartBody walks the children of the root element and passes each one it recognises
 * to a matching reader. ReadChart follows the chart's relation to a drawing part and sizes the
 * chart from that part's extent. ReadChartRelations then follows the drawing's relation to the
 * chart part and passes it to ChartParser. Relations are removed from their collections as they
 * are used, and the matching ValueRegistry entry is cleared.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;

internal partial class WorksheetReader2
{
	/// <summary>
	/// Parse <see cref="NS.SheetView.Pane"/> element
	/// </summary>
	/// <param name="reader">Xml reader</param>
	/// <param name="ws">Worksheet object</param>
	private void ReadSheetView(XmlReader reader, XlsWorksheet ws)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (reader.LocalName != "")
			throw new XmlException();

		if (ws == null)
			throw new ArgumentNullException("worksheet");

		if (reader.MoveToAttribute(AttributeStrings.ActivePane))
		{
			ws.Pane.fdm((ushort)ParsePane(reader.Value));
		}
		if (reader.MoveToAttribute(AttributeStrings.TopLeftCell))
		{
			ws.SetActiveCell(ws.Range[reader.Value], false);
		}

		// MoveToElement brings the reader back from the attribute to the element, so that Skip
		// consumes the whole element and leaves the reader on the next node.
		reader.MoveToElement();

		reader.Skip();
	}

	private PaneLookup.ActivePane ParsePane(string input)
	{
		return PaneLookup.nhw[input];
	}

	private void ApplyFlagPair(SettingsFlags flags, string value)
	{
		if (flags == null)
			throw new ArgumentNullException("");

		if (value == null)
			throw new ArgumentNullException("");

		if (value == "")
		{
			flags.aobz(true);
			flags.aoce(true);
		}
		else if (value == "")
		{
			flags.aobz(true);
			flags.aoce(false);
		}
		else if (value == "")
		{
			flags.aobz(false);
			flags.aoce(false);
		}
		else
		{
			// A value that none of the branches accepts is rejected as malformed XML instead of
			// being ignored.
			throw new XmlException();
		}
	}

	/// <summary>
	/// Parse chartsheet definition from xml
	/// </summary>
	/// <param name="reader">Xml reader</param>
	/// <param name="chart">Chart object</param>
	public void ReadChartBody(XmlReader reader, XlsChart chart)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (chart == null)
			throw new ArgumentNullException("");

		// Moves forward past declarations, whitespace and comments to the first element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}

		if (reader.LocalName != "")
			throw new XmlException("");

		// Steps into the root's children, so the loop below stops at the root's end element.
		reader.Read();
		XlsPageSetupBase pageSetup = chart.PageSetupBase;
		// Margins and header/footer reading save and restore this flag around their calls, so
		// those elements do not change the value that the rest of the page setup reading works
		// with.
		pageSetup.IsSettingsNotValid = true;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				// Nodes that are not elements are skipped, so only elements are dispatched.
				reader.Skip();
				continue;
			}

			string name = reader.LocalName;
			bool isSettingsNotValid;

			if (name == "")
			{
				ReadSheetProperties(reader, chart);
			}
			else if (name == "")
			{
				ReadSheetContent(reader, chart);
			}
			else if (name == "")
			{
				isSettingsNotValid = pageSetup.IsSettingsNotValid;
				ReadPageSetupMargins(reader, (IPageSetupBase)chart.PageSetup, new TableNameProvider());
				pageSetup.IsSettingsNotValid = isSettingsNotValid;
			}
			else if (name == "")
			{
				ReadSheetPageSetup(reader, chart.PageSetupBase);
			}
			else if (name == "")
			{
				isSettingsNotValid = pageSetup.IsSettingsNotValid;
				ReadHeaderFooter(reader, chart.PageSetupBase);
				pageSetup.IsSettingsNotValid = isSettingsNotValid;
			}
			else if (name == "")
			{
				ReadChart(reader, chart);
			}
			else if (name == "")
			{
				ReadInnerShapes(reader, chart);
			}
			else if (name == "")
			{
				ReadHeaderFooterShapes(reader, chart, null);
			}
			else if (name == "")
			{
				ReadSheetProtection(reader, chart, "");
			}
			else
			{
				// Unknown elements are skipped together with their subtree, so the loop always
				// moves forward.
				reader.Skip();
			}
		}
	}

	private void ReadChart(XmlReader reader, XlsChart chart)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (chart == null)
			throw new ArgumentNullException("");

		if (reader.LocalName != "")
			throw new XmlException("");

		if (!reader.MoveToAttribute("", ""))
			throw new XmlException();

		string relationId = reader.Value;
		RelationEntry relation = chart.bom.uyb()[relationId];
		// The relation is removed before the null check, so it counts as used even if that check
		// throws, and a repeated id finds nothing the second time.
		chart.bom.uyb().Remove(relationId);

		if (relation == null)
			throw new XmlException();

		relation.afei();
		ChartContext context = chart.bom.uxu();
		// The drawing part is opened relative to the folder of the current item, and almz gives
		// the path of the drawing's own relations part.
		string itemPath = chart.bom.uxv().anpj();
		string folder;
		ChartContext.almy(itemPath, out folder);
		XmlReader drawingReader = context.alnm(relation, folder, out itemPath);
		string relationsPath = ChartContext.almz(itemPath);
		RelationsCollection relations = context.alnf(relationsPath);

		// Scans forward through the drawing until the target element is reached, and takes the
		// chart's width and height from the extent element it passes on the way.
		while (drawingReader.LocalName != "")
		{
			if (drawingReader.NodeType == XmlNodeType.Element && drawingReader.LocalName == "")
			{
				Size extent = ReadExtent(drawingReader);
				chart.Width = extent.Width;
				chart.Height = extent.Height;
			}
			else
			{
				drawingReader.Read();
			}
		}

		// The reader now sits on the element whose relation attribute names the chart part.
		ReadChartRelations(drawingReader, chart, relations, context, itemPath);
	}

	private Size ReadExtent(XmlReader reader)
	{
		while (reader.LocalName != "")
		{
			reader.Read();
		}
		return ReadEmuOffsetSize(reader);
	}

	private void ReadChartRelations(XmlReader reader, XlsChart chart, RelationsCollection relations, ChartContext context, string itemPath)
	{
		if (!reader.MoveToAttribute("", ""))
			throw new XmlException();

		string relationId = reader.Value;
		// This id is looked up among the drawing part's relations, not the chart's.
		RelationEntry relation = relations[relationId];
		string folder;
		ChartContext.almy(itemPath, out folder);
		string chartItemPath;
		XmlReader chartReader = context.alnm(relation, folder, out chartItemPath);
		string chartRelationsPath = ChartContext.almz(chartItemPath);
		RelationsCollection chartRelations = context.alnf(chartRelationsPath);

		// The chart part's relations are copied into chart.Relations, replacing entries with the
		// same key, and the chart takes over their item path; if the part has no relations,
		// nothing is copied.
		if (chartRelations != null)
		{
			foreach (KeyValuePair<string, RelationEntry> pair in chartRelations)
			{
				chart.Relations[pair.Key] = pair.Value;
			}
			chart.Relations.ItemPath = chartRelations.ItemPath;
		}

		ChartParser parser = new ChartParser(asmy);
		parser.ParseChart(chartReader, chart, chartRelations);
		context.alne().seo(itemPath);
		relations.Remove(relationId);

		// Only the first registry entry whose value equals the consumed id is cleared, because the
		// method returns right after the assignment and so ends the enumeration.
		foreach (string key in ValueRegistry.Keys)
		{
			if (ValueRegistry[key].Equals((object)relationId))
			{
				ValueRegistry[key] = "";
				return;
			}
		}
	}

	private void ReadColumnFormat(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (worksheet == null)
			throw new ArgumentNullException("worksheet");

		if (reader.MoveToAttribute(""))
		{
			worksheet.DefaultRowHeight = XmlConvert.ToDouble(reader.Value);
		}
		// Resetting before the attribute check means a missing attribute leaves CustomHeight
		// false.
		worksheet.CustomHeight = false;
		if (reader.MoveToAttribute(""))
		{
			worksheet.CustomHeight = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(""))
		{
			worksheet.OutlineLevelColumn = XmlConvert.ToByte(reader.Value);
		}
		if (reader.MoveToAttribute(""))
		{
			worksheet.OutlineLevelRow = XmlConvert.ToByte(reader.Value);
		}
		// XmlConvert.ToInt16 throws if the value is not an integer; a zero base width leaves
		// DefaultColumnWidth as it was.
		if (reader.MoveToAttribute(""))
		{
			worksheet.BaseColumnWidth = XmlConvert.ToInt16(reader.Value);
			if (worksheet.BaseColumnWidth != 0)
			{
				// The width is scaled to 1/256 units, rounded, adjusted by sw and scaled back; for
				// example 8.43 gives 2158.08, rounded to 2158, and if sw leaves it unchanged the
				// result is 8.4296875.
				int baseWidth = (int)Math.Round(XmlConvert.ToDouble(reader.Value) * 256d);
				baseWidth = worksheet.sw(baseWidth);
				worksheet.DefaultColumnWidth = baseWidth / 256d;
			}
		}
		// This runs after the base-width branch, so when both attributes are present this one sets
		// the final DefaultColumnWidth.
		if (reader.MoveToAttribute(""))
		{
			int defaultWidth = (int)Math.Round(XmlConvert.ToDouble(reader.Value) * 256d);
			defaultWidth = worksheet.sw(defaultWidth);
			worksheet.DefaultColumnWidth = defaultWidth / 256d;
		}
		if (reader.MoveToAttribute(""))
		{
			worksheet.IsThickBottom = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(""))
		{
			worksheet.IsThickTop = XmlConvert.ToBoolean(reader.Value);
		}

		reader.MoveToElement();
	}

	private void ReadSheetFormat(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (worksheet == null)
			throw new ArgumentNullException("worksheet");

		if (reader.MoveToAttribute(""))
		{
			// Setting the zero-height flag also clears DefaultRowHeightFlag on the page setup.
			worksheet.IsZeroHeight = XmlConvert.ToBoolean(reader.Value);
			(worksheet.PageSetup as XlsPageSetup).DefaultRowHeightFlag = false;
		}

		// The reader is left on the element itself and not moved past it, so the caller must
		// advance it.
		reader.MoveToElement();
	}
}
