/*
 * Reads and writes a paragraph-list block. ReadFrom walks an element's children, builds a
 * serializer object for each recognised optional child and refills three ordered lists. WriteTo
 * emits the same children under a wrapper element, in the same order. Scalar parts stay null until
 * they are read or set, and two children are kept as raw nodes and re-appended unchanged. The
 * static constructor must set ListElementName before either method runs.
 */
using Spire.Presentation.Collections;

class ParagraphListSerializer
    : SeriesBase
{
    /// <summary>
    /// Filled from TabStopSerializer children on read, and WriteTo refuses to write more than two
    /// entries.
    /// </summary>
    internal System.Collections.ArrayList RunFormats = new System.Collections.ArrayList();
    internal FillFormatSerializer Shading;
    internal ParagraphStyleSerializer HighlightStyleData;
    internal XmlElementNode ExtensionElement;
    internal OutlineSerializer Outline;
    internal System.Collections.ArrayList ParagraphFormats = new System.Collections.ArrayList();
    internal ParagraphStyleSerializer DefaultStyleData;
    internal ParagraphStyleSerializer EmphasisStyleData;
    internal static string ListElementName;

    /// <summary>
    /// Accepts either the wrapper element or its parent: if a ListElementName child exists, the
    /// read continues inside it, and otherwise A_0 itself is treated as the list. Each optional
    /// child that is present creates a fresh serializer, while an absent child leaves its field
    /// untouched, so reading into a reused instance can keep earlier values.
    /// </summary>
    internal override void ReadFrom(XmlElementNode A_0)
    {
        XmlElementNode a = A_0.ᜀ(ListElementName, A_0.NamespaceURI);
        if (a != null)
        {
            A_0 = a;
        }
        if (A_0.ᜀ(FillFormatSerializer.wcl, A_0.NamespaceURI) != null)
        {
            Shading = new FillFormatSerializer();
            Shading.ᜁ(A_0);
        }
        if (A_0.ᜀ(ParagraphStyleSerializer.ᜈ, A_0.NamespaceURI) != null)
        {
            HighlightStyleData = new ParagraphStyleSerializer();
            HighlightStyleData.ᜁ(A_0, ParagraphStyleSerializer.ᜈ);
        }
        if (A_0.ᜀ(ColorSerializer.ᜐ, A_0.NamespaceURI) != null)
        {
            ebi = new ColorSerializer();
            ebi.ᜁ(A_0);
        }
        // Each list is cleared before it is refilled, so repeated reads replace entries rather
        // than append them; reading three run children after an earlier read of five leaves three.
        ebm.Clear();
        XmlElementNode[] tps = A_0.ᜃ(TextRunSerializer.ᜈ, A_0.NamespaceURI);
        for (int k = 0; k < tps.Length; k++)
        {
            XmlElementNode tp = tps[k];
            TextRunSerializer current_tp = new TextRunSerializer();
            current_tp.ᜁ(tp);
            ebm.Add(current_tp);
        }
        RunFormats.Clear();
        XmlElementNode[] stmts = A_0.ᜃ(TabStopSerializer.ᜉ, A_0.NamespaceURI);
        for (int j = 0; j < stmts.Length; j++)
        {
            XmlElementNode stmt = stmts[j];
            TabStopSerializer current_stmt = new TabStopSerializer();
            current_stmt.ᜁ(stmt);
            RunFormats.Add(current_stmt);
        }
        // Kept as the raw node rather than parsed, so WriteTo can append it back as it was.
        ExtensionElement = A_0.ᜀ(TextLineFormatCollection.b("礱", 13), A_0.NamespaceURI);
        if (A_0.ᜀ(EffectSerializer.acxb, A_0.NamespaceURI) != null)
        {
            ebg = new EffectSerializer();
            ebg.ᜁ(A_0);
        }
        if (A_0.ᜀ(OutlineSerializer.acwz, A_0.NamespaceURI) != null)
        {
            Outline = new OutlineSerializer();
            Outline.ᜁ(A_0);
        }
        if (A_0.ᜀ(ColumnIndexElement.ElementName, A_0.NamespaceURI) != null)
        {
            ebh = new ColumnIndexElement();
            ebh.ReadColumnIndex(A_0);
        }
        // The node is cast rather than parsed and later re-appended as is; a node of another type
        // makes the cast throw.
        ebk = (BlipFillData)A_0.ᜀ(TextLineFormatCollection.b("礵", 13), A_0.NamespaceURI);
        ParagraphFormats.Clear();
        XmlElementNode[] imps = A_0.ᜃ(sprᾠ.ᜌ, A_0.NamespaceURI);
        for (int i = 0; i < imps.Length; i++)
        {
            XmlElementNode imp = imps[i];
            sprᾠ current_import = new sprᾠ();
            current_import.ᜁ(imp);
            ParagraphFormats.Add(current_import);
        }
        if (A_0.ᜀ(HighlightSerializer.ᜂ, A_0.NamespaceURI) != null)
        {
            ebe = new HighlightSerializer();
            ebe.ᜁ(A_0);
        }
        if (A_0.ᜀ(ParagraphStyleSerializer.ᜅ, A_0.NamespaceURI) != null)
        {
            DefaultStyleData = new ParagraphStyleSerializer();
            DefaultStyleData.ᜁ(A_0, ParagraphStyleSerializer.ᜅ);
        }
        if (A_0.ᜀ(ParagraphStyleSerializer.ᜆ, A_0.NamespaceURI) != null)
        {
            EmphasisStyleData = new ParagraphStyleSerializer();
            EmphasisStyleData.ᜁ(A_0, ParagraphStyleSerializer.ᜆ);
        }
    }

    /// <summary>
    /// Always creates the wrapper element, even when every field is empty, so output has the
    /// wrapped shape whichever form ReadFrom accepted. Children are written in the sequence
    /// ReadFrom reads them, which keeps sibling order across a round trip.
    /// </summary>
    internal override void WriteTo(XmlElementNode A_0)
    {
        A_0 = A_0.ᜇ(ListElementName, A_0.NamespaceURI);
        if (Shading != null)
        {
            Shading.ᜀ(A_0);
        }
        if (HighlightStyleData != null)
        {
            HighlightStyleData.ᜀ(A_0, ParagraphStyleSerializer.ᜈ);
        }
        if (ebi != null)
        {
            ebi.ᜀ(A_0);
        }
        foreach (TextRunSerializer tp in ebm)
        {
            tp.ᜀ(A_0);
        }
        // Checked only after the earlier children are written, so a failure leaves a partly filled
        // element: three entries throw, and two or fewer pass.
        if (RunFormats.Count > 2)
        {
            throw new MissingElementException(TextLineFormatCollection.b("", 11));
        }
        foreach (TabStopSerializer stmt in RunFormats)
        {
            stmt.ᜀ(A_0);
        }
        if (ExtensionElement != null)
        {
            A_0.AppendChild(ExtensionElement);
        }
        if (ebg != null)
        {
            ebg.ᜀ(A_0);
        }
        if (Outline != null)
        {
            Outline.ᜀ(A_0);
        }
        if (ebh != null)
        {
            ebh.WriteColumnIndex(A_0);
        }
        if (ebk != null)
        {
            A_0.AppendChild(ebk);
        }
        foreach (sprᾠ stp in ParagraphFormats)
        {
            stp.ᜀ(A_0);
        }
        if (ebe != null)
        {
            ebe.ᜀ(A_0);
        }
        if (DefaultStyleData != null)
        {
            DefaultStyleData.ᜀ(A_0, ParagraphStyleSerializer.ᜅ);
        }
        if (EmphasisStyleData != null)
        {
            EmphasisStyleData.ᜀ(A_0, ParagraphStyleSerializer.ᜆ);
        }
    }

    /// <summary>
    /// These overrides expose the three style slots through the base class; setters only swap the
    /// reference, and the next WriteTo emits whatever is stored, skipping null.
    /// </summary>
    internal override ParagraphStyleSerializer DefaultStyle()
    {
        return DefaultStyleData;
    }

    internal override void DefaultStyle(ParagraphStyleSerializer A_0)
    {
        DefaultStyleData = A_0;
    }

    internal override ParagraphStyleSerializer EmphasisStyle()
    {
        return EmphasisStyleData;
    }

    internal override void EmphasisStyle(ParagraphStyleSerializer A_0)
    {
        EmphasisStyleData = A_0;
    }

    internal override ParagraphStyleSerializer HighlightStyle()
    {
        return HighlightStyleData;
    }

    internal override void HighlightStyle(ParagraphStyleSerializer A_0)
    {
        HighlightStyleData = A_0;
    }

    /// <summary>
    /// Resolves the wrapper element name once for the type, before any read or write.
    /// </summary>
    static ParagraphListSerializer()
    {
        ListElementName = TextLineFormatCollection.b("骯", 1);
    }
}
