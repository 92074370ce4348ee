internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes one element describing a format measured against a base format. The attributes and
    /// nested items are written in call order: the format's id and node, the combined cell text,
    /// the item details, the base format's id, a base value, a direction flag, the nested
    /// cell-value element, and then optional bounds. Both ids come from GetHashCode through
    /// CodeTranslator.FormatId, so two formats get the same id only when their hash codes match.
    /// </summary>
    private void WriteFormatState(System.Xml.XmlTextWriter writer, CellFormatSource format, CellFormatSource baseFormat, bool isPercent, bool includeBase, bool keepDefault)
	{
		writer.WriteStartElement(SR.a("", 1));
		WriteNamedAttribute(writer, SR.a("", 1), CodeTranslator.FormatId(format.GetHashCode()));
		WriteNode(writer, format, isPercent);
		string value2 = GetCellText(format, baseFormat, true, includeBase);
		WriteNamedAttribute(writer, SR.a("", 1), value2);
		WriteItemDetails(writer, format);
		WriteNamedAttribute(writer, SR.a("", 1), CodeTranslator.FormatId(baseFormat.GetHashCode()));
		// A base of kind Number writes its fixed value as a decimal. Every other data kind is
		// written by name instead, so exactly one of the two forms appears.
		if (baseFormat.GetDataKind() == ChartDataKind.Number)
		{
			WriteNamedAttribute(writer, SR.a("", 1), CodeTranslator.FormatDecimal(baseFormat.GetFixedValue()));
		}
		else
		{
			string value5 = CodeTranslator.FormatDataKind(baseFormat.GetDataKind());
			WriteNamedAttribute(writer, SR.a("", 1), value5);
		}
		// The default flag text is replaced only when keepDefault is false and the base format is
		// reversed. Passing keepDefault true keeps the default even for a reversed base.
		string text = SR.a("", 1);
		if (!keepDefault && baseFormat.IsReversed())
		{
			text = SR.a("", 1);
		}
		WriteNamedAttribute(writer, SR.a("", 1), text);
		WriteCellValue(writer, format);
		// A bound is written only when it is not automatic. With isPercent set, the stored value
		// is scaled from percent to a fraction, so a minimum of 25 is written as 0.25.
		if (!format.IsAutoMinimum())
		{
			double num = format.GetMinimum();
			if (isPercent)
			{
				num *= 0.01;
			}
			WriteNamedAttribute(writer, SR.a("", 1), CodeTranslator.FormatDecimal(num));
		}
		if (!format.IsAutoMaximum())
		{
			double num2 = format.GetMaximum();
			if (isPercent)
			{
				num2 *= 0.01;
			}
			WriteNamedAttribute(writer, SR.a("", 1), CodeTranslator.FormatDecimal(num2));
		}
		writer.WriteEndElement();
	}

    /// <summary>
    /// Writes a nested element whose kind attribute is left out when the kind is zero. Rich text is
    /// added only when the format has a source and reports rich text.
    /// </summary>
    private void WriteCellValue(System.Xml.XmlTextWriter writer, CellFormatSource format)
	{
		writer.WriteStartElement(SR.a("", 1));
		if (format.GetKind() != 0)
		{
			WriteNamedAttribute(writer, SR.a("", 1), CodeTranslator.FormatCellKind(format.GetKind()));
		}
		if (format.GetSource() != null && format.HasRichText())
		{
			WriteRichText(writer, format.GetRichText());
		}
		writer.WriteEndElement();
	}

    private void WriteShapeData(System.Xml.XmlTextWriter writer, ChartShape shape)
	{
		writer.WriteStartElement(SR.a("", 1));
		// The lock flag passes through unchanged, but the second flag is true only when the shape
		// is both printable and locked. A printable but unlocked shape therefore gives false.
		bool flag = shape.IsLocked();
		bool flag2 = shape.IsPrintable() && shape.IsLocked();
		WritePositionedShape(writer, shape, SR.a("", 1), flag, flag2, shape.IsVisible());
		if (shape.GetHyperlink() != null)
		{
			WriteShapeElement(writer, shape);
		}
		WriteProtectionFlags(writer, shape.GetCellData());
		// The anchor range is written only when the shape's sheet differs from the active block's
		// sheet, as judged by IsSameOrEqual. Shapes on the active sheet omit the cell reference.
		if (!IsSameOrEqual(workbookContext.GetActiveBlock().GetSheet(), shape.GetSheet()))
		{
			WriteCellElement(writer, shape.GetAnchorRange(), false, shape.GetIndex(), null);
		}
		writer.WriteEndElement();
	}

    private void WriteShapeElement(System.Xml.XmlTextWriter writer, ChartShape shape)
	{
		// Returns without opening an element unless both a hyperlink and text are present, so
		// nothing is left half-written.
		if (shape.GetHyperlink() == null || shape.GetText() == null)
		{
			return;
		}
		writer.WriteStartElement(SR.a("", 1));
		if (shape.GetText() != null)
		{
			string tooltip = shape.GetTooltip();
			// A tooltip, when one exists, is passed as a one-element array; otherwise null is
			// passed.
			WriteStringArray(writer, shape.GetText(), (tooltip != null) ? new string[] { tooltip } : null);
		}
		else
		{
			writer.WriteStartElement(SR.a("", 1));
			WriteAlignmentAttributes(writer, shape.GetAlignment(), false, shape.GetIndex());
			writer.WriteElementString(SR.a("", 1), null);
			ChartFormatter formatter = ChartFormatter.Create(shape, styleSheet);
			WriteRichText(writer, formatter);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

    private void WriteWorkbookInfo(System.Xml.XmlTextWriter writer)
	{
		if (!workbookContext.HasLayout())
		{
			return;
		}
		ChartLayoutInfo layout = workbookContext.GetLayout();
		writer.WriteStartElement(SR.a("", 1));
		string text = CodeTranslator.FontStyleToString(layout.GetValueKind());
		// For TextBox layouts with more than 16 extra bytes, byte 16 shifted right by one picks
		// the label and overrides the font-style string. The length check guards index 16. The
		// shift drops the lowest bit, so bytes 6 and 7 both select case 3, while values from 10
		// upward fall to the default branch.
		if (layout.GetValueKind() == ValueKind7.TextBox && layout.ExtraBytes != null && layout.ExtraBytes.Length > 16)
		{
			switch (layout.ExtraBytes[16] >> 1)
			{
			case 0:
				text = SR.a("", 1);
				break;
			case 1:
				text = SR.a("", 1);
				break;
			case 2:
				text = SR.a("", 1);
				break;
			case 3:
				text = SR.a("", 1);
				break;
			case 4:
				text = SR.a("", 1);
				break;
			default:
				text = SR.a("", 1);
				break;
			}
		}
		WriteNamedAttribute(writer, SR.a("", 1), text);
		WriteRowContent(writer, layout);
		bool flag = layout.IsLocked();
		bool flag2 = layout.IsPrintable() && layout.IsLocked();
		WritePositionedShape(writer, layout, SR.a("", 1), flag, flag2, layout.IsVisible());
		// The frame attribute is written only for layouts that have a frame. Roundedness picks
		// between its two values.
		if (layout.HasFrame)
		{
			if (layout.IsRounded())
			{
				WriteNamedAttribute(writer, SR.a("", 1), SR.a("", 1));
			}
			else
			{
				WriteNamedAttribute(writer, SR.a("", 1), SR.a("", 1));
			}
		}
		WriteProtectionFlags(writer, layout.GetCellData());
		if (!IsSameOrEqual(workbookContext.GetActiveBlock().GetSheet(), layout.GetSheet()))
		{
			WriteCellElement(writer, layout.GetAnchorRange(), false, 0, null);
		}
		writer.WriteEndElement();
	}

    private void WriteSheetInfo(System.Xml.XmlTextWriter writer)
	{
		// With no border style nothing is written. Otherwise each side adds its own attribute
		// independently of the others.
		BorderStyle4 style = workbookContext.GetBorderStyle();
		if (style == null)
		{
			return;
		}
		writer.WriteStartElement(SR.a("", 1));
		if (style.HasLeftBorder())
		{
			WriteNamedAttribute(writer, SR.a("", 1), SR.a("", 1));
		}
		if (style.HasRightBorder())
		{
			WriteNamedAttribute(writer, SR.a("", 1), SR.a("", 1));
		}
		if (style.HasTopBorder())
		{
			WriteNamedAttribute(writer, SR.a("", 1), SR.a("", 1));
		}
		if (style.HasBottomBorder())
		{
			WriteNamedAttribute(writer, SR.a("", 1), SR.a("", 1));
		}
		if (style.GetLineOptions() != null)
		{
			WriteRunProperties(writer, style.GetBorderOptions());
		}
		if (!IsSameOrEqual(workbookContext.GetActiveBlock().GetSheet(), style.GetSheet()))
		{
			WriteCellElement(writer, style.GetRange(), false, 0, null);
		}
		writer.WriteEndElement();
	}

    /// <summary>
    /// Writes attributes only and opens no element, so the caller must already have one open.
    /// Comment cells use the comment fill and line ids, and all other cells use the defaults.
    /// Picture kinds add a third fill attribute.
    /// </summary>
    private void WriteProtectionFlags(System.Xml.XmlTextWriter writer, CellData data)
	{
		string value2;
		string value;
		if (data.IsComment())
		{
			value2 = CodeTranslator.FormatId(workbookContext.GetCommentFill().GetHashCode());
			value = CodeTranslator.FormatId(workbookContext.GetCommentLine().GetHashCode());
		}
		else
		{
			value2 = CodeTranslator.FormatId(workbookContext.GetDefaultFill().GetHashCode());
			value = CodeTranslator.FormatId(workbookContext.GetDefaultLine().GetHashCode());
		}
		WriteNamedAttribute(writer, SR.a("", 1), value2);
		WriteNamedAttribute(writer, SR.a("", 1), value);
		if (ShapeCollection2.IsPictureKind(data.GetKind()))
		{
			string value3 = CodeTranslator.FormatId(workbookContext.GetPictureFill().GetHashCode());
			WriteNamedAttribute(writer, SR.a("", 1), value3);
		}
	}

    private void WriteConditionalFormat(System.Xml.XmlTextWriter writer, ChartSeries3 series)
	{
		writer.WriteStartElement(SR.a("", 1));
		string text = series.Visible() ? SR.a("", 1) : SR.a("", 1);
		WriteCodedElement(writer, SR.a("", 1), SR.a("", 1), text);
		text = CodeTranslator.FormatKindToText(series.Alignment());
		WriteCodedElement(writer, SR.a("", 1), SR.a("", 1), text);
		text = CodeTranslator.StyleKindToText(series.Position());
		WriteCodedElement(writer, SR.a("", 1), SR.a("", 1), text);
		// A MEMORY position nests the category and value references, each in its own element and
		// only when it is non-null. Positions other than MEMORY and REFERENCE write the gap width
		// instead, and REFERENCE writes neither.
		if (series.Position() == CellDataType3.MEMORY)
		{
			if (series.CategoryReference() != null)
			{
				writer.WriteStartElement(SR.a("", 1));
				WriteNodeWithFlags(writer, series.CategoryReference(), false, false);
				writer.WriteEndElement();
			}
			if (series.ValueReference() != null)
			{
				writer.WriteStartElement(SR.a("", 1));
				WriteNodeWithFlags(writer, series.ValueReference(), false, false);
				writer.WriteEndElement();
			}
		}
		else if (series.Position() != CellDataType3.REFERENCE)
		{
			WriteCodedElement(writer, SR.a("", 1), SR.a("", 1), CodeTranslator.FormatDecimal(series.GapWidth()));
		}
		// Only a disabled series gets the extra coded element. The data label groups are written
		// last, inside the series element.
		if (!series.Enabled())
		{
			WriteCodedElement(writer, SR.a("", 1), SR.a("", 1), SR.a("", 1));
		}
		WriteRowGroups(writer, series.DataLabels());
		writer.WriteEndElement();
	}
}
