/*
 * Reads an XML element's optional child parts into one field per part and writes them back under a
 * root element. Reading checks for each child, and only when it is present does it create the
 * matching serializer and let it read from the parent node. Writing appends the root and emits
 * each non-null part in a fixed order that differs from the reading order. The shape-type part
 * goes through DataLabelShapeCollection in both directions. If the root ends up with no children,
 * it is removed again.
 */
using Spire.Presentation;

internal class SlideXmlHandler
{
    /// <summary>
    /// Each part field stays null unless its child was found on read, and WriteElement skips every
    /// null field.
    /// </summary>
    internal FlagSerializer2 Fill;

    internal DataLabelPositionSerializer EffectList;

    internal ElementNode Element;

    internal IndexElement Geometry;

    internal ContainerElement TextBody;

    internal ReferenceSerializer Line;

    internal ShadowSerializer2 Shadow;

    internal EnumAttributeSerializer Transform;

    internal EnumAttributeSerializer Margin;

    internal EnumAttributeSerializer Alignment;

    internal EnumAttributeSerializer Spacing;

    internal EnumAttributeSerializer Bullet;

    internal EnumAttributeSerializer Offset;

    internal ColorModeSettings Extension;

    internal SlideXmlHandler2 ShapeGeometry;

    internal ActiveSlideWriter ListStyle;

    internal Spire.Presentation.Charts.DataLabelShapeType ShapeType;

    internal static string RootElementName;

    /// <summary>
    /// All fields start null, so a later WriteElement emits only what ApplyShapeStyle contributes,
    /// and drops the root if that is nothing.
    /// </summary>
    internal SlideXmlHandler()
    {
    }

    /// <summary>
    /// Reads straight from the given node, so the caller must pass the root element itself rather
    /// than its parent.
    /// </summary>
    internal SlideXmlHandler(ElementNode A_0)
    {
        ReadElement(A_0);
    }

    /// <summary>
    /// Fields are not reset first, so any part that is absent here keeps the value from an earlier
    /// read on the same instance.
    /// </summary>
    internal void ReadElement(ElementNode A_0)
    {
        ElementNode a = null, b = null, c = null;
        string e = null;

        if (A_0.SelectChild(FlagSerializer2.FlagElementName, A_0.NamespaceURI) != null)
        {
            Fill = new FlagSerializer2();
            Fill.ReadFlag(A_0);
        }

        if (A_0.SelectChild(DataLabelPositionSerializer.ElementName, A_0.NamespaceURI) != null)
        {
            EffectList = new DataLabelPositionSerializer();
            EffectList.ReadDataLabelPosition(A_0);
        }

        // Element keeps the node itself for rewriting, while ShapeType comes from an attribute
        // four levels down and changes only when that attribute value is non-empty.
        Element = A_0.SelectChild("", A_0.NamespaceURI);
        if (Element != null)
        {
            a = Element.SelectChild("", Element.NamespaceURI);
            if (a != null)
            {
                b = a.SelectChild("", "");
                if (b != null)
                {
                    c = b.SelectChild("", "");
                    if (c != null)
                    {
                        e = c.GetAttribute("");
                        if (e.Length > 0)
                        {
                            ShapeType = DataLabelShapeCollection.ParseShapeType(e);
                        }
                    }
                }
            }
        }

        if (A_0.SelectChild(IndexElement.PriorityElementName, A_0.NamespaceURI) != null)
        {
            Geometry = new IndexElement();
            Geometry.ReadPriority(A_0);
        }

        if (A_0.SelectChild(ContainerElement.ContainerElementName, A_0.NamespaceURI) != null)
        {
            TextBody = new ContainerElement();
            TextBody.ReadContainer(A_0);
        }

        if (A_0.SelectChild(ReferenceSerializer.ReferenceElementName, A_0.NamespaceURI) != null)
        {
            Line = new ReferenceSerializer();
            Line.ReadReference(A_0);
        }

        if (A_0.SelectChild(ShadowSerializer2.ShadowElementName, A_0.NamespaceURI) != null)
        {
            Shadow = new ShadowSerializer2();
            Shadow.ReadShadow(A_0);
        }

        if (A_0.SelectChild("", A_0.NamespaceURI) != null)
        {
            // The six EnumAttributeSerializer fields share one type and differ only in the
            // AttributeKind2 given at construction.
            Transform = new EnumAttributeSerializer(AttributeKind2.Transform);
            Transform.ReadEnumAttribute(A_0);
        }

        if (A_0.SelectChild("", A_0.NamespaceURI) != null)
        {
            Margin = new EnumAttributeSerializer(AttributeKind2.Margin);
            Margin.ReadEnumAttribute(A_0);
        }

        if (A_0.SelectChild("", A_0.NamespaceURI) != null)
        {
            Alignment = new EnumAttributeSerializer(AttributeKind2.Alignment);
            Alignment.ReadEnumAttribute(A_0);
        }

        if (A_0.SelectChild("", A_0.NamespaceURI) != null)
        {
            Spacing = new EnumAttributeSerializer(AttributeKind2.Spacing);
            Spacing.ReadEnumAttribute(A_0);
        }

        if (A_0.SelectChild("", A_0.NamespaceURI) != null)
        {
            Bullet = new EnumAttributeSerializer(AttributeKind2.Bullet);
            Bullet.ReadEnumAttribute(A_0);
        }

        if (A_0.SelectChild("", A_0.NamespaceURI) != null)
        {
            Offset = new EnumAttributeSerializer(AttributeKind2.Offset);
            Offset.ReadEnumAttribute(A_0);
        }

        // Extension holds the selected node itself rather than a serializer, so WriteElement
        // re-appends that same node, and it is null when no child matches.
        Extension = (ColorModeSettings)A_0.SelectChild("", A_0.NamespaceURI);

        if (A_0.SelectChild(SlideXmlHandler2.SlideElementName, A_0.NamespaceURI) != null)
        {
            ShapeGeometry = new SlideXmlHandler2();
            ShapeGeometry.ReadSlide(A_0);
        }

        if (A_0.SelectChild("", A_0.NamespaceURI) != null)
        {
            // Created with no slide, this writer is given its element name and namespace
            // explicitly instead of owning them as a constant.
            ListStyle = new ActiveSlideWriter((IActiveSlide)null);
            ListStyle.ReadActiveSlide(A_0, "", A_0.NamespaceURI);
        }
    }

