/*
 * Moves six lists of text format values between this record and an XmlElementNode. Load takes
 * space-separated text from the node through dck. It maps color and style names to enum values
 * through the two static AttributeNameSet tables, parses widths, offsets and counts as integers,
 * turns visibility tokens into booleans, and then passes the node to the base class. The write
 * method reverses this by joining each list with single spaces, and it calls the base write last.
 * Both directions depend on the name tables that the static constructor builds before the type is
 * first used.
 */
using System;
internal class TextFormatRecord : RecordBase
{
    /// <summary>
    /// Name table for NodeKind3 values: Load turns names into values with aese, and the write
    /// method turns values back into names with aesf.
    /// </summary>
    private static readonly AttributeNameSet StyleNames;
    /// <summary>
    /// Name table for ColorCode values, used the same way as StyleNames.
    /// </summary>
    private static readonly AttributeNameSet ColorNames;
    
    /// <summary>
    /// Load stores boxed ColorCode values here, and the write method casts every element to
    /// ColorCode, so an element of another type raises InvalidCastException when the record is
    /// written.
    /// </summary>
    internal System.Collections.ArrayList ColorIds = new System.Collections.ArrayList();
    
    /// <summary>
    /// Boxed int values that Load parses and the write method writes back as decimal text.
    /// </summary>
    internal System.Collections.ArrayList Widths = new System.Collections.ArrayList();
    
    /// <summary>
    /// Boxed bool values; each is true unless its token matched one of the false tokens in Load.
    /// </summary>
    internal System.Collections.ArrayList Visibilities = new System.Collections.ArrayList();
    
    /// <summary>
    /// Boxed NodeKind3 values; entries equal to NodeKind3.None stay in this list but are dropped
    /// when the record is written.
    /// </summary>
    internal System.Collections.ArrayList StyleIds = new System.Collections.ArrayList();
    
    internal System.Collections.ArrayList Offsets = new System.Collections.ArrayList();
    
    internal System.Collections.ArrayList Counts = new System.Collections.ArrayList();
    
    /// <summary>
    /// Leaves every list empty, so the record can be filled in code before it is written.
    /// </summary>
    internal TextFormatRecord()
    {
    }
    
    /// <summary>
    /// The lists must exist before Load runs, because Load clears each one and then adds to it.
    /// </summary>
    internal TextFormatRecord(XmlElementNode node)
    {
        ColorIds = new System.Collections.ArrayList();
        Widths = new System.Collections.ArrayList();
        Visibilities = new System.Collections.ArrayList();
        StyleIds = new System.Collections.ArrayList();
        Offsets = new System.Collections.ArrayList();
        Counts = new System.Collections.ArrayList();
        Load(node);
    }
    
