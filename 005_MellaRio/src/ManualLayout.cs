/*
 * Holds an explicit layout: an optional LayoutTarget, four LayoutMode settings, four LayoutValue
 * numbers named X, Y, W and H, and an extension list. ReadFromXml creates one child object per
 * recognised element and delegates the parsing to it. ToXmlString writes the present parts back in
 * a fixed order. WriteBinary emits the target, modes and numbers, but not the extension list,
 * under their own element ids.
 */
using System.Xml;

class ManualLayout : ChartElement
{
    /// <summary>
    /// Null means the layoutTarget element was absent, and the XML output then has no such child.
    /// </summary>
    internal LayoutTarget LayoutTarget = null;
    /// <summary>
    /// The mode fields are read with LayoutMode's own ReadXml and written with its ToXml, rather
    /// than the ReadFromXml and ToXmlString pair used by the other children.
    /// </summary>
    internal LayoutMode XMode = null;
    internal LayoutMode YMode = null;
    internal LayoutMode WMode = null;
    internal LayoutMode HMode = null;
    /// <summary>
    /// Each number keeps its own null state. An x element with an empty val yields a non-null X
    /// whose number is null, written back as &lt;c:x/&gt;.
    /// </summary>
    internal LayoutValue X = null;
    internal LayoutValue Y = null;
    internal LayoutValue W = null;
    internal LayoutValue H = null;
    internal ExtensionList ExtensionList = null;

    internal ManualLayout() : base() { }

    internal override byte[] WriteBinary()
    {
        // The binary order is the target, then the four modes, then the four numbers, each under
        // its own id.
        WriteElement(ElementIds.ManualLayoutTarget, LayoutTarget);
        WriteElement(ElementIds.ManualLayoutXMode, XMode);
        WriteElement(ElementIds.ManualLayoutYMode, YMode);
        WriteElement(ElementIds.ManualLayoutWMode, WMode);
        WriteElement(ElementIds.ManualLayoutHMode, HMode);
        WriteElement(ElementIds.ManualLayoutX, X);
        WriteElement(ElementIds.ManualLayoutY, Y);
        WriteElement(ElementIds.ManualLayoutW, W);
        WriteElement(ElementIds.ManualLayoutH, H);
        return this.Writer.ToArray();
    }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        // Children are matched by local name, so the namespace prefix doesn't matter. A repeated
        // element replaces the earlier object, and unknown elements are skipped.
        foreach (XmlNode child in node.ChildNodes) {
            switch (child.LocalName) {
                case "layoutTarget":
                    {
                        LayoutTarget = new LayoutTarget();
                        LayoutTarget.ReadFromXml(child);
                    }
                    break;
                case "xMode":
                    {
                        XMode = new LayoutMode();
                        XMode.ReadXml(child);
                    }
                    break;
                case "yMode":
                    {
                        YMode = new LayoutMode();
                        YMode.ReadXml(child);
                    }
                    break;
                case "wMode":
                    {
                        WMode = new LayoutMode();
                        WMode.ReadXml(child);
                    }
                    break;
                case "hMode":
                    {
                        HMode = new LayoutMode();
                        HMode.ReadXml(child);
                    }
                    break;
                case "x":
                    {
                        X = new LayoutValue();
                        X.ReadFromXml(child);
                    }
                    break;
                case "y":
                    {
                        Y = new LayoutValue();
                        Y.ReadFromXml(child);
                    }
                    break;
                case "w":
                    {
                        W = new LayoutValue();
                        W.ReadFromXml(child);
                    }
                    break;
                case "h":
                    {
                        H = new LayoutValue();
                        H.ReadFromXml(child);
                    }
                    break;
                case "extLst":
                    {
                        ExtensionList = new ExtensionList();
                        ExtensionList.ReadFromXml(child);
                    }
                    break;
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        Builder.Append("<");
        Builder.Append(tagName);
        // Output order is fixed as layoutTarget, xMode, yMode, wMode, hMode, x, y, w, h, extLst,
        // whatever the input order was. A round trip therefore reorders children that were read in
        // a different sequence.
        Builder.Append(">");
        if (LayoutTarget != null)
        {
            Builder.Append(LayoutTarget.ToXmlString("c:layoutTarget"));
        }

        if (XMode != null)
        {
            Builder.Append(XMode.ToXml("c:xMode"));
        }

        if (YMode != null)
        {
            Builder.Append(YMode.ToXml("c:yMode"));
        }

        if (WMode != null)
        {
            Builder.Append(WMode.ToXml("c:wMode"));
        }

        if (HMode != null)
        {
            Builder.Append(HMode.ToXml("c:hMode"));
        }

        if (X != null)
        {
            Builder.Append(X.ToXmlString("c:x"));
        }

        if (Y != null)
        {
            Builder.Append(Y.ToXmlString("c:y"));
        }

        if (W != null)
        {
            Builder.Append(W.ToXmlString("c:w"));
        }

        if (H != null)
        {
            Builder.Append(H.ToXmlString("c:h"));
        }

        if (ExtensionList != null)
        {
            Builder.Append(ExtensionList.ToXmlString("c:extLst"));
        }

        // With no part set, the result is just the opening and closing tags.
        Builder.Append("</");
        Builder.Append(tagName);
        Builder.Append(">");
        return Builder.ToString();
    }
}
