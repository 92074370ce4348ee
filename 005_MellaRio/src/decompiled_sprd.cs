/*
 * Writes spreadsheet items into an XmlTextWriter as elements and attributes, and models a row and
 * column range node that is checked for merging with the node after it. WriteCellNode and
 * WriteSheetNode open an element and add attributes chosen from flags and values of the source
 * object. They then hand contained items to WriteNodeContent, which writes a child element of its
 * own. Every write method closes each element it opens, so the writer's nesting stays balanced.
 * The asElements flag switches between two output shapes: text in child elements, or text in
 * attributes.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter
{
    /// <summary>
    /// Writes one item as an element with a kind attribute and, optionally, its text. asElements
    /// picks the element name and whether the text goes into a child element or an attribute. When
    /// skipSpecialKinds is true, kinds ᜆ, ᜇ, ᜁ and ᜂ get only the kind attribute.
    /// </summary>
    private void WriteNodeContent(XmlTextWriter writer, CellItem item, bool asElements, bool skipSpecialKinds)
    {
        if (asElements)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("ᢷFͷnʱʈιμЅͺЍѱЮѵӃҕӅҞؚ֭\u05fa؝ٯӇٵҊخ܅؈١ή\u0383\u0380", 9));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("ᢷFͷnʱʈιμЅͺЍѱЮѵӃҕӅҞؚ֭\u05fa؝ٯӇٵҊخ܅؈١ή\u0383\u0380ՄΥѯΑԺՒ", 9));
        }
        // This attribute is written only when item.ᜃ() returns false.
        if (!item.ᜃ())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("ᢷFͷnʱʈιμᜀЅͺЍѱЮѵӃҕӅҞؚ֭\u05fa؝ٯӇٵҊخ܅؈١ή\u0383\u0380Ήӱδņᜂ", 9), RecordTableEnumerator.b("ᢷFͷnʱʈιμᜀЅͺЍѱЮѵӃҕӅҞؚ֭\u05fa؝ٯӇٵҊخ܅؈١ή\u0383\u0380Ήӱδņ", 9));
        }
        string kindText = ValueConverter2.ᜀ(item.ᜆ());
        // In attribute form, kinds ᜆ and ᜇ replace the converted kind text with fixed strings;
        // every other kind keeps ValueConverter2's value.
        if (!asElements)
        {
            switch (item.ᜆ())
            {
                case ElementKind.ᜆ:
                    kindText = RecordTableEnumerator.b("ᢷFͷnʱʈιμЅͺЍѱЮѵӃҕӅҞؚ֭\u05fa؝ٯӇٵҊخ܅؈١ή\u0383\u0380ՄΥѯΑԺՒՐԷ؈ׂέҥӃїӄΝ", 9);
                    break;
                case ElementKind.ᜇ:
                    kindText = RecordTableEnumerator.b("ᢷFͷnʱʈιμᜁЅͺЍѱЮѵӃҕӅҞؚ֭\u05fa؝ٯӇٵҊخ܅؈١ή\u0383\u0380ՄΥѯΑԺՒՐԷ؈ׂέҥӃїӄΝ", 9);
                    break;
            }
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("ᢷFͷnʱʈιμЅͺЍѱЮѵӃҕӅҞؚ֭\u05fa؝ٯӇ", 9), kindText);
        string text = item.ᜄ();
        if (skipSpecialKinds)
        {
            if (item.ᜆ() == ElementKind.ᜆ || item.ᜆ() == ElementKind.ᜇ || item.ᜆ() == ElementKind.ᜁ || item.ᜆ() == ElementKind.ᜂ)
            {
                // The early return still ends the element opened at the top, so the caller's
                // nesting stays intact.
                writer.WriteEndElement();
                return;
            }
        }
        else if (item.ᜆ() == ElementKind.ᜁ || item.ᜆ() == ElementKind.ᜂ)
        {
            // Without skipping, kinds ᜁ and ᜂ have their own text replaced by a fixed value, so
            // item.ᜄ() is never written for them.
            text = RecordTableEnumerator.b("ᢷFͷnʱʈιμЅͺЍѱЮѵӃҕӅҞؚ֭\u05fa؝ٯӇٵҊخ܅؈١ή\u0383\u0380Ήӱδņؓء؍ҭΪѳҷԁ", 9);
        }
        // Null text writes nothing extra, but the element is still closed below.
        if (text != null)
        {
            if (asElements)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("ᢷFͷnʱʈιμᜀЅͺЍѱЮѵӃҕӅҞؚ֭\u05fa؝ٯӇٵҊخ܅؈١ή\u0383\u0380", 9));
                writer.WriteString(text);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("ᢷFͷnʱʈιμᜁЅͺЍѱЮѵӃҕӅҞؚ֭\u05fa؝ٯӇٵҊخ܅؈١ή\u0383\u0380ՄΥѯΑԺՒՐԷ؈ׂέҥӃїӄΝՊغ٭Ղ֨Ը", 9), text);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element for the CellInfo3 taken from node.ᜋ(). Attributes come first and child
    /// content after, because XmlTextWriter rejects attributes once a child has been started.
    /// </summary>
    private void WriteCellNode(XmlTextWriter writer, sprₕ node, bool asElements)
    {
        CellInfo3 info = node.ᜋ();
        if (asElements)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("•ǨL£À¢Á¸¤ˤË¿ÁÐÉˤÒŤǯ\u077b˯Ǽ˳˰˹˿\u02f7̇ːιμΒάҴҬȹ̼ǥͭ˿Ӣȹ", 10));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("•ǨL£À¢Á¸¤ˤË¿ÁÐÉˤÒŤǯ\u0784˵ǯʩˠ˹˩ˢ˯ˠЍƳҲϼʞΚϣז\u07bcݹۂމړ࡬\u065bࡗєԌ֓ྠ", 10));
        }
        // Both values are written unconditionally only in element form with node.ljt() true. The
        // remaining attributes in this block depend on zero checks, range kind and value kind.
        if (node.ljt() && asElements)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À¿Â³ȭÀΠƴΑȴɄÀȼ", 10), ValueConverter2.ᜅ(info.ᜂ()));
            writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À§Ð£ÌҥƲʑͿʵ¥ɱȓÉţǑÞŏ’™ͳᲴȻᲴȻᲴ", 10), ValueConverter2.ᜅ(info.ᜆ()));
            if (info.ᜌ() == 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓", 10), RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώ", 10));
            }
            if (info.ᜋ().ᜂ() == RangeKind.ᜁ)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛ΏЍɱɌˣ", 10), RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛ΏЍɱɌˣ᪺ᫎἭ᫤᫘", 10));
            }
            if (info.ᜇ() != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐίߠ\u07bcݹۂމړ࡬\u065bࡗи΋", 10), ValueConverter2.ᜀ(info.ᜇ()));
            }
            if (info.ᜅ().ᜂ() != ValueKind.ᜁ)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛ΏᥐίߠʨɷːŜçáèâ×ʩ", 10), RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐ", 10));
            }
            if (info.ᜅ().ᜁ() == ValueKind.ᜁ)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐί߁ʮɶŕĒäãçâØʯʷöɧ˿ʴ", 10), RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐ", 10));
            }
            if (info.ᜃ() != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐίߠ\u07bcݹۂމړ࡬\u065bࡗΤݶپڎج\u061eޛ", 10), ValueConverter2.ᜀ(info.ᜃ()));
            }
        }
        else
        {
            // Reached when asElements is false or node.ljt() is false, so element form without ljt
            // also lands here. Values equal to 10 and 90 are left out. For example, ᜂ()=10 and
            // ᜆ()=45 write only the second attribute.
            if (info.ᜂ() != 10)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À¿Â³ȭÀΠƴΑȴɄÀȼ", 10), ValueConverter2.ᜅ(info.ᜂ()));
            }
            if (info.ᜆ() != 90)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À§Ð£ÌҥƲʑͿʵ¥ɱȓÉţǑÞŏ’™ͳᲴȻᲴȻᲴ", 10), ValueConverter2.ᜅ(info.ᜆ()));
            }
        }
        // Written in both forms whenever info.ᜄ() is false, and before any child element.
        if (!info.ᜄ())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐίߠ\u07bcݹۂ", 10), RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐίߠ\u07bcݹۂމړ࡬\u065bࡗ", 10));
        }
        // Both items pass skipSpecialKinds true, so any of the four special kinds yields an
        // element holding only its kind attribute.
        this.WriteNodeContent(writer, info.ᜀ(), asElements, true);
        this.WriteNodeContent(writer, info.ᜊ(), asElements, true);
        // Element form passes up to four values to AttributeWriter.ᜀ, guarded by the same
        // range-kind and value-kind tests used above. Attribute form passes only info.ᜉ().
        if (asElements)
        {
            if (info.ᜋ().ᜂ() == RangeKind.ᜁ)
            {
                AttributeWriter.ᜀ(writer, info.ᜋ().ᜁ(), RecordTableEnumerator.b("•ǨL£À­Ì¢}î·®¡ÒĢʹÞƬĦȀ", 10));
            }
            if (info.ᜅ().ᜁ() == 0)
            {
                AttributeWriter.ᜀ(writer, info.ᜅ().ᜅ(), RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐίߠ\u07bcݹۂމړ࡬\u065bࡗսԃ؅؋ܵݠۯ", 10));
            }
            if (info.ᜋ().ᜂ() == RangeKind.ᜁ && info.ᜅ().ᜂ() != ValueKind.ᜁ)
            {
                AttributeWriter.ᜀ(writer, info.ᜅ().ᜀ(), RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐίߠ\u07bcݹۂ", 10));
            }
            AttributeWriter.ᜀ(writer, info.ᜁ(), RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐίߠ\u07bcݹ۟߂ߛ֯\u05fb־\u05fb־", 10));
        }
        else
        {
            AttributeWriter.ᜀ(writer, info.ᜉ(), RecordTableEnumerator.b("•ǨL£À¡ȇ¢ª©ÆÜÀɱÁȮȽɮ ŅÚštºƝ­þ²ʤʷˢ˳˯̢̉hƳɔϰ˧燓Ãʷȸ̇Ὁ̨᪃̛Ώᥐίߠ\u07bcݹ۟߂ߛ֯\u05fb־\u05fb־", 10));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the FormulaRecord2 from node.ljq() as one element with three items in attribute form,
    /// without skipping special kinds. The middle item is written only when record.ᜀ() is true. The
    /// later record.ᜄ() call is instead guarded by wed being non-null, a separate test.
    /// </summary>
    private void WriteSheetNode(XmlTextWriter writer, sprₕ node)
    {
        FormulaRecord2 record = node.ljq();
        writer.WriteStartElement(RecordTableEnumerator.b("ᚒτϦӦӺԊԓ؇ٳ٧٫ڱۆ", 4));
        this.WriteNodeContent(writer, record.wec, false, false);
        if (record.ᜀ())
        {
            this.WriteNodeContent(writer, record.wed, false, false);
        }
        this.WriteNodeContent(writer, record.wee, false, false);
        AttributeWriter.ᜀ(writer, record.ᜅ(), RecordTableEnumerator.b("ᚒτϦӦӺԊԓ؇ٳ٧", 4));
        if (record.wed != null)
        {
            AttributeWriter.ᜀ(writer, record.ᜄ(), RecordTableEnumerator.b("", 4));
        }
        AttributeWriter.ᜀ(writer, record.ᜁ(), RecordTableEnumerator.b("", 4));
        writer.WriteEndElement();
    }

    /// <summary>
    /// asFormula selects the element name only; the text is always passed through NormalizeText
    /// first.
    /// </summary>
    private void WriteTextElement(XmlTextWriter writer, string text, bool asFormula)
    {
        if (asFormula)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        }
        writer.WriteString(this.NormalizeText(text));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Null becomes an empty string. Empty input or a lone "=" returns a fixed value. A leading '='
    /// is stripped. Text accepted by NameValidator.ᜈ passes unchanged, and anything else is wrapped
    /// with the same value on both sides.
    /// </summary>
    private string NormalizeText(string text)
    {
        if (text == null)
        {
            return "";
        }
        if (text.Length == 0)
        {
            return RecordTableEnumerator.b("", 18);
        }
        if (text[0] == '=')
        {
            if (text.Length == 1)
            {
                return RecordTableEnumerator.b("", 18);
            }
            // For example, "=A1+1" becomes "A1+1".
            return text.Substring(1);
        }
        if (NameValidator.ᜈ(text))
        {
            return text;
        }
        return RecordTableEnumerator.b("", 18) + text + RecordTableEnumerator.b("", 18);
    }

    /// <summary>
    /// Writes three nested elements with two attributes on the middle one and the value as the
    /// innermost text. The three WriteEndElement calls close them in reverse order.
    /// </summary>
    private void WriteNestedValue(XmlTextWriter writer, sprₕ node, string value)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("_s%'@}{2!', $4$", 5));
        writer.WriteStartElement(RecordTableEnumerator.b("_s%'@}{2!', $4$", 5));
        writer.WriteAttributeString(RecordTableEnumerator.b("_s%'@}{2!', $4$B{z-A{7!;7", 5), RecordTableEnumerator.b("Ls$.B{2$A{z-", 5));
        writer.WriteAttributeString(RecordTableEnumerator.b("_s%'@}{2!', $4$B{z-A{7!;7\\ǹ|", 5), RecordTableEnumerator.b("Ls$.B{2$A{z-", 5));
        writer.WriteStartElement(RecordTableEnumerator.b("_s%'@}{2!', $4$", 5));
        writer.WriteString(value);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}

/// <summary>
/// A range starting at Row and Column and covering Span columns, with optional parent, contents,
/// formatting and grouping used by the merge checks.
/// </summary>
internal class RangeNode2
{
    internal int Row;

    internal int Column;

    internal EvaluationContext Items;

    internal ArrayList Cells;

    internal NodeOwner Parent;

    internal RangeNode2[] Children;

    internal CellFormatting Format;

    internal StyleInfo Style;

    /// <summary>
    /// Span defaults to 1, so a new node covers only its own column. GroupId defaults to -1.
    /// </summary>
    internal int Span = 1;

    internal int GroupId = -1;

    /// <summary>
    /// True only when Parent's ᜀ equals Row and its ᜂ equals Column; with no parent the result is
    /// false.
    /// </summary>
    internal bool EndsAtParentEnd()
    {
        if (Parent == null)
        {
            return false;
        }
        if (Parent.ᜀ != Row)
        {
            return false;
        }
        return Parent.ᜂ == Column;
    }

    /// <summary>
    /// Not the plain inverse of EndsAtParentEnd: both return false when there is no parent, and
    /// otherwise they always disagree.
    /// </summary>
    internal bool HasLaterColumns()
    {
        if (Parent == null)
        {
            return false;
        }
        if (Parent.ᜀ != Row)
        {
            return true;
        }
        return Parent.ᜂ != Column;
    }

    /// <summary>
    /// With a parent the result is Parent.ᜃ. Otherwise it is the last covered column; for example,
    /// Column 3 with Span 2 gives 4.
    /// </summary>
    internal int LastIndex()
    {
        if (Parent != null)
        {
            return Parent.ᜃ;
        }
        return Column + Span - 1;
    }

    /// <summary>
    /// True only for a bare node: Items is null or Items.ᝊ() is true, Cells is null or empty, and
    /// Parent, Format, Style and Children are all null.
    /// </summary>
    internal bool HasItems()
    {
        if (Items != null && !Items.ᝊ())
        {
            return false;
        }
        if (Parent != null)
        {
            return false;
        }
        if (Format != null)
        {
            return false;
        }
        if (Cells != null && Cells.Count > 0)
        {
            return false;
        }
        if (Style != null)
        {
            return false;
        }
        return Children == null;
    }

    /// <summary>
    /// Requires the same Row, other starting right after this span, other being bare per HasItems,
    /// and an equal GroupId. For example, Column 3 with Span 2 needs other.Column to be 5.
    /// </summary>
    internal bool CanMergeWith(Workbook3 workbook, RangeNode2 other)
    {
        if (Row != other.Row)
        {
            return false;
        }
        if (Column + Span != other.Column)
        {
            return false;
        }
        if (!other.HasItems())
        {
            return false;
        }
        return GroupId == other.GroupId;
    }
}