    internal override void Load(XmlElementNode node)
    {
        int row = 14;
        ColorIds.Clear();
        // The returned text is split on single spaces, and the empty tokens that come from
        // repeated, leading or trailing spaces are skipped, so an empty string leaves the list
        // empty.
        string colorText = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("وɮ≰❲瑴㱶㙸", row), "", "");
        string[] colorParts = (colorText.Split(new char[] {' '}));
        foreach (string part in colorParts) {
            if (part.Length == 0) {
                continue;
            }
            // aese turns a name into a number, and the code casts that number to ColorCode.
            ColorIds.Add((ColorCode)ColorNames.aese(part));
        }
        StyleIds.Clear();
        string styleText = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("وɮ≰❲瑴㱶㙸", row), "", "");
        string[] styleParts = (styleText.Split(new char[] {' '}));
        foreach (string part in styleParts) {
            if (part.Length == 0) {
                continue;
            }
            // Same name-to-number step as for colors, cast to NodeKind3.
            StyleIds.Add((NodeKind3)StyleNames.aese(part));
        }
        Widths.Clear();
        string widthText = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("وɮ≰❲瑴㱶㙸", row), "", "");
        string[] widthParts = (widthText.Split(new char[] {' '}));
        foreach (string part in widthParts) {
            if (part.Length == 0) {
                continue;
            }
            // int.Parse throws on a token that is not an integer or lies outside the int range,
            // which aborts Load while the lists handled earlier are already refilled. For example,
            // "3  12" splits into "3", "" and "12" and yields 3 and 12.
            Widths.Add(int.Parse(part));
        }
        Offsets.Clear();
        string offsetText = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("وɮ≰❲瑴㱶㙸", row), "", "");
        string[] offsetParts = (offsetText.Split(new char[] {' '}));
        foreach (string part in offsetParts) {
            if (part.Length == 0) {
                continue;
            }
            Offsets.Add(int.Parse(part));
        }
        Counts.Clear();
        string countText = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("وɮ≰❲瑴㱶㙸", row), "", "");
        string[] countParts = (countText.Split(new char[] {' '}));
        foreach (string part in countParts) {
            if (part.Length == 0) {
                continue;
            }
            Counts.Add(int.Parse(part));
        }
        Visibilities.Clear();
        string visibilityText = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("وɮ≰❲瑴㱶㙸", row), "", "");
        string[] visibilityParts = (visibilityText.Split(new char[] {' '}));
        foreach (string part in visibilityParts) {
            if (part.Length == 0) {
                continue;
            }
            // Each token counts as visible by default; only a token equal to one of the four
            // strings compared below sets it to false.
            bool visible = true;
            if (part == Spire.Presentation.Collections.TextLineFormatCollection.b("", row)
                || part == Spire.Presentation.Collections.TextLineFormatCollection.b("", row)
                || part == Spire.Presentation.Collections.TextLineFormatCollection.b("", row)
                || part == Spire.Presentation.Collections.TextLineFormatCollection.b("", row)) {
                visible = false;
            }
            Visibilities.Add(visible);
        }
        // The base class loads from the node only after all six lists of this class are filled.
        base.pwe(node);
    }
    
    internal override void __n5feceb66ffc86f38d952786c(XmlElementNode node)
    {
        int img = 4;
        // Each value is appended with a trailing space, and Trim removes the last one, so an empty
        // list writes an empty string. For example, names a and b build "a b " and then "a b".
        string colors = "";
        foreach (ColorCode color in ColorIds) {
            colors += (ColorNames.aesf((int)color) + ' ');
        }
        colors = colors.Trim();
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", img), "", colors, "");
        string styles = "";
        foreach (NodeKind3 style in StyleIds) {
            // None values are skipped, so loading and then writing can produce fewer style tokens
            // than the list holds.
            if (style == NodeKind3.None) {
                continue;
            }
            styles += (StyleNames.aesf((int)style) + ' ');
        }
        styles = styles.Trim();
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", img), "", styles, "");
        string offsets = "";
        // Offsets are written before widths, which is the reverse of the order Load reads them in;
        // each list is still joined on its own.
        foreach (int offset in Offsets) {
            offsets += (offset.ToString() + ' ');
        }
        offsets = offsets.Trim();
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", img), "", offsets, "");
        string widths = "";
        foreach (int width in Widths) {
            widths += (width.ToString() + ' ');
        }
        widths = widths.Trim();
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", img), "", widths, "");
        string counts = "";
        foreach (int count in Counts) {
            counts += (count.ToString() + ' ');
        }
        counts = counts.Trim();
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", img), "", counts, "");
        string visibilities = "";
        // Each bool adds one token followed by a space, and the join is the same as for the other
        // lists.
        foreach (bool visible in Visibilities) {
            string current = visibilities;
            
            if (visible) {
                visibilities = current + Spire.Presentation.Collections.TextLineFormatCollection.b("", img) + ' ';
                continue;
            }
            
            {
                visibilities = current + Spire.Presentation.Collections.TextLineFormatCollection.b("", img) + ' ';
            }
        }
        visibilities = visibilities.Trim();
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", img), "", visibilities, "");
        // The base class writes only after all six lists of this class are written.
        base.__n5feceb66ffc86f38d952786c(node);
    }
    /// <summary>
    /// Runs once before the type is first used and builds the ten style names and thirteen color
    /// names that Load and the write method look up.
    /// </summary>
    static TextFormatRecord()
    {
        int key = 17;
        StyleNames = new AttributeNameSet(new string[] {Spire.Presentation.Collections.TextLineFormatCollection.b("叩漩䀷㔹⼻", key + 0), Spire.Presentation.Collections.TextLineFormatCollection.b("砪㰬伮㴰刲崴昶重", key + 0), Spire.Presentation.Collections.TextLineFormatCollection.b("䔸", key + 0), Spire.Presentation.Collections.TextLineFormatCollection.b("崶Ｘ㐺代缼", key + 0), Spire.Presentation.Collections.TextLineFormatCollection.b("爪Ԭ怮㸰", key + 0), Spire.Presentation.Collections.TextLineFormatCollection.b("眪", key + 0), Spire.Presentation.Collections.TextLineFormatCollection.b("磪", key + 0), Spire.Presentation.Collections.TextLineFormatCollection.b("甪", key + 0), Spire.Presentation.Collections.TextLineFormatCollection.b("㌪Ь怮", key + 0), Spire.Presentation.Collections.TextLineFormatCollection.b("瘪䈬㔮地↲帴㌶", key + 0)});
        ColorNames = new AttributeNameSet(new string[] {Spire.Presentation.Collections.TextLineFormatCollection.b("甶搸␺昼྾₀", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶㐸갺ټꀾ₀", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶㠸刺ȼ眾", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶㠸伺ȼ堾", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶㠸刺̼眾", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶㠸伺̼堾", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶㠸氺఼ᐾ १", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶㠸漺༼", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶㠸焺༼", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶搸␺䀼㸾Ҁ", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶㠸а䐼眾 ", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶㠸൳ᰵᐷᴹ⠻Ṿ￿", key), Spire.Presentation.Collections.TextLineFormatCollection.b("甶䈸സ", key)});
    }
}
