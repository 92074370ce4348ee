/*
 * Serializes the fill, outline, shape style, scene and body style of a chart group as nested XML
 * through an XmlTextWriter. TryWriteSheet builds a writer around a MatchedEntry and a ChartGroup2
 * and calls WriteProperties, which writes the fill, then the line, shape style, scene and body
 * style in that order. When the group lacks a part and is a Linked group backed by a BoundsSource
 * cell, that part is taken from the cell's drawing list. Every color goes through
 * WriteBoundElement or WriteBoundElementFlagged, which add alpha and color transforms. Values
 * equal to their defaults (0, 100000, 76200) are mostly omitted.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class RelationshipWriter
{
	/// <summary>
	/// Used to look up picture relation ids when the instance was not built from an ItemContext.
	/// </summary>
	private MatchedEntry m_entry;
	/// <summary>
	/// The group being written; null when the ItemContext constructor was used.
	/// </summary>
	private ChartGroup2 m_group;
	/// <summary>
	/// Passed to every color write so that non-RGB colors can be resolved.
	/// </summary>
	private EvaluationContext m_context;
	/// <summary>
	/// Chooses where WritePicture gets relation ids: from m_itemContext when true, otherwise from
	/// m_entry.
	/// </summary>
	private bool m_isItemContext;
	private ItemContext m_itemContext;


	/// <summary>
	/// Returns false without writing anything when the group is null or WriteProperties finds
	/// nothing to write; otherwise the whole properties element is written and true is returned.
	/// </summary>
	internal static bool TryWriteSheet(XmlTextWriter writer, MatchedEntry entry, ChartGroup2 group)
	{
		if (group == null)
			return false;

		RelationshipWriter relationshipWriter = new RelationshipWriter(entry, group);
		return relationshipWriter.WriteProperties(writer);
	}


	/// <summary>
	/// Used only through TryWriteSheet; the context comes from the entry's workbook, so the entry
	/// must not be null.
	/// </summary>
	private RelationshipWriter(MatchedEntry entry, ChartGroup2 group)
	{
		m_entry = entry;
		m_context = entry.Workbook.Context;
		m_group = group;
	}


	/// <summary>
	/// With this constructor m_group stays null, so only members that never read m_group, such as
	/// WriteDataValidation, can be used on this instance.
	/// </summary>
	internal RelationshipWriter(ItemContext itemContext)
	{
		m_isItemContext = true;
		m_itemContext = itemContext;
		m_context = itemContext.Workbook.Context;
	}


	/// <summary>
	/// Returns false before any output when the group has no writable format, no non-empty line and
	/// none of its own shape parts; parts the group would inherit from a linked cell do not count
	/// toward that check.
	/// </summary>
	private bool WriteProperties(XmlTextWriter writer)
	{
		CellFormat7 format = m_group.GetFormat();
		AttributeNode line = m_group.GetLine();

		// A Cell group with no line of its own can still take the outline of a shape in that cell.
		// The cast assumes that a Cell group's Source is a RangeCell.
		if (line == null && m_group.Kind == CollectionKind.Cell)
		{
			RangeCell rangeCell = (RangeCell)m_group.Source;
			if (rangeCell.GetCellKind() == RecordKind.Shape)
				line = rangeCell.GetShapeData().GetLine();
		}

		// Prepare runs after the format and line are read and before the writability checks and
		// HasShapeParts look at the group.
		m_group.Prepare();

		bool hasFormat = IsFormatWritable(format);
		bool hasLine = line != null && !line.IsEmpty();
		bool hasParts = HasShapeParts();

		if (!hasFormat && !hasLine && !hasParts)
			return false;

		// From here the method always writes a complete element, even if every optional child
		// below turns out empty.
		writer.WriteStartElement(RecordTableEnumerator.b("", 15), null);

		// The group's own fill takes precedence; a linked cell's fill is written only when the
		// group's format is not writable, and it has to pass the same IsFormatWritable test.
		if (hasFormat)
		{
			WriteDataValidation(writer, format.GetFill());
		}
		else if (m_group.Kind == CollectionKind.Linked && m_group.Source is BoundsSource)
		{
			RangeCell cell = ((BoundsSource)m_group.Source).GetCell();
			if (cell != null)
			{
				CellFormat7 inheritedFormat = cell.DrawingList().GetFormat();
				if (inheritedFormat != null && IsFormatWritable(inheritedFormat))
					WriteDataValidation(writer, inheritedFormat.GetFill());
			}
		}

		// Same fallback as for the fill: a linked cell's non-empty line is written only when the
		// group has no non-empty line of its own.
		if (hasLine)
		{
			WriteLine(writer, line);
		}
		else if (m_group.Kind == CollectionKind.Linked && m_group.Source is BoundsSource)
		{
			RangeCell cell = ((BoundsSource)m_group.Source).GetCell();
			if (cell != null)
			{
				AttributeNode inheritedLine = cell.DrawingList().GetLine();
				if (inheritedLine != null && !inheritedLine.IsEmpty())
					WriteLine(writer, inheritedLine);
			}
		}

		// The child order here, with fill, line, shape style, scene and body style, sets the order
		// of elements in the output.
		WriteShapeStyle(writer);
		WriteScene(writer);
		WriteBodyStyle(writer);
		writer.WriteEndElement();
		return true;
	}


	/// <summary>
	/// True when the group has a non-empty shape style, any scene or any body style. An empty shape
	/// style object does not count, but any non-null scene or body style does.
	/// </summary>
	private bool HasShapeParts()
	{
		if (m_group.GetShapeStyle() != null && !m_group.GetShapeStyle().IsEmpty())
			return true;

		if (m_group.GetScene() != null)
			return true;

		return m_group.GetBodyStyle() != null;
	}


	/// <summary>
	/// When a Linked group has no body style, the linked cell's body style is copied into a body
	/// style created on the group. This changes the group, so later reads of GetBodyStyle return
	/// the copy.
	/// </summary>
	private void WriteBodyStyle(XmlTextWriter writer)
	{
		CellStyleSet styles = m_group.GetBodyStyle();

		if (styles == null && m_group.Kind == CollectionKind.Linked && m_group.Source is BoundsSource)
		{
			RangeCell cell = ((BoundsSource)m_group.Source).GetCell();
			if (cell != null)
			{
				CellStyleSet inheritedStyles = cell.DrawingList().GetBodyStyle();
				if (inheritedStyles != null)
				{
					m_group.EnsureBodyStyle().CopyFrom(inheritedStyles);
					styles = m_group.GetBodyStyle();
				}
			}
		}

		if (styles == null)
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);

		// Rotation, spacing and columns are written only when non-zero, and the anchor only when
		// it is not Default, so a body style with all defaults produces an element with no
		// attributes.
		if (styles.Rotation != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueFormatter.FormatNumber(styles.Rotation));

		if (styles.Spacing != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueFormatter.FormatNumber(styles.Spacing));

		if (styles.Columns != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueFormatter.FormatNumber(styles.Columns));

		if (styles.GetAnchor() != AnchorKind3.Default)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueFormatter.Format(styles.GetAnchor()));

		// The inner and outer margins are written by the same helper with different suffixes;
		// WriteMargins writes nothing when a margin's alignment is None.
		if (styles.GetInnerMargins() != null)
			WriteMargins(writer, styles.GetInnerMargins(), RecordTableEnumerator.b("", 6));

		if (styles.GetOuterMargins() != null)
			WriteMargins(writer, styles.GetOuterMargins(), RecordTableEnumerator.b("", 6));

		// The start and end colors are each wrapped in their own element and written with no alpha
		// override (-1).
		if (styles.GetStartColor() != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
			WriteBoundElement(writer, styles.GetStartColor().Color, -1, m_context);
			writer.WriteEndElement();
		}

		if (styles.GetEndColor() != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
			WriteBoundElement(writer, styles.GetEndColor().Color, -1, m_context);
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// The element name is built from a base name plus the caller's suffix. Insets equal to 76200
	/// are omitted, as is the Standard alignment, so a margin with insets of 76200 and Standard
	/// alignment produces an empty element.
	/// </summary>
	private void WriteMargins(XmlTextWriter writer, PageMarginProperties margins, string suffix)
	{
		if (margins.GetAlignment() == AlignmentKind4.None)
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", 16) + suffix, null);

		if (margins.LeftInset != 76200)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), ValueFormatter.FormatNumber(margins.LeftInset));

		if (margins.RightInset != 76200)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), ValueFormatter.FormatNumber(margins.RightInset));

		if (margins.GetAlignment() != AlignmentKind4.Standard)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), ValueFormatter.Format(margins.GetAlignment()));

		writer.WriteEndElement();
	}


	/// <summary>
	/// A Linked group without a scene copies the linked cell's scene into the group before writing,
	/// in the same way as WriteBodyStyle.
	/// </summary>
	private void WriteScene(XmlTextWriter writer)
	{
		FillProperties scene = m_group.GetScene();

		if (scene == null && m_group.Kind == CollectionKind.Linked && m_group.Source is BoundsSource)
		{
			RangeCell cell = ((BoundsSource)m_group.Source).GetCell();
			if (cell != null)
			{
				FillProperties inheritedScene = cell.DrawingList().GetScene();
				if (inheritedScene != null)
				{
					m_group.EnsureScene().CopyFrom(inheritedScene);
					scene = m_group.GetScene();
				}
			}
		}

		if (scene == null)
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
		// The camera and light rig are written unconditionally, so a scene is expected to always
		// carry both; the backdrop is optional.
		WriteCamera(writer, scene.GetCamera());
		WriteLightRig(writer, scene.GetLightRig());

		if (scene.GetBackdrop() != null)
			WriteBackdrop(writer, scene.GetBackdrop());

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes three entries in a fixed order. The anchor entry uses an empty attribute prefix,
	/// while the normal and up entries use a prefix on their attribute names.
	/// </summary>
	private void WriteBackdrop(XmlTextWriter writer, BorderEntries backdrop)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 7), null);
		WriteEntry(writer, backdrop.Anchor, RecordTableEnumerator.b("", 7), "");
		WriteEntry(writer, backdrop.Normal, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
		WriteEntry(writer, backdrop.Up, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
		writer.WriteEndElement();
	}


	/// <summary>
	/// The X, Y and Z values are always written, including zeros, with the caller's prefix joined
	/// to each attribute name.
	/// </summary>
	private void WriteEntry(XmlTextWriter writer, AlignmentEntry entry, string suffix, string prefix)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 5) + suffix, null);
		writer.WriteAttributeString(prefix + RecordTableEnumerator.b("", 5), ValueFormatter.FormatNumber(entry.X));
		writer.WriteAttributeString(prefix + RecordTableEnumerator.b("", 5), ValueFormatter.FormatNumber(entry.Y));
		writer.WriteAttributeString(prefix + RecordTableEnumerator.b("", 5), ValueFormatter.FormatNumber(entry.Z));
		writer.WriteEndElement();
	}


	/// <summary>
	/// The kind and level are always written; the rotation child appears only when the light rig's
	/// Child is set.
	/// </summary>
	private void WriteLightRig(XmlTextWriter writer, ModelState lightRig)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.Format(lightRig.GetKind()));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.Format(lightRig.GetLevel()));

		if (lightRig.Child != null)
			WriteRotation(writer, lightRig.Child);

		writer.WriteEndElement();
	}


	/// <summary>
	/// The preset is always written. The field of view is omitted at 0 and the zoom at 100000; for
	/// example, a zoom of 150000 is written while 100000 is dropped.
	/// </summary>
	private void WriteCamera(XmlTextWriter writer, GradientProperties camera)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueFormatter.Format(camera.GetPreset()));

		if (camera.FieldOfView != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueFormatter.FormatNumber(camera.FieldOfView));

		if (camera.Zoom != 100000)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), ValueFormatter.FormatNumber(camera.Zoom));

		if (camera.Rotation != null)
			WriteRotation(writer, camera.Rotation);

		writer.WriteEndElement();
	}


	/// <summary>
	/// Latitude, longitude and revolution are always written, even when zero.
	/// </summary>
	private void WriteRotation(XmlTextWriter writer, ChildState rotation)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ValueFormatter.FormatNumber(rotation.Latitude));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ValueFormatter.FormatNumber(rotation.Longitude));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ValueFormatter.FormatNumber(rotation.Revolution));
		writer.WriteEndElement();
	}


	/// <summary>
	/// A Linked group whose own shape style is null or empty takes a copy of the linked cell's
	/// non-empty style. An empty style after that step produces no element.
	/// </summary>
	private void WriteShapeStyle(XmlTextWriter writer)
	{
		StyleRecord3 style = m_group.GetShapeStyle();

		if ((style == null || style.IsEmpty()) && m_group.Kind == CollectionKind.Linked && m_group.Source is BoundsSource)
		{
			RangeCell cell = ((BoundsSource)m_group.Source).GetCell();
			if (cell != null)
			{
				StyleRecord3 inheritedStyle = cell.DrawingList().GetShapeStyle();
				if (inheritedStyle != null && !inheritedStyle.IsEmpty())
				{
					m_group.EnsureShapeStyle().CopyFrom(inheritedStyle);
					style = m_group.GetShapeStyle();
				}
			}
		}

		if (style == null || style.IsEmpty())
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);

		if (style.GetHeader() != null)
			WriteGauge(writer, style.GetHeader());

		if (style.GetBody() != null)
			WriteProtection(writer, style.GetBody());

		// Only one of footer, border and margin is written, chosen in that order. For example, a
		// style with both a border and a margin writes only the border.
		if (style.GetFooter() != null)
			WriteAlignmentProperties(writer, style.GetFooter());
		else if (style.GetBorder() != null)
			WriteFontProperties(writer, style.GetBorder());
		else if (style.GetMargin() != null)
			WriteColorProperties(writer, style.GetMargin());

		if (style.GetStyle() != null)
			WriteBorderProperties(writer, style.GetStyle());

		// A scale of 0 is treated as unset; any other value is written as a single-attribute child
		// element.
		if (style.scaleUnits != 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueFormatter.FormatNumber(style.scaleUnits));
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Integer scales default to 100000 and are omitted at that value, as are zero blur, direction
	/// and angle. The double-valued sides, width scale, height scale and rotation follow the same 0
	/// or 100000 defaults. RotateWithShape is written only when it is false.
	/// </summary>
	private void WriteBorderProperties(XmlTextWriter writer, BorderProperties properties)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 2), null);

		if (properties.BlurRadius != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.FormatNumber(properties.BlurRadius));

		if (properties.HorizontalScale != 100000)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.FormatNumber(properties.HorizontalScale));

		if (properties.Direction != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.FormatNumber(properties.Direction));

		if (properties.Angle != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.FormatNumber(properties.Angle));

		if (properties.VerticalScale != 100000)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.FormatNumber(properties.VerticalScale));

		if (properties.Left != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.Format(properties.Left));

		if (properties.Top != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.Format(properties.Top));

		if (properties.Right != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.Format(properties.Right));

		if (properties.WidthScale != 100000d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.Format(properties.WidthScale));

		if (properties.HeightScale != 100000d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.Format(properties.HeightScale));

		if (properties.Bottom != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.Format(properties.Bottom));

		if (properties.Rotation != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.Format(properties.Rotation));

		if (properties.Alignment != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), ValueFormatter.Format(properties.Alignment));

		if (!properties.RotateWithShape)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));

		writer.WriteEndElement();
	}


	/// <summary>
	/// A null or empty Name is omitted. Unlike the font and alignment writers, the color is written
	/// without the black-resolving flag.
	/// </summary>
	private void WriteColorProperties(XmlTextWriter writer, ColorProperties properties)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);

		if (properties.Name != null && properties.Name.Length != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), properties.Name);

		if (properties.Radius != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.Radius));

		if (properties.Intensity != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.Intensity));

		if (properties.GetColor() != null)
		{
			// The color index read from the attributes is passed in the alpha position; -1 means
			// nothing is added.
			int colorIndex = GetColorIndex(properties.GetAttributes());
			WriteBoundElement(writer, properties.GetColor().Color, colorIndex, m_context);
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Zero offsets and skews and 100000 scales are omitted. The color is written with resolve set
	/// when it is plain black, so WriteBoundElementFlagged first tries to write a resolved RGB
	/// value for it.
	/// </summary>
	private void WriteFontProperties(XmlTextWriter writer, FontProperties properties)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);

		if (properties.BlurRadius != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.BlurRadius));

		if (properties.Distance != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.Distance));

		if (properties.Direction != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.Direction));

		if (properties.ScaleX != 100000)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.ScaleX));

		if (properties.ScaleY != 100000)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.ScaleY));

		if (properties.SkewX != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.SkewX));

		if (properties.SkewY != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.SkewY));

		if (properties.Alignment != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.Format(properties.Alignment));

		if (!properties.RotateWithShape)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));

		if (properties.GetColor() != null)
		{
			int colorIndex = GetColorIndex(properties.GetAttributes());
			bool resolve = IsPlainBlack(properties.GetColor());
			WriteBoundElementFlagged(writer, properties.GetColor().Color, colorIndex, m_context, resolve);
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// True only for a non-indexed color of kind Rgb whose value is 0; an indexed or theme color
	/// never qualifies, even if it would resolve to black.
	/// </summary>
	private bool IsPlainBlack(CellsColor cellsColor)
	{
		if (cellsColor.Color.IsIndexed())
			return false;

		if (cellsColor.Color.Kind() != AttributeId.Rgb)
			return false;

		return cellsColor.Color.Rgb() == 0;
	}


	/// <summary>
	/// Zero width, height and depth are omitted; the color is written as in WriteFontProperties,
	/// with plain black flagged for resolution.
	/// </summary>
	private void WriteAlignmentProperties(XmlTextWriter writer, AlignmentProperties properties)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);

		if (properties.Width != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.Width));

		if (properties.Height != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.Height));

		if (properties.Depth != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ValueFormatter.FormatNumber(properties.Depth));

		if (properties.GetColor() != null)
		{
			int colorIndex = GetColorIndex(properties.GetAttributes());
			bool resolve = IsPlainBlack(properties.GetColor());
			WriteBoundElementFlagged(writer, properties.GetColor().Color, colorIndex, m_context, resolve);
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Returns -1 as the "no value" sentinel when the list is null, its Count is -1 or it has no
	/// ColorIndex entry. A stored value must be a boxed int for the unboxing cast to succeed.
	/// </summary>
	private int GetColorIndex(PairList attributes)
	{
		if (attributes == null)
			return -1;

		if (attributes.Count == -1)
			return -1;

		object value = attributes.GetValue(CacheKind.ColorIndex);
		if (value == null)
			return -1;

		return (int)value;
	}


	/// <summary>
	/// Writes nothing unless the properties report an outline; a zero width is omitted.
	/// </summary>
	private void WriteProtection(XmlTextWriter writer, ProtectionProperties properties)
	{
		if (!properties.HasOutline())
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", 19), null);

		if (properties.Width != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 19), ValueFormatter.FormatNumber(properties.Width));

		if (properties.GetColor() != null)
		{
			int colorIndex = GetColorIndex(properties.GetAttributes());
			WriteBoundElement(writer, properties.GetColor().Color, colorIndex, m_context);
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// A zero scaled value is omitted. A disabled gauge adds one fixed attribute; an enabled gauge
	/// adds nothing.
	/// </summary>
	private void WriteGauge(XmlTextWriter writer, Gauge gauge)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);

		if (gauge.ScaledValue != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), ValueFormatter.FormatNumber(gauge.ScaledValue));

		if (!gauge.get_IsEnabled())
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));

		writer.WriteEndElement();
	}


	/// <summary>
	/// A null format or one whose kind is 0 is not writable. A format is also rejected when its
	/// fill is Automatic with a Solid pattern and an indexed fore color, so that combination never
	/// produces a fill element.
	/// </summary>
	private bool IsFormatWritable(CellFormat7 format)
	{
		if (format == null)
			return false;

		bool result = format.GetKind() != 0;

		if (result &&
			format.GetFill().GetState() == FillMode.Automatic &&
			format.GetFill().GetBorderInfo() == PatternKind2.Solid &&
			format.GetFill().GetBorderHandler().ForeColor.IsIndexed())
		{
			result = false;
		}

		return result;
	}


	/// <summary>
	/// Chooses the output by fill kind: NoFill writes an empty element, Gradient, Pattern and
	/// Picture go to their writers, and Solid writes a wrapped color. Any other kind writes
	/// nothing.
	/// </summary>
	internal void WriteDataValidation(XmlTextWriter writer, FillFormat2 fill)
	{
		if (fill.GetKind() == CellTypeKind.NoFill)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 15), null);
		}
		else if (fill.GetKind() == CellTypeKind.Gradient)
		{
			ColorScaleModel gradient = fill.GetFillHandler();
			WriteGradient(writer, gradient);
		}
		else if (fill.GetKind() == CellTypeKind.Pattern)
		{
			WritePattern(writer, fill);
		}
		else if (fill.GetKind() == CellTypeKind.Picture)
		{
			WritePicture(writer, fill);
		}
		else if (fill.GetKind() == CellTypeKind.Solid)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 15), null);
			// An alpha of 100000 becomes the -1 sentinel and is not written; for example, 60000 is
			// passed on and becomes an alpha transform on the color.
			int alpha = fill.GetStyleHandler().GetAlpha() == 100000 ? -1 : fill.GetStyleHandler().GetAlpha();
			WriteBoundElement(writer, fill.GetStyleHandler().Color, alpha, m_context);
			writer.WriteEndElement();
		}
	}


	/// <summary>
	/// The image's relation id comes from the item context's relations or from the matched entry,
	/// depending on which constructor built this instance.
	/// </summary>
	private void WritePicture(XmlTextWriter writer, FillFormat2 fill)
	{
		FormulaInfo picture = fill.GetRichTextHandler();
		string relationId = null;

		if (m_isItemContext)
			relationId = m_itemContext.Relations.GetRelationId(picture.GetImage());
		else
			relationId = m_entry.GetRelationId(picture.GetImage());

		writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
		writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), relationId);

		// An alpha of 100000 is omitted; any other value gets its own child element inside the
		// image reference element.
		if (picture.GetAlpha() != 100000)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 1), ValueFormatter.FormatNumber(picture.GetAlpha()));
			writer.WriteEndElement();
		}

		// Closes the image reference, writes an empty sibling element, and then writes either
		// tiling or stretching, never both.
		writer.WriteEndElement();
		writer.WriteElementString(RecordTableEnumerator.b("", 1), null);

		if (picture.IsTiled())
			WriteTile(writer, picture);
		else
			WriteStretch(writer, picture);

		writer.WriteEndElement();
	}


	/// <summary>
	/// Zero offsets and scales are omitted. Each value is cast to int before output, and a scale is
	/// multiplied by 1000 after the cast; for example, a scale of 2.0 is written as 2000. The flip
	/// and alignment are always written.
	/// </summary>
	private void WriteTile(XmlTextWriter writer, FormulaInfo picture)
	{
		DimensionEntry tile = picture.GetTile();
		writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);

		if (tile.GetOffsetX() != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueFormatter.FormatNumber((int)tile.GetOffsetX()));

		if (tile.GetOffsetY() != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueFormatter.FormatNumber((int)tile.GetOffsetY()));

		if (tile.GetScaleX() != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueFormatter.FormatNumber((int)tile.GetScaleX() * 1000));

		if (tile.GetScaleY() != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueFormatter.FormatNumber((int)tile.GetScaleY() * 1000));

		writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueFormatter.Format(tile.GetFlip()));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ValueFormatter.Format(tile.GetAlignment()));
		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes a stretch element wrapping one inner element, whose four sides are each truncated to
	/// int and omitted when zero.
	/// </summary>
	private void WriteStretch(XmlTextWriter writer, FormulaInfo picture)
	{
		FlagsRecord3 stretch = picture.GetStretch();
		writer.WriteStartElement(RecordTableEnumerator.b("", 18), null);
		writer.WriteStartElement(RecordTableEnumerator.b("", 18), null);

		if (stretch.GetLeft() != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueFormatter.FormatNumber((int)stretch.GetLeft()));

		if (stretch.GetTop() != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueFormatter.FormatNumber((int)stretch.GetTop()));

		if (stretch.GetRight() != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueFormatter.FormatNumber((int)stretch.GetRight()));

		if (stretch.GetBottom() != 0d)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueFormatter.FormatNumber((int)stretch.GetBottom()));

		writer.WriteEndElement();
		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes the rotation attribute first, then a stop list only when there is at least one stop,
	/// then either a linear or a path shade, then an optional tile rectangle.
	/// </summary>
	private void WriteGradient(XmlTextWriter writer, ColorScaleModel gradient)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 5), null);

		string rotate = gradient.RotateWithShape ? RecordTableEnumerator.b("", 5) : RecordTableEnumerator.b("", 5);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 5), rotate);

		if (gradient.GetStops().Count > 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 5), null);

			for (int i = 0; i < gradient.GetStops().Count; i++)
			{
				CellFill2 stop = gradient.GetStops().GetItem(i);
				writer.WriteStartElement(RecordTableEnumerator.b("", 5), null);
				// A stop ratio is scaled by 1000; for example, a ratio of 0.25 is written as 250.
				writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.Format(stop.Ratio() * 1000d));

				// A stop amount of 100000 becomes the -1 sentinel, so no alpha transform is added
				// for that stop.
				int alpha = stop.RawAmount() == 100000 ? -1 : stop.RawAmount();
				WriteBoundElement(writer, stop.Effects, alpha, m_context);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		// The shade is written only when Shade is set. IsLinear then chooses between an angle
		// element, with an optional scaled flag, and a path element that carries its kind and a
		// fill rectangle.
		if (gradient.Shade != null)
		{
			if (gradient.IsLinear())
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 5), null);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.FormatNumber(gradient.GetLinear().Angle));

				if (gradient.GetLinear().Scaled)
					writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));

				writer.WriteEndElement();
			}
			else
			{
				StyleAttributes path = gradient.GetPath();
				writer.WriteStartElement(RecordTableEnumerator.b("", 5), null);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.Format(path.Kind));
				WriteRect(writer, path, RecordTableEnumerator.b("", 5));
				writer.WriteEndElement();
			}
		}

		if (gradient.GetTileRect() != null)
			WriteRect(writer, gradient.GetTileRect(), RecordTableEnumerator.b("", 5));

		writer.WriteEndElement();
	}


	/// <summary>
	/// The element name is a base name plus the caller's suffix, so the same helper serves the path
	/// rectangle and the tile rectangle. Zero sides are omitted.
	/// </summary>
	private void WriteRect(XmlTextWriter writer, StyleAttributes rect, string suffix)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 11) + suffix, null);

		if (rect.Left != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.FormatNumber(rect.Left));

		if (rect.Top != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.FormatNumber(rect.Top));

		if (rect.Bottom != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.FormatNumber(rect.Bottom));

		if (rect.Right != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ValueFormatter.FormatNumber(rect.Right));

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes the preset name followed by the fore color and back color elements, in that order.
	/// </summary>
	private void WritePattern(XmlTextWriter writer, FillFormat2 fill)
	{
		CellContent pattern = fill.GetBorderHandler();
		string preset = ValueFormatter.Format(pattern.GetPattern());

		writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), preset);

		writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
		// The pattern alphas appear to run 0 to 100 and are scaled by 1000; for example, 60
		// becomes 60000, while 100 becomes the -1 sentinel and is omitted.
		int foreAlpha = pattern.GetForeAlpha() == 100 ? -1 : pattern.GetForeAlpha() * 1000;
		WriteBoundElement(writer, pattern.ForeColor, foreAlpha, m_context);
		writer.WriteEndElement();

		writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
		int backAlpha = pattern.GetBackAlpha() == 100 ? -1 : pattern.GetBackAlpha() * 1000;
		WriteBoundElement(writer, pattern.BackColor, backAlpha, m_context);
		writer.WriteEndElement();

		writer.WriteEndElement();
	}


	/// <summary>
	/// The width is translated before formatting and written only when present. The cap and
	/// compound attributes are read only for filled lines. The children follow in a fixed order:
	/// fill, dash, join, head end and tail end.
	/// </summary>
	private void WriteLine(XmlTextWriter writer, AttributeNode line)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
		object value = null;

		if (line.HasWidth())
		{
			string width = ValueFormatter.FormatNumber(ValueFormatter.Translate(line.GetWidth()));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), width);
		}

		if (line.IsFilled())
		{
			value = line.Values().GetValue(CacheKind.Cap);
			if (value != null)
			{
				ColorValue cap = (ColorValue)value;
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueFormatter.Format(cap));
			}

			value = line.Values().GetValue(CacheKind.Compound);
			if (value != null)
			{
				PatternValue compound = (PatternValue)value;
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), ValueFormatter.FormatCode(compound));
			}
		}

		// An unfilled line gets an empty element. The three pattern fill kinds use a preset
		// pattern. Other filled lines write a gradient or a solid color only when HasFill is true,
		// and write no fill child for any other fill style.
		if (!line.IsFilled())
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 0), null);
		}
		else if (line.GetFillKind() == FillKind.PatternDark ||
			line.GetFillKind() == FillKind.PatternMedium ||
			line.GetFillKind() == FillKind.PatternLight)
		{
			WritePresetLine(writer, line);
		}
		else if (line.HasFill())
		{
			if (line.GetFillStyle() == BorderStyle6.Gradient)
				WriteGradient(writer, line.GetGradient());
			else if (line.GetFillStyle() == BorderStyle6.Solid)
				WriteSolidLine(writer, line);
		}

		// The cache entry only decides whether a dash is present; the written value comes from
		// GetDash after translation.
		value = line.Values().GetValue(CacheKind.Dash);
		if (value != null)
		{
			string dash = ValueFormatter.Translate(line.GetDash());
			WriteValueElement(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), dash);
		}

		WriteLineJoin(writer, line);
		WriteLineEnd(writer, line, true);
		WriteLineEnd(writer, line, false);
		writer.WriteEndElement();
	}


	/// <summary>
	/// Reads the head or tail entries of the line's value cache. When the type, width and length
	/// are all null, no element is written. Each value present is cast to its own enum before
	/// formatting, so stored values must be of those types.
	/// </summary>
	private void WriteLineEnd(XmlTextWriter writer, AttributeNode line, bool isHead)
	{
		object type = null;
		object width = null;
		object length = null;
		string suffix = null;

		if (isHead)
		{
			type = line.Values().GetValue(CacheKind.HeadType);
			width = line.Values().GetValue(CacheKind.HeadWidth);
			length = line.Values().GetValue(CacheKind.HeadLength);
			suffix = RecordTableEnumerator.b("", 15);
		}
		else
		{
			type = line.Values().GetValue(CacheKind.TailType);
			width = line.Values().GetValue(CacheKind.TailWidth);
			length = line.Values().GetValue(CacheKind.TailLength);
			suffix = RecordTableEnumerator.b("", 15);
		}

		if (length == null && type == null && width == null)
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", 15) + suffix, null);

		if (type != null)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), ValueFormatter.Format((Gear)type));

		if (width != null)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), ValueFormatter.Format((Rank)width));

		if (length != null)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), ValueFormatter.Format((Visibility2)length));

		writer.WriteEndElement();
	}


	/// <summary>
	/// A missing join value writes nothing. Bevel and Round write empty elements, Miter writes an
	/// element with one attribute, and any other join value writes nothing.
	/// </summary>
	private void WriteLineJoin(XmlTextWriter writer, AttributeNode line)
	{
		object value = line.Values().GetValue(CacheKind.Join);
		if (value == null)
			return;

		CellFormatKind join = (CellFormatKind)value;

		if (join == CellFormatKind.Bevel)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 10), null);
		}
		else if (join == CellFormatKind.Miter)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
			writer.WriteEndElement();
		}
		else if (join == CellFormatKind.Round)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 10), null);
		}
	}


	/// <summary>
	/// The cached ColorIndex value, when present, is passed as the alpha argument; otherwise -1
	/// leaves the color's transforms unchanged.
	/// </summary>
	private void WriteSolidLine(XmlTextWriter writer, AttributeNode line)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 13), null);
		int alpha = -1;
		object value = line.Values().GetValue(CacheKind.ColorIndex);
		if (value != null)
			alpha = (int)value;

		WriteBoundElement(writer, line.Color, alpha, m_context);
		writer.WriteEndElement();
	}


	/// <summary>
	/// Starts with the preset for PatternDark and replaces it for PatternMedium and PatternLight.
	/// The pattern's two color elements each hold a fixed value element.
	/// </summary>
	private void WritePresetLine(XmlTextWriter writer, AttributeNode line)
	{
		string preset = RecordTableEnumerator.b("", 15);

		if (line.GetFillKind() == FillKind.PatternMedium)
			preset = RecordTableEnumerator.b("", 15);
		else if (line.GetFillKind() == FillKind.PatternLight)
			preset = RecordTableEnumerator.b("", 15);

		writer.WriteStartElement(RecordTableEnumerator.b("", 15), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 15), preset);

		writer.WriteStartElement(RecordTableEnumerator.b("", 15), null);
		WriteValueElement(writer, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
		writer.WriteEndElement();

		writer.WriteStartElement(RecordTableEnumerator.b("", 15), null);
		WriteValueElement(writer, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
		writer.WriteEndElement();

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes a color with no resolution; the same as calling WriteBoundElementFlagged with resolve
	/// set to false.
	/// </summary>
	internal static void WriteBoundElement(XmlTextWriter writer, ThemeColor color, int alpha, EvaluationContext context)
	{
		WriteBoundElementFlagged(writer, color, alpha, context, false);
	}


	/// <summary>
	/// Writes exactly one color start element on each path, which the single WriteEndElement at the
	/// end closes. With resolve set, a resolved RGB is tried first; if that yields null, the code
	/// falls back to the branches below.
	/// </summary>
	internal static void WriteBoundElementFlagged(XmlTextWriter writer, ThemeColor color, int alpha, EvaluationContext context, bool resolve)
	{
		bool written = false;

		if (resolve)
		{
			string resolved = ValueFormatter.Translate(color.ResolveRgb(context));
			if (resolved != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 16), resolved);
				written = true;
			}
		}

		if (!written)
		{
			// A Preset color writes its code. An Rgb color is formatted through
			// System.Drawing.Color.FromArgb. Any other kind is resolved against the evaluation
			// context.
			if (color.Kind() == AttributeId.Preset)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 16), ValueFormatter.FormatCode(color.Rgb()));
			}
			else
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null);

				if (color.Kind() == AttributeId.Rgb)
					writer.WriteAttributeString(RecordTableEnumerator.b("", 16), ValueFormatter.Format(Color.FromArgb(color.Rgb())));
				else
					writer.WriteAttributeString(RecordTableEnumerator.b("", 16), ValueFormatter.Format(color.ResolveColor(context)));
			}
		}

		// SetAlpha runs before the transform loop and adds or updates an Alpha transform on the
		// color object, which changes the color passed in.
		if (alpha != -1)
			SetAlpha(color, alpha);

		if (color.GetTransforms() != null)
		{
			// Transforms whose kind has no name are skipped. Complement and Inverse are written as
			// empty elements; every other transform is written with its Index as the value.
			foreach (SourceIndexPair transform in color.Transforms())
			{
				string name = GetTransformName(transform.Kind);
				if (name == null)
					continue;

				if (transform.Kind == AdjustmentKind.Complement || transform.Kind == AdjustmentKind.Inverse)
					writer.WriteElementString(RecordTableEnumerator.b("", 16) + name, null);
				else
					WriteValueElement(writer, RecordTableEnumerator.b("", 16), name, ValueFormatter.FormatNumber(transform.Index));
			}
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Updates an existing Alpha transform in place rather than adding a second one, so repeated
	/// calls leave one Alpha entry holding the latest value.
	/// </summary>
	private static void SetAlpha(ThemeColor color, int alpha)
	{
		if (alpha == -1)
			return;

		SourceIndexPair transform = color.Transforms().Find(AdjustmentKind.Alpha);
		if (transform == null)
			color.Transforms().Add(AdjustmentKind.Alpha, alpha);
		else
			transform.Index = alpha;
	}


	/// <summary>
	/// Returns null for any kind not listed, and WriteBoundElementFlagged then skips that
	/// transform.
	/// </summary>
	private static string GetTransformName(AdjustmentKind kind)
	{
		switch (kind)
		{
			case AdjustmentKind.Tint:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Shade:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Alpha:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.AlphaModulation:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.AlphaOffset:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Hue:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.HueModulation:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.HueOffset:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Saturation:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.SaturationModulation:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.SaturationOffset:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Luminance:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.LuminanceModulation:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.LuminanceOffset:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Red:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.RedModulation:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.RedOffset:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Green:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.GreenModulation:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.GreenOffset:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Blue:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.BlueModulation:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.BlueOffset:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Complement:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Inverse:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Gray:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.Gamma:
				return RecordTableEnumerator.b("", 10);
			case AdjustmentKind.InverseGamma:
				return RecordTableEnumerator.b("", 10);
		}

		return null;
	}


	/// <summary>
	/// Writes an element whose name is the prefix, a fixed middle part and the given name, with a
	/// single attribute holding the value.
	/// </summary>
	private static void WriteValueElement(XmlTextWriter writer, string prefix, string name, string value)
	{
		writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 12) + name, null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 12), value);
		writer.WriteEndElement();
	}
}
