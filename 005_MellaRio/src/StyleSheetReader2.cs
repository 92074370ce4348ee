/*
 * Walks a shape-properties XML element with an XmlTextReader and copies what it finds into model
 * objects: fill settings go into a CellFormat7, while outline, effects, 3-D shape and scene
 * settings go into the ChartGroup2, and colors become ThemeColor values with their transforms.
 * ReadShapeProperties is the entry point. It dispatches each child element by local name to an
 * overloaded Read, ReadPart or ReadSection method, and those recurse the same way down to leaf
 * elements. Every handler follows one cursor rule: it starts on its own element and returns with
 * the reader past that element, either through Skip or through Read plus ReadEndElement, so the
 * caller's loop can go on. Alpha values found in color transforms reach callers through a PairList
 * cache keyed by CacheKind.Alpha, and picture data is loaded from the package through m_relations
 * and m_recordTable.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;

/// <summary>
/// Reads shape properties (fills, outlines, effects and 3-D settings) of chart elements.
/// </summary>
internal class StyleSheetReader2
{
	#region fields
	/// <summary>
	/// Supplies the evaluation context, the package archive and the used-image list for picture
	/// data; it stays null with the chart-group and evaluation-context constructor, and then
	/// picture data elements are skipped.
	/// </summary>
	private RecordTable2 m_recordTable;
	/// <summary>
	/// Passed to each CellFormat7 that ReadShapeProperties creates to collect a fill.
	/// </summary>
	private WorkbookContext2 m_workbookContext;
	/// <summary>
	/// Receives outline, effects, 3-D shape and scene settings, and supplies the target format that
	/// a parsed fill is copied into.
	/// </summary>
	private ChartGroup2 m_chartGroup;
	/// <summary>
	/// Looked up by a relation id attribute; each found value is cast to CellInfo3 without a type
	/// check, and its Target names the image part.
	/// </summary>
	private Hashtable m_relations;
	/// <summary>
	/// Given to every CellsColor this reader creates.
	/// </summary>
	private EvaluationContext m_evaluationContext;
	#endregion

	#region constructors
	/// <summary>
	/// Takes the record table from resolver.Owner and the evaluation context from that table, so
	/// resolver.Owner must be non-null.
	/// </summary>
	internal StyleSheetReader2(ChartGroup2 chartGroup, PathResolver resolver, WorkbookContext2 workbookContext, Hashtable relations)
	{
		m_chartGroup = chartGroup;
		m_workbookContext = workbookContext;
		m_relations = relations;
		m_recordTable = resolver.Owner;
		m_evaluationContext = m_recordTable.Context;
	}

	/// <summary>
	/// Sets no record table and no relations, so the picture data reader skips its element and
	/// loads no image.
	/// </summary>
	internal StyleSheetReader2(ChartGroup2 chartGroup, EvaluationContext evaluationContext, WorkbookContext2 workbookContext)
	{
		m_chartGroup = chartGroup;
		m_workbookContext = workbookContext;
		m_evaluationContext = evaluationContext;
	}

	/// <summary>
	/// Leaves m_chartGroup and m_workbookContext unset while ReadShapeProperties uses both; the
	/// internal picture and pattern fill readers use neither.
	/// </summary>
	internal StyleSheetReader2(PathResolver resolver, Hashtable relations)
	{
		m_relations = relations;
		m_recordTable = resolver.Owner;
		m_evaluationContext = m_recordTable.Context;
	}
	#endregion

	#region methods

	/// <summary>
	/// Reader for the shape properties of a chart element.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="owner"></param>
	internal void ReadShapeProperties(XmlTextReader xmlReader, object owner)
	{
		// Collects the fill found in this element; it reaches the chart only through the copy
		// after the loop.
		CellFormat7 format = new CellFormat7(m_workbookContext, owner);
		// Resets an existing outline to automatic before parsing, so an outline child read later
		// overrides it and a missing one leaves it automatic.
		AttributeNode line = m_chartGroup.GetLine();
		if (line != null)
		{
			line.ApplyStyle(BorderStyle6.Automatic);
		}
		// Steps from the start tag onto the first child; each branch below must leave the reader
		// past its child so the loop advances and finally stops on the parent's end tag.
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				// Marks the fill as no-fill and skips the element with any content it has.
				if (xmlReader.LocalName == "")
				{
					format.SetFillType(BorderStyle8.NoFill);
					xmlReader.Skip();
				}
				else if (xmlReader.LocalName == "" && !xmlReader.IsEmptyElement)
				{
					// A fresh cache per color, so only this color's alpha can be read back.
					PairList cache = new PairList();
					ThemeColor color = ReadColor(xmlReader, cache);
					// When IsIndexed reports an indexed color, the fill is left untouched;
					// otherwise the fill kind, the color and any cached alpha are set.
					if (!color.IsIndexed())
					{
						format.GetFill().SetFillKind(CellTypeKind.SolidFill);
						format.GetFill().GetSolidFill().Color = color;
						object alpha = cache.GetValue(CacheKind.Alpha);
						if (alpha != null)
						{
							format.GetFill().GetSolidFill().SetAlpha((int)alpha);
						}
					}
				}
				else if (xmlReader.LocalName == "" && !xmlReader.IsEmptyElement)
				{
					// The pattern fill reader sets the fill kind itself and parses the preset and
					// both colors.
					ReadPart(xmlReader, format.GetFill());
				}
				else if (xmlReader.LocalName == "" && !xmlReader.IsEmptyElement)
				{
					// The kind is set before parsing, so a gradient with no stops still counts as
					// a gradient fill.
					format.GetFill().SetFillKind(CellTypeKind.GradientFill);
					ColorScaleModel gradient = format.GetFill().GetGradient();
					ReadSection(xmlReader, gradient);
				}
				else if (xmlReader.LocalName == "" && !xmlReader.IsEmptyElement)
				{
					// The picture fill reader sets the picture fill kind even for an empty
					// element.
					Read(xmlReader, format.GetFill());
				}
				else if (xmlReader.LocalName == "")
				{
					// CreateLine supplies the outline object that the attributes and children are
					// written into.
					Read(xmlReader, m_chartGroup.CreateLine());
				}
				else if (xmlReader.LocalName == "")
				{
					// The scene reader skips an empty element without touching the scene.
					Read(xmlReader, m_chartGroup);
				}
				else if (xmlReader.LocalName == "")
				{
					// The 3-D shape reader writes attributes even when the element is empty.
					ReadPart(xmlReader, m_chartGroup);
				}
				else if (xmlReader.LocalName == "" && !xmlReader.IsEmptyElement)
				{
					// The effect list reader fills the chart group's effects object.
					ReadSection(xmlReader, m_chartGroup);
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		// Consumes the end tag of the shape-properties element.
		xmlReader.ReadEndElement();
		// A fill type of 0 skips the copy and leaves the target's own fill; any other value
		// overwrites it through CopyFrom, and a null target gets nothing.
		if (format.GetFillType() != 0)
		{
			CellFormat7 target = m_chartGroup.GetTargetFormat();
			if (target != null)
			{
				target.CopyFrom(format);
			}
		}
		// Runs after every parsed change, whether or not a fill was copied.
		m_chartGroup.Update();
	}

	/// <summary>
	/// Reader for the effect list.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="chartGroup"></param>
	private void ReadSection(XmlTextReader xmlReader, ChartGroup2 chartGroup)
	{
		// An empty element has no children, and a Read here would move past the parent instead, so
		// it is skipped.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		// Fetched before the loop; each effect child is written into the object its getter
		// returns.
		StyleRecord3 effects = chartGroup.GetEffects();
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "")
				{
					Read(xmlReader, effects.GetBlur());
				}
				else if (xmlReader.LocalName == "")
				{
					Read(xmlReader, effects.GetGlow());
				}
				else if (xmlReader.LocalName == "")
				{
					Read(xmlReader, effects.GetInnerShadow());
				}
				else if (xmlReader.LocalName == "")
				{
					Read(xmlReader, effects.GetOuterShadow());
				}
				else if (xmlReader.LocalName == "")
				{
					Read(xmlReader, effects.GetPresetShadow());
				}
				else if (xmlReader.LocalName == "")
				{
					Read(xmlReader, effects.GetReflection());
				}
				else if (xmlReader.LocalName == "")
				{
					// The radius is parsed only when present, and the element is skipped either
					// way, so its children are never read.
					string radius = xmlReader.GetAttribute("");
					if (radius != null)
					{
						effects.SoftEdgeRadius = ValueFormatter.ParseInt(radius);
					}
					xmlReader.Skip();
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for the reflection effect.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="reflection"></param>
	private void Read(XmlTextReader xmlReader, BorderProperties reflection)
	{
		// Each recognized attribute sets one reflection property; unrecognized attributes are
		// ignored.
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					reflection.BlurRadius = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.StartOpacity = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.StartPosition = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.EndOpacity = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.EndPosition = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.Distance = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.Direction = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.Alignment = ValueFormatter.ParseAlignment(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					// The flag is true whenever the attribute text differs from the compared
					// value, so any other text counts as true.
					reflection.RotateWithShape = xmlReader.Value != "";
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.FadeDirection = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.ScaleX = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.ScaleY = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.SkewX = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					reflection.SkewY = ValueFormatter.ParseInt(xmlReader.Value);
				}
			}
			// Returns from the attribute nodes to the element so that Skip below passes over the
			// whole element, children included.
			xmlReader.MoveToElement();
		}
		xmlReader.Skip();
	}

	/// <summary>
	/// Reader for the preset shadow effect.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="shadow"></param>
	private void Read(XmlTextReader xmlReader, ColorProperties shadow)
	{
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					// Stored as raw text, unlike the other attributes, which are parsed.
					shadow.Preset = xmlReader.Value;
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.Direction = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.Distance = ValueFormatter.ParseInt(xmlReader.Value);
				}
			}
			// The reader must be back on the element because ReadColor begins with Read to enter
			// the children.
			xmlReader.MoveToElement();
		}
		// Any alpha goes into the shadow's own cache; SetColor receives null when the color is
		// indexed.
		CellsColor color = ReadCellsColor(xmlReader, shadow.GetCache());
		shadow.SetColor(color);
	}

	/// <summary>
	/// Reader for the outer shadow effect.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="shadow"></param>
	private void Read(XmlTextReader xmlReader, FontProperties shadow)
	{
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					shadow.BlurRadius = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.Distance = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.Direction = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.ScaleX = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.ScaleY = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.SkewX = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.SkewY = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.Alignment = ValueFormatter.ParseAlignment(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					// True whenever the attribute text differs from the compared value.
					shadow.RotateWithShape = xmlReader.Value != "";
				}
			}
			// Back on the element so ReadCellsColor can step into its color children.
			xmlReader.MoveToElement();
		}
		// The color children are read after the attributes; an indexed color reaches SetColor as
		// null.
		CellsColor color = ReadCellsColor(xmlReader, shadow.GetCache());
		shadow.SetColor(color);
	}

	/// <summary>
	/// Reader for the inner shadow effect.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="shadow"></param>
	private void Read(XmlTextReader xmlReader, AlignmentProperties shadow)
	{
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					shadow.BlurRadius = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.Distance = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shadow.Direction = ValueFormatter.ParseInt(xmlReader.Value);
				}
			}
			// Back on the element so the color children can be read next.
			xmlReader.MoveToElement();
		}
		// Inner shadow color, with alpha kept in the shadow's cache.
		CellsColor color = ReadCellsColor(xmlReader, shadow.GetCache());
		shadow.SetColor(color);
	}

	/// <summary>
	/// Reads a color; returns null for an indexed color.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="cache"></param>
	private CellsColor ReadCellsColor(XmlTextReader xmlReader, PairList cache)
	{
		// ReadColor consumes the color children; only a non-indexed result is wrapped in a
		// CellsColor bound to m_evaluationContext, so callers must accept null.
		ThemeColor color = ReadColor(xmlReader, cache);
		if (!color.IsIndexed())
		{
			CellsColor cellsColor = new CellsColor(m_evaluationContext);
			cellsColor.Value = color;
			return cellsColor;
		}
		return null;
	}

	/// <summary>
	/// Reader for the glow effect.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="glow"></param>
	private void Read(XmlTextReader xmlReader, ProtectionProperties glow)
	{
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					// The only attribute read for a glow; its color comes from the children below.
					glow.Radius = ValueFormatter.ParseInt(xmlReader.Value);
				}
			}
			xmlReader.MoveToElement();
		}
		CellsColor color = ReadCellsColor(xmlReader, glow.GetCache());
		// Null when the glow color is indexed.
		glow.SetColor(color);
	}

	/// <summary>
	/// Reader for the blur effect.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="blur"></param>
	private void Read(XmlTextReader xmlReader, Gauge blur)
	{
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					blur.ScaledValue = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					// True whenever the attribute text differs from the compared value.
					blur.IsEnabled = xmlReader.Value != "";
				}
			}
			xmlReader.MoveToElement();
		}
		// A blur has no children to read, so the whole element is skipped.
		xmlReader.Skip();
	}

	/// <summary>
	/// Reader for the 3-D shape properties.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="chartGroup"></param>
	private void ReadPart(XmlTextReader xmlReader, ChartGroup2 chartGroup)
	{
		// Attributes are read before the empty check, so an empty element still sets depth,
		// extrusion height, contour width and material.
		CellStyleSet shape = chartGroup.GetShape3D();
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					shape.Depth = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shape.ExtrusionHeight = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shape.ContourWidth = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					shape.SetMaterial(ValueFormatter.ParseMaterial(xmlReader.Value));
				}
			}
			xmlReader.MoveToElement();
		}
		// Nothing follows for an empty element, and Skip moves past it.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "")
				{
					// Top and bottom bevels share one reader, which resets defaults on each call.
					Read(xmlReader, shape.GetTopBevel());
				}
				else if (xmlReader.LocalName == "")
				{
					Read(xmlReader, shape.GetBottomBevel());
				}
				else if (xmlReader.LocalName == "")
				{
					// These colors pass a null cache, so no alpha is reported separately; unlike
					// ReadCellsColor the color is wrapped even when it is indexed.
					CellsColor extrusionColor = new CellsColor(m_evaluationContext);
					extrusionColor.Value = ReadColor(xmlReader, null);
					shape.SetExtrusionColor(extrusionColor);
				}
				else if (xmlReader.LocalName == "")
				{
					CellsColor contourColor = new CellsColor(m_evaluationContext);
					contourColor.Value = ReadColor(xmlReader, null);
					shape.SetContourColor(contourColor);
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for a bevel.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="bevel"></param>
	private void Read(XmlTextReader xmlReader, PageMarginProperties bevel)
	{
		// Defaults are set before the attributes, so each missing attribute keeps 76200 or the
		// Circle preset, and an earlier bevel's values are always replaced.
		bevel.Width = 76200;
		bevel.Height = 76200;
		bevel.SetPreset(AlignmentKind4.Circle);
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					bevel.Width = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					bevel.Height = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					bevel.SetPreset(ValueFormatter.ParseBevelType(xmlReader.Value));
				}
			}
			xmlReader.MoveToElement();
		}
		xmlReader.Skip();
	}

	/// <summary>
	/// Reader for the 3-D scene.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="chartGroup"></param>
	private void Read(XmlTextReader xmlReader, ChartGroup2 chartGroup)
	{
		// An empty scene element is skipped before GetScene is called.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		FillProperties scene = chartGroup.GetScene();
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "")
				{
					// The backdrop, camera and light rig readers are chosen by overload on the
					// scene's type.
					Read(xmlReader, scene);
				}
				else if (xmlReader.LocalName == "")
				{
					ReadPart(xmlReader, scene);
				}
				else if (xmlReader.LocalName == "")
				{
					ReadSection(xmlReader, scene);
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for the light rig.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="scene"></param>
	private void ReadSection(XmlTextReader xmlReader, FillProperties scene)
	{
		// Kind and level attributes are read before the empty check, so an empty light rig still
		// gets them.
		ModelState lightRig = scene.GetLightRig();
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					lightRig.SetKind(ValueFormatter.ParseLightRigType(xmlReader.Value));
				}
				else if (xmlReader.LocalName == "")
				{
					lightRig.SetLevel(ValueFormatter.ParseLightDirection(xmlReader.Value));
				}
			}
			xmlReader.MoveToElement();
		}
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			// Only an element with the matching name is read as a rotation; all other nodes are
			// skipped.
			if (xmlReader.LocalName == "" && xmlReader.NodeType == XmlNodeType.Element)
			{
				// GetOrCreateChild supplies the object that receives latitude, longitude and
				// revolution.
				Read(xmlReader, lightRig.GetOrCreateChild());
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for the camera.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="scene"></param>
	private void ReadPart(XmlTextReader xmlReader, FillProperties scene)
	{
		// Field of view, preset and zoom are read before the empty check.
		GradientProperties camera = scene.GetCamera();
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					camera.FieldOfView = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					camera.SetPreset(ValueFormatter.ParseCameraPreset(xmlReader.Value));
				}
				else if (xmlReader.LocalName == "")
				{
					camera.Zoom = ValueFormatter.ParseInt(xmlReader.Value);
				}
			}
			xmlReader.MoveToElement();
		}
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.LocalName == "" && xmlReader.NodeType == XmlNodeType.Element)
			{
				// The camera rotation shares the reader used for the light rig rotation.
				Read(xmlReader, camera.GetRotation());
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for a rotation.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="rotation"></param>
	private void Read(XmlTextReader xmlReader, ChildState rotation)
	{
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					// Attribute values are parsed with ParseInt and stored without scaling.
					rotation.Latitude = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					rotation.Longitude = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					rotation.Revolution = ValueFormatter.ParseInt(xmlReader.Value);
				}
			}
			xmlReader.MoveToElement();
		}
		// A rotation has no children to read, so the element is skipped after its attributes.
		xmlReader.Skip();
	}

	/// <summary>
	/// Reader for the backdrop.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="scene"></param>
	private void Read(XmlTextReader xmlReader, FillProperties scene)
	{
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		// Anchor, normal and up are three entries read by the same point reader.
		BorderEntries backdrop = scene.GetBackdrop();
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "")
				{
					Read(xmlReader, backdrop.Anchor);
				}
				else if (xmlReader.LocalName == "")
				{
					Read(xmlReader, backdrop.Normal);
				}
				else if (xmlReader.LocalName == "")
				{
					Read(xmlReader, backdrop.Up);
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for a point or vector.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="entry"></param>
	private void Read(XmlTextReader xmlReader, AlignmentEntry entry)
	{
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					// X, Y and Z are parsed with ParseInt without scaling; missing axes keep their
					// earlier values.
					entry.X = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					entry.Y = ValueFormatter.ParseInt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == "")
				{
					entry.Z = ValueFormatter.ParseInt(xmlReader.Value);
				}
			}
			xmlReader.MoveToElement();
		}
		xmlReader.Skip();
	}

	/// <summary>
	/// Reader for the picture fill.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="fill"></param>
	internal void Read(XmlTextReader xmlReader, FillFormat2 fill)
	{
		// The kind is set before the empty check, so even an empty element marks the fill as a
		// picture fill.
		fill.SetFillKind(CellTypeKind.PictureFill);
		FormulaInfo picture = fill.GetPicture();
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "")
				{
					// The picture data reader needs m_recordTable and a relation id, or it only
					// skips the element.
					ReadPart(xmlReader, picture);
				}
				else if (xmlReader.LocalName == "")
				{
					Read(xmlReader, picture);
				}
				else if (xmlReader.LocalName == "")
				{
					ReadSection(xmlReader, picture);
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for the picture tiling.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="picture"></param>
	private void ReadSection(XmlTextReader xmlReader, FormulaInfo picture)
	{
		// A new tile replaces any earlier one even when the element has no attributes.
		picture.SetTile(new DimensionEntry());
		if (xmlReader.HasAttributes)
		{
			DimensionEntry tile = picture.GetTile();
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					// Offsets are parsed with ParseNumber and stored unscaled.
					tile.SetOffsetX(ValueFormatter.ParseNumber(xmlReader.Value));
				}
				else if (xmlReader.LocalName == "")
				{
					tile.SetOffsetY(ValueFormatter.ParseNumber(xmlReader.Value));
				}
				else if (xmlReader.LocalName == "")
				{
					// Scale is divided by 1000, so 100000 becomes 100 and 50000 becomes 50.
					tile.SetScaleX(ValueFormatter.ParseNumber(xmlReader.Value) / 1000d);
				}
				else if (xmlReader.LocalName == "")
				{
					tile.SetScaleY(ValueFormatter.ParseNumber(xmlReader.Value) / 1000d);
				}
				else if (xmlReader.LocalName == "")
				{
					tile.SetFlip(ValueFormatter.ParseFlip(xmlReader.Value));
				}
				else if (xmlReader.LocalName == "")
				{
					tile.SetAlignment(ValueFormatter.ParseAlignment(xmlReader.Value));
				}
			}
			xmlReader.MoveToElement();
		}
		xmlReader.Skip();
	}

	/// <summary>
	/// Reader for the picture data.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="picture"></param>
	private void ReadPart(XmlTextReader xmlReader, FormulaInfo picture)
	{
		// Without a record table there is no archive to load from, so the element and its children
		// are skipped.
		if (m_recordTable == null)
		{
			xmlReader.Skip();
			return;
		}
		// The relation id is read by local name and namespace; without it nothing is loaded and
		// the element is skipped.
		string relationId = xmlReader.GetAttribute("", "");
		if (relationId == null)
		{
			xmlReader.Skip();
			return;
		}
		if (m_relations != null)
		{
			object relation = m_relations[relationId];
			if (relation != null)
			{
				CellInfo3 info = (CellInfo3)relation;
				// The fallback path is the compared prefix followed by Target minus its first
				// three characters, so Target needs at least three characters; it is tried only
				// when Target finds no part.
				string partPath = "" + info.Target.Substring(3);
				PackageArchive archive = m_recordTable.Context.Book.Package.Archive;
				PackagePart part = archive.GetPart(info.Target);
				if (part == null)
				{
					part = archive.GetPart(partPath);
				}
				if (part != null)
				{
					Stream stream = archive.GetStream(part);
					// The buffer is sized from GetSize, and the same size is requested from the
					// stream.
					byte[] data = new byte[(int)part.GetSize()];
					stream.Read(data, 0, (int)part.GetSize());
					picture.SetImageData(data);
					// Records the image's file name, taken from Target, after its bytes are
					// stored.
					m_recordTable.Context.Book.UsedImages.Add(Path.GetFileName(info.Target));
				}
			}
		}
		// Children are read even when the relation or the part was not found.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "")
				{
					// The attribute is read before Skip moves the reader off the element.
					string amount = xmlReader.GetAttribute("");
					xmlReader.Skip();
					if (amount != null)
					{
						// Stored as parsed, without scaling.
						picture.SetAlphaAmount(ValueFormatter.ParseInt(amount));
					}
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for the picture stretching.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="picture"></param>
	private void Read(XmlTextReader xmlReader, FormulaInfo picture)
	{
		// A new stretch replaces any earlier one, even for an empty element.
		picture.SetStretch(new FlagsRecord3());
		FlagsRecord3 stretch = picture.GetStretch();
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "")
				{
					// All four attributes are read before Skip, which leaves the element; missing
					// ones keep the stretch's initial values.
					string left = xmlReader.GetAttribute("");
					string top = xmlReader.GetAttribute("");
					string right = xmlReader.GetAttribute("");
					string bottom = xmlReader.GetAttribute("");
					xmlReader.Skip();
					if (left != null)
					{
						// Values are parsed as integers and stored as double without scaling.
						stretch.SetLeft((double)ValueFormatter.ParseInt(left));
					}
					if (top != null)
					{
						stretch.SetTop((double)ValueFormatter.ParseInt(top));
					}
					if (right != null)
					{
						stretch.SetRight((double)ValueFormatter.ParseInt(right));
					}
					if (bottom != null)
					{
						stretch.SetBottom((double)ValueFormatter.ParseInt(bottom));
					}
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for the gradient fill.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="gradient"></param>
	internal static void ReadSection(XmlTextReader xmlReader, ColorScaleModel gradient)
	{
		// RotateWithShape is set only when the attribute exists, and then it is true only when the
		// text equals the compared value.
		string rotate = xmlReader.GetAttribute("");
		if (rotate != null)
		{
			gradient.RotateWithShape = rotate == "";
		}
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "" && !xmlReader.IsEmptyElement)
				{
					Read(xmlReader, gradient);
				}
				else if (xmlReader.LocalName == "")
				{
					// Replaces any earlier shade with a linear one before GetLinearShade reads it
					// back.
					gradient.Shade = new ColumnProperties();
					ColumnProperties linear = gradient.GetLinearShade();
					string angle = xmlReader.GetAttribute("");
					if (angle != null)
					{
						linear.Angle = ValueFormatter.ParseInt(angle);
					}
					string scaled = xmlReader.GetAttribute("");
					// IsScaled is only ever set to true here; otherwise it keeps the value it had
					// in the new ColumnProperties.
					if (scaled == "")
					{
						linear.IsScaled = true;
					}
					xmlReader.Skip();
				}
				else if (xmlReader.LocalName == "")
				{
					// The path shade object is assigned first, and ReadPart then fetches it
					// through GetPathShade.
					gradient.Shade = new StyleAttributes();
					ReadPart(xmlReader, gradient);
				}
				else if (xmlReader.LocalName == "")
				{
					Read(xmlReader, gradient.GetTileRect());
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for the gradient path.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="gradient"></param>
	private static void ReadPart(XmlTextReader xmlReader, ColorScaleModel gradient)
	{
		// The path type is read before the empty check, so an empty element still sets it.
		StyleAttributes path = gradient.GetPathShade();
		string pathType = xmlReader.GetAttribute("");
		if (pathType != null)
		{
			path.PathType = ValueFormatter.ParsePathType(pathType);
		}
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "")
				{
					// The fill rectangle is written into the path shade itself.
					Read(xmlReader, path);
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for a relative rectangle.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="rect"></param>
	private static void Read(XmlTextReader xmlReader, StyleAttributes rect)
	{
		// All four attributes are read before Skip; missing ones leave that side of the rectangle
		// unchanged.
		string left = xmlReader.GetAttribute("");
		string top = xmlReader.GetAttribute("");
		string right = xmlReader.GetAttribute("");
		string bottom = xmlReader.GetAttribute("");
		xmlReader.Skip();
		if (left != null)
		{
			rect.Left = ValueFormatter.ParseInt(left);
		}
		if (top != null)
		{
			rect.Top = ValueFormatter.ParseInt(top);
		}
		if (right != null)
		{
			rect.Right = ValueFormatter.ParseInt(right);
		}
		if (bottom != null)
		{
			rect.Bottom = ValueFormatter.ParseInt(bottom);
		}
	}

	/// <summary>
	/// Reader for the gradient stops.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="gradient"></param>
	private static void Read(XmlTextReader xmlReader, ColorScaleModel gradient)
	{
		// An empty stop list adds no stops.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "")
				{
					// Each stop is built with the stop list and appended only after its position,
					// color and alpha are set, so stops keep document order.
					CellFill2 stop = new CellFill2(gradient.GetStops());
					string position = xmlReader.GetAttribute("");
					if (position != null)
					{
						// A position containing the compared marker has it removed and is parsed
						// unscaled; otherwise it is divided by 1000, so 25000 becomes 25.
						if (position.Contains(""))
						{
							stop.Ratio(ValueFormatter.ParseInt(position.Replace("", "")));
						}
						else
						{
							stop.Ratio(ValueFormatter.ParseInt(position) / 1000d);
						}
					}
					// A new cache per stop, so only this stop's alpha is read back.
					PairList cache = new PairList();
					stop.Effects = ReadColor(xmlReader, cache);
					object alpha = cache.GetValue(CacheKind.Alpha);
					if (alpha != null)
					{
						stop.RawAmount((int)alpha);
					}
					gradient.GetStops().Add(stop);
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for the pattern fill.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="fill"></param>
	internal void ReadPart(XmlTextReader xmlReader, FillFormat2 fill)
	{
		// The kind is set first, so an element without attributes or children still marks a
		// pattern fill.
		fill.SetFillKind(CellTypeKind.PatternFill);
		string pattern = xmlReader.GetAttribute("");
		CellContent content = fill.GetPattern();
		if (pattern != null)
		{
			content.SetPattern(ValueFormatter.ParsePattern(pattern));
		}
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "" && !xmlReader.IsEmptyElement)
				{
					PairList foregroundCache = new PairList();
					content.ForegroundColor = ReadColor(xmlReader, foregroundCache);
					object foregroundAlpha = foregroundCache.GetValue(CacheKind.Alpha);
					if (foregroundAlpha != null)
					{
						// Integer division by 1000, so 75000 becomes 75 and any value below 1000
						// becomes 0.
						content.SetForegroundAlpha((int)foregroundAlpha / 1000);
					}
				}
				else if (xmlReader.LocalName == "" && !xmlReader.IsEmptyElement)
				{
					PairList backgroundCache = new PairList();
					content.BackgroundColor = ReadColor(xmlReader, backgroundCache);
					object backgroundAlpha = backgroundCache.GetValue(CacheKind.Alpha);
					if (backgroundAlpha != null)
					{
						// The same integer division by 1000 as for the foreground alpha.
						content.SetBackgroundAlpha((int)backgroundAlpha / 1000);
					}
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for the outline.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="line"></param>
	private void Read(XmlTextReader xmlReader, AttributeNode line)
	{
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					// The width is parsed as an integer and then passed through ConvertLineWidth.
					line.SetWidth(ValueFormatter.ConvertLineWidth(ValueFormatter.ParseInt(xmlReader.Value)));
				}
				else if (xmlReader.LocalName == "")
				{
					line.ApplyStyle(ValueFormatter.ParseLineCap(xmlReader.Value));
				}
				else if (xmlReader.LocalName == "")
				{
					line.ApplyStyle(ValueFormatter.ParseCompoundLine(xmlReader.Value));
				}
			}
			xmlReader.MoveToElement();
		}
		// Attributes above are applied even when the element has no children.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "")
				{
					// A no-fill child sets the None style, and its content is skipped.
					line.ApplyStyle(BorderStyle6.None);
					xmlReader.Skip();
				}
				else if (xmlReader.LocalName == "" && !xmlReader.IsEmptyElement)
				{
					// ReadColor writes any alpha into the line's own cache; solid and gradient
					// reads both end with SetFormatted(true).
					line.ApplyStyle(BorderStyle6.Solid);
					line.Color = ReadColor(xmlReader, line.GetCache());
					line.SetFormatted(true);
				}
				else if (xmlReader.LocalName == "" && !xmlReader.IsEmptyElement)
				{
					line.ApplyStyle(BorderStyle6.Gradient);
					ReadSection(xmlReader, line.GetGradient());
					line.SetFormatted(true);
				}
				else if (xmlReader.LocalName == "")
				{
					// A preset pattern also applies the solid style; its preset name picks one of
					// three gray kinds, and any other or missing name gives Solid.
					line.ApplyStyle(BorderStyle6.Solid);
					string preset = xmlReader.GetAttribute("");
					if (preset == "")
					{
						line.ApplyKind(FillKind.DarkGray);
					}
					else if (preset == "")
					{
						line.ApplyKind(FillKind.MediumGray);
					}
					else if (preset == "")
					{
						line.ApplyKind(FillKind.LightGray);
					}
					else
					{
						line.ApplyKind(FillKind.Solid);
					}
					xmlReader.Skip();
				}
				else if (xmlReader.LocalName == "")
				{
					// ReadValue consumes the element; with no value attribute the dash style stays
					// unchanged.
					string dash = ReadValue(xmlReader);
					if (dash != null)
					{
						line.ApplyStyle(ValueFormatter.ParseDashStyle(dash));
					}
				}
				else if (xmlReader.LocalName == "")
				{
					// Each join element applies its join style and is skipped.
					line.ApplyStyle(CellFormatKind.Miter);
					xmlReader.Skip();
				}
				else if (xmlReader.LocalName == "")
				{
					line.ApplyStyle(CellFormatKind.Round);
					xmlReader.Skip();
				}
				else if (xmlReader.LocalName == "")
				{
					line.ApplyStyle(CellFormatKind.Bevel);
					xmlReader.Skip();
				}
				else if (xmlReader.LocalName == "")
				{
					// The same reader handles both line ends; the flag picks which end is set.
					ReadLineEnd(xmlReader, line, true);
				}
				else if (xmlReader.LocalName == "")
				{
					ReadLineEnd(xmlReader, line, false);
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Reader for a line end.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="line"></param>
	/// <param name="isHead"></param>
	private void ReadLineEnd(XmlTextReader xmlReader, AttributeNode line, bool isHead)
	{
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "")
				{
					// The head end goes through ApplyStyle and the tail end through ApplyKind,
					// each with the same parsed value.
					if (isHead)
					{
						line.ApplyStyle(ValueFormatter.ParseLineEndType(xmlReader.Value));
					}
					else
					{
						line.ApplyKind(ValueFormatter.ParseLineEndType(xmlReader.Value));
					}
				}
				else if (xmlReader.LocalName == "")
				{
					if (isHead)
					{
						line.ApplyStyle(ValueFormatter.ParseLineEndWidth(xmlReader.Value));
					}
					else
					{
						line.ApplyKind(ValueFormatter.ParseLineEndWidth(xmlReader.Value));
					}
				}
				else if (xmlReader.LocalName == "")
				{
					if (isHead)
					{
						line.ApplyStyle(ValueFormatter.ParseLineEndLength(xmlReader.Value));
					}
					else
					{
						line.ApplyKind(ValueFormatter.ParseLineEndLength(xmlReader.Value));
					}
				}
			}
			xmlReader.MoveToElement();
		}
		// A line end has no children to read, so the element is skipped.
		xmlReader.Skip();
	}

	/// <summary>
	/// Reads a color and stores its alpha in the cache.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="cache"></param>
	internal static ThemeColor ReadColor(XmlTextReader xmlReader, PairList cache)
	{
		// Starts as a new ThemeColor(true); each recognized child below may set a value and then
		// its transforms.
		ThemeColor color = new ThemeColor(true);
		// Enters the color element; the loop visits each child while ReaderHelper.MoveToNextChild
		// returns true.
		xmlReader.Read();
		while (ReaderHelper.MoveToNextChild(xmlReader))
		{
			if (xmlReader.LocalName == "")
			{
				string value = xmlReader.GetAttribute("");
				if (value != null)
				{
					// The hex value is parsed to a Color and stored as its ARGB integer.
					color.SetColor(AttributeId.Rgb, ValueFormatter.ParseHexColor(value).ToArgb());
				}
				Read(xmlReader, color);
			}
			else if (xmlReader.LocalName == "")
			{
				string red = xmlReader.GetAttribute("");
				string green = xmlReader.GetAttribute("");
				string blue = xmlReader.GetAttribute("");
				if (red != null && green != null && blue != null)
				{
					try
					{
						// Each channel is divided by 100000, so 50000 gives 0.5, before
						// EncodeChannel; a parse failure or an out-of-range channel in
						// Color.FromArgb throws, and the empty catch then leaves no RGB value from
						// this element.
						int redValue = ColorAdjuster.EncodeChannel(ValueFormatter.ParseInt(red) / 100000d);
						int greenValue = ColorAdjuster.EncodeChannel(ValueFormatter.ParseInt(green) / 100000d);
						int blueValue = ColorAdjuster.EncodeChannel(ValueFormatter.ParseInt(blue) / 100000d);
						Color rgb = Color.FromArgb(redValue, greenValue, blueValue);
						color.SetColor(AttributeId.Rgb, rgb.ToArgb());
					}
					catch
					{
					}
				}
				Read(xmlReader, color);
			}
			else if (xmlReader.LocalName == "")
			{
				string scheme = xmlReader.GetAttribute("");
				if (scheme != null)
				{
					// One scheme name is special-cased: it marks the color modified and stores
					// scheme index 4, while every other name goes through ParseSchemeColor.
					if (scheme.Equals(""))
					{
						color.IsModified(true);
						color.SetColor(AttributeId.Scheme, 4);
					}
					else
					{
						int index = ValueFormatter.ParseSchemeColor(scheme);
						color.SetColor(AttributeId.Scheme, index);
					}
				}
				Read(xmlReader, color);
			}
			else if (xmlReader.LocalName == "")
			{
				string systemName = xmlReader.GetAttribute("");
				string lastColor = xmlReader.GetAttribute("");
				// When the second attribute is missing, two system names get a fixed replacement
				// value; any other name leaves no RGB value set.
				if (lastColor == null)
				{
					if (systemName.Equals(""))
					{
						lastColor = "";
					}
					else if (systemName.Equals(""))
					{
						lastColor = "";
					}
				}
				if (lastColor != null)
				{
					color.SetColor(AttributeId.Rgb, ValueFormatter.ParseHexColor(lastColor).ToArgb());
				}
				Read(xmlReader, color);
			}
			else if (xmlReader.LocalName == "")
			{
				string preset = xmlReader.GetAttribute("");
				if (preset != null)
				{
					color.SetColor(AttributeId.Rgb, ValueFormatter.ParsePresetColor(preset).ToArgb());
				}
				Read(xmlReader, color);
			}
			else
			{
				xmlReader.Skip();
			}
		}
		// Alpha is reported only when a cache is given and transforms exist; with several alpha
		// entries the last one wins.
		if (cache != null && color.GetTransforms() != null)
		{
			foreach (SourceIndexPair pair in color.Transforms())
			{
				if (pair.Kind == AdjustmentKind.Alpha)
				{
					cache.SetValue(CacheKind.Alpha, pair.Index);
				}
			}
		}
		return color;
	}

	/// <summary>
	/// Reader for the color transforms.
	/// </summary>
	/// <param name="xmlReader"></param>
	/// <param name="color"></param>
	private static void Read(XmlTextReader xmlReader, ThemeColor color)
	{
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		// IsCustomized is set only for a non-empty element, the only kind that can hold
		// transforms.
		EntryList2 transforms = color.Transforms();
		color.IsCustomized(true);
		xmlReader.Read();
		while (ReaderHelper.MoveToNextChild(xmlReader))
		{
			string value = null;
			// The default kind is never used when value stays null, as it does for skipped
			// elements.
			AdjustmentKind kind = AdjustmentKind.Alpha;
			if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Alpha;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.AlphaOffset;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.AlphaModulation;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Hue;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.HueOffset;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.HueModulation;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Saturation;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.SaturationOffset;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.SaturationModulation;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Luminance;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.LuminanceOffset;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.LuminanceModulation;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Red;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.RedOffset;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.RedModulation;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Green;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.GreenOffset;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.GreenModulation;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Blue;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.BlueOffset;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.BlueModulation;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Shade;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Tint;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Gray;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.InverseGamma;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Complement;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Inverse;
			}
			else if (xmlReader.LocalName == "")
			{
				value = ReadValue(xmlReader);
				kind = AdjustmentKind.Gamma;
			}
			else
			{
				xmlReader.Skip();
			}
			// An empty or missing value adds no entry.
			if (!string.IsNullOrEmpty(value))
			{
				// A value containing the compared marker has it removed and is multiplied by 1000,
				// so 50 becomes 50000; other values are added as parsed.
				if (value.Contains(""))
				{
					transforms.AddEntry(kind, ValueFormatter.ParseInt(value.Replace("", "")) * 1000);
				}
				else
				{
					transforms.AddEntry(kind, ValueFormatter.ParseInt(value));
				}
			}
		}
	}

	/// <summary>
	/// Reads the value attribute and moves past the element.
	/// </summary>
	/// <param name="xmlReader"></param>
	private static string ReadValue(XmlTextReader xmlReader)
	{
		// The attribute must be read before Skip moves the reader on; the result is null when the
		// attribute is missing.
		string value = xmlReader.GetAttribute("");
		xmlReader.Skip();
		return value;
	}

	#endregion
}