    /// <summary>
    /// Steps down to the child named RootElementName in the same namespace before reading, the
    /// counterpart of WriteElement appending that child.
    /// </summary>
    internal void ReadRootElement(ElementNode A_0)
    {
        A_0 = A_0.SelectChild(RootElementName, A_0.NamespaceURI);
        ReadElement(A_0);
    }

    internal void WriteElement(ElementNode A_0)
    {
        // Parts are emitted in the order below whatever order they had in the source, so
        // reordering these blocks changes the XML produced.
        A_0 = A_0.AppendElement(RootElementName, A_0.NamespaceURI);

        if (Geometry != null)
        {
            Geometry.WritePriority(A_0);
        }
        if (Fill != null)
        {
            Fill.WriteFlag(A_0);
        }
        if (TextBody != null)
        {
            TextBody.WriteContainer(A_0);
        }
        if (ShapeGeometry != null)
        {
            ShapeGeometry.WriteSlide(A_0);
        }
        if (Line != null)
        {
            Line.WriteReference(A_0);
        }
        if (Extension != null)
        {
            A_0.AppendChild(Extension);
        }
        if (ListStyle != null)
        {
            ListStyle.WriteActiveSlide(A_0, "", A_0.NamespaceURI);
        }
        if (EffectList != null)
        {
            EffectList.WriteDataLabelPosition(A_0);
        }
        if (Alignment != null)
        {
            Alignment.WriteEnumAttribute(A_0);
        }
        if (Offset != null)
        {
            Offset.WriteEnumAttribute(A_0);
        }
        if (Margin != null)
        {
            Margin.WriteEnumAttribute(A_0);
        }
        if (Bullet != null)
        {
            Bullet.WriteEnumAttribute(A_0);
        }
        if (Spacing != null)
        {
            Spacing.WriteEnumAttribute(A_0);
        }
        if (Transform != null)
        {
            Transform.WriteEnumAttribute(A_0);
        }
        if (Shadow != null)
        {
            Shadow.WriteShadow(A_0);
        }

        // Element is passed by ref so ApplyShapeStyle can reassign it from ShapeType, which is why
        // the null check and append come only after this call.
        DataLabelShapeCollection.ApplyShapeStyle(ref Element, ShapeType, A_0);
        if (Element != null)
        {
            A_0.AppendChild(Element);
        }

        // Removing a childless root keeps an empty element out of the parent whenever no part had
        // anything to write.
        if (A_0.ChildNodes.Count == 0)
        {
            A_0.ParentNode.RemoveChild(A_0);
        }
    }

    /// <summary>
    /// The static constructor runs before first use, so RootElementName is set before
    /// ReadRootElement or WriteElement need it.
    /// </summary>
    static SlideXmlHandler()
    {
        RootElementName = "";
    }
}
