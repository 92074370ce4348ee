/*
 * Wraps one XML element that stores a slide's width, height and size type as attributes. The
 * second constructor creates the element under the registry's prefix, the static element name and
 * the registry's ojx, then sets all three values. Width and Height are parsed and written with
 * XmlConvert. SlideSize turns the stored string into a SlideSizeType through a lookup table built
 * once and shared, and back into a string through a switch.
 */
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SlideSizeElement : PartElement
{
    static SlideSizeElement()
    {
        // Runs once before the type is first used, so the second constructor can pass the name in
        // its chained call.
        SlideSizeElement.elementName = AnimationEffectCollection.b("", 18);
    }

    // Methods
    public SlideSizeElement(string A_0, string A_1, string A_2, XmlDocument A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    public SlideSizeElement(XmlPresetRegistry A_0, Size A_1, SlideSizeType A_2) : this(A_0.Prefix, SlideSizeElement.elementName, A_0.ojx, A_0)
    {
        // The three values are written only after the chained constructor has made the element,
        // each through its own setter.
        this.Width = A_1.Width;
        this.Height = A_1.Height;
        this.SlideSize = A_2;
    }

    public int Width
    {
        get
        {
            // A stored value that is not a whole number makes XmlConvert.ToInt32 throw instead of
            // returning 0.
            return XmlConvert.ToInt32(this.GetAttribute(AnimationEffectCollection.b("", 4), ""));
        }
        set
        {
            // XmlConvert.ToString writes the number culture-invariantly, for example 7560 as
            // "7560" with no group separators, so the getter can parse it back.
            this.bbi(AnimationEffectCollection.b("", 7), "", XmlConvert.ToString(value));
        }
    }

    public int Height
    {
        get
        {
            return XmlConvert.ToInt32(this.GetAttribute(AnimationEffectCollection.b("", 15), ""));
        }
        set
        {
            this.bbi(AnimationEffectCollection.b("", 0x12), "", XmlConvert.ToString(value));
        }
    }

    public SlideSizeType SlideSize
    {
        get
        {
            string str = this.GetAttribute(AnimationEffectCollection.b("", 15), "");
            string str2 = str;
            // A missing attribute (null) skips the lookup and yields Custom.
            if (str2 != null)
            {
                int num;
                // The table is built on the first read and kept in the static
                // AttributeLookup.aanp, so later reads reuse it. It maps sixteen strings to
                // indexes 0 to 15.
                if (AttributeLookup.aanp == null)
                {
                    // Created with capacity 16, which is the number of entries added below.
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 0);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 1);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 2);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 3);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 4);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 5);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 6);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 7);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 8);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 9);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 10);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 11);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 12);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 13);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 14);
                    dictionary.Add(AnimationEffectCollection.b("", 15), 15);
                    AttributeLookup.aanp = dictionary;
                }
                if (AttributeLookup.aanp.TryGetValue(str2, out num))
                {
                    // Indexes 0 to 14 select a named size, for example 7 returns A3. Index 15, and
                    // any string not in the table, falls through to the Custom return at the end.
                    switch (num)
                    {
                        case 0:
                            return SlideSizeType.Screen4x3;

                        case 1:
                            return SlideSizeType.Letter;

                        case 2:
                            return SlideSizeType.A4;

                        case 3:
                            return SlideSizeType.Film35mm;

                        case 4:
                            return SlideSizeType.Overhead;

                        case 5:
                            return SlideSizeType.Banner;

                        case 6:
                            return SlideSizeType.Ledger;

                        case 7:
                            return SlideSizeType.A3;

                        case 8:
                            return SlideSizeType.B4ISO;

                        case 9:
                            return SlideSizeType.B5ISO;

                        case 10:
                            return SlideSizeType.B4JIS;

                        case 11:
                            return SlideSizeType.B5JIS;

                        case 12:
                            return SlideSizeType.HagakiCard;

                        case 13:
                            return SlideSizeType.Screen16x9;

                        case 14:
                            return SlideSizeType.Screen16x10;
                    }
                }
            }
            return SlideSizeType.Custom;
        }
        set
        {
            string str = null;
            // Custom shares its branch with default, so any value outside the listed members is
            // written the same way as Custom.
            switch (value)
            {
                case SlideSizeType.Screen4x3:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.Letter:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.A4:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.Film35mm:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.Overhead:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.Banner:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.B5ISO:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.A3:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.Ledger:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.HagakiCard:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.Screen16x9:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.Screen16x10:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.Custom:
                default:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.B4ISO:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.B5JIS:
                    str = AnimationEffectCollection.b("", 2);
                    break;

                case SlideSizeType.B4JIS:
                    str = AnimationEffectCollection.b("", 2);
                    break;
            }
            // A single SetAttribute call stores the string chosen above.
            this.SetAttribute(AnimationEffectCollection.b("", 2), str);
        }
    }

    // Fields
    internal static readonly string elementName;
}
