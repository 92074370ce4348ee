/// <summary>
/// Copies a cell style's element, border, rotation, wrap, indent, lock and protection settings into
/// plain fields, and can apply them to another style. Read returns null when neither the style nor
/// the style its index points to in the owner's list reports formatting, so callers must handle a
/// missing snapshot. Rotation is stored shifted so that negative angles become values above 90, and
/// Write reverses that shift. SameAs compares every field except Indent, Alias and BorderAlias.
/// </summary>
internal class ItemState2
{
    internal string ElementName;
    internal string BorderStyle;
    internal int Rotation;
    internal bool WrapText;
    internal int Indent;
    internal bool IsLocked;
    internal ProtectionKind Protection;
    internal LineStyle3 Alias;
    internal LineStyle3 BorderAlias;
    internal ItemState2()
    {
        ElementName = null;
        BorderStyle = null;
        Rotation = 0;
        WrapText = false;
        Indent = 0;
        IsLocked = false;
    }
    internal bool SameAs(ItemState2 A_0)
    {
        if (ElementName != A_0.ElementName)
        {
            return false;
        }
        if (BorderStyle != A_0.BorderStyle)
        {
            return false;
        }
        if (Rotation != A_0.Rotation)
        {
            return false;
        }
        if (WrapText != A_0.WrapText)
        {
            return false;
        }
        if (IsLocked != A_0.IsLocked)
        {
            return false;
        }
        return Protection == A_0.Protection;
    }
    internal void Write(CellStyle2 A_0, bool A_1)
    {
        // A null name means Read did not see the matching flag, so no setter is called for it.
        if (ElementName != null)
        {
            A_0.SetElement(CodeTranslator.ParseElementKind(ElementName));
        }
        if (BorderStyle != null)
        {
            A_0.SetBorderStyle(CodeTranslator.ParseBorderStyle(BorderStyle));
        }
        // A zero indent calls no setter; A_1 chooses between relative and absolute indent.
        if (Indent > 0)
        {
            if (A_1)
            {
                A_0.SetIndentRelative(Indent);
            }
            else
            {
                A_0.SetIndent(Indent);
            }
        }
        A_0.SetWrapText(WrapText);
        A_0.SetLocked(IsLocked);
        // Reverses Read's encoding: a stored 120 gives 90 - 120 = -30, while 255 is passed through
        // unchanged.
        if (Rotation != 255 && Rotation > 90)
        {
            A_0.SetRotation(90 - Rotation);
        }
        else
        {
            A_0.SetRotation(Rotation);
        }
        A_0.SetProtection(Protection);
    }
    internal static ItemState2 Read(CellStyle2 A_0)
    {
        ItemState2 obj = null;
        bool hasFormatting = A_0.HasFormatting();
        // The index is checked against the style count before the lookup, and index 0 is never
        // looked up.
        if (!hasFormatting && A_0.GetIndex() > 0 && A_0.GetIndex() < A_0.GetOwner().GetStyles().Count)
        {
            CellStyle2 obj2 = A_0.GetOwner().GetStyles().GetItem(A_0.GetIndex());
            hasFormatting = obj2.HasFormatting();
        }
        if (!hasFormatting)
        {
            return null;
        }
        obj = new ItemState2();
        if (A_0.HasFlag(CellFlag.Element))
        {
            obj.ElementName = CodeTranslator.GetElementName(A_0.GetElement());
        }
        if (A_0.HasFlag(CellFlag.BorderStyle))
        {
            obj.BorderStyle = CodeTranslator.GetElementKeyword(A_0.GetBorderStyle());
        }
        int num = A_0.GetRotation();
        // Negative angles are stored above 90, so -30 becomes 90 - (-30) = 120.
        if (num < 0)
        {
            obj.Rotation = 90 - num;
        }
        else
        {
            obj.Rotation = num;
        }
        obj.WrapText = A_0.GetWrapText();
        obj.Indent = A_0.GetIndent();
        obj.IsLocked = A_0.GetLocked();
        obj.Protection = A_0.GetProtection();
        obj.Alias = A_0.GetElement();
        obj.BorderAlias = A_0.GetBorderStyle();
        return obj;
    }
}
