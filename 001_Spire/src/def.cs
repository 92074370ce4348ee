/*
 * Reads and writes nested markup for shape and chart parts, and holds a few small geometry and
 * value records. ShapeTree and HyperlinkShape step into one named child, build a typed object for
 * each optional sub-element found there, and keep other sub-elements as raw nodes; WriteXml adds
 * that child again and writes back only non-null parts, in its own fixed order. XmlValueSerializer
 * stores one enum value through a shared name list. ScaledOffset parses an offset and clamped
 * ratio pair, and the drawing node classes write their child node trees recursively into new
 * elements.
 */
using System;
using System.Globalization;

/// <summary>
/// A field stays null when its child element is absent, and WriteXml skips null fields, so a read
/// followed by a write emits only the parts that were present.
/// </summary>
internal class ShapeTree
{
	internal MarkupElement NonVisualProps;

	internal DataLabelList ChartData;

	internal LineProperties LineProps;

	internal FillProperties FillProps;

	internal EffectProperties EffectProps;

	internal FillEffectData RawExtension;

	internal static string RootElementName;

	/// <summary>
	/// The element passed in is the parent: the code first steps into its RootElementName child in
	/// the same namespace, and each sub-reader is handed that child, matching how WriteXml hands
	/// the new child to each writer.
	/// </summary>
	internal void ReadXml(MarkupElement element)
	{
		element = element.FindChild(RootElementName, element.NamespaceURI);
		if (element.FindChild(DataLabelList.ElementName, element.NamespaceURI) != null)
		{
			ChartData = new DataLabelList();
			ChartData.ReadXml(element);
		}
		if (element.FindChild(LineProperties.ElementName, element.NamespaceURI) != null)
		{
			LineProps = new LineProperties();
			LineProps.ReadXml(element);
		}
		if (element.FindChild(FillProperties.ElementName, element.NamespaceURI) != null)
		{
			FillProps = new FillProperties();
			FillProps.ReadXml(element);
		}
		if (element.FindChild(EffectProperties.ElementName, element.NamespaceURI) != null)
		{
			EffectProps = new EffectProperties();
			EffectProps.ReadXml(element);
		}
		// This node is kept as raw markup rather than parsed, so WriteXml can append it back
		// unchanged.
		RawExtension = (FillEffectData)element.FindChild(Spire.Presentation.Collections.GradientStopDataCollection.b("", 12), element.NamespaceURI);
	}

	/// <summary>
	/// Output order is chart data, effects, line, fill, raw extension, then non-visual props, which
	/// differs from the read order, so changing these steps changes element order in the written
	/// markup.
	/// </summary>
	internal void WriteXml(MarkupElement parent)
	{
		parent = parent.AddChild(RootElementName, parent.NamespaceURI);
		if (ChartData != null)
		{
			ChartData.WriteXml(parent);
		}
		if (EffectProps != null)
		{
			EffectProps.WriteXml(parent);
		}
		if (LineProps != null)
		{
			LineProps.WriteXml(parent);
		}
		if (FillProps != null)
		{
			FillProps.WriteXml(parent);
		}
		if (RawExtension != null)
		{
			parent.AppendChild(RawExtension);
		}
		if (NonVisualProps != null)
		{
			parent.AppendChild(NonVisualProps);
		}
	}

	static ShapeTree()
	{
		// Set once before any instance method can run, so ReadXml and WriteXml always see the same
		// root name.
		RootElementName = Spire.Presentation.Collections.GradientStopDataCollection.b("", 11);
	}
}
internal class HyperlinkShape
{
	internal MarkupElement ResultElement;

	internal ShapeStyle2 Style;

	internal FillEffectData RawNode;

	internal HyperlinkInfo Hyperlink;

	internal string Target;

	/// <summary>
	/// Any target outside the accepted names throws InvalidShapeException, so every constructed
	/// instance carries an accepted Target, which then picks the child element that ReadXml and
	/// WriteXml use.
	/// </summary>
	internal HyperlinkShape(string target)
	{
		if (target != Spire.Presentation.Collections.GradientStopDataCollection.b("", 14) && target != Spire.Presentation.Collections.GradientStopDataCollection.b("", 14) && target != Spire.Presentation.Collections.GradientStopDataCollection.b("", 14))
		{
			throw new InvalidShapeException();
		}
		Target = target;
	}

