/*
 * Imports drawing shapes from an XML part: each element child of the document root is parsed into
 * an ImageInfo, then routed to a format, picture, group or default shape importer, and the
 * resulting shape is stamped with its position, name, header, footer, comment and formatted key.
 * Elements for which ParseElement reports alternate content are first rewritten in place: a nested
 * child is hoisted out of its wrapper, and the original markup is kept on the shape. Group
 * elements recurse back into ImportElement with isNested set, and their child shapes are collected
 * and attached to the group afterwards. CloneShape builds a new group by re-importing the first
 * root element's children.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellStyleXmlReader
{
	private XmlDocument document;
	private Hashtable partsById;
	/// <summary>
	/// True only when built with a shared WorkbookContext2. It gates every write to
	/// sharedPartContext, which stays null under the other constructor.
	/// </summary>
	private bool isLoaded;
	private string elementPrefix;
	private ArrayList pendingItems;
	/// <summary>
	/// Taken from the workbook resolution when the reader is built.
	/// </summary>
	private int indexOffset;
	private PathResolver LoadContext;
	private WorkbookContext2 sharedPartContext;
	private PackageArchive importOptions;
	private EvaluationContext themeColors;
	internal ShapeCollection shapes;
	private bool isGroupOpen;
	private bool isCompleted;

	internal CellStyleXmlReader(PathResolver resolver, XmlDocument document, Hashtable partsById, PackageArchive importOptions)
	{
		this.document = document;
		this.partsById = partsById;
		isLoaded = false;
		elementPrefix = RecordTableEnumerator.b("", 2);
		LoadContext = resolver;
		shapes = LoadContext.RootDirectory.GetShapes();
		this.importOptions = importOptions;
		themeColors = resolver.RootDirectory.GetEvaluationContext();
		indexOffset = themeColors.GetWorkbook().GetResolution();
		pendingItems = new ArrayList();
	}

	/// <summary>
	/// Unlike the other constructor, shapes and the evaluation context come from the supplied
	/// context rather than the resolver's root directory, and collected format keys are pushed into
	/// that context's styles.
	/// </summary>
	internal CellStyleXmlReader(PathResolver resolver, WorkbookContext2 context, XmlDocument document, Hashtable partsById, PackageArchive importOptions)
	{
		LoadContext = resolver;
		this.document = document;
		this.partsById = partsById;
		isLoaded = true;
		elementPrefix = RecordTableEnumerator.b("", 8);
		sharedPartContext = context;
		shapes = sharedPartContext.GetShapes();
		this.importOptions = importOptions;
		themeColors = context.GetParent().GetEvaluationContext();
		indexOffset = themeColors.GetWorkbook().GetResolution();
		pendingItems = new ArrayList();
	}

	internal void ImportDocumentShapes()
	{
		// Counts every child node, text and comments included, so a shape's Index is its position
		// among all root children, not only among elements.
		int index = 0;
		foreach (object node in document.DocumentElement)
		{
			if (node is XmlElement)
			{
				ImageInfo info = new ImageInfo();
				ImportElement((XmlElement)node, info, index, false);
			}
			index++;
		}
	}

	private void ImportElement(XmlElement element, ImageInfo info, int index, bool isNested)
	{
		info.IsNested = isNested;
		// A true result sends the element down the alternate-content path below instead of the
		// ordinary one.
		bool hasAlternateContent = ParseElement(element, info);
		if (!hasAlternateContent)
		{
			ReadChildElements(element, info);
			if (info.FormatKey == null)
			{
				ReadFormatChildren(element, info);
			}
			// Formats that are not plain are handed to ApplyTextProperties as raw XML and skip all
			// shape stamping here.
			if (!IsPlainFormat(info))
			{
				ApplyTextProperties(info, element.OuterXml, index);
				return;
			}
			if (info.GetElementKind() == ElementKind4.AlternateContent)
			{
				ReadCellFormat(element, info);
				if (isLoaded)
				{
					sharedPartContext.Styles.FormatKeys.Add(info.FormatKey);
				}
			}
			else if (info.GetElementKind() == ElementKind4.Picture)
			{
				ReadElementTree(element, info);
			}
			else if (info.GetElementKind() != ElementKind4.Chart && info.ShapeType == ElementKind.Placeholder && info.Index == ElementIndex.None)
			{
				if (info.GetElementKind() == ElementKind4.Group)
				{
					ImportShapeProperties(element, info);
				}
			}
			else
			{
				ImportDefaultShape(element, info);
			}
			if (info.Shape == null)
			{
				return;
			}
			info.Shape.OwningWorkbook.Index = index;
			info.Shape.OwningWorkbook.Name = info.Name;
			// A shape still in its default state keeps no header, footer, comment or formatted
			// key.
			if (info.FormatKey != null && !info.Shape.HasDefaultState())
			{
				if (info.HeaderText != null)
				{
					info.Shape.set_HeaderText(info.HeaderText);
				}
				if (info.FooterText != null)
				{
					info.Shape.set_FooterText(info.FooterText);
				}
				if (info.Comment != null)
				{
					info.Shape.set_Comment(info.Comment);
				}
				// If ValueFormatter.Format throws, the error is swallowed and FormattedKey keeps
				// its previous value.
				try
				{
					info.Shape.OwningWorkbook.FormattedKey = ValueFormatter.Format(info.FormatKey);
				}
				catch
				{
				}
			}
			info.Shape.OwningWorkbook.Relation.Update();
			return;
		}

		// Captured before the DOM is changed below, so SourceXml and any fallback get the
		// unmodified markup.
		string outerXml = element.OuterXml;
		XmlNodeList nodes = element.ChildNodes;
		bool replaced = false;
		XmlElement wrapper = null;
		// Searches three levels deep: a wrapper child, a choice inside it, then a child of the
		// choice that will replace the wrapper.
		for (int i = 0; i < nodes.Count; i++)
		{
			XmlElement child = nodes[i] as XmlElement;
			if (child != null && child.LocalName == RecordTableEnumerator.b("", 11))
			{
				wrapper = child;
				break;
			}
		}
		if (wrapper != null)
		{
			XmlElement choice = null;
			nodes = wrapper.ChildNodes;
			for (int i = 0; i < nodes.Count; i++)
			{
				XmlElement child = nodes[i] as XmlElement;
				if (child != null && child.LocalName == RecordTableEnumerator.b("", 11))
				{
					choice = child;
					break;
				}
			}
			if (choice != null)
			{
				nodes = choice.ChildNodes;
				for (int i = 0; i < nodes.Count; i++)
				{
					XmlElement child = nodes[i] as XmlElement;
					if (child != null && child.LocalName == RecordTableEnumerator.b("", 11))
					{
						// Inserting a node that already has a parent moves it, so the chosen child
						// leaves the choice. The wrapper is then removed, leaving the child
						// directly under element.
						element.InsertBefore(child, wrapper);
						element.RemoveChild(wrapper);
						replaced = true;
						break;
					}
				}
			}
		}

		// If no replacement was found at any level, the whole element falls back to text-property
		// handling.
		if (!replaced)
		{
			ApplyTextProperties(info, outerXml, index);
			return;
		}
		info.SetElementKind(ElementKind4.AlternateContent);
		ReadChildElements(element, info);
		ReadFormatChildren(element, info);
		if (info.GetElementKind() == ElementKind4.AlternateContent)
		{
			ReadCellFormat(element, info);
			if (isLoaded)
			{
				sharedPartContext.Styles.FormatKeys.Add(info.FormatKey);
			}
		}
		if (info.Shape == null)
		{
			return;
		}
		// Replaces any earlier host, so index, source XML and name are set on a fresh
		// ChangeHost(true).
		info.Shape.OwningWorkbook = new ChangeHost(true);
		info.Shape.OwningWorkbook.Index = index;
		info.Shape.OwningWorkbook.SourceXml = outerXml;
		if (info.FormatKey != null)
		{
			try
			{
				info.Shape.OwningWorkbook.FormattedKey = ValueFormatter.Format(info.FormatKey);
			}
			catch
			{
			}
		}
		RegisterMatchingKeys(outerXml);
		info.Shape.OwningWorkbook.Name = info.Name;
		if (info.FormatKey != null)
		{
			if (info.HeaderText != null)
			{
				info.Shape.set_HeaderText(info.HeaderText);
			}
			if (info.FooterText != null)
			{
				info.Shape.set_FooterText(info.FooterText);
			}
			if (info.Comment != null)
			{
				info.Shape.set_Comment(info.Comment);
			}
			try
			{
				info.Shape.OwningWorkbook.FormattedKey = ValueFormatter.Format(info.FormatKey);
			}
			catch
			{
			}
		}
		info.Shape.OwningWorkbook.Relation.Update();
	}

	private void ImportShapeProperties(XmlElement element, ImageInfo info)
	{
		// The relation is read only after PrepareRelation has run for this info.
		PrepareRelation(info);
		ShapeRelation relation = info.Shape.OwningWorkbook.Relation;
		// A nested group is itself the container, so its children are imported directly. A
		// top-level group instead looks for matching children to recurse into or to read an anchor
		// from.
		if (info.IsNested)
		{
			relation.Style = new ShapeStyle2();
			relation.Style.IsGroup = true;
			ImportGroupChildren(element, info);
			return;
		}
		XmlNodeList nodes = element.ChildNodes;
		for (int i = 0; i < nodes.Count; i++)
		{
			XmlElement child = nodes[i] as XmlElement;
			if (child == null)
			{
				continue;
			}
			string name = child.LocalName;
			if (name == RecordTableEnumerator.b("", 16))
			{
				relation.Style = new ShapeStyle2();
				relation.Style.IsGroup = true;
				ImportGroupChildren(child, info);
			}
			else if (name == RecordTableEnumerator.b("", 16))
			{
				relation.Anchor = ReaderHelper.ReadAnchor(child);
			}
		}
	}

	/// <summary>
	/// Child elements that match neither name are imported as nested shapes. Only those that
	/// produced a shape are gathered, and they are attached to the group in one call.
	/// </summary>
	private void ImportGroupChildren(XmlElement element, ImageInfo info)
	{
		ShapeStyle2 style = info.Shape.OwningWorkbook.Relation.Style;
		ArrayList children = new ArrayList();
		int index = 0;
		foreach (object node in element)
		{
			XmlElement child = node as XmlElement;
			if (child == null)
			{
				continue;
			}
			string name = child.LocalName;
			if (name == RecordTableEnumerator.b("", 10))
			{
				style.TextBody = new TextBodyInfo();
				ReadTextBody(child, info);
			}
			else if (name == RecordTableEnumerator.b("", 10))
			{
				style.Geometry = new GeometryInfo();
				ParseChildElements(child, info);
			}
			else
			{
				ImageInfo childInfo = new ImageInfo();
				ImportElement(child, childInfo, index++, true);
				if (childInfo.Shape != null)
				{
					children.Add(childInfo.Shape);
				}
			}
			info.Shape.SetLabel(RecordTableEnumerator.b("", 10));
		}
		// Nothing is attached when no child produced a shape.
		if (children.Count > 0)
		{
			ChartShape[] items = (ChartShape[])children.ToArray(typeof(ChartShape));
			// The cast goes through object because ChartShape and CellRange13 are not directly
			// convertible at compile time.
			shapes.SetGroupShapes((CellRange13)(object)info.Shape, items);
		}
	}

	internal ChartShape CloneShape(ChartShape source)
	{
		CellRange13 group = (CellRange13)(object)shapes.CreateShape(ElementKind4.Group);
		group.GetProperties().SetValues(source.GetProperties().GetValues());
		// Converts a dimension in resolution units to points and then scales it. For example, 96
		// at a resolution of 96 gives 96 / 96 × 72 = 72, times ScaleFactor, truncated to an int.
		group.GetAnchor().Width = (int)((double)source.ReadWidth() / (double)shapes.GetWorkbook().GetResolution() * 72d * AmPmMarkers.ScaleFactor);
		group.GetAnchor().Margin = (int)((double)source.Margin() / (double)shapes.GetWorkbook().GetResolution() * 72d * AmPmMarkers.ScaleFactor);
		group.GetAnchor().Size = (int)((double)source.Size() / (double)shapes.GetWorkbook().GetResolution() * 72d * AmPmMarkers.ScaleFactor);
		group.GetAnchor().Offset = (int)((double)source.Offset() / (double)shapes.GetWorkbook().GetResolution() * 72d * AmPmMarkers.ScaleFactor);
		ArrayList children = new ArrayList();
		int index = 0;
		// The root must have at least one element child. Its children are the ones re-imported
		// into the new group.
		XmlNode container = null;
		foreach (object node in document.DocumentElement)
		{
			if (node is XmlElement)
			{
				container = (XmlNode)node;
				break;
			}
		}
		foreach (object node in container)
		{
			XmlElement child = node as XmlElement;
			if (child == null)
			{
				continue;
			}
			string name = child.LocalName;
			// Elements with these names are skipped and do not advance index.
			if (name == RecordTableEnumerator.b("", 6) || name == RecordTableEnumerator.b("", 6))
			{
				continue;
			}
			ImageInfo childInfo = new ImageInfo();
			ImportElement(child, childInfo, index++, true);
			if (childInfo.Shape != null)
			{
				children.Add(childInfo.Shape);
			}
		}
		if (children.Count > 0)
		{
			ChartShape[] items = (ChartShape[])children.ToArray(typeof(ChartShape));
			shapes.AddGroupShapes(group, items);
		}
		return group;
	}
}
