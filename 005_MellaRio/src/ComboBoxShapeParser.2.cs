/*
 * Reads a combo box shape from an XML element. ParseShape clones the given shape into an
 * XlsComboBoxShape, then applies line style and the "style" attribute, which sets position, size
 * and visibility. It then walks the child elements and hands each "ComboBox" element to
 * ParseComboBox. ParseComboBox maps known child tags to combo box properties, and turns cell
 * reference text into ranges through the workbook's formula reader, using the shape's worksheet or
 * else the first one. A shape is registered with its worksheet's shape and combo box collections
 * only when parsing succeeds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ComboBoxShapeParser : MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser
{

	/// <summary>
	/// Fill range text for a broken reference; such a value leaves ListFillRange unset instead of
	/// being parsed.
	/// </summary>
	private const string RefErrorValue = "#REF!";
	#region ShapeParser Members

	public override
	MellaRio.Core.Spreadsheet.Shapes.XlsShape ParseShapeType(XmlReader reader, MellaRio.Core.Spreadsheet.Collections.ShapeCollectionBase shapes)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (shapes == null)
			throw new ArgumentNullException("shapes");

		// The element's content is not used; the whole element is skipped and the shape comes from
		// the collection's AppImplementation.
		reader.Skip();
		return shapes.AppImplementation.vag(shapes);
	}
	public override
	bool ParseShape(XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string id)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (shape == null)
			throw new ArgumentNullException("shape");

		// The clone is what gets filled and registered, so the incoming shape itself is not
		// modified.
		MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape comboBoxShape
			= (XlsComboBoxShape)shape.Clone(shape.Parent, null, null, false);

		LineStyleLookup.ijk(reader, comboBoxShape);

		if (reader.MoveToAttribute("style"))
		{
			string style = reader.Value;
			ParseStyle(style, comboBoxShape);
			// Returns from the attribute to the element node so IsEmptyElement and Read below act
			// on the element.
			reader.MoveToElement();
		}

		// An empty element leaves parsed false, so that shape is neither registered nor reported
		// as parsed.
		bool parsed = false;
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			parsed = true;
			// A false result from ParseComboBox ends the loop before the remaining children are
			// consumed.
			while (reader.NodeType != XmlNodeType.EndElement && parsed)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName;
				if (name == "ComboBox")
				{
					parsed = this.ParseComboBox(reader, comboBoxShape);
					continue;
				}
				reader.Skip();
			}
		}

		// Steps past the end tag, or past the element itself when it was empty.
		reader.Read();
		if (parsed)
			this.RegisterShape(comboBoxShape);

		return parsed;
	}

	#endregion

	#region Static Members

	public static void ParseStyle(string style, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape)
	{
		Dictionary<string, string> styleDic = ShapeParser.SplitStyle(style);

		// A missing key gives 0, and each length is truncated to int, so a style without "top"
		// places the shape at 0.
		shape.Left = (int)ParseLength(styleDic, "left");
		shape.Top = (int)ParseLength(styleDic, "top");
		shape.Width = (int)ParseLength(styleDic, "width");
		shape.Height = (int)ParseLength(styleDic, "height");
		shape.Visible = ParseVisibility(styleDic, "visibility");
	}
	/// <summary>
	/// Strips a two-letter suffix when the last character is not a digit: "12pt" is 12 points,
	/// "5mm" is 5 millimeters, and "30px" or any other suffix is read as pixels. The number is
	/// parsed with invariant culture and then passed to UnitConverter; a missing key returns 0, and
	/// non-numeric text throws from double.Parse.
	/// </summary>
	public static double ParseLength(Dictionary<string, string> dic, string key)
	{
		string strValue;
		if (dic.TryGetValue(key, out strValue))
		{
			MeasureUnits unit = MeasureUnits.Pixel;
			string unitString;
			if (strValue.Length >= 2)
			{
				unitString = strValue.Substring(strValue.Length - 2);
				if (char.IsNumber(unitString[1]))
				{
					unitString = null;
				}
				else
				{
					strValue = strValue.Substring(0, strValue.Length - 2);

					switch (unitString)
					{
						case "pt":
							unit = MeasureUnits.Point;
							break;
						case "mm":
							unit = MeasureUnits.Millimeter;
							break;
						default:
							break;
					}
				}
			}
			double value = double.Parse(strValue,
				NumberStyles.Any, CultureInfo.InvariantCulture);

			return UnitConverter.vac(value, unit);
		}
		else
			return 0;
	}

	/// <summary>
	/// Only "hidden", in any letter case, hides the shape; any other value or a missing key leaves
	/// it visible.
	/// </summary>
	static bool ParseVisibility(Dictionary<string, string> dic, string key)
	{
		if (dic.ContainsKey(key))
		{
			string val = dic["visibility"];
			if (val.ToLower().Equals("hidden"))
				return false;
			else
				return true;
		}
		return true;
	}
	/// <summary>
	/// An empty element returns the default after the reader moves past it. Text goes through
	/// bool.Parse, so "true"/"false" in any case are accepted and other text throws; empty text
	/// also returns the default.
	/// </summary>
	public static bool ReadBoolean(XmlReader reader, bool defaultValue)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (reader.IsEmptyElement)
		{
			reader.Read();
			return defaultValue;
		}

		string value = reader.ReadElementContentAsString();
		if (value.Length != 0)
		{
			bool result = bool.Parse(value);
			return result;
		}

		return defaultValue;
	}
	#region ComboBox
	private bool ParseComboBox(XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape comboBoxShape)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (comboBoxShape == null)
			throw new ArgumentNullException("shape");

		if (reader.LocalName != "ComboBox")
			throw new XmlException("Can't find ComboBox");

		// A missing ObjectType is accepted, but any value other than "Drop" makes ParseShape stop
		// and leaves the shape unregistered.
		if (reader.MoveToAttribute("ObjectType") && reader.Value != "Drop")
			return false;

		if (reader.IsEmptyElement)
		{
			reader.Read();
			return true;
		}

		reader.Read();
		var xlsWorkbookBase = comboBoxShape.ParentWorkbook;
		// Reference text needs a sheet context; without an IWorksheet on the shape, the workbook's
		// first worksheet is used, or null if it has none.
		IWorksheet worksheet = comboBoxShape.Worksheet as IWorksheet;

		if (worksheet == null)
		{
			IWorksheets worksheets = xlsWorkbookBase.Worksheets;
			if (worksheets.Count > 0)
				worksheet = xlsWorkbookBase.Worksheets[0];
		}
		// Shading starts on and is turned off only when a Display3DShading element is present.
		comboBoxShape.Display3DShading = true;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string name = reader.LocalName;
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			// The tag table is built once on first use and kept in LookupTables, so later calls
			// reuse it.
			if (LookupTables.bcll == null)
			{
				Dictionary<string, int> tags = new Dictionary<string, int>(8);
				tags.Add("MoveWithCells", 0);
				tags.Add("SizeWithCells", 1);
				tags.Add("LinkedCell", 2);
				tags.Add("ListFillRange", 3);
				tags.Add("sel", 4);
				tags.Add("style", 5);
				tags.Add("dropLines", 6);
				tags.Add("Display3DShading", 7);
				LookupTables.bcll = tags;
			}
			int tagIndex;
			if (!LookupTables.bcll.TryGetValue(name, out tagIndex))
			{
				reader.Skip();
				continue;
			}
			switch (tagIndex)
			{
				case 0:
					// The stored flag is the inverse of the element value, and an empty element
					// counts as true, so <MoveWithCells/> makes IsMoveWithCell false.
					comboBoxShape.IsMoveWithCell = !ReadBoolean(reader, true);
					break;
				case 1:
					comboBoxShape.IsSizeWithCell = !ReadBoolean(reader, true);
					break;
				case 2:
				{
					string linkedCell = reader.ReadElementContentAsString();
					var formulaReader = xlsWorkbookBase.DataHolder.allq().asly();
					// The text is parsed into tokens, and only the first token is converted to a
					// range against the workbook and the chosen worksheet.
					MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] ptgs = formulaReader.cmq(linkedCell);
					IPtgConvertible refPtg = ptgs[0] as IPtgConvertible;
					comboBoxShape.LinkedCell = refPtg.__n5feceb66ffc86f38d952786c(xlsWorkbookBase, worksheet);
					break;
				}
				case 3:
				{
					string fillRange = reader.ReadElementContentAsString();
					if (fillRange != RefErrorValue)
					{
						var formulaReader = xlsWorkbookBase.DataHolder.allq().asly();
						MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] ptgs = formulaReader.cmq(fillRange);
						IPtgConvertible refPtg = ptgs[0] as IPtgConvertible;
						comboBoxShape.ListFillRange = refPtg.__n5feceb66ffc86f38d952786c(xlsWorkbookBase, worksheet);
					}
					break;
				}
				case 4:
					comboBoxShape.SelectedIndex = reader.ReadElementContentAsInt();
					break;
				case 5:
					// Anchor data is read only for XlsWorksheet sheets; on any other sheet the
					// element is skipped.
					if (comboBoxShape.Worksheet is MellaRio.Core.Spreadsheet.XlsWorksheet)
						ParseAnchor(reader, comboBoxShape);
					else
						reader.Skip();
					break;
				case 6:
					comboBoxShape.DropDownLines = reader.ReadElementContentAsInt();
					break;
				case 7:
					// The element's presence alone turns shading off; its value is not read.
					comboBoxShape.Display3DShading = false;
					reader.Read();
					break;
				default:
					reader.Skip();
					break;
			}
		}

		// Moves past the ComboBox end tag so ParseShape's loop continues at the next sibling.
		reader.Read();
		return true;
	}
	protected virtual void RegisterShape(MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape comboBoxShape)
	{
		if (comboBoxShape == null)
			throw new ArgumentNullException("group");

		// The shape goes into the worksheet it belongs to, not into the one used for resolving
		// references.
		MellaRio.Core.Spreadsheet.XlsWorksheetBase worksheet = comboBoxShape.Worksheet;

		worksheet.InnerShapes.AddShape(comboBoxShape);
		worksheet.TypedComboBoxes.AddComboBox(comboBoxShape);
	}
	#endregion

	#endregion
}