	/// <summary>
	/// Style and Hyperlink are created only when their child elements exist; the other two nodes
	/// are held as raw elements.
	/// </summary>
	internal void ReadXml(MarkupElement element)
	{
		element = element.FindChild(Target, element.NamespaceURI);
		ResultElement = element.FindChild(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), element.NamespaceURI);
		if (element.FindChild(ShapeStyle2.ElementName, element.NamespaceURI) != null)
		{
			Style = new ShapeStyle2();
			Style.ReadXml(element);
		}
		if (element.FindChild(HyperlinkInfo.ElementName, element.NamespaceURI) != null)
		{
			Hyperlink = new HyperlinkInfo();
			Hyperlink.ReadXml(element);
		}
		RawNode = (FillEffectData)element.FindChild(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), element.NamespaceURI);
	}

	/// <summary>
	/// Writes hyperlink, raw node, style, then result element under a new child named by Target.
	/// </summary>
	internal void WriteXml(MarkupElement parent)
	{
		parent = parent.AddChild(Target, parent.NamespaceURI);
		if (Hyperlink != null)
		{
			Hyperlink.WriteXml(parent);
		}
		if (RawNode != null)
		{
			parent.AppendChild(RawNode);
		}
		if (Style != null)
		{
			Style.WriteXml(parent);
		}
		if (ResultElement != null)
		{
			parent.AppendChild(ResultElement);
		}
	}
}
internal class XmlValueSerializer
{
	internal ValueHolder Value;

	internal static string ValueName;

	internal static readonly ColorSchemeData NameList;

	internal void ReadXml(MarkupElement element)
	{
		element = element.FindChild(ValueName, element.NamespaceURI);
		// The integer returned by ReadEnum is cast straight to ValueHolder, so the enum's
		// numbering has to line up with the order of names in NameList.
		Value = (ValueHolder)element.ReadEnum(NameList, Spire.Presentation.Collections.GradientStopDataCollection.b("", 13), "", 0);
	}

	internal void WriteXml(MarkupElement parent)
	{
		parent = parent.AddChild(ValueName, parent.NamespaceURI);
		parent.WriteEnum(NameList, Spire.Presentation.Collections.GradientStopDataCollection.b("", 15), "", (int)Value);
	}

	static XmlValueSerializer()
	{
		ValueName = Spire.Presentation.Collections.GradientStopDataCollection.b("", 0);
		// The three-entry list is built once in the static constructor and shared by every
		// instance for both reading and writing.
		string[] names = new string[3]
		{
			Spire.Presentation.Collections.GradientStopDataCollection.b("", 0),
			Spire.Presentation.Collections.GradientStopDataCollection.b("", 0),
			Spire.Presentation.Collections.GradientStopDataCollection.b("", 0)
		};
		NameList = new ColorSchemeData(names);
	}
}
internal class ScaledOffset
{
	private string rawValue;

	private double offset;

	private double ratio;

	public ScaledOffset()
	{
	}

	public ScaledOffset(ShapeElement element, string attributeName, string defaultValue)
	{
		if (element != null)
		{
			Read(element, attributeName, defaultValue);
		}
	}

	/// <summary>
	/// A null element or an empty attribute value leaves offset and ratio unchanged, so a new
	/// instance keeps zeros; the value is split on single spaces, and a value with only one part
	/// throws IndexOutOfRangeException at array[1].
	/// </summary>
	internal void Read(ShapeElement element, string attributeName, string defaultValue)
	{
		if (element == null)
		{
			return;
		}
		rawValue = element.GetAttributeOrDefault(attributeName, element.NamespaceURI, defaultValue);
		if (rawValue != "")
		{
			string[] array = rawValue.Split(' ');
			offset = element.ParseCoordinate(array[0]);
			// Invariant culture makes '.' the decimal separator whatever the thread culture, so
			// "12 0.5" gives ratio 0.5 everywhere.
			ratio = double.Parse(array[1], CultureInfo.InvariantCulture);
		}
	}

	internal void Write(ShapeElement element, string attributeName)
	{
		// Nothing is written while ratio is NaN; both numbers are formatted with the invariant
		// culture before being placed into the format string.
		if (offset.ToString() != "" && !double.IsNaN(ratio))
		{
			string format = Spire.Presentation.Collections.GradientStopDataCollection.b("", 18);
			double scaled = 0.0 * offset;
			string value = string.Format(format, scaled.ToString(CultureInfo.InvariantCulture), ratio.ToString(CultureInfo.InvariantCulture));
			element.SetAttribute(attributeName, element.NamespaceURI, value);
		}
	}

	public double GetRatio()
	{
		return ratio;
	}

	/// <summary>
	/// Clamps into 0..1: -0.2 becomes 0, 1.5 becomes 1, 0.3 is kept. NaN fails both comparisons and
	/// is stored as is, which then makes Write skip the attribute.
	/// </summary>
	public void SetRatio(double value)
	{
		if (value < 0.0)
		{
			ratio = 0.0;
		}
		else if (value > 1.0)
		{
			ratio = 1.0;
		}
		else
		{
			ratio = value;
		}
	}

	public double GetOffset()
	{
		return offset;
	}

