/*
 * Fills a dictionary supplied by the caller with eight fixed entries, keyed "Heading 1" through
 * "Heading 8". Each value is a DateFormatter2 built from the same key string, an array of
 * CalendarData objects, a null, and a 13-element array of paragraph property names. Every
 * CalendarData gets the name "Normal" as its first argument. All but one also get a seven-element
 * array of font and alignment names. They differ only in which later slots hold the 13-name list,
 * a two-name PicBullet list, or null. The class keeps no state and cannot be instantiated from
 * outside, so PopulateEntries is its only entry point, and because every insert goes through Add
 * it can succeed only once per dictionary.
 */
using System.Collections;
/// <summary>
/// The class has no fields, so nothing is cached between calls. Each call to PopulateEntries
/// evaluates every array and constructor expression again and allocates a fresh set of arrays and
/// objects.
/// </summary>
internal class EntryTableBuilder
{
    /// <summary>
    /// Entries are added in order from Heading 1 to Heading 8 through IDictionary.Add. By the
    /// interface contract, Add throws ArgumentException when the key is already present, so running
    /// this twice, or on a dictionary that already holds one of these keys, stops at that entry and
    /// leaves the earlier ones in place. A read-only or fixed-size dictionary throws
    /// NotSupportedException under the same contract, and a null argument fails at the first Add.
    /// In every call the key equals the first DateFormatter2 argument, so rename both together.
    /// </summary>
    public static void PopulateEntries(IDictionary entries){
        // This is the only single-element entry that leaves the third and fourth CalendarData
        // arguments null and puts the 13-name list in the fifth. Heading 2, 3, 4 and 8 fill both
        // the fourth and fifth. Because the array is declared as new string[13], the compiler
        // requires exactly 13 initializers, and the trailing empty entry counts toward that total.
        // Adding or removing a property name therefore also means changing the declared size, in
        // every one of these arrays.
        entries.Add("Heading 1",new DateFormatter2("Heading 1",new CalendarData[1]{new CalendarData("Normal",new string[]{
                        "BaseLine",
                        "FontSize",
                        "FontStyle",
                        "FontColor",
                        "FontName",
                        "LatinLineBreak",
                        "AlignmentType"
                    },null,null,new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },null,null,null)},null,new string[13]{
                "SpaceBefore",
                "SpaceAfter",
                "LineSpacing",
                "LineSpacingRule",
                "LeftIndent",
                "RightIndent",
                "FirstLineIndent",
                "AlignFontToBaseline",
                "WordWrapRule",
                "KeepTextUnhypenated",
                "BaseLineAlignment",
                "AutoAdjust",
                ""
                }));
        // The CalendarData arguments are "Normal", the seven font names, null, then separate
        // 13-name arrays in both the fourth and fifth slots, with the last three slots null.
        // Heading 3 and Heading 8 repeat this shape exactly. Each array literal creates its own
        // array, so the two lists here are distinct instances with equal contents, not one shared
        // reference.
        entries.Add("Heading 2",new DateFormatter2("Heading 2",new CalendarData[1]{new CalendarData("Normal",new string[]{
                        "BaseLine",
                        "FontSize",
                        "FontStyle",
                        "FontColor",
                        "FontName",
                        "LatinLineBreak",
                        "AlignmentType"
                    },null,new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },null,null,null)},null,new string[13]{
                "SpaceBefore",
                "SpaceAfter",
                "LineSpacing",
                "LineSpacingRule",
                "LeftIndent",
                "RightIndent",
                "FirstLineIndent",
                "AlignFontToBaseline",
                "WordWrapRule",
                "KeepTextUnhypenated",
                "BaseLineAlignment",
                "AutoAdjust",
                ""
                }));
        // This entry is identical to Heading 2 in every argument except the key and the matching
        // first DateFormatter2 argument. Nothing is shared between the entries, so a change meant
        // for all of the same-shaped headings (2, 3 and 8) must be copied into each block by hand.
        entries.Add("Heading 3",new DateFormatter2("Heading 3",new CalendarData[1]{new CalendarData("Normal",new string[]{
                        "BaseLine",
                        "FontSize",
                        "FontStyle",
                        "FontColor",
                        "FontName",
                        "LatinLineBreak",
                        "AlignmentType"
                    },null,new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },null,null,null)},null,new string[13]{
                "SpaceBefore",
                "SpaceAfter",
                "LineSpacing",
                "LineSpacingRule",
                "LeftIndent",
                "RightIndent",
                "FirstLineIndent",
                "AlignFontToBaseline",
                "WordWrapRule",
                "KeepTextUnhypenated",
                "BaseLineAlignment",
                "AutoAdjust",
                ""
                }));
        // This entry has the same arguments as Heading 2, except that the eighth CalendarData
        // argument is a two-element array of "PicBullet" and "PicBulletHeight" rather than null.
        // That array is declared without a size, so its length simply follows its initializers.
        entries.Add("Heading 4",new DateFormatter2("Heading 4",new CalendarData[1]{new CalendarData("Normal",new string[]{
                        "BaseLine",
                        "FontSize",
                        "FontStyle",
                        "FontColor",
                        "FontName",
                        "LatinLineBreak",
                        "AlignmentType"
                    },null,new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },null,null,new string[]{
                        "PicBullet",
                        "PicBulletHeight"
                    })},null,new string[13]{
                "SpaceBefore",
                "SpaceAfter",
                "LineSpacing",
                "LineSpacingRule",
                "LeftIndent",
                "RightIndent",
                "FirstLineIndent",
                "AlignFontToBaseline",
                "WordWrapRule",
                "KeepTextUnhypenated",
                "BaseLineAlignment",
                "AutoAdjust",
                ""
                }));
        // Here only the fourth CalendarData slot gets the 13-name list. The fifth, sixth and
        // seventh are null, and the eighth holds the PicBullet pair. That makes this entry Heading
        // 4 without the fifth-slot list.
        entries.Add("Heading 5",new DateFormatter2("Heading 5",new CalendarData[1]{new CalendarData("Normal",new string[]{
                        "BaseLine",
                        "FontSize",
                        "FontStyle",
                        "FontColor",
                        "FontName",
                        "LatinLineBreak",
                        "AlignmentType"
                    },null,new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },null,null,null,new string[]{
                        "PicBullet",
                        "PicBulletHeight"
                    })},null,new string[13]{
                "SpaceBefore",
                "SpaceAfter",
                "LineSpacing",
                "LineSpacingRule",
                "LeftIndent",
                "RightIndent",
                "FirstLineIndent",
                "AlignFontToBaseline",
                "WordWrapRule",
                "KeepTextUnhypenated",
                "BaseLineAlignment",
                "AutoAdjust",
                ""
                }));
        // This entry matches Heading 5 argument for argument, apart from the key and the first
        // DateFormatter2 argument.
        entries.Add("Heading 6",new DateFormatter2("Heading 6",new CalendarData[1]{new CalendarData("Normal",new string[]{
                        "BaseLine",
                        "FontSize",
                        "FontStyle",
                        "FontColor",
                        "FontName",
                        "LatinLineBreak",
                        "AlignmentType"
                    },null,new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },null,null,null,new string[]{
                        "PicBullet",
                        "PicBulletHeight"
                    })},null,new string[13]{
                "SpaceBefore",
                "SpaceAfter",
                "LineSpacing",
                "LineSpacingRule",
                "LeftIndent",
                "RightIndent",
                "FirstLineIndent",
                "AlignFontToBaseline",
                "WordWrapRule",
                "KeepTextUnhypenated",
                "BaseLineAlignment",
                "AutoAdjust",
                ""
                }));
        // This is the only entry whose CalendarData array has two elements, and new
        // CalendarData[2] requires exactly two initializers. The first element carries the font
        // names and the PicBullet pair but no 13-name list in any slot. The second passes only
        // "Normal", with all seven remaining arguments null. The outer DateFormatter2 arguments
        // are still the same as in every other entry: a null third argument and the 13-name list
        // fourth.
        entries.Add("Heading 7",new DateFormatter2("Heading 7",new CalendarData[2]{new CalendarData("Normal",new string[]{
                        "BaseLine",
                        "FontSize",
                        "FontStyle",
                        "FontColor",
                        "FontName",
                        "LatinLineBreak",
                        "AlignmentType"
                    },null,null,null,null,null,new string[]{
                        "PicBullet",
                        "PicBulletHeight"
                    }),new CalendarData("Normal",null,null,null,null,null,null,null)},null,new string[13]{
                "SpaceBefore",
                "SpaceAfter",
                "LineSpacing",
                "LineSpacingRule",
                "LeftIndent",
                "RightIndent",
                "FirstLineIndent",
                "AlignFontToBaseline",
                "WordWrapRule",
                "KeepTextUnhypenated",
                "BaseLineAlignment",
                "AutoAdjust",
                ""
                }));
        // This is the last entry added, and it has the same shape as Heading 2 and Heading 3. If a
        // Heading 9 were appended after it, it would need the same four-argument DateFormatter2
        // call and its own 13-element list to match the others.
        entries.Add("Heading 8",new DateFormatter2("Heading 8",new CalendarData[1]{new CalendarData("Normal",new string[]{
                        "BaseLine",
                        "FontSize",
                        "FontStyle",
                        "FontColor",
                        "FontName",
                        "LatinLineBreak",
                        "AlignmentType"
                    },null,new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },new string[13]{
                        "SpaceBefore",
                        "SpaceAfter",
                        "LineSpacing",
                        "LineSpacingRule",
                        "LeftIndent",
                        "RightIndent",
                        "FirstLineIndent",
                        "AlignFontToBaseline",
                        "WordWrapRule",
                        "KeepTextUnhypenated",
                        "BaseLineAlignment",
                        "AutoAdjust",
                        ""
                    },null,null,null)},null,new string[13]{
                "SpaceBefore",
                "SpaceAfter",
                "LineSpacing",
                "LineSpacingRule",
                "LeftIndent",
                "RightIndent",
                "FirstLineIndent",
                "AlignFontToBaseline",
                "WordWrapRule",
                "KeepTextUnhypenated",
                "BaseLineAlignment",
                "AutoAdjust",
                ""
                }));
    }

    /// <summary>
    /// The private parameterless constructor prevents code outside the class from creating
    /// instances, which are never needed because PopulateEntries is static. Declaring it also stops
    /// the compiler from generating a public default constructor.
    /// </summary>
    private EntryTableBuilder()
    {
    }
}
