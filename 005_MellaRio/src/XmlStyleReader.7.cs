/*
 * Reads style and cell details from XML elements into an ElementReadState context, and later
 * judges from that context whether the item's kind counts as resolved. ReadElements either
 * dispatches the element itself or walks its element children, and TryReadElement picks a reader
 * by local name: ReadSheetReference, ReadNestedElements or ReadCellFormat. It may also just call
 * afxp with Option0. The readers store values in context fields and mark kinds through afxp, and
 * HasBinding checks keys against the shared Bindings table. IsKindResolved runs after reading and
 * tests the kinds, counts and codes the readers left behind.
 */
using System;
using System.Xml;

internal partial class XmlStyleReader
{
    /// <summary>
    /// Returns true when afxo() yields Option1, Option5, Option6 or Option8, or when afxq() is 0.
    /// If afxl is not Code188, it maps afxl to flags: All means false, and a round trip back to the
    /// same code means true. Otherwise the answer is whether afxo() yields Option0.
    /// </summary>
    private bool IsKindResolved(ElementReadState context)
    {
        context.afxo();
        ItemKind2 kind = context.afxo();
        if (kind == ItemKind2.Option1)
            return true;
        switch (kind)
        {
            case ItemKind2.Option5:
            case ItemKind2.Option6:
            case ItemKind2.Option8:
                return true;
        }
        if (context.afxq() == 0)
            return true;
        // Code188 skips the flag round trip and goes straight to the final Option0 test.
        if (context.afxl != ElementCode.Code188)
        {
            CellFlags flags = XmlHelper.alnv(context.afxl);
            if (flags == CellFlags.All)
                return false;
            // Example: if afxl maps to flags F and alou(F) returns afxl again, the code counts as
            // resolved; a different code falls through to the Option0 test.
            ElementCode code = XmlHelper.alou(flags);
            if (code == context.afxl)
                return true;
        }
        return context.afxo() == ItemKind2.Option0;
    }
    private void ReadRecordFields(XmlElement element, ElementReadState context)
    {
        XmlNodeList records = NodeChecks.ayyp((XmlNode)element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), this.ScopeName);
        // Each record overwrites the same four context fields, so the values of the last non-null
        // record are the ones kept.
        for (int index = 0; index < records.Count; ++index)
        {
            XmlElement record = (XmlElement)records[index];
            if (record == null)
                continue;
            context.afxg = XmlHelper.alnw((XmlNode)record, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            context.afxi = XmlHelper.alnw((XmlNode)record, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            context.afxh = XmlHelper.alnw((XmlNode)record, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            context.afxj = XmlHelper.alnw((XmlNode)record, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
    }
    private void ReadElements(XmlElement element, ElementReadState context)
    {
        // With afxe set, only the element itself is dispatched and its children are not examined.
        if (context.afxe)
        {
            this.TryReadElement(element, context);
            return;
        }
        // Children are tried in document order, and text or comment nodes are ignored. The loop
        // stops at the first child that TryReadElement handles, so later siblings are left unread.
        foreach (object obj in element)
        {
            if (!(obj is XmlElement))
                continue;
            if (this.TryReadElement((XmlElement)obj, context))
                break;
        }
    }
    /// <summary>
    /// Names are compared in order and the first match wins. A true result tells ReadElements to
    /// stop scanning, while false lets it try the next sibling.
    /// </summary>
    private bool TryReadElement(XmlElement element, ElementReadState context)
    {
        string name = element.LocalName;
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            this.ReadSheetReference(element, context);
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            this.ReadNestedElements(element, context);
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            this.ReadCellFormat(element, context);
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            context.afxp(ItemKind2.Option0);
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            this.ReadCellFormat(element, context);
        else
            return false;
        return true;
    }
    private void ReadCellFormat(XmlElement element, ElementReadState context)
    {
        // A matching value on the nested alignment child marks Option6 and returns early, so the
        // style part below is not read at all.
        XmlElement alignment = XmlHelper.alnv((XmlNode)element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        if (alignment != null)
        {
            XmlElement alignmentValue = XmlHelper.alnv((XmlNode)alignment, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            if (alignmentValue != null && XmlHelper.alnw((XmlNode)alignmentValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                context.afxp(ItemKind2.Option6);
                return;
            }
        }
        // With no style child, afxl and the flags stay as they were.
        XmlElement style = XmlHelper.alnv((XmlNode)element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        if (style == null)
            return;
        XmlElement codeElement = XmlHelper.alnv((XmlNode)style, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        if (codeElement != null)
        {
            string code = XmlHelper.alnw((XmlNode)codeElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            if (code != null)
            {
                // The code text is converted by alpj and kept in afxl. Code1 also marks Option1,
                // which IsKindResolved accepts at once.
                context.afxl = XmlHelper.alpj(code);
                if (context.afxl == ElementCode.Code1)
                    context.afxp(ItemKind2.Option1);
            }
        }
        // The mere presence of this child sets CellFlags.None; its content is not read.
        XmlElement flagsElement = XmlHelper.alnv((XmlNode)style, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        if (flagsElement != null)
            context.afxp(CellFlags.None);
    }
    /// <summary>
    /// Handles two kinds of child: one that holds entries with binding keys or format references,
    /// and one whose first matching cell supplies four values.
    /// </summary>
    private void ReadNestedElements(XmlElement element, ElementReadState context)
    {
        foreach (object item in element)
        {
            if (!(item is XmlElement))
                continue;
            XmlElement child = (XmlElement)item;
            if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
            {
                foreach (object entry in child)
                {
                    if (!(entry is XmlElement))
                        continue;
                    XmlNode entryNode = (XmlNode)entry;
                    if (entryNode.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                        continue;
                    foreach (object part in entryNode)
                    {
                        if (!(part is XmlElement))
                            continue;
                        XmlNode partNode = (XmlNode)part;
                        if (partNode.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                        {
                            context.afxc = XmlHelper.alnw(partNode, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                            // Option5 is marked only when the key just read exists in Bindings.
                            if (this.HasBinding(context.afxc))
                                context.afxp(ItemKind2.Option5);
                        }
                        else if (partNode.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                        {
                            // A fresh object from the factory is stored in afxn and afxp() is
                            // called before the reference is filled in.
                            context.afxn = this.objectFactory.uqc(ItemKind2.Option29, 0, 0, 0, 0, 0, 0);
                            context.afxp();
                            string key = XmlHelper.alnw(partNode, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                            FormatEntry formatEntry = (FormatEntry)this.Bindings[(object)key];
                            string suffix = StringUtil.zgn(formatEntry.aaix).Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                            // The reference joins zgl of the entry's aaix, a separator and the
                            // edited zgn suffix, then passes through alrv. The same suffix is
                            // handed to CollectEntriesEndingWith.
                            string reference = XmlHelper.alrv(StringUtil.zgl(formatEntry.aaix) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + suffix);
                            context.afxn.fia = reference;
                            this.CollectEntriesEndingWith((XmlElement)partNode, suffix);
                        }
                    }
                    // Returning here ends the whole method after the first matching entry, so
                    // later entries and later children are never read.
                    return;
                }
                return;
            }
            else if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
            {
                // Only the first matching cell is read, and it fills afxg, afxi, afxh and afxj.
                // The break leaves just this inner loop, so scanning of the outer children goes
                // on.
                foreach (object cellItem in child)
                {
                    if (!(cellItem is XmlElement))
                        continue;
                    XmlNode cellNode = (XmlNode)cellItem;
                    if (cellNode.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                    {
                        context.afxg = XmlHelper.alnw(cellNode, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                        context.afxi = XmlHelper.alnw(cellNode, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                        context.afxh = XmlHelper.alnw(cellNode, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                        context.afxj = XmlHelper.alnw(cellNode, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                        break;
                    }
                }
            }
        }
    }
    private bool HasBinding(string key)
    {
        // Gives false for a missing table or a null key, so ContainsKey is only reached with both
        // present.
        return this.Bindings != null && key != null && this.Bindings.ContainsKey((object)key);
    }
    private void ReadSheetReference(XmlElement element, ElementReadState context)
    {
        // Both nested children must exist; if either is missing the method returns without
        // touching the context.
        XmlElement reference = XmlHelper.alnv((XmlNode)element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (reference == null)
            return;
        XmlElement node = XmlHelper.alnv((XmlNode)reference, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (node == null)
            return;
        context.afxc = XmlHelper.alnw((XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        // When the first attribute is absent, a second one is tried and afxd records whether it
        // gave a value. afxd is left unchanged when the first read succeeds.
        if (context.afxc == null)
        {
            context.afxc = XmlHelper.alnw((XmlNode)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            context.afxd = !(context.afxc == null);
        }
        // Option8 is marked only when the key found here is bound.
        if (this.HasBinding(context.afxc))
        {
            context.afxp(ItemKind2.Option8);
        }
    }
}
