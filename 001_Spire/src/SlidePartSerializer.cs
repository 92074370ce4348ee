/*
 * Loads and saves a chart-part element and its many optional children, using inherited slots such
 * as ShapeProperties, DataLabelShapes, Index, Blip, Container and Owner alongside its own fields.
 * LoadFrom fills each field from the matching child element. SaveTo writes the fields back inside
 * a RootElementName wrapper, in an order that differs from the read order. The accessors at the
 * end expose Header, Effects2, visibility and Groups2 to callers through the base type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using spire.license;
using spire.license.utilities;
using System.Runtime;
using Spire.Presentation.Collections;

internal class SlidePartSerializer : ChartSeries3
{
	/// <summary>
	/// Runs holds ErrorBarsFormat items, and SaveTo accepts at most one of them.
	/// </summary>
	internal System.Collections.ArrayList Runs = new System.Collections.ArrayList();
	/// <summary>
	/// Groups2 holds the TrendlinesPart items that Groups() returns.
	/// </summary>
	internal System.Collections.ArrayList Groups2 = new System.Collections.ArrayList();
	internal CellTableContext Header;
	/// <summary>
	/// TextBody keeps the raw child node, which SaveTo appends back unchanged.
	/// </summary>
	internal ElementNode TextBody;
	internal FlagAttribute Emphasis;
	internal ChartPartSerializer Outline;
	internal ChartFillFormat Fill;
	internal CellReference2 Effects2;
	internal static string RootElementName;

	internal override void LoadFrom(ElementNode node)
	{
		// Reads from the RootElementName wrapper when node contains one, and otherwise from node
		// itself, so passing either the parent or the wrapper works.
		ElementNode root = node.GetChild(RootElementName, node.NamespaceURI);
		if (root != null)
		{
			node = root;
		}
		// Single-valued fields are replaced only when their element is present, so a missing
		// element leaves any earlier value in place.
		if (node.GetChild(CellTableContext.ElementName, node.NamespaceURI) != null)
		{
			Header = new CellTableContext();
			Header.Read(node);
		}
		if (node.GetChild(DataLabelShapeCollection.RootElementName, node.NamespaceURI) != null)
		{
			DataLabelShapes = new DataLabelShapeCollection();
			DataLabelShapes.ReadShapes(node);
		}
		// Each list is cleared before it is filled, so repeated loads do not pile up duplicate
		// entries.
		ShapeProperties.Clear();
		ElementNode[] shapeNodes = node.GetChildren(ShapePropertiesSerializer.ElementName, node.NamespaceURI);
		for (int i = 0; i < shapeNodes.Length; i++)
		{
			ShapePropertiesSerializer shape = new ShapePropertiesSerializer();
			shape.ReadChildren(shapeNodes[i]);
			ShapeProperties.Add(shape);
		}
		Runs.Clear();
		ElementNode[] errorBarNodes = node.GetChildren(ErrorBarsFormat.ChartNamespace, node.NamespaceURI);
		for (int i = 0; i < errorBarNodes.Length; i++)
		{
			ErrorBarsFormat errorBars = new ErrorBarsFormat();
			errorBars.ReadElement(errorBarNodes[i]);
			Runs.Add(errorBars);
		}
		TextBody = node.GetChild(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), node.NamespaceURI);
		if (node.GetChild(IndexElement.PriorityElementName, node.NamespaceURI) != null)
		{
			Index = new IndexElement();
			Index.ReadPriority(node);
		}
		if (node.GetChild(BlipSerializer.ElementName, node.NamespaceURI) != null)
		{
			Blip = new BlipSerializer();
			Blip.Read(node);
		}
		if (node.GetChild(ChartPartSerializer.ElementName, node.NamespaceURI) != null)
		{
			Outline = new ChartPartSerializer();
			Outline.ReadContent(node);
		}
		ColorMode = (ColorModeSettings)node.GetChild(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), node.NamespaceURI);
		Groups2.Clear();
		ElementNode[] trendlineNodes = node.GetChildren(TrendlinesPart.TrendlinesElementName, node.NamespaceURI);
		for (int i = 0; i < trendlineNodes.Length; i++)
		{
			TrendlinesPart part = new TrendlinesPart();
			part.ReadChildElements(trendlineNodes[i]);
			Groups2.Add(part);
		}
		if (node.GetChild(ContainerSerializer2.ElementName, node.NamespaceURI) != null)
		{
			Container = new ContainerSerializer2();
			Container.ReadContainer(node);
		}
		if (node.GetChild(CellReference2.ElementName, node.NamespaceURI) != null)
		{
			Effects2 = new CellReference2();
			Effects2.Read(node, CellReference2.ElementName);
		}
		if (node.GetChild(FlagAttribute.VisibleElementName, node.NamespaceURI) != null)
		{
			Emphasis = new FlagAttribute();
			Emphasis.ReadIsVisible(node);
		}
		// An explicit fill element takes priority, and the return skips the fallbacks that use the
		// owner.
		if (node.GetChild(ChartFillFormat.ElementName, node.NamespaceURI) != null)
		{
			Fill = new ChartFillFormat();
			Fill.Read(node);
			return;
		}
		// Without a fill element, Fill comes from an owner that is a ContainerItem or an
		// EffectItem and has a fill. The EffectItem check runs last, so it prevails if both match.
		// If neither applies, Fill keeps its earlier value.
		ContainerItem containerItem = Owner as ContainerItem;
		if (containerItem != null && containerItem.Fill != null)
		{
			Fill = containerItem.Fill;
		}
		EffectItem effectItem = Owner as EffectItem;
		if (effectItem != null && effectItem.Fill != null)
		{
			Fill = effectItem.Fill;
		}
	}

	internal override void SaveTo(ElementNode node)
	{
		// The wrapper is always written, even though LoadFrom also accepts input without it.
		node = node.AddChild(RootElementName, node.NamespaceURI);
		if (Index != null)
		{
			Index.WritePriority(node);
		}
		if (Blip != null)
		{
			Blip.Write(node);
		}
		if (Container != null)
		{
			Container.WriteContainer(node);
		}
		if (ColorMode != null)
		{
			node.AppendChild(ColorMode);
		}
		if (Emphasis != null)
		{
			Emphasis.WriteIsVisible(node);
		}
		if (Outline != null)
		{
			Outline.WriteContent(node);
		}
		foreach (ShapePropertiesSerializer shape in ShapeProperties)
		{
			shape.WriteChildren(node);
		}
		if (DataLabelShapes != null)
		{
			DataLabelShapes.WriteShapes(node);
		}
		foreach (TrendlinesPart part in Groups2)
		{
			part.WriteChildElements(node);
		}
		// Two or more error-bars items throw ValidationException. By that point the children
		// before them have already been appended to node.
		if (Runs.Count > 1)
		{
			throw new ValidationException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6));
		}
		foreach (ErrorBarsFormat errorBars in Runs)
		{
			errorBars.WriteElement(node);
		}
		if (Header != null)
		{
			Header.Write(node);
		}
		if (Effects2 != null)
		{
			Effects2.Write(node, CellReference2.ElementName);
		}
		if (Fill != null)
		{
			Fill.Write(node);
		}
		// The TextBody node read by LoadFrom is appended as-is, after every other child.
		if (TextBody != null)
		{
			node.AppendChild(TextBody);
		}
	}

	internal override CellTableContext GetHeader()
	{
		return Header;
	}

	internal override void SetHeader(CellTableContext value)
	{
		Header = value;
	}

	internal override CellReference2 Effects()
	{
		return Effects2;
	}

	internal override void SetEffects(CellReference2 value)
	{
		Effects2 = value;
	}

	internal override bool GetVisible()
	{
		// Visibility is true when no Emphasis flag has been read or set.
		if (Emphasis != null)
		{
			return Emphasis.IsVisible;
		}
		return true;
	}

	internal override void SetVisible(bool value)
	{
		// The flag is created on demand, so after any call to SetVisible, SaveTo writes it, even
		// for true.
		if (Emphasis == null)
		{
			Emphasis = new FlagAttribute();
		}
		Emphasis.IsVisible = value;
	}

	internal override System.Collections.ArrayList Groups()
	{
		return Groups2;
	}

	static SlidePartSerializer()
	{
		RootElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 9);
	}
}
