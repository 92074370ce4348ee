/*
 * Reads and writes a slide-size element whose width, height and size-type attributes live on an
 * XML node owned by a presentation part. The part-based constructor builds a new node in the
 * part's namespace, using the static tag name, and fills all three attributes. The size type is
 * stored as a string. SetSizeType maps each enum value to a name. GetSizeType turns the name into
 * a table index through a lazily built dictionary, then maps that index back to an enum value. It
 * falls back to Custom when the name is missing or unknown.
 */
using System.Drawing;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;
internal class SlideSize : SlideBase
{
    /// <summary>
    /// Set once in the static constructor and used as the local name when a node is built from a
    /// part.
    /// </summary>
    internal static readonly string TagName;

    public SlideSize(string prefix, string localName, string namespaceUri, XmlDocument document)
    : base(prefix, localName, namespaceUri, document)
    {
    }

    /// <summary>
    /// The part supplies the prefix and the namespace and also serves as the owner document, so the
    /// new node belongs to that part.
    /// </summary>
    public SlideSize(MainPresentationPart part, Size size, SlideSizeType sizeType)
    : base(part.Prefix, TagName, part.bayt, part)
    {
        // Width, height and type are written in that order, and each setter stores its value as
        // string attribute text.
        SetWidth(size.Width);
        SetHeight(size.Height);
        SetSizeType(sizeType);
    }

    /// <summary>
    /// XmlConvert.ToInt32 accepts only XML integer text, so an empty string or a value such as
    /// "12.5" makes it throw FormatException.
    /// </summary>
    public int GetWidthValue()
    {
        return XmlConvert.ToInt32(GetAttribute(TextLineFormatCollection.b("ࠀࠍऐच", 1440997251), string.Empty));
    }

    public void SetWidth(int width)
    {
        // XmlConvert.ToString writes the integer in culture-independent form; for example, 720
        // becomes "720" whatever the current culture is.
        dcl(TextLineFormatCollection.b("ࠀࠍऐच", 1440997188), string.Empty, XmlConvert.ToString(width));
    }

    public int GetWidth()
    {
        return XmlConvert.ToInt32(GetAttribute(TextLineFormatCollection.b("ࠀࠍऐच", 1440997251), string.Empty));
    }

    public void SetHeight(int height)
    {
        dcl(TextLineFormatCollection.b("ࠀࠍऐच", 1440997188), string.Empty, XmlConvert.ToString(height));
    }

    public SlideSizeType GetSizeType()
    {
        // The attribute is read with an empty namespace URI, the same one the width and height
        // accessors use.
        string typeName = GetAttribute(TextLineFormatCollection.b("ࠀ࠘ऑँ श", 1440997230), string.Empty);
        switch (typeName)
        {
            // A null name goes straight to Custom, because the dictionary lookup below would throw
            // ArgumentNullException on a null key.
            case null:
                return SlideSizeType.Custom;
            default:
                // The name-to-index table is built on first use and cached in a shared static
                // field, so later calls skip all sixteen inserts.
                if (NameLookup.bcwh == null)
                {
                    // The indices 0 to 15 serve only as table keys; the switch below turns each
                    // one into an enum value.
                    NameLookup.bcwh = new System.Collections.Generic.Dictionary<string, int>(16)
                    {
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997200),
                            0
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997149),
                            1
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997189),
                            2
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997185),
                            3
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997178),
                            4
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997134),
                            5
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997179),
                            6
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997135),
                            7
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997132),
                            8
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997182),
                            9
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997188),
                            10
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997191),
                            11
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997140),
                            12
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997198),
                            13
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997129),
                            14
                        },
                        {
                            TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997175),
                            15
                        },
                    };
                }
                int value;
                // A name that is not in the table returns Custom instead of throwing.
                if (!NameLookup.bcwh.TryGetValue(typeName, out value))
                {
                    return SlideSizeType.Custom;
                }

                // For example, a stored name with index 13 maps to Screen16x9, while index 15, the
                // name that SetSizeType writes for Custom, maps back to Custom.
                switch (value)
                {
                    default:
                        return SlideSizeType.Custom;
                    case 8:
                        return SlideSizeType.B4ISO;
                    case 9:
                        return SlideSizeType.B5ISO;
                    case 0:
                        return SlideSizeType.Screen4x3;
                    case 2:
                        return SlideSizeType.A4;
                    case 10:
                        return SlideSizeType.B4JIS;
                    case 3:
                        return SlideSizeType.Film35mm;
                    case 12:
                        return SlideSizeType.HagakiCard;
                    case 6:
                        return SlideSizeType.Ledger;
                    case 13:
                        return SlideSizeType.Screen16x9;
                    case 5:
                        return SlideSizeType.Banner;
                    case 14:
                        return SlideSizeType.Screen16x10;
                    case 15:
                        return SlideSizeType.Custom;
                    case 7:
                        return SlideSizeType.A3;
                    case 1:
                        return SlideSizeType.Letter;
                    case 4:
                        return SlideSizeType.Overhead;
                }
        }
    }

    /// <summary>
    /// Writes the name for the given enum value into the same attribute that GetSizeType reads.
    /// </summary>
    public void SetSizeType(SlideSizeType sizeType)
    {
        // Every branch of the switch assigns text, so the attribute is never set to null here.
        string text = null;
        switch (sizeType)
        {
            case SlideSizeType.B4JIS:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997188);
                break;
            case SlideSizeType.B4ISO:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997132);
                break;
            case SlideSizeType.A4:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997189);
                break;
            case SlideSizeType.Screen16x9:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997198);
                break;
            case SlideSizeType.Screen4x3:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997200);
                break;
            case SlideSizeType.B5ISO:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997182);
                break;
            case SlideSizeType.Screen16x10:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997129);
                break;
            case SlideSizeType.Ledger:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997179);
                break;
            case SlideSizeType.Letter:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997149);
                break;
            case SlideSizeType.A3:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997135);
                break;
            case SlideSizeType.Banner:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997134);
                break;
            case SlideSizeType.Film35mm:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997185);
                break;
            case SlideSizeType.Overhead:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997178);
                break;
            case SlideSizeType.HagakiCard:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997140);
                break;
            case SlideSizeType.B5JIS:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997191);
                break;
            // Custom, and any value outside the listed members (such as an integer cast to the
            // enum), falls back to the name written for Custom.
            case SlideSizeType.Custom:
            default:
                text = TextLineFormatCollection.b("ࠀࠍख ऐ", 1440997175);
                break;
        }
        SetAttribute(TextLineFormatCollection.b("ࠀ࠘ऑँ श", 1440997230), text);
    }
    static SlideSize()
    {
        // The static constructor runs before the type is first used, so TagName is ready before
        // any part-based construction.
        TagName = TextLineFormatCollection.b("ࠀࠍऒग", 1440997142);
    }
}