	/// <summary>
	/// Unlike the ratio, the offset is stored without any range check.
	/// </summary>
	public void SetOffset(double value)
	{
		offset = value;
	}
}
/// <summary>
/// Covers the whole container: left, top and index are fixed at 0, width and height come from the
/// container size on each call, the setters ignore their argument, and Draw does nothing.
/// </summary>
internal sealed class SlideBackgroundShape : SlideShapeBase
{
	internal SlideBackgroundShape(SlideContainer container)
		: base(container)
	{
	}

	internal SlideBackgroundShape(SlideContainer container, ShapeSource source)
		: base(container, source)
	{
		// Guarantees Formatting is non-null after construction from a source, creating a default
		// bound to this shape if the base left it empty.
		if (Formatting == null)
		{
			Formatting = new ShapeFormatting(this);
		}
	}

	public override void Draw(RenderContext context)
	{
	}

	public override int GetIndex()
	{
		return 0;
	}

	public override void SetIndex(int value)
	{
	}

	internal override int GetLeft()
	{
		return 0;
	}

	internal override void SetLeft(int value)
	{
	}

	internal override int GetTop()
	{
		return 0;
	}

	internal override void SetTop(int value)
	{
	}

	internal override int GetWidth()
	{
		return GetContainer().GetSize().Width;
	}

	internal override void SetWidth(int value)
	{
	}

	internal override int GetHeight()
	{
		return GetContainer().GetSize().Height;
	}

	internal override void SetHeight(int value)
	{
	}

	/// <summary>
	/// A background cannot hold child shapes, so every call throws.
	/// </summary>
	public override SlideShape CreateShape(string name)
	{
		throw new InvalidShapeException(Spire.Presentation.Collections.GradientStopDataCollection.b("", 8));
	}
}
internal class AxisDependency
{
	private Axis axis;

	private Shape3 owner;

	private double position;

	public Axis Color()
	{
		return axis;
	}

	public double Position()
	{
		return position;
	}

	public Shape3 Owner()
	{
		return owner;
	}

	/// <summary>
	/// All three values are fixed here; the class offers only getters, so an instance never changes
	/// after construction.
	/// </summary>
	public AxisDependency(Shape3 owner, Axis axis, double position)
	{
		this.axis = axis;
		this.owner = owner;
		this.position = position;
	}
}
internal class DrawingMainNode : DrawingNodeBase
{
	internal const string DrawingMlNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";

	public DrawingMainNode()
	{
		ElementName = Spire.Presentation.Collections.GradientStopDataCollection.b("", 1);
	}

	internal override void WriteChildren(MarkupElement parent)
	{
		// Each child writes its own subtree into a new element named after that child, so nesting
		// in the output follows the node tree and the order of Children.
		foreach (DrawingNodeBase item in Children)
		{
			string name = item.ElementName;
			item.WriteChildren(parent.AddChild(name, Spire.Presentation.Collections.GradientStopDataCollection.b("", 10)));
		}
	}
}
internal class DiagramDataWriter : DrawingNodeBase
{
	internal const string DiagramNamespace = "http://schemas.microsoft.com/office/drawing/2008/diagram";

	internal static readonly string DiagramPrefix;

	private string relationshipId;

	public DiagramDataWriter()
	{
		ElementName = Spire.Presentation.Collections.GradientStopDataCollection.b("", 16);
	}

	/// <summary>
	/// relationshipId is set only when the attribute exists; otherwise it stays null and
	/// WriteChildren omits the attribute. Children are then read from this same element.
	/// </summary>
	internal override void ReadAttributes(MarkupElement element)
	{
		if (element.HasAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 0)))
		{
			relationshipId = element.GetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 0));
		}
		Children.ReadXml(element);
	}

	internal override void WriteChildren(MarkupElement parent)
	{
		if (relationshipId != null)
		{
			parent.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 9), relationshipId);
		}
		foreach (DrawingNodeBase child in Children)
		{
			// Each child gets a fresh element from the owning document, which is appended to the
			// parent and initialized before the child writes into it.
			MarkupElement childElement = (MarkupElement)parent.GetDocument().CreateElement(Spire.Presentation.Collections.GradientStopDataCollection.b("", 9), child.ElementName, Spire.Presentation.Collections.GradientStopDataCollection.b("", 9));
			parent.AppendChild(childElement);
			childElement.Initialize();
			child.WriteChildren(childElement);
		}
	}

	static DiagramDataWriter()
	{
		DiagramPrefix = Spire.Presentation.Collections.GradientStopDataCollection.b("", 17);
	}
}
internal sealed class DefaultNode : ShapeNodeBase
{
	/// <summary>
	/// The class declares no fields, so a new empty instance serves as the full copy.
	/// </summary>
	public override ShapeNodeBase Clone()
	{
		return new DefaultNode();
	}
}
