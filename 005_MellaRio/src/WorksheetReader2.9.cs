/*
 * Reads one worksheet's XML child elements into an XlsWorksheet: protection flag attributes,
 * ignored-error ranges, custom properties, and drawing, VML and header/footer shape references.
 * Every reader validates the element's local name and throws XmlException on a mismatch or a
 * missing required attribute. Each reader leaves the XmlReader past the element it handled, so
 * callers can keep looping over siblings. Custom property values and drawings live in separate
 * package parts, reached through relation ids via the worksheet's DataHolder.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetReader2
{
	/// <summary>
	/// Sets or clears the bits of value in flags from a boolean attribute, falling back to flag
	/// when the attribute is absent; for example, flags 0101 and value 0100 with the attribute
	/// "false" returns 0001.
	/// </summary>
	private SheetProtectionType ReadProtectionFlags(XmlReader reader, string prop_name,
		SheetProtectionType value, bool flag, SheetProtectionType flags)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 4));
		if (prop_name == null)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.DecryptString("", 4));
		if (prop_name.Length == 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.DecryptString("", 4));

		// The default applies only when MoveToAttribute fails; a present attribute that is not an
		// XML boolean makes XmlConvert throw FormatException.
		bool b = flag;

		if (reader.MoveToAttribute(prop_name))
		{
			b = XmlConvert.ToBoolean(reader.Value);
		}

		if (b)
		{
			flags |= value;
		}
		else
		{
			flags &= ~value;
		}

		return flags;
	}

	#region read ignored errors
	/// <summary>
	/// Walks a container element and hands each matching child to ReadIgnoredErrors; every other
	/// node is passed over one Read at a time.
	/// </summary>
	private void ReadSheetData(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 6));
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 6));

		if (reader.LocalName != RecordTableEnumerator.DecryptString("", 6))
			throw new XmlException();

		// An empty element has no children or end tag, so only the final Read is needed to step
		// past it.
		if (!reader.IsEmptyElement)
		{
			reader.Read();

			// ReadIgnoredErrors advances past each child it handles, so the loop always makes
			// progress and stops at the container's end tag.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element
					&& reader.LocalName == RecordTableEnumerator.DecryptString("", 6))
				{
					ReadIgnoredErrors(reader, worksheet);
				}
				else
				{
					reader.Read();
				}
			}
		}

		// Consumes the end tag, or the empty element itself, leaving the reader on the next
		// sibling.
		reader.Read();
	}

	/// <summary>
	/// Builds one IgnoreErrorType mask from the element's attributes and applies it to every range
	/// in its coordinate attribute.
	/// </summary>
	private void ReadIgnoredErrors(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 19));
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 19));

		if (reader.LocalName != RecordTableEnumerator.DecryptString("", 19))
			throw new XmlException();

		IgnoreErrorType readed = IgnoreErrorType.None;
		string value = null;
		int i = 0;
		int attributes_count = reader.AttributeCount;

		// Attributes are visited by index, so their order in the XML does not matter.
		while(i < attributes_count)
		{
			reader.MoveToAttribute(i);

			if (reader.LocalName == RecordTableEnumerator.DecryptString("", 19))
			{
				value = reader.Value;
			}
			else if (XmlConvert.ToBoolean(reader.Value))
			{
				// The attribute name's position in ElementNames selects the flag at the same
				// position in IgnoreErrorTypes; unknown names and false values add nothing.
				int index = Array.IndexOf(
					SheetXmlWriter4.ElementNames, reader.LocalName);

				if (index >= 0)
				{
					readed |= SheetXmlWriter4.IgnoreErrorTypes[index];
				}
			}

			i++;
		}

		// The coordinate attribute is required; without it the element is rejected even when flags
		// were read.
		if (value == null)
			throw new XmlException();

		ApplyIgnoredRanges(value, readed, worksheet);

		// Returns from the attribute to the element so the Read moves past the element rather than
		// relative to an attribute node.
		reader.MoveToElement();
		reader.Read();
	}

	/// <summary>
	/// Turns a space-separated list of ranges into areas of one ErrorIndicator, then registers that
	/// indicator once on the worksheet.
	/// </summary>
	private void ApplyIgnoredRanges(string coordinates, IgnoreErrorType type,
		XlsWorksheet worksheet)
	{
		ErrorIndicator ignore = new ErrorIndicator(type);
		string[] cells = coordinates.Split(' ');
		IWorkbook workbook = worksheet.Workbook;

		for(int i = 0; i < cells.Length; i++)
		{
			int firstRow, firstColumn, lastRow, lastColumn;

			CellReference.ParseCellRangeWithoutWorksheet(
				cells[i], workbook, out firstRow,
				out firstColumn, out lastRow, out lastColumn);

			// Shifts the parsed coordinates down by one; a range parsed as rows 2–4, columns 1–3
			// gives left 0, top 1, right 2, bottom 3.
			var all = Rectangle.FromLTRB( firstColumn - 1, firstRow - 1,
					lastColumn - 1, lastRow - 1);

			ignore.AddArea(all);
		}

		worksheet.ErrorIndicators.AddIgnore(ignore);
	}
	#endregion

	#region read custom properties
	/// <summary>
	/// Reads each matching child as a custom property; unlike ReadSheetData, other children are
	/// skipped whole with their subtrees.
	/// </summary>
	private void ReadCustomPropertyList(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 11));
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 11));

		if (reader.LocalName != RecordTableEnumerator.DecryptString("", 11))
			throw new XmlException();

		if (!reader.IsEmptyElement)
		{
			reader.Read();

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element
					&& reader.LocalName == RecordTableEnumerator.DecryptString("", 11))
				{
					ReadCustomProperty(reader, worksheet);
				}
				else
				{
					// Skip steps over the entire non-matching subtree, so nested elements never
					// reach the name check.
					reader.Skip();
				}
			}
		}

		reader.Read();
	}

	/// <summary>
	/// Requires both a name attribute and a namespaced relation id attribute; the property's value
	/// is the text of the part that relation points to.
	/// </summary>
	private void ReadCustomProperty(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 5));
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 5));

		ICustomProperty prop;
		string name = null;
		string value = null;

		if (reader.LocalName != RecordTableEnumerator.DecryptString("", 5))
			throw new XmlException();

		if (!reader.MoveToAttribute(RecordTableEnumerator.DecryptString("", 5)))
			throw new XmlException();

		name = reader.Value;

		if (!reader.MoveToAttribute(RecordTableEnumerator.DecryptString("", 5),
			RecordTableEnumerator.DecryptString("", 5)))
			throw new XmlException();

		value = reader.Value;

		IWorksheetCustomProperties cprops = worksheet.CustomProperties;
		// The property is added before its part is read, so a failure in ReadPartText leaves a
		// property with no value set.
		prop = cprops.Add(name);

		prop.Value = ReadPartText(value, worksheet.DataHolder);

		reader.MoveToElement();
		reader.Skip();
	}

	private static int ParseIndex(string value)
	{
		if (!value.StartsWith(RecordTableEnumerator.DecryptString("", 11)))
			return (int)XmlConvert.ToUInt32(value);

		return XmlConvert.ToInt32(value);
	}

	/// <summary>
	/// Resolves a relation id to its part, reads the raw bytes and decodes them as UTF-16 text.
	/// </summary>
	private string ReadPartText(string relation_id, WorksheetDataHolder holder)
	{
		RelationsCollection relations = holder.GetRelations();
		RelationEntry relation = relations[relation_id];
		// The entry is removed from the holder's relations as soon as it is looked up.
		relations.Remove(relation_id);

		string path = holder.GetArchiveItem().GetItemName();
		path = Path.GetDirectoryName(path);
		// Backslashes become forward slashes so the directory of the worksheet's archive item can
		// be passed to ReadItemData as a base path.
		path = path.Replace('\\', '/');

		byte[] data = holder.GetParser().ReadItemData(relation, path, true);
		return Encoding.Unicode.GetString(data, 0, data.Length);
	}
	#endregion

	#region read header footer pictures
	/// <summary>
	/// Static so it can serve any XlsWorksheetBase; parses the related drawing into
	/// HeaderFooterShapes using the caller's relations.
	/// </summary>
	internal static void ReadHeaderFooterShapes(XmlReader reader, XlsWorksheetBase worksheet,
		RelationsCollection relations)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 15));
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 15));

		if (reader.LocalName != RecordTableEnumerator.DecryptString("", 15))
			throw new XmlException(RecordTableEnumerator.DecryptString("", 15));

		if (!reader.MoveToAttribute(RecordTableEnumerator.DecryptString("", 15),
			RecordTableEnumerator.DecryptString("", 15)))
			throw new XmlException(RecordTableEnumerator.DecryptString("", 15));

		string relation_id = reader.Value;
		WorksheetDataHolder holder = worksheet.DataHolder;

		// The relation id is stored before the drawing is parsed, whereas ReadWorksheetPart stores
		// its id after parsing.
		holder.SetHeaderFooterRelationId(relation_id);
		holder.ParseDrawing(worksheet.HeaderFooterShapes, relation_id, relations);

		reader.MoveToElement();
		reader.Skip();
	}
	#endregion

	#region read drawings
	/// <summary>
	/// Parses the related drawing part into the worksheet itself, passing the caller's dictionary
	/// through to the holder.
	/// </summary>
	private void ReadWorksheetPart(XmlReader reader, XlsWorksheet worksheet, Dictionary<string, object> dictionary)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 12));
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 12));

		if (reader.LocalName != RecordTableEnumerator.DecryptString("", 12))
			throw new XmlException(RecordTableEnumerator.DecryptString("", 12));

		if (!reader.MoveToAttribute(RecordTableEnumerator.DecryptString("", 12),
			RecordTableEnumerator.DecryptString("", 12)))
			throw new XmlException(RecordTableEnumerator.DecryptString("", 12));

		string relation_id = reader.Value;
		WorksheetDataHolder holder = worksheet.DataHolder;

		holder.ParseDrawing(worksheet, relation_id, dictionary);
		holder.SetDrawingRelationId(relation_id);

		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// Same pattern as ReadWorksheetPart, but shapes go into InnerShapes and the id is kept as the
	/// VML drawing relation.
	/// </summary>
	private void ReadInnerShapes(XmlReader reader, XlsWorksheetBase worksheet)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 11));
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 11));

		if (reader.LocalName != RecordTableEnumerator.DecryptString("", 11))
			throw new XmlException(RecordTableEnumerator.DecryptString("", 11));

		if (!reader.MoveToAttribute(RecordTableEnumerator.DecryptString("", 11),
			RecordTableEnumerator.DecryptString("", 11)))
			throw new XmlException(RecordTableEnumerator.DecryptString("", 11));

		string relation_id = reader.Value;
		WorksheetDataHolder holder = worksheet.DataHolder;

		// A null relations collection is passed here, cast so the RelationsCollection overload of
		// ParseDrawing is chosen.
		holder.ParseDrawing(worksheet.InnerShapes, relation_id, (RelationsCollection)null);
		holder.SetVmlDrawingRelationId(relation_id);

		reader.MoveToElement();
		reader.Skip();
	}
	#endregion
}
