/*
 * Holds paragraph settings parsed from a sprₐ source. The constructor gives eight private fields
 * fixed defaults, then lets each node from source.ᜀ() with a matching tag overwrite one setting.
 * Anchor and Fill nodes are passed to the inherited Anchor and Fill methods. Unknown tags are
 * ignored, and a repeated tag keeps the last value seen. Text becomes enum values through parse
 * helpers that fall back to a default member.
 */
using System;

internal partial class ParagraphStyle : ShapeStyleBase {
    private AnchorType anchorType;
    private int level;
    private bool isBold;
    private bool isItalic;
    private VerticalAnchorType alignment;
    private bool isUnderlined;
    private VerticalAnchor spacing;
    private FillStyle2 shadow;
    [System.Runtime.CompilerServices.SpecialName]
    public AnchorType Fill2() {
        return anchorType;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Level() {
        return level;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBold() {
        return isBold;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsItalic() {
        return isItalic;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public VerticalAnchorType Alignment() {
        return alignment;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsUnderlined() {
        return isUnderlined;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public VerticalAnchor Spacing() {
        return spacing;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public FillStyle2 Shadow() {
        return shadow;
    }
    public ParagraphStyle(sprₐ source) {
        // Defaults hold whenever the source lacks a tag: level 2, italic and underline on, bold
        // off.
        anchorType = AnchorType.ᜀ;
        level = 2;
        isBold = false;
        isItalic = true;
        alignment = VerticalAnchorType.ᜀ;
        isUnderlined = true;
        spacing = VerticalAnchor.ᜂ;
        shadow = FillStyle2.ᜂ;
        // Anchor and Fill are called before the loop, so they already hold a value even when no
        // Anchor or Fill node follows.
        Anchor(VerticalAnchor.ᜂ);
        Fill(FillStyle2.ᜂ);
        foreach (ElementNode2 node in source.ᜀ()) {
            if (node.ᜀ() == ElementTag.ᜆ) {
                anchorType = ParseAnchorType(node.ᜁ());
            } else if (node.ᜀ() == ElementTag.ᜇ) {
                // Convert.ToInt32 returns 0 for null text and throws FormatException for
                // non-numeric text.
                level = Convert.ToInt32(node.ᜁ());
            } else if (node.ᜀ() == ElementTag.Bold) {
                // Each flag becomes true only when the node's text equals the compared literal.
                // Any other text, including null, sets it false, so an unmatched Italic node turns
                // the true default into false.
                isBold = node.ᜁ() == "";
            } else if (node.ᜀ() == ElementTag.ᜋ) {
                isItalic = node.ᜁ() == "";
            } else if (node.ᜀ() == ElementTag.Alignment) {
                alignment = ParseVerticalAnchorType(node.ᜁ());
            } else if (node.ᜀ() == ElementTag.Underline) {
                isUnderlined = node.ᜁ() == "";
            } else if (node.ᜀ() == ElementTag.Spacing) {
                // Spacing and Anchor share ParseAnchor, and Shadow and Fill share ParseFill, so
                // equal text gives equal values.
                spacing = ParseAnchor(node.ᜁ());
            } else if (node.ᜀ() == ElementTag.Shadow) {
                shadow = ParseFill(node.ᜁ());
            } else if (node.ᜀ() == ElementTag.Anchor) {
                Anchor(ParseAnchor(node.ᜁ()));
            } else if (node.ᜀ() == ElementTag.Fill) {
                Fill(ParseFill(node.ᜁ()));
            }
        }
    }
    /// <summary>
    /// Null or unmatched text falls back to AnchorType.ᜀ, the constructor default, which the third
    /// branch also returns.
    /// </summary>
    private AnchorType ParseAnchorType(string value) {
        if (value != null) {
            if (value == "") {
                return AnchorType.ᜁ;
            } else if (value == "") {
                return AnchorType.ᜂ;
            } else if (value == "") {
                return AnchorType.ᜀ;
            }
        }
        return AnchorType.ᜀ;
    }
    /// <summary>
    /// Null or unmatched text yields VerticalAnchorType.ᜀ, which matches the constructor default
    /// and the fourth branch.
    /// </summary>
    private VerticalAnchorType ParseVerticalAnchorType(string value) {
        if (value != null) {
            if (value == "") {
                return VerticalAnchorType.ᜁ;
            } else if (value == "") {
                return VerticalAnchorType.ᜂ;
            } else if (value == "") {
                return VerticalAnchorType.ᜃ;
            } else if (value == "") {
                return VerticalAnchorType.ᜀ;
            }
        }
        return VerticalAnchorType.ᜀ;
    }
}
