/*
 * Reads a combo box shape from XML and registers it on its worksheet. ParseShapeType skips the
 * element and asks the application to create a blank combo box. ParseShape clones a shape, reads
 * the common attributes and an inline style (position, size, visibility), then walks the child
 * elements. It hands a matching child to ParseComboBoxShape, which fills the cell-move flags,
 * linked and list-fill ranges, selection, anchor, drop-down line count and shading. The clone is
 * added through AddShape only when that child parse returns true; the property-name table is built
 * on first use and kept in the shared LookupTables.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet ;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ComboBoxShapeParser : ShapeParser
{
	private const string InvalidReference = "#REF!";

	#region Methods

	public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase collection)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("104278", 0));
		if (collection == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("104278", 0));

		// Skip moves past the whole element, children included, so the reader ends on the next
		// node.
		reader.Skip();
		XlsComboBoxShape result =  collection.AppImplementation.CreateShape(collection);

		return result;
	}

	public override bool ParseShape(XmlReader reader, XlsShape shape,
	 RelationsCollection relations, string filePath )
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("104278", 10));
		if (shape == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("104278", 10));

		// Stays false for an empty element, so the clone is then neither added nor reported as
		// parsed.
		bool boolIsContinue = false;

		// The clone, not the passed shape, is what gets filled and added.
		XlsComboBoxShape comboBox = (XlsComboBoxShape)shape.Clone(shape.Parent, null, null, false);
		ShapeAttributeReader.ParseAttributes(reader, comboBox);

		if (reader.MoveToAttribute(RecordTableEnumerator.b("104278", 10)))
		{
			string propName = reader.Value;
			ParseDrawingStyle(propName, comboBox);
			reader.MoveToElement();
		}

		if (!reader.IsEmptyElement)
		{
			reader.Read();
			boolIsContinue = true;

			// Stops at the parent's end tag or as soon as a matching child is rejected; elements
			// with other names are skipped whole.
			while (reader.NodeType != XmlNodeType.EndElement && boolIsContinue)
			{
				string localName;

				if (reader.NodeType != XmlNodeType.Element)
					reader.Skip();
				else if ((localName = reader.LocalName) != null && localName == RecordTableEnumerator.b("104278", 10))
					boolIsContinue = ParseComboBoxShape(reader, comboBox);
				else
					reader.Skip();
			}
		}

		reader.Read();

		if (boolIsContinue)
			AddShape(comboBox);

		return boolIsContinue;
	}

	/// <summary>
	/// Left, Top, Width and Height each become 0 when their key is absent; Visible is true unless
	/// the style holds the hiding value.
	/// </summary>
	public static void ParseDrawingStyle(string style, XlsShape shape)
	{
		Dictionary<string, string> styles = ShapeParser.SplitStyle(style);
		shape.Left = (int)ParseLength(styles, RecordTableEnumerator.b("104278", 1));
		shape.Top = (int)ParseLength(styles, RecordTableEnumerator.b("104278", 1));
		shape.Width = (int)ParseLength(styles, RecordTableEnumerator.b("104278", 1));
		shape.Height = (int)ParseLength(styles, RecordTableEnumerator.b("104278", 1));
		shape.Visible = ExistStyle(styles, RecordTableEnumerator.b("104278", 1));
	}

	public static double ParseLength(Dictionary<string, string> dic, string name)
	{
		double retval = 0.0;

		string value;
		// A missing key yields 0.0 rather than an exception.
		if (!dic.TryGetValue(name, out value) ) return retval;

		string s = null;
		MeasureUnits unit = MeasureUnits.Pixel;

		// Example: "12ab" gives s = "ab"; since 'b' is not a digit, value becomes "12", and the
		// unit stays Pixel unless s matches one of the two unit suffixes. "15" keeps all its
		// characters as Pixel, and a one-character value skips this block.
		if (value.Length >= 2)
		{
			s = value.Substring(value.Length - 2);
			if (!Char.IsNumber(s[1]))
				value = value.Substring(0, value.Length - 2);

			if (s == RecordTableEnumerator.b("104278", 1))
				unit = MeasureUnits.Millimeter;
			else if (s == RecordTableEnumerator.b("104278", 1))
				unit = MeasureUnits.Point;
		}

		// NumberStyles.Any with the invariant culture reads '.' as the decimal point whatever the
		// machine culture is; a non-numeric remainder throws FormatException.
		retval = Double.Parse(value, System.Globalization.NumberStyles.Any,
		System.Globalization.CultureInfo.InvariantCulture);
		retval = UnitConverter.ConvertUnits(retval, unit );

		return retval;
	}

	private static bool ExistStyle(Dictionary<string, string> dic, string name)
	{
		if (dic.ContainsKey(name))
		{
			string value = dic[RecordTableEnumerator.b("104278", 9)];
			// The comparison ignores case through ToLower; a missing key counts as visible.
			bool isHidden = value.ToLower().Equals(RecordTableEnumerator.b("104278", 9));
			return !isHidden;
		}

		return true;
	}

	public static bool ReadBool(XmlReader reader, bool defaultValue)
	{
		bool retval;

		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("104278", 3));

		retval = defaultValue;

		// An empty element is consumed and the default returned.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return retval;
		}

		// Also moves the reader past the end tag; any text other than "true" or "false" (in any
		// case) makes Boolean.Parse throw.
		string strBool = reader.ReadElementContentAsString();

		if (strBool.Length == 0) return retval;

		retval = Boolean.Parse(strBool);

		return retval;
	}

	private bool ParseComboBoxShape(XmlReader reader, XlsComboBoxShape shape)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("104278", 17));
		if (shape == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("104278", 17));

		if (reader.LocalName != RecordTableEnumerator.b("104278", 17))
			throw new XmlException(RecordTableEnumerator.b("104278", 17));

		// A present attribute with a different value rejects the shape, and ParseShape then stops
		// without adding it; an absent attribute is accepted.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("104278", 17)) &&
			reader.Value != RecordTableEnumerator.b("104278", 17))
			return false;

		if (reader.IsEmptyElement)
		{
			reader.Read();
			return true;
		}

		reader.Read();

		XlsWorkbook book = shape.ParentWorkbook;

		// Ranges resolve against the shape's sheet, else the workbook's first sheet; sheet stays
		// null when the workbook has none.
		IWorksheet sheet = shape.Worksheet as IWorksheet;

		if (sheet == null)
		{
			IWorksheets sheets = book.Worksheets;

			if (sheets.Count > 0)
				sheet = book.Worksheets[0];
		}

		// Shading starts on; only the element mapped to 7 turns it off.
		shape.Display3DShading = true;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}

			int chIndex = 0;
			string localName;

			if ((localName = reader.LocalName) == null)
			{
				reader.Skip();
				continue;
			}

			// Built once and reused by every later call.
			if (LookupTables.ComboBoxProperties == null)
			{
				Dictionary<string, int> properties = new Dictionary<string, int>(8);
				properties.Add(RecordTableEnumerator.b("104278", 17), 0);
				properties.Add(RecordTableEnumerator.b("104278", 17), 1);
				properties.Add(RecordTableEnumerator.b("104278", 17), 2);
				properties.Add(RecordTableEnumerator.b("104278", 17), 3);
				properties.Add(RecordTableEnumerator.b("104278", 17), 4);
				properties.Add(RecordTableEnumerator.b("104278", 17), 5);
				properties.Add(RecordTableEnumerator.b("104278", 17), 6);
				properties.Add(RecordTableEnumerator.b("104278", 17), 7);
				LookupTables.ComboBoxProperties = properties;
			}

			if (!LookupTables.ComboBoxProperties.TryGetValue(localName, out chIndex))
			{
				reader.Skip();
				continue;
			}

			switch (chIndex)
			{
				case 0://IsMoveWithCell
					// Stores the inverse of the element's value, so an empty element, read as
					// true, stores false.
					shape.IsMoveWithCell = !(ReadBool(reader, true));
					break;
				case 1://IsSizeWithCell
					shape.IsSizeWithCell = !(ReadBool(reader, true));
					break;
				case 2://LinkedCell
					string csv = reader.ReadElementContentAsString();
					FormulaUtil util = book.DataHolder.GetApplication().CreateFormulaUtil();

					// Only the first parsed token is used; if it is not a range resolver,
					// LinkedCell stays unchanged.
					Ptg[] ptgs = util.ParseString(csv);
					IRangeResolver ptg = ptgs[0] as IRangeResolver;
					if (ptg != null)
					{
						shape.LinkedCell = ptg.GetRange(book, sheet);
					}
					break;
				case 3://ListFillRange
					string csv2 = reader.ReadElementContentAsString();
					// A value equal to this string is skipped, leaving ListFillRange unset.
					if (csv2 != RecordTableEnumerator.b("104278", 17))
					{
						FormulaUtil util2 = book.DataHolder.GetApplication().CreateFormulaUtil();

						Ptg[] ptgs2 = util2.ParseString(csv2);
						IRangeResolver ptg2 = ptgs2[0] as IRangeResolver;
						if (ptg2 != null)
						{
							shape.ListFillRange = ptg2.GetRange(book, sheet);
						}
					}
					break;
				case 4://SelectedItem
					shape.SelectedIndex = reader.ReadElementContentAsInt();
					break;
				case 5://Anchor
					// The anchor is read only on an XlsWorksheet; other sheets skip the element.
					if (shape.Worksheet is XlsWorksheet)
						ParseAnchor(reader, shape);
					else
						reader.Skip();
					break;
				case 6://LineCount
					shape.DropDownLines = reader.ReadElementContentAsInt();
					break;
				case 7:
					shape.Display3DShading = false;
					// Read advances a single node, which passes an empty element.
					reader.Read();
					break;
				default:
					reader.Skip();
					break;
			}
		}

		// Consumes the closing tag so the caller resumes after it.
		reader.Read();
		return true;
	}

	protected virtual void AddShape(XlsComboBoxShape comboBox)
	{
		if( comboBox == null )
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("104278", 7));
		}
		// Registers the shape both in the general shape list and in the typed combo box list.
		XlsWorksheetBase sheet = comboBox.Worksheet as XlsWorksheetBase;
		sheet.InnerShapes.AddShape( comboBox );
		sheet.TypedComboBoxes.AddComboBox( comboBox );
	}

	#endregion // Methods
}
