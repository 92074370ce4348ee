/*
 * Writes a legend style's line, text, effects, scene and 3D settings as XML through an
 * XmlTextWriter. TryWrite builds a per-page instance and calls WriteStyle, which opens a wrapper
 * element only when the style has a visible line, a non-automatic text format, or any area part.
 * For shape-owned styles, a part the style lacks falls back to the shape's model record. For
 * effects, scene and 3D, that fallback is first copied into the style's own holders. Every color
 * goes through WriteColorRefWithFlag, which picks an element by color channel, records the alpha
 * as a transform on the color record, and writes each named transform. Most writers leave out
 * attributes whose values equal the defaults they compare against, such as 0, 100000 or 76200.
 */
using System;
using System.Collections;
using System.Xml;
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
	/// <summary>
	/// Set only by the per-page constructor; WritePicture reads it for relation ids when not in
	/// book mode.
	/// </summary>
	private PageEntry pageEntry;

	/// <summary>
	/// Style being written; set only by the per-page constructor and left null in book mode.
	/// </summary>
	private LegendStyle style;

	/// <summary>
	/// Owning workbook, passed to every color write to resolve scheme and non-RGB colors.
	/// </summary>
	private Workbook2 workbook;

	/// <summary>
	/// True only for instances built from a BookContext; WritePicture uses it to choose where
	/// relation ids come from.
	/// </summary>
	private bool isBookMode;

	/// <summary>
	/// Set only in book mode; its Relations supply picture relation ids in place of pageEntry.
	/// </summary>
	private BookContext bookContext;

	/// <summary>
	/// Returns false without writing anything when style is null; otherwise returns whether
	/// WriteStyle emitted an element. A non-null style requires a non-null entry, because the
	/// constructor reads entry.Owner.Workbook.
	/// </summary>
	internal static bool TryWrite(XmlTextWriter writer, PageEntry entry, LegendStyle style)
	{
		if (style == null)
		{
			return false;
		}
		return new SheetXmlWriter2(entry, style).WriteStyle(writer);
	}

	/// <summary>
	/// Takes the workbook from the entry's owner, so entry and its Owner must be non-null.
	/// </summary>
	private SheetXmlWriter2(PageEntry entry, LegendStyle style)
	{
		this.pageEntry = entry;
		this.workbook = entry.Owner.Workbook;
		this.style = style;
	}

	/// <summary>
	/// Leaves style and pageEntry null. On such an instance, only members that do not read style
	/// can be used, such as WriteRows and the static color writers.
	/// </summary>
	internal SheetXmlWriter2(BookContext context)
	{
		this.isBookMode = true;
		this.bookContext = context;
		this.workbook = context.Owner.Workbook;
	}

	/// <summary>
	/// Returns true only after writing one complete wrapper element, with children in a fixed
	/// order: line fill, text format, effects, scene, 3D shape.
	/// </summary>
	private bool WriteStyle(XmlTextWriter writer)
	{
		BaseSettings line = this.style.GetLine();
		CellFormat6 textFormat = this.style.GetTextFormat();
		// A record-owned style with no text format of its own borrows the format of its label, but
		// only when the record's token kind is Label.
		if (textFormat == null && this.style.Kind == CellKind2.Record)
		{
			CellRecord4 record = (CellRecord4)this.style.Owner;
			if (record.GetTokenKind() == TokenKind3.Label)
			{
				textFormat = record.GetLabel().GetTextFormat();
			}
		}
		// Refresh runs after the line and text format are fetched but before the visibility and
		// area checks, so HasArea and the later writers see the refreshed style.
		this.style.Refresh();
		bool hasLine = this.IsVisibleLine(line);
		bool hasText = textFormat != null && !textFormat.IsAutoMode();
		bool hasArea = this.HasArea();
		// The model fallbacks for line and text are consulted only inside the wrapper. A shape
		// whose own style has nothing therefore writes nothing, even if its model has a visible
		// line.
		if (!hasLine && !hasText && !hasArea)
		{
			return false;
		}
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 14));
		// When the style's own line is not visible, a shape owner's model line is used instead,
		// but only if that line passes the same visibility test.
		if (hasLine)
		{
			this.WriteRows(writer, line.GetShapeFormat());
		}
		else if (this.style.Kind == CellKind2.Shape && this.style.Owner is ShapeObject)
		{
			CellRecord4 lineModel = ((ShapeObject)this.style.Owner).Model();
			if (lineModel != null)
			{
				BaseSettings modelLine = lineModel.GetStyle().GetLine();
				if (modelLine != null && this.IsVisibleLine(modelLine))
				{
					this.WriteRows(writer, modelLine.GetShapeFormat());
				}
			}
		}
		// Same fallback rule for text: the model's text format is used only when it exists and is
		// not in auto mode.
		if (hasText)
		{
			this.WriteTextFormat(writer, textFormat);
		}
		else if (this.style.Kind == CellKind2.Shape && this.style.Owner is ShapeObject)
		{
			CellRecord4 textModel = ((ShapeObject)this.style.Owner).Model();
			if (textModel != null)
			{
				CellFormat6 modelText = textModel.GetStyle().GetTextFormat();
				if (modelText != null && !modelText.IsAutoMode())
				{
					this.WriteTextFormat(writer, modelText);
				}
			}
		}
		// Each of these three writers returns without output when its part is absent. Each may
		// copy the model's part into this style before writing.
		this.WriteEffects(writer);
		this.WriteScene(writer);
		this.WriteShape3D(writer);
		writer.WriteEndElement();
		return true;
	}

	/// <summary>
	/// True when the style has non-empty effects, or has any scene or any 3D shape. The shape
	/// model's parts are not checked here.
	/// </summary>
	private bool HasArea()
	{
		if (this.style.GetEffects() != null && !this.style.GetEffects().IsEmpty())
		{
			return true;
		}
		return this.style.GetScene() != null || this.style.GetShape3D() != null;
	}

	private void WriteShape3D(XmlTextWriter writer)
	{
		Shape3DFormat shape3D = this.style.GetShape3D();
		// When the style has no 3D shape, the model's shape is stored into this style's holder and
		// then re-read. What gets written is whatever the holder now returns.
		if (shape3D == null && this.style.Kind == CellKind2.Shape && this.style.Owner is ShapeObject)
		{
			CellRecord4 model = ((ShapeObject)this.style.Owner).Model();
			if (model != null)
			{
				Shape3DFormat modelShape3D = model.GetStyle().GetShape3D();
				if (modelShape3D != null)
				{
					this.style.Shape3DHolder().Set(modelShape3D);
					shape3D = this.style.GetShape3D();
				}
			}
		}
		if (shape3D == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 7));
		// Each numeric attribute is left out when it is zero, and the material is left out when it
		// is Default.
		if (shape3D.Z != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), ValueConverter2.ToText(shape3D.Z));
		}
		if (shape3D.ExtrusionHeight != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), ValueConverter2.ToText(shape3D.ExtrusionHeight));
		}
		if (shape3D.ContourWidth != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), ValueConverter2.ToText(shape3D.ContourWidth));
		}
		if (shape3D.GetMaterial() != MaterialKind.Default)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), ValueConverter2.Format(shape3D.GetMaterial()));
		}
		// Bevels with kind None produce no element; see the bevel writer.
		if (shape3D.GetTopBevel() != null)
		{
			this.Write(writer, shape3D.GetTopBevel(), RecordTableEnumerator.Decode("", 7));
		}
		if (shape3D.GetBottomBevel() != null)
		{
			this.Write(writer, shape3D.GetBottomBevel(), RecordTableEnumerator.Decode("", 7));
		}
		if (shape3D.GetExtrusionColor() != null)
		{
			writer.WriteStartElement("TopBorder");
			// Extrusion and contour colors are written with alpha -1, so no alpha transform is
			// added to them.
			WriteColorRef(writer, shape3D.GetExtrusionColor().Value, -1, this.workbook);
			writer.WriteEndElement();
		}
		if (shape3D.GetContourColor() != null)
		{
			writer.WriteStartElement("LeftBorder");
			WriteColorRef(writer, shape3D.GetContourColor().Value, -1, this.workbook);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing when the bevel kind is None. The element name is a fixed prefix followed by
	/// the name passed in.
	/// </summary>
	private void Write(XmlTextWriter writer, BevelFormat bevel, string name)
	{
		if (bevel.GetKind() == BevelKind.None)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 4) + name);
		// Width and height are left out at 76200, and the kind is left out at Circle. For example,
		// width 76200, height 50800 and kind Circle write only the height attribute.
		if (bevel.Width != 76200)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 4), ValueConverter2.ToText(bevel.Width));
		}
		if (bevel.Height != 76200)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 4), ValueConverter2.ToText(bevel.Height));
		}
		if (bevel.GetKind() != BevelKind.Circle)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 4), ValueConverter2.Format(bevel.GetKind()));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Follows the same fallback-then-copy pattern as WriteShape3D.
	/// </summary>
	private void WriteScene(XmlTextWriter writer)
	{
		SceneFormat scene = this.style.GetScene();
		if (scene == null && this.style.Kind == CellKind2.Shape && this.style.Owner is ShapeObject)
		{
			CellRecord4 model = ((ShapeObject)this.style.Owner).Model();
			if (model != null)
			{
				SceneFormat modelScene = model.GetStyle().GetScene();
				if (modelScene != null)
				{
					this.style.SceneHolder().Set(modelScene);
					scene = this.style.GetScene();
				}
			}
		}
		if (scene == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 6));
		// Camera and light rig are always written, so a scene must supply both; the backdrop is
		// optional.
		this.Write(writer, scene.GetCamera());
		this.Write(writer, scene.GetLightRig());
		if (scene.GetBackdrop() != null)
		{
			this.Write(writer, scene.GetBackdrop());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the Bottom line without an attribute prefix, and Right and Diagonal with the prefix
	/// "Bottom". For example, Right produces BottomColor, BottomStyle and BottomWeight.
	/// </summary>
	private void Write(XmlTextWriter writer, BorderSet borders)
	{
		writer.WriteStartElement("BottomBorder");
		this.Write(writer, borders.Bottom, "Bottom", "");
		this.Write(writer, borders.Right, "Right", "Bottom");
		this.Write(writer, borders.Diagonal, "Diagonal", "Bottom");
		writer.WriteEndElement();
	}

	/// <summary>
	/// Always writes all three attributes, whatever their values. The element name is a fixed
	/// prefix followed by the line name.
	/// </summary>
	private void Write(XmlTextWriter writer, BorderLine line, string name, string prefix)
	{
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 16) + name);
		writer.WriteAttributeString(prefix + "Color", ValueConverter2.ToText(line.ColorValue));
		writer.WriteAttributeString(prefix + "Style", ValueConverter2.ToText(line.Style));
		writer.WriteAttributeString(prefix + "Weight", ValueConverter2.ToText(line.Weight));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Rig and direction are always written; the rotation child is written only when it is set.
	/// </summary>
	private void Write(XmlTextWriter writer, LightRigFormat lightRig)
	{
		writer.WriteStartElement("PageSetup");
		writer.WriteAttributeString("Orientation", ValueConverter2.Format(lightRig.GetRig()));
		writer.WriteAttributeString("PaperSize", ValueConverter2.Format(lightRig.GetDirection()));
		if (lightRig.Rotation != null)
		{
			this.Write(writer, lightRig.Rotation);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The preset is always written. The field of view is left out at 0, and the zoom is left out
	/// at 100000.
	/// </summary>
	private void Write(XmlTextWriter writer, CameraFormat camera)
	{
		writer.WriteStartElement("Page");
		writer.WriteAttributeString("Orientation", ValueConverter2.Format(camera.GetPreset()));
		if (camera.FieldOfView != 0)
		{
			writer.WriteAttributeString("Zoom", ValueConverter2.ToText(camera.FieldOfView));
		}
		if (camera.Zoom != 100000)
		{
			writer.WriteAttributeString("CenterHorizontal", ValueConverter2.ToText(camera.Zoom));
		}
		if (camera.Rotation != null)
		{
			this.Write(writer, camera.Rotation);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// All three angles are written unconditionally, zero values included.
	/// </summary>
	private void Write(XmlTextWriter writer, RotationFormat rotation)
	{
		writer.WriteStartElement("Layout");
		writer.WriteAttributeString("Orientation", ValueConverter2.ToText(rotation.Latitude));
		writer.WriteAttributeString("CenterHorizontal", ValueConverter2.ToText(rotation.Longitude));
		writer.WriteAttributeString("CenterVertical", ValueConverter2.ToText(rotation.Revolution));
		writer.WriteEndElement();
	}

	private void WriteEffects(XmlTextWriter writer)
	{
		EffectFormat effects = this.style.GetEffects();
		// A shape style with null or empty effects takes its model's effects when they are
		// non-empty, copying them into this style first.
		if ((effects == null || effects.IsEmpty()) && this.style.Kind == CellKind2.Shape && this.style.Owner is ShapeObject)
		{
			CellRecord4 model = ((ShapeObject)this.style.Owner).Model();
			if (model != null)
			{
				EffectFormat modelEffects = model.GetStyle().GetEffects();
				if (modelEffects != null && !modelEffects.IsEmpty())
				{
					this.style.EffectsHolder().Set(modelEffects);
					effects = this.style.GetEffects();
				}
			}
		}
		if (effects == null || effects.IsEmpty())
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 13));
		// Glow and inner shadow are written independently of each other.
		if (effects.GetGlow() != null)
		{
			this.Write(writer, effects.GetGlow());
		}
		if (effects.GetInnerShadow() != null)
		{
			this.Write(writer, effects.GetInnerShadow());
		}
		// Outer shadow, preset shadow and reflection are exclusive, in that priority order. When
		// an outer shadow exists, any preset shadow or reflection is not written.
		if (effects.GetOuterShadow() != null)
		{
			this.Write(writer, effects.GetOuterShadow());
		}
		else if (effects.GetPresetShadow() != null)
		{
			this.Write(writer, effects.GetPresetShadow());
		}
		else if (effects.GetReflection() != null)
		{
			this.Write(writer, effects.GetReflection());
		}
		if (effects.GetSoftEdge() != null)
		{
			this.Write(writer, effects.GetSoftEdge());
		}
		// A non-zero blur radius becomes its own child element carrying a single attribute.
		if (effects.BlurRadius != 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.Decode("", 13));
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), ValueConverter2.ToText(effects.BlurRadius));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Left out when they equal these defaults: 100000 for StartAlpha, EndPosition, ScaleX and
	/// ScaleY, and 0 for everything else.
	/// </summary>
	private void Write(XmlTextWriter writer, ReflectionFormat reflection)
	{
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 19));
		if (reflection.BlurRadius != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.ToText(reflection.BlurRadius));
		}
		if (reflection.StartAlpha != 100000)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.ToText(reflection.StartAlpha));
		}
		if (reflection.StartPosition != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.ToText(reflection.StartPosition));
		}
		if (reflection.EndAlpha != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.ToText(reflection.EndAlpha));
		}
		if (reflection.EndPosition != 100000)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.ToText(reflection.EndPosition));
		}
		if (reflection.Distance != 0.0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.Format(reflection.Distance));
		}
		if (reflection.Direction != 0.0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.Format(reflection.Direction));
		}
		if (reflection.FadeDirection != 0.0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.Format(reflection.FadeDirection));
		}
		if (reflection.ScaleX != 100000.0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.Format(reflection.ScaleX));
		}
		if (reflection.ScaleY != 100000.0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.Format(reflection.ScaleY));
		}
		if (reflection.SkewX != 0.0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.Format(reflection.SkewX));
		}
		if (reflection.SkewY != 0.0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.Format(reflection.SkewY));
		}
		if (reflection.Alignment != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), ValueConverter2.Format(reflection.Alignment));
		}
		// The rotate-with-shape attribute appears only when the flag is false, because true is the
		// value assumed when it is absent.
		if (!reflection.RotateWithShape)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19));
		}
		writer.WriteEndElement();
	}

	private void Write(XmlTextWriter writer, PresetShadowFormat shadow)
	{
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 4));
		// The preset name is skipped when it is null or empty.
		if (shadow.Preset != null && shadow.Preset.Length != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 4), shadow.Preset);
		}
		if (shadow.Distance != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 4), ValueConverter2.ToText(shadow.Distance));
		}
		if (shadow.Direction != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 4), ValueConverter2.ToText(shadow.Direction));
		}
		if (shadow.GetColor() != null)
		{
			// The alpha comes from the shadow's options; -1 means no alpha transform is written.
			int alpha = this.GetColorIndex(shadow.GetOptions());
			WriteColorRef(writer, shadow.GetColor().Value, alpha, this.workbook);
		}
		writer.WriteEndElement();
	}

	private void Write(XmlTextWriter writer, OuterShadowFormat shadow)
	{
		// Left out at these defaults: 100000 for the two scales, 0 for the other numbers, and true
		// for RotateWithShape.
		writer.WriteStartElement("CustomField");
		if (shadow.BlurRadius != 0)
		{
			writer.WriteAttributeString("Width", ValueConverter2.ToText(shadow.BlurRadius));
		}
		if (shadow.Distance != 0)
		{
			writer.WriteAttributeString("Exclude", ValueConverter2.ToText(shadow.Distance));
		}
		if (shadow.Direction != 0)
		{
			writer.WriteAttributeString("Row", ValueConverter2.ToText(shadow.Direction));
		}
		if (shadow.ScaleX != 100000)
		{
			writer.WriteAttributeString("Multiple", ValueConverter2.ToText(shadow.ScaleX));
		}
		if (shadow.ScaleY != 100000)
		{
			writer.WriteAttributeString("MultipleLines", ValueConverter2.ToText(shadow.ScaleY));
		}
		if (shadow.SkewX != 0)
		{
			writer.WriteAttributeString("LegendIndex", ValueConverter2.ToText(shadow.SkewX));
		}
		if (shadow.SkewY != 0)
		{
			writer.WriteAttributeString("InputType", ValueConverter2.ToText(shadow.SkewY));
		}
		if (shadow.Alignment != 0)
		{
			writer.WriteAttributeString("Index", ValueConverter2.Format(shadow.Alignment));
		}
		if (!shadow.RotateWithShape)
		{
			writer.WriteAttributeString("Locked", RecordTableEnumerator.Decode("", 1));
		}
		if (shadow.GetColor() != null)
		{
			int alpha = this.GetColorIndex(shadow.GetOptions());
			// The scheme-color path is requested only for a non-automatic RGB color whose ARGB is
			// exactly 0.
			bool useScheme = this.IsEmptyColor(shadow.GetColor());
			WriteColorRefWithFlag(writer, shadow.GetColor().Value, alpha, this.workbook, useScheme);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns false for automatic colors. Otherwise it returns true only for channel Rgb with ARGB
	/// 0, so an indexed color with value 0 gives false.
	/// </summary>
	private bool IsEmptyColor(CellsColor color)
	{
		if (color.Value.IsAutomatic())
		{
			return false;
		}
		return color.Value.GetChannel() == ColorChannel.Rgb && color.Value.GetArgb() == 0;
	}

	private void Write(XmlTextWriter writer, InnerShadowFormat shadow)
	{
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 6));
		if (shadow.BlurRadius != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 6), ValueConverter2.ToText(shadow.BlurRadius));
		}
		if (shadow.Distance != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 6), ValueConverter2.ToText(shadow.Distance));
		}
		if (shadow.Direction != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 6), ValueConverter2.ToText(shadow.Direction));
		}
		if (shadow.GetColor() != null)
		{
			int alpha = this.GetColorIndex(shadow.GetOptions());
			bool useScheme = this.IsEmptyColor(shadow.GetColor());
			WriteColorRefWithFlag(writer, shadow.GetColor().Value, alpha, this.workbook, useScheme);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns -1, meaning "no alpha", when the options are null, when Count is -1, or when the
	/// ColorIndex key is missing. A stored value that is not a boxed int makes the cast throw
	/// InvalidCastException.
	/// </summary>
	private int GetColorIndex(FormulaOptions options)
	{
		if (options == null)
		{
			return -1;
		}
		if (options.Count == -1)
		{
			return -1;
		}
		object value = options.Get(PropertyKey.ColorIndex);
		if (value == null)
		{
			return -1;
		}
		return (int)value;
	}

	/// <summary>
	/// Writes nothing for a glow that is not set. The radius is left out at 0.
	/// </summary>
	private void Write(XmlTextWriter writer, GlowFormat glow)
	{
		if (!glow.IsSet())
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 6));
		if (glow.Radius != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 6), ValueConverter2.ToText(glow.Radius));
		}
		if (glow.GetColor() != null)
		{
			int alpha = this.GetColorIndex(glow.GetOptions());
			WriteColorRef(writer, glow.GetColor().Value, alpha, this.workbook);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The amount is left out at 0. The flag attribute is written only when the setting is
	/// disabled.
	/// </summary>
	private void Write(XmlTextWriter writer, ScaleSetting setting)
	{
		writer.WriteStartElement("PageHeader");
		if (setting.scaledAmount != 0)
		{
			writer.WriteAttributeString("Height", ValueConverter2.ToText(setting.scaledAmount));
		}
		if (!setting.IsEnabled())
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 5), RecordTableEnumerator.Decode("", 5));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// A line is invisible when it is null, when its kind is 0, or when it has a solid fill, a
	/// solid line style and an automatic fore color. Any other combination counts as visible.
	/// GetShapeFormat must return non-null once the kind is non-zero.
	/// </summary>
	private bool IsVisibleLine(BaseSettings settings)
	{
		if (settings == null || settings.GetLineKind() == 0)
		{
			return false;
		}
		ShapeFormat format = settings.GetShapeFormat();
		if (format.GetColorKind() == FillKind.Solid && format.GetLineStyle() == LineStyle4.Solid && format.GetShadowFormat().ForeColor.IsAutomatic())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Dispatches on the fill mode. None writes an empty element, Gradient, Pattern and Picture go
	/// to their writers, and Solid writes one color. Any other mode writes nothing. This method
	/// does not read style, so book-mode instances can call it.
	/// </summary>
	internal void WriteRows(XmlTextWriter writer, ShapeFormat format)
	{
		if (format.Mode() == AlignmentKind.None)
		{
			writer.WriteElementString("Comment", null);
		}
		else if (format.Mode() == AlignmentKind.Gradient)
		{
			GradientElement gradient = format.GetFillFormat();
			this.Write(writer, gradient);
		}
		else if (format.Mode() == AlignmentKind.Pattern)
		{
			this.Write(writer, format);
		}
		else if (format.Mode() == AlignmentKind.Picture)
		{
			this.WritePicture(writer, format);
		}
		else if (format.Mode() == AlignmentKind.Solid)
		{
			writer.WriteStartElement("CheckBox");
			// An alpha of 100000 maps to -1, meaning no alpha transform. For example, 50000 adds
			// an Alpha transform of 50000.
			int alpha = format.GetLineFormat().GetAlpha() == 100000 ? -1 : format.GetLineFormat().GetAlpha();
			WriteColorRef(writer, format.GetLineFormat().Color, alpha, this.workbook);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The relation id for the image comes from the page entry per page, or from the book context's
	/// relations in book mode.
	/// </summary>
	private void WritePicture(XmlTextWriter writer, ShapeFormat format)
	{
		ColumnBuffer picture = format.GetTextFormat();
		string relationId = null;
		if (!this.isBookMode)
		{
			relationId = this.pageEntry.GetRelationId(picture.GetImage());
		}
		else
		{
			relationId = this.bookContext.Relations.GetRelationId(picture.GetImage());
		}
		writer.WriteStartElement("Comment");
		writer.WriteStartElement("Comment");
		writer.WriteAttributeString("Author", relationId);
		// The alpha child is written only when the picture alpha differs from 100000.
		if (picture.GetAlpha() != 100000)
		{
			writer.WriteStartElement("Comment");
			writer.WriteAttributeString("Val", ValueConverter2.ToText(picture.GetAlpha()));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		// An empty sibling element follows the image element, before the tile or stretch element.
		writer.WriteElementString(RecordTableEnumerator.Decode("", 2), null);
		// Tiled pictures get tile attributes and all others get stretch rectangles; exactly one of
		// the two is written.
		if (picture.IsTiled())
		{
			this.WriteTile(writer, picture);
		}
		else
		{
			this.Write(writer, picture);
		}
		writer.WriteEndElement();
	}

	private void WriteTile(XmlTextWriter writer, ColumnBuffer picture)
	{
		DefaultGradient tile = picture.GetTile();
		writer.WriteStartElement("TextFrame");
		if (tile.OffsetX() != 0.0)
		{
			// Offsets are truncated to int before writing, and zero offsets are left out.
			writer.WriteAttributeString("Top", ValueConverter2.ToText((int)tile.OffsetX()));
		}
		if (tile.OffsetY() != 0.0)
		{
			writer.WriteAttributeString("Bottom", ValueConverter2.ToText((int)tile.OffsetY()));
		}
		if (tile.ScaleX() != 0.0)
		{
			// The cast binds before the multiplication, so the scale is truncated first. For
			// example, 1.5 becomes 1 and then 1000.
			writer.WriteAttributeString("Left", ValueConverter2.ToText((int)tile.ScaleX() * 1000));
		}
		if (tile.ScaleY() != 0.0)
		{
			writer.WriteAttributeString("Right", ValueConverter2.ToText((int)tile.ScaleY() * 1000));
		}
		// Flip and alignment are always written, even at their defaults.
		writer.WriteAttributeString("HAlignment", ValueConverter2.Format(tile.Flip()));
		writer.WriteAttributeString("VAlignment", ValueConverter2.Format(tile.Alignment()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes two nested elements. Each side of the stretch rectangle is truncated to int and left
	/// out when zero; for example, 12.7 is written as 12.
	/// </summary>
	private void Write(XmlTextWriter writer, ColumnBuffer picture)
	{
		CellFormat4 stretch = picture.GetStretch();
		writer.WriteStartElement("TextFrame");
		writer.WriteStartElement("TextFrame");
		if (stretch.Left() != 0.0)
		{
			writer.WriteAttributeString("ShapeFromText", ValueConverter2.ToText((int)stretch.Left()));
		}
		if (stretch.Top() != 0.0)
		{
			writer.WriteAttributeString("Top", ValueConverter2.ToText((int)stretch.Top()));
		}
		if (stretch.Right() != 0.0)
		{
			writer.WriteAttributeString("Left", ValueConverter2.ToText((int)stretch.Right()));
		}
		if (stretch.Bottom() != 0.0)
		{
			writer.WriteAttributeString("Right", ValueConverter2.ToText((int)stretch.Bottom()));
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void Write(XmlTextWriter writer, GradientElement gradient)
	{
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 1));
		// The mode attribute is chosen by isEnabled and is always written.
		string mode = gradient.isEnabled ? RecordTableEnumerator.Decode("", 1) : RecordTableEnumerator.Decode("", 1);
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), mode);
		// The stop list element is written only when there is at least one stop, with one child
		// per stop in list order.
		if (gradient.Stops.Count > 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.Decode("", 1));
			for (int i = 0; i < gradient.Stops.Count; i++)
			{
				GradientStop stop = gradient.Stops.GetItem(i);
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 1));
				// Positions are scaled by 1000, so 0.5 is written as 500. A stop alpha of 100000
				// maps to -1, meaning no alpha transform.
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), ValueConverter2.Format(stop.GetPosition() * 1000.0));
				int alpha = stop.GetAlpha() == 100000 ? -1 : stop.GetAlpha();
				WriteColorRef(writer, stop.Color, alpha, this.workbook);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		// When content exists, either a rotation (angle plus optional scaled flag) or a path with
		// its offset rectangle is written, never both.
		if (gradient.content != null)
		{
			if (gradient.HasRotation())
			{
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 1));
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), ValueConverter2.ToText(gradient.GetRotation().Angle));
				if (gradient.GetRotation().IsScaled)
				{
					writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), RecordTableEnumerator.Decode("", 1));
				}
				writer.WriteEndElement();
			}
			else
			{
				Offset2 offset = gradient.GetOffset();
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 1));
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), ValueConverter2.Format(offset.Path));
				this.Write(writer, offset, RecordTableEnumerator.Decode("", 1));
				writer.WriteEndElement();
			}
		}
		// The secondary offset rectangle is written after the content, whenever it is present.
		if (gradient.GetSecondaryOffset() != null)
		{
			this.Write(writer, gradient.GetSecondaryOffset(), RecordTableEnumerator.Decode("", 1));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The element name is "Hide" followed by the given name. Each side is left out when zero, so
	/// an all-zero offset gives an empty element.
	/// </summary>
	private void Write(XmlTextWriter writer, Offset2 offset, string name)
	{
		writer.WriteStartElement("Hide" + name);
		if (offset.Left != 0)
		{
			writer.WriteAttributeString("Visible", ValueConverter2.ToText(offset.Left));
		}
		if (offset.Top != 0)
		{
			writer.WriteAttributeString("OutlineLevel", ValueConverter2.ToText(offset.Top));
		}
		if (offset.Right != 0)
		{
			writer.WriteAttributeString("Width", ValueConverter2.ToText(offset.Right));
		}
		if (offset.Bottom != 0)
		{
			writer.WriteAttributeString("Hide", ValueConverter2.ToText(offset.Bottom));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the pattern preset name and then two color children, fore first and back second.
	/// </summary>
	private void Write(XmlTextWriter writer, ShapeFormat format)
	{
		ShadowFormat pattern = format.GetShadowFormat();
		string preset = ValueConverter2.Format(pattern.GetPreset());
		writer.WriteStartElement("Containers");
		writer.WriteAttributeString("Name", preset);
		writer.WriteStartElement("PageBreak");
		// Pattern alphas are percentages: 100 maps to -1 (no transform), and other values are
		// multiplied by 1000, so 40 becomes 40000.
		int alpha = pattern.ForeAlpha() == 100 ? -1 : pattern.ForeAlpha() * 1000;
		WriteColorRef(writer, pattern.ForeColor, alpha, this.workbook);
		writer.WriteEndElement();
		writer.WriteStartElement("PageBreak");
		alpha = pattern.BackAlpha() == 100 ? -1 : pattern.BackAlpha() * 1000;
		WriteColorRef(writer, pattern.BackColor, alpha, this.workbook);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// XmlTextWriter allows attributes only before any child content. All attributes (size,
	/// rotation, justification) are therefore written before the fill and font children.
	/// </summary>
	private void WriteTextFormat(XmlTextWriter writer, CellFormat6 format)
	{
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 0));
		object value = null;
		if (format.HasSizeChange())
		{
			string length = ValueConverter2.ToText(ValueConverter2.Convert(format.Length()));
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 0), length);
		}
		if (format.HasMode())
		{
			value = format.Attributes().Get(PropertyKey.Rotation);
			if (value != null)
			{
				RotationKind rotation = (RotationKind)value;
				writer.WriteAttributeString("FontSize", ValueConverter2.Format(rotation));
			}
			value = format.Attributes().Get(PropertyKey.Justification);
			if (value != null)
			{
				Justify justify = (Justify)value;
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 0), ValueConverter2.Encode(justify));
			}
		}
		// Fill choice: without a mode an empty element is written. Middle, Back and Front styles
		// write the formula-like element. Otherwise a fill is written only when NeedsRefresh is
		// true, and only for gradient or solid patterns.
		if (!format.HasMode())
		{
			writer.WriteElementString(RecordTableEnumerator.Decode("", 0), null);
		}
		else if (format.Style() == ShapeLayerKind.Middle || format.Style() == ShapeLayerKind.Back || format.Style() == ShapeLayerKind.Front)
		{
			this.Write(writer, format);
		}
		else if (format.NeedsRefresh())
		{
			if (format.Pattern() == ColorKind.Gradient)
			{
				this.Write(writer, format.Subview());
			}
			else if (format.Pattern() == ColorKind.Solid)
			{
				this.WriteColor(writer, format);
			}
		}
		// The presence of the Alignment attribute decides whether to write, but the value written
		// comes from format.Alignment().
		value = format.Attributes().Get(PropertyKey.Alignment);
		if (value != null)
		{
			string alignment = ValueConverter2.Convert(format.Alignment());
			WriteValue(writer, "Comment", "FontAttr", alignment);
		}
		this.WriteFill(writer, format);
		// Called twice, first with the bold/script/underline group and then with the
		// italic/wrapping/strikeout group.
		this.WriteFontFlags(writer, format, true);
		this.WriteFontFlags(writer, format, false);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing when all three attributes of the chosen group are missing. Each present value
	/// is unboxed to its enum type, so a stored value of another type makes the cast throw.
	/// </summary>
	private void WriteFontFlags(XmlTextWriter writer, CellFormat6 format, bool first)
	{
		object weight = null;
		object part = null;
		object line = null;
		string suffix = null;
		if (first)
		{
			weight = format.Attributes().Get(PropertyKey.Bold);
			part = format.Attributes().Get(PropertyKey.Script);
			line = format.Attributes().Get(PropertyKey.Underline);
			suffix = RecordTableEnumerator.Decode("", 7);
		}
		else
		{
			weight = format.Attributes().Get(PropertyKey.Italic);
			part = format.Attributes().Get(PropertyKey.Wrapping);
			line = format.Attributes().Get(PropertyKey.Strikeout);
			suffix = RecordTableEnumerator.Decode("", 7);
		}
		if (line == null && weight == null && part == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 7) + suffix);
		if (weight != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), ValueConverter2.Format((PrintKind)weight));
		}
		if (part != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), ValueConverter2.Format((ChartPartFlag)part));
		}
		if (line != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), ValueConverter2.Format((UnderlineKind)line));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Solid and None both write an empty element, and Gradient writes an element with one
	/// attribute. Missing or other fill kinds write nothing.
	/// </summary>
	private void WriteFill(XmlTextWriter writer, CellFormat6 format)
	{
		object value = format.Attributes().Get(PropertyKey.Fill);
		if (value == null)
		{
			return;
		}
		FillKind3 kind = (FillKind3)value;
		if (kind == FillKind3.Solid)
		{
			writer.WriteElementString(RecordTableEnumerator.Decode("", 13), null);
			return;
		}
		if (kind == FillKind3.Gradient)
		{
			writer.WriteStartElement(RecordTableEnumerator.Decode("", 13));
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), RecordTableEnumerator.Decode("", 13));
			writer.WriteEndElement();
			return;
		}
		if (kind == FillKind3.None)
		{
			writer.WriteElementString(RecordTableEnumerator.Decode("", 13), null);
		}
	}

	/// <summary>
	/// The alpha is the stored ColorIndex attribute when present, otherwise -1.
	/// </summary>
	private void WriteColor(XmlTextWriter writer, CellFormat6 format)
	{
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 12));
		int alpha = -1;
		object value = format.Attributes().Get(PropertyKey.ColorIndex);
		if (value != null)
		{
			alpha = (int)value;
		}
		WriteColorRef(writer, format.Format, alpha, this.workbook);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The formula type defaults to one value for the Middle style and is overridden for Back and
	/// Front. Both value children are written with an empty prefix and name, so each element is
	/// named just "Comment".
	/// </summary>
	private void Write(XmlTextWriter writer, CellFormat6 format)
	{
		string formulaType = RecordTableEnumerator.Decode("", 16);
		if (format.Style() == ShapeLayerKind.Back)
		{
			formulaType = RecordTableEnumerator.Decode("", 16);
		}
		else if (format.Style() == ShapeLayerKind.Front)
		{
			formulaType = RecordTableEnumerator.Decode("", 16);
		}
		writer.WriteStartElement("CFConditionFormula");
		writer.WriteAttributeString("FormulaType", formulaType);
		writer.WriteStartElement("Formula1");
		WriteValue(writer, "", "", RecordTableEnumerator.Decode("", 16));
		writer.WriteEndElement();
		writer.WriteStartElement("Formula2");
		WriteValue(writer, "", "", RecordTableEnumerator.Decode("", 16));
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same as WriteColorRefWithFlag with the scheme path turned off.
	/// </summary>
	internal static void WriteColorRef(XmlTextWriter writer, ColorRecord color, int alpha, Workbook2 workbook)
	{
		WriteColorRefWithFlag(writer, color, alpha, workbook, false);
	}

	/// <summary>
	/// Opens exactly one element on every path, either the scheme element or a channel element, and
	/// the final WriteEndElement closes it. Indexed colors write their encoded ARGB value, Rgb
	/// colors write Color.FromArgb of the ARGB, and other channels are resolved through the
	/// workbook.
	/// </summary>
	internal static void WriteColorRefWithFlag(XmlTextWriter writer, ColorRecord color, int alpha, Workbook2 workbook, bool useScheme)
	{
		bool started = false;
		if (useScheme)
		{
			string scheme = ValueConverter2.Convert(color.GetSchemeColor(workbook));
			// If the color has no scheme name, the method falls back to the channel-based element
			// as if useScheme were false.
			if (scheme != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 9), "Background", null);
				writer.WriteAttributeString("Empty", scheme);
				started = true;
			}
		}
		if (!started)
		{
			if (color.GetChannel() == ColorChannel.Indexed)
			{
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 9), RecordTableEnumerator.Decode("", 9), null);
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 9), ValueConverter2.Encode(color.GetArgb()));
			}
			else
			{
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 9), RecordTableEnumerator.Decode("", 9), null);
				if (color.GetChannel() == ColorChannel.Rgb)
				{
					writer.WriteAttributeString("ForegroundColor", ValueConverter2.Format(Color.FromArgb(color.GetArgb())));
				}
				else
				{
					writer.WriteAttributeString("BackgroundColor", ValueConverter2.Format(color.GetColor(workbook)));
				}
			}
		}
		// SetColorAlpha changes the passed color record itself, so the alpha remains on it after
		// this call. It runs before the transform list is checked, so an alpha added here is
		// written in the same call.
		if (alpha != -1)
		{
			SetColorAlpha(color, alpha);
		}
		if (color.PeekTransforms() != null)
		{
			IEnumerator enumerator = color.Transforms().GetEnumerator();
			try
			{
				// Transforms with no mapped name are skipped. Gamma and InverseGamma are written
				// as empty elements without a value; every other transform writes its stored
				// value.
				while (enumerator.MoveNext())
				{
					KeyIndexPair pair = (KeyIndexPair)enumerator.Current;
					string name = GetTransformName(pair.Key);
					if (name == null)
					{
						continue;
					}
					if (pair.Key == ColorTransformKind.Gamma || pair.Key == ColorTransformKind.InverseGamma)
					{
						writer.WriteElementString(RecordTableEnumerator.Decode("", 9) + name, null);
					}
					else
					{
						WriteValue(writer, "BackgroundColors", name, ValueConverter2.ToText(pair.Index));
					}
				}
			}
			finally
			{
				// Disposes the enumerator if it supports IDisposable, as a foreach loop would.
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// A value of -1 does nothing. Otherwise an existing Alpha transform has its value replaced, or
	/// a new one is added, so repeated calls never create duplicate Alpha entries.
	/// </summary>
	private static void SetColorAlpha(ColorRecord color, int alpha)
	{
		if (alpha == -1)
		{
			return;
		}
		KeyIndexPair pair = color.Transforms().Find(ColorTransformKind.Alpha);
		if (pair == null)
		{
			color.Transforms().Add(ColorTransformKind.Alpha, alpha);
			return;
		}
		pair.Index = alpha;
	}

	/// <summary>
	/// Maps each listed transform kind to its element name suffix. Any kind not listed returns
	/// null, and the caller then skips that transform.
	/// </summary>
	private static string GetTransformName(ColorTransformKind kind)
	{
		switch (kind)
		{
		case ColorTransformKind.Tint:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Shade:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Alpha:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.AlphaOffset:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.AlphaModulation:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Hue:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.HueOffset:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.HueModulation:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Saturation:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.SaturationOffset:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.SaturationModulation:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Luminance:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.LuminanceOffset:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.LuminanceModulation:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Red:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.RedOffset:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.RedModulation:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Green:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.GreenOffset:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.GreenModulation:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Blue:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.BlueOffset:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.BlueModulation:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Gamma:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.InverseGamma:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Complement:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Inverse:
			return RecordTableEnumerator.Decode("", 0);
		case ColorTransformKind.Gray:
			return RecordTableEnumerator.Decode("", 0);
		}
		return null;
	}

	/// <summary>
	/// The element name is "IMEMode" followed by the given name, with the value in a single Mode
	/// attribute.
	/// </summary>
	private static void WriteValue(XmlTextWriter writer, string name, string value)
	{
		writer.WriteStartElement("IMEMode" + name);
		writer.WriteAttributeString("Mode", value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The element name is the prefix, then "Comment", then the name; the value goes in a single
	/// Comment attribute.
	/// </summary>
	private static void WriteValue(XmlTextWriter writer, string prefix, string name, string value)
	{
		writer.WriteStartElement(prefix + "Comment" + name);
		writer.WriteAttributeString("Comment", value);
		writer.WriteEndElement();
	}
}
