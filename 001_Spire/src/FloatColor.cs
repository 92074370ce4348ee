/*
 * Holds a color as four float channels (red, green, blue, alpha) and builds instances from integer
 * triples, float triples, a color name or a system-color name. The property setters check each
 * value with Guard.IsPercentage. The constructor does not, and neither do Copy, WithAlpha or the
 * FromRgb overloads that call it. FromName and FromSystemColor work the same way: on first use
 * each fills a static dictionary in LookupTables that maps every accepted name to an index, then
 * switches on that index. FromName turns the index into an integer triple through FromRgb and
 * attaches the caller's alpha with WithAlpha; FromSystemColor calls a method on the supplied
 * source. A null name, or one missing from the table, ends in ArgumentOutOfRangeException in both.
 */
using Spire.Presentation.Collections;
using System;
using System.Collections.Generic;
/// <summary>
/// Implements ICloneable through Copy. The channel properties have setters, so an instance shared
/// by several holders changes for all of them when one sets a channel. Copy and WithAlpha instead
/// return separate objects and leave this one as it was.
/// </summary>
internal sealed class FloatColor : System.ICloneable
{
    /// <summary>
    /// The four channel fields are written without validation by the constructor and with
    /// validation only when assigned through the matching property. They can therefore hold any
    /// float, including NaN or values the setters would refuse.
    /// </summary>
    private float red;
    private float green;
    private float blue;
    private float alpha;
    /// <summary>
    /// The getter returns the stored field unchanged. The setter widens the float to double, asks
    /// Guard.IsPercentage about it and throws ArgumentOutOfRangeException when the check fails,
    /// leaving the old red value in place.
    /// </summary>
    public float Red
    {
        get
        {
            return this.red;
        }
        set
        {
            // The check runs before the assignment. That order is what keeps a rejected value out
            // of the field: the exception leaves the setter before the assignment line is reached.
            if (!Guard.IsPercentage((double)value))
            {
                // The exception argument comes from TextLineFormatCollection.b applied to an
                // encoded literal and a number. Each channel's setter passes its own pair, so the
                // four setters raise distinguishable exceptions.
                throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", 6));
            }
            this.red = value;
        }
    }
    /// <summary>
    /// Follows the same check-then-store order as Red, for the green field; a value
    /// Guard.IsPercentage rejects throws and leaves green unchanged.
    /// </summary>
    public float Green
    {
        get
        {
            return this.green;
        }
        set
        {
            if (!Guard.IsPercentage((double)value))
            {
                throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("Ɉȉȹ꜋돧붡", 9));
            }
            this.green = value;
        }
    }
    /// <summary>
    /// Follows the same check-then-store order for the blue field, with its own encoded exception
    /// argument.
    /// </summary>
    public float Blue
    {
        get
        {
            return this.blue;
        }
        set
        {
            if (!Guard.IsPercentage((double)value))
            {
                throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", 15));
            }
            this.blue = value;
        }
    }
    /// <summary>
    /// Alpha goes through the same Guard.IsPercentage call as the color channels, so through this
    /// property alpha accepts exactly the values the other three accept.
    /// </summary>
    public float Alpha
    {
        get
        {
            return this.alpha;
        }
        set
        {
            if (!Guard.IsPercentage((double)value))
            {
                throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", 11));
            }
            this.alpha = value;
        }
    }
    /// <summary>
    /// Assigns the four arguments straight to the fields, skipping the property setters. Nothing
    /// built here, or by a factory that calls this constructor, is range-checked.
    /// </summary>
    public FloatColor(float red, float green, float blue, float alpha)
    {
        this.red = red;
        this.green = green;
        this.blue = blue;
        this.alpha = alpha;
    }
    /// <summary>
    /// Returns Copy's result typed as object to satisfy ICloneable; callers need a cast back to
    /// FloatColor to use the channels.
    /// </summary>
    public object Clone()
    {
        return this.Copy();
    }
    /// <summary>
    /// Builds a new instance from the four float fields. Floats are value types, so the copy shares
    /// no state with this object, and later setter calls on either one do not affect the other.
    /// </summary>
    public FloatColor Copy()
    {
        return new FloatColor(this.red, this.green, this.blue, this.alpha);
    }
    /// <summary>
    /// Returns a new color with this object's red, green and blue and the given alpha, leaving this
    /// instance untouched. The alpha goes through the constructor, so it is not checked. FromName
    /// uses this to replace the zero alpha that FromRgb sets.
    /// </summary>
    public FloatColor WithAlpha(float alpha)
    {
        return new FloatColor(this.red, this.green, this.blue, alpha);
    }
    /// <summary>
    /// Scales each integer channel by dividing by 256 and fixes alpha at 0. Example: (128, 64, 255)
    /// gives 0.5, 0.25 and 0.99609375. Inputs are not range-checked: 512 gives 2.0 and -1 gives
    /// -0.00390625.
    /// </summary>
    public static FloatColor FromRgb(int red, int green, int blue)
    {
        // Each int is cast to float before the division so the division is done in floating point.
        // Integer division would truncate every channel from 0 to 255 to zero.
        return new FloatColor((float)red / 256f, (float)green / 256f, (float)blue / 256f, 0f);
    }
    /// <summary>
    /// Finds name in a static name-to-index table and returns the color for that index with the
    /// requested alpha. The dictionary uses the default string comparer, which is ordinal and
    /// case-sensitive, so a name that differs only in letter case is not found and ends in the
    /// exception.
    /// </summary>
    public static FloatColor FromName(string name, float alpha)
    {
        string text;
        // Copies name into text and tests it for null in the same step. A null name skips the
        // table entirely and falls through to the throw at the end; passing null to TryGetValue
        // would instead raise ArgumentNullException.
        if ((text = name) != null)
        {
            // The table is built only when the shared field is still null, so the first call that
            // gets this far pays for the 190 inserts. Every later call reuses the same dictionary.
            if (LookupTables.StringIndexTable157 == null)
            {
                // The capacity of 190 equals the number of entries added below (indices 0 through
                // 189), so the dictionary does not resize while it is filled.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(190);
                // Each key is TextLineFormatCollection.b applied to an encoded literal with 9 as
                // the second argument, and each value is a case label of the switch below.
                // Dictionary.Add throws ArgumentException on a repeated key, so every call must
                // produce a distinct string, or the build fails partway.
                dictionary.Add(TextLineFormatCollection.b("", 9), 0);
                dictionary.Add(TextLineFormatCollection.b("", 9), 1);
                dictionary.Add(TextLineFormatCollection.b("", 9), 2);
                dictionary.Add(TextLineFormatCollection.b("", 9), 3);
                dictionary.Add(TextLineFormatCollection.b("", 9), 4);
                dictionary.Add(TextLineFormatCollection.b("", 9), 5);
                dictionary.Add(TextLineFormatCollection.b("", 9), 6);
                dictionary.Add(TextLineFormatCollection.b("", 9), 7);
                dictionary.Add(TextLineFormatCollection.b("", 9), 8);
                dictionary.Add(TextLineFormatCollection.b("", 9), 9);
                dictionary.Add(TextLineFormatCollection.b("", 9), 10);
                dictionary.Add(TextLineFormatCollection.b("", 9), 11);
                dictionary.Add(TextLineFormatCollection.b("", 9), 12);
                dictionary.Add(TextLineFormatCollection.b("", 9), 13);
                dictionary.Add(TextLineFormatCollection.b("", 9), 14);
                dictionary.Add(TextLineFormatCollection.b("", 9), 15);
                dictionary.Add(TextLineFormatCollection.b("", 9), 16);
                dictionary.Add(TextLineFormatCollection.b("", 9), 17);
                dictionary.Add(TextLineFormatCollection.b("", 9), 18);
                dictionary.Add(TextLineFormatCollection.b("", 9), 19);
                dictionary.Add(TextLineFormatCollection.b("", 9), 20);
                dictionary.Add(TextLineFormatCollection.b("", 9), 21);
                dictionary.Add(TextLineFormatCollection.b("", 9), 22);
                dictionary.Add(TextLineFormatCollection.b("", 9), 23);
                dictionary.Add(TextLineFormatCollection.b("", 9), 24);
                dictionary.Add(TextLineFormatCollection.b("", 9), 25);
                dictionary.Add(TextLineFormatCollection.b("", 9), 26);
                dictionary.Add(TextLineFormatCollection.b("", 9), 27);
                dictionary.Add(TextLineFormatCollection.b("", 9), 28);
                dictionary.Add(TextLineFormatCollection.b("", 9), 29);
                dictionary.Add(TextLineFormatCollection.b("", 9), 30);
                dictionary.Add(TextLineFormatCollection.b("", 9), 31);
                dictionary.Add(TextLineFormatCollection.b("", 9), 32);
                dictionary.Add(TextLineFormatCollection.b("", 9), 33);
                dictionary.Add(TextLineFormatCollection.b("", 9), 34);
                dictionary.Add(TextLineFormatCollection.b("", 9), 35);
                dictionary.Add(TextLineFormatCollection.b("", 9), 36);
                dictionary.Add(TextLineFormatCollection.b("", 9), 37);
                dictionary.Add(TextLineFormatCollection.b("", 9), 38);
                dictionary.Add(TextLineFormatCollection.b("", 9), 39);
                dictionary.Add(TextLineFormatCollection.b("", 9), 40);
                dictionary.Add(TextLineFormatCollection.b("", 9), 41);
                dictionary.Add(TextLineFormatCollection.b("", 9), 42);
                dictionary.Add(TextLineFormatCollection.b("", 9), 43);
                dictionary.Add(TextLineFormatCollection.b("", 9), 44);
                dictionary.Add(TextLineFormatCollection.b("", 9), 45);
                dictionary.Add(TextLineFormatCollection.b("", 9), 46);
                dictionary.Add(TextLineFormatCollection.b("", 9), 47);
                dictionary.Add(TextLineFormatCollection.b("", 9), 48);
                dictionary.Add(TextLineFormatCollection.b("", 9), 49);
                dictionary.Add(TextLineFormatCollection.b("", 9), 50);
                dictionary.Add(TextLineFormatCollection.b("", 9), 51);
                dictionary.Add(TextLineFormatCollection.b("", 9), 52);
                dictionary.Add(TextLineFormatCollection.b("", 9), 53);
                dictionary.Add(TextLineFormatCollection.b("", 9), 54);
                dictionary.Add(TextLineFormatCollection.b("", 9), 55);
                dictionary.Add(TextLineFormatCollection.b("", 9), 56);
                dictionary.Add(TextLineFormatCollection.b("", 9), 57);
                dictionary.Add(TextLineFormatCollection.b("", 9), 58);
                dictionary.Add(TextLineFormatCollection.b("", 9), 59);
                dictionary.Add(TextLineFormatCollection.b("", 9), 60);
                dictionary.Add(TextLineFormatCollection.b("", 9), 61);
                dictionary.Add(TextLineFormatCollection.b("", 9), 62);
                dictionary.Add(TextLineFormatCollection.b("", 9), 63);
                dictionary.Add(TextLineFormatCollection.b("", 9), 64);
                dictionary.Add(TextLineFormatCollection.b("", 9), 65);
                dictionary.Add(TextLineFormatCollection.b("", 9), 66);
                dictionary.Add(TextLineFormatCollection.b("", 9), 67);
                dictionary.Add(TextLineFormatCollection.b("", 9), 68);
                dictionary.Add(TextLineFormatCollection.b("", 9), 69);
                dictionary.Add(TextLineFormatCollection.b("", 9), 70);
                dictionary.Add(TextLineFormatCollection.b("", 9), 71);
                dictionary.Add(TextLineFormatCollection.b("", 9), 72);
                dictionary.Add(TextLineFormatCollection.b("", 9), 73);
                dictionary.Add(TextLineFormatCollection.b("", 9), 74);
                dictionary.Add(TextLineFormatCollection.b("", 9), 75);
                dictionary.Add(TextLineFormatCollection.b("", 9), 76);
                dictionary.Add(TextLineFormatCollection.b("", 9), 77);
                dictionary.Add(TextLineFormatCollection.b("", 9), 78);
                dictionary.Add(TextLineFormatCollection.b("", 9), 79);
                dictionary.Add(TextLineFormatCollection.b("", 9), 80);
                dictionary.Add(TextLineFormatCollection.b("", 9), 81);
                dictionary.Add(TextLineFormatCollection.b("", 9), 82);
                dictionary.Add(TextLineFormatCollection.b("", 9), 83);
                dictionary.Add(TextLineFormatCollection.b("", 9), 84);
                dictionary.Add(TextLineFormatCollection.b("", 9), 85);
                dictionary.Add(TextLineFormatCollection.b("", 9), 86);
                dictionary.Add(TextLineFormatCollection.b("", 9), 87);
                dictionary.Add(TextLineFormatCollection.b("", 9), 88);
                dictionary.Add(TextLineFormatCollection.b("", 9), 89);
                dictionary.Add(TextLineFormatCollection.b("", 9), 90);
                dictionary.Add(TextLineFormatCollection.b("", 9), 91);
                dictionary.Add(TextLineFormatCollection.b("", 9), 92);
                dictionary.Add(TextLineFormatCollection.b("", 9), 93);
                dictionary.Add(TextLineFormatCollection.b("", 9), 94);
                dictionary.Add(TextLineFormatCollection.b("", 9), 95);
                dictionary.Add(TextLineFormatCollection.b("", 9), 96);
                dictionary.Add(TextLineFormatCollection.b("", 9), 97);
                dictionary.Add(TextLineFormatCollection.b("", 9), 98);
                dictionary.Add(TextLineFormatCollection.b("", 9), 99);
                dictionary.Add(TextLineFormatCollection.b("", 9), 100);
                dictionary.Add(TextLineFormatCollection.b("", 9), 101);
                dictionary.Add(TextLineFormatCollection.b("", 9), 102);
                dictionary.Add(TextLineFormatCollection.b("", 9), 103);
                dictionary.Add(TextLineFormatCollection.b("", 9), 104);
                dictionary.Add(TextLineFormatCollection.b("", 9), 105);
                dictionary.Add(TextLineFormatCollection.b("", 9), 106);
                dictionary.Add(TextLineFormatCollection.b("", 9), 107);
                dictionary.Add(TextLineFormatCollection.b("", 9), 108);
                dictionary.Add(TextLineFormatCollection.b("", 9), 109);
                dictionary.Add(TextLineFormatCollection.b("", 9), 110);
                dictionary.Add(TextLineFormatCollection.b("", 9), 111);
                dictionary.Add(TextLineFormatCollection.b("", 9), 112);
                dictionary.Add(TextLineFormatCollection.b("", 9), 113);
                dictionary.Add(TextLineFormatCollection.b("", 9), 114);
                dictionary.Add(TextLineFormatCollection.b("", 9), 115);
                dictionary.Add(TextLineFormatCollection.b("", 9), 116);
                dictionary.Add(TextLineFormatCollection.b("", 9), 117);
                dictionary.Add(TextLineFormatCollection.b("", 9), 118);
                dictionary.Add(TextLineFormatCollection.b("", 9), 119);
                dictionary.Add(TextLineFormatCollection.b("", 9), 120);
                dictionary.Add(TextLineFormatCollection.b("", 9), 121);
                dictionary.Add(TextLineFormatCollection.b("", 9), 122);
                dictionary.Add(TextLineFormatCollection.b("", 9), 123);
                dictionary.Add(TextLineFormatCollection.b("", 9), 124);
                dictionary.Add(TextLineFormatCollection.b("", 9), 125);
                dictionary.Add(TextLineFormatCollection.b("", 9), 126);
                dictionary.Add(TextLineFormatCollection.b("", 9), 127);
                dictionary.Add(TextLineFormatCollection.b("", 9), 128);
                dictionary.Add(TextLineFormatCollection.b("", 9), 129);
                dictionary.Add(TextLineFormatCollection.b("", 9), 130);
                dictionary.Add(TextLineFormatCollection.b("", 9), 131);
                dictionary.Add(TextLineFormatCollection.b("", 9), 132);
                dictionary.Add(TextLineFormatCollection.b("", 9), 133);
                dictionary.Add(TextLineFormatCollection.b("", 9), 134);
                dictionary.Add(TextLineFormatCollection.b("", 9), 135);
                dictionary.Add(TextLineFormatCollection.b("", 9), 136);
                dictionary.Add(TextLineFormatCollection.b("", 9), 137);
                dictionary.Add(TextLineFormatCollection.b("", 9), 138);
                dictionary.Add(TextLineFormatCollection.b("", 9), 139);
                dictionary.Add(TextLineFormatCollection.b("", 9), 140);
                dictionary.Add(TextLineFormatCollection.b("", 9), 141);
                dictionary.Add(TextLineFormatCollection.b("", 9), 142);
                dictionary.Add(TextLineFormatCollection.b("", 9), 143);
                dictionary.Add(TextLineFormatCollection.b("", 9), 144);
                dictionary.Add(TextLineFormatCollection.b("", 9), 145);
                dictionary.Add(TextLineFormatCollection.b("", 9), 146);
                dictionary.Add(TextLineFormatCollection.b("", 9), 147);
                dictionary.Add(TextLineFormatCollection.b("ᜤ蛦奨䢪⪬Ǯ抰庲내ꎶﺸᾺ䲼百⍀ፂ썄眆版⑊昌", 9), 148);
                dictionary.Add(TextLineFormatCollection.b("", 9), 149);
                dictionary.Add(TextLineFormatCollection.b("", 9), 150);
                dictionary.Add(TextLineFormatCollection.b("", 9), 151);
                dictionary.Add(TextLineFormatCollection.b("", 9), 152);
                dictionary.Add(TextLineFormatCollection.b("", 9), 153);
                dictionary.Add(TextLineFormatCollection.b("", 9), 154);
                dictionary.Add(TextLineFormatCollection.b("", 9), 155);
                dictionary.Add(TextLineFormatCollection.b("", 9), 156);
                dictionary.Add(TextLineFormatCollection.b("", 9), 157);
                dictionary.Add(TextLineFormatCollection.b("", 9), 158);
                dictionary.Add(TextLineFormatCollection.b("", 9), 159);
                dictionary.Add(TextLineFormatCollection.b("", 9), 160);
                dictionary.Add(TextLineFormatCollection.b("", 9), 161);
                dictionary.Add(TextLineFormatCollection.b("", 9), 162);
                dictionary.Add(TextLineFormatCollection.b("", 9), 163);
                dictionary.Add(TextLineFormatCollection.b("", 9), 164);
                dictionary.Add(TextLineFormatCollection.b("", 9), 165);
                dictionary.Add(TextLineFormatCollection.b("뮀䴂⾄ↆ㚈발㺊㘌⚎䒐", 9), 166);
                dictionary.Add(TextLineFormatCollection.b("", 9), 167);
                dictionary.Add(TextLineFormatCollection.b("", 9), 168);
                dictionary.Add(TextLineFormatCollection.b("", 9), 169);
                dictionary.Add(TextLineFormatCollection.b("", 9), 170);
                dictionary.Add(TextLineFormatCollection.b("", 9), 171);
                dictionary.Add(TextLineFormatCollection.b("", 9), 172);
                dictionary.Add(TextLineFormatCollection.b("", 9), 173);
                dictionary.Add(TextLineFormatCollection.b("", 9), 174);
                dictionary.Add(TextLineFormatCollection.b("", 9), 175);
                dictionary.Add(TextLineFormatCollection.b("", 9), 176);
                dictionary.Add(TextLineFormatCollection.b("̯啱៳", 9), 177);
                dictionary.Add(TextLineFormatCollection.b("", 9), 178);
                dictionary.Add(TextLineFormatCollection.b("", 9), 179);
                dictionary.Add(TextLineFormatCollection.b("", 9), 180);
                dictionary.Add(TextLineFormatCollection.b("", 9), 181);
                dictionary.Add(TextLineFormatCollection.b("", 9), 182);
                dictionary.Add(TextLineFormatCollection.b("", 9), 183);
                dictionary.Add(TextLineFormatCollection.b("", 9), 184);
                dictionary.Add(TextLineFormatCollection.b("", 9), 185);
                dictionary.Add(TextLineFormatCollection.b("", 9), 186);
                dictionary.Add(TextLineFormatCollection.b("", 9), 187);
                dictionary.Add(TextLineFormatCollection.b("", 9), 188);
                // Index 189 is the last one used. A new name needs an Add with the next free index
                // plus a matching case in the switch; an index without a case falls past the
                // switch to the throw.
                dictionary.Add(TextLineFormatCollection.b("", 9), 189);
                // The dictionary is filled completely in a local variable and stored in the shared
                // field only after the last Add. If an Add throws, the field stays null and the
                // next call starts the build again from scratch.
                LookupTables.StringIndexTable157 = dictionary;
            }
            int num;
            // TryGetValue returns false for any name not in the table, and control then falls past
            // the switch to the ArgumentOutOfRangeException below.
            if (LookupTables.StringIndexTable157.TryGetValue(text, out num))
            {
                // Each case passes an integer triple to FromRgb, which scales the channels and
                // sets alpha 0, then WithAlpha copies the result with the caller's alpha. Every
                // color returned here therefore carries exactly the alpha passed in, and each call
                // allocates two objects, one of which is discarded.
                switch (num)
                {
                    case 0:
                        // Worked case 0: FromRgb(240, 248, 255) gives red 0.9375, green 0.96875
                        // and blue 0.99609375 with alpha 0, and WithAlpha then keeps those three
                        // channels and sets the requested alpha.
                        return FloatColor.FromRgb(240, 248, 255).WithAlpha(alpha);
                    case 1:
                        return FloatColor.FromRgb(250, 235, 215).WithAlpha(alpha);
                    case 2:
                        // Cases 2 and 20 return the same triple (0, 255, 255). So do other pairs,
                        // such as 24 and 26 or 36 and 37, so two different keys can yield equal
                        // colors.
                        return FloatColor.FromRgb(0, 255, 255).WithAlpha(alpha);
                    case 3:
                        return FloatColor.FromRgb(127, 255, 212).WithAlpha(alpha);
                    case 4:
                        return FloatColor.FromRgb(240, 255, 255).WithAlpha(alpha);
                    case 5:
                        return FloatColor.FromRgb(245, 245, 220).WithAlpha(alpha);
                    case 6:
                        return FloatColor.FromRgb(255, 228, 196).WithAlpha(alpha);
                    case 7:
                        return FloatColor.FromRgb(0, 0, 0).WithAlpha(alpha);
                    case 8:
                        return FloatColor.FromRgb(255, 235, 205).WithAlpha(alpha);
                    case 9:
                        return FloatColor.FromRgb(0, 0, 255).WithAlpha(alpha);
                    case 10:
                        return FloatColor.FromRgb(138, 43, 226).WithAlpha(alpha);
                    case 11:
                        return FloatColor.FromRgb(165, 42, 42).WithAlpha(alpha);
                    case 12:
                        return FloatColor.FromRgb(222, 184, 135).WithAlpha(alpha);
                    case 13:
                        return FloatColor.FromRgb(95, 158, 160).WithAlpha(alpha);
                    case 14:
                        return FloatColor.FromRgb(127, 255, 0).WithAlpha(alpha);
                    case 15:
                        return FloatColor.FromRgb(210, 105, 30).WithAlpha(alpha);
                    case 16:
                        return FloatColor.FromRgb(255, 127, 80).WithAlpha(alpha);
                    case 17:
                        return FloatColor.FromRgb(100, 149, 237).WithAlpha(alpha);
                    case 18:
                        return FloatColor.FromRgb(255, 248, 220).WithAlpha(alpha);
                    case 19:
                        return FloatColor.FromRgb(220, 20, 60).WithAlpha(alpha);
                    case 20:
                        return FloatColor.FromRgb(0, 255, 255).WithAlpha(alpha);
                    case 21:
                        return FloatColor.FromRgb(0, 0, 139).WithAlpha(alpha);
                    case 22:
                        return FloatColor.FromRgb(0, 139, 139).WithAlpha(alpha);
                    case 23:
                        return FloatColor.FromRgb(184, 134, 11).WithAlpha(alpha);
                    case 24:
                        return FloatColor.FromRgb(169, 169, 169).WithAlpha(alpha);
                    case 25:
                        return FloatColor.FromRgb(0, 100, 0).WithAlpha(alpha);
                    case 26:
                        return FloatColor.FromRgb(169, 169, 169).WithAlpha(alpha);
                    case 27:
                        return FloatColor.FromRgb(189, 183, 107).WithAlpha(alpha);
                    case 28:
                        return FloatColor.FromRgb(139, 0, 139).WithAlpha(alpha);
                    case 29:
                        return FloatColor.FromRgb(85, 107, 47).WithAlpha(alpha);
                    case 30:
                        return FloatColor.FromRgb(255, 140, 0).WithAlpha(alpha);
                    case 31:
                        return FloatColor.FromRgb(153, 50, 204).WithAlpha(alpha);
                    case 32:
                        return FloatColor.FromRgb(139, 0, 0).WithAlpha(alpha);
                    case 33:
                        return FloatColor.FromRgb(233, 150, 122).WithAlpha(alpha);
                    case 34:
                        return FloatColor.FromRgb(143, 188, 143).WithAlpha(alpha);
                    case 35:
                        return FloatColor.FromRgb(72, 61, 139).WithAlpha(alpha);
                    case 36:
                        return FloatColor.FromRgb(47, 79, 79).WithAlpha(alpha);
                    case 37:
                        return FloatColor.FromRgb(47, 79, 79).WithAlpha(alpha);
                    case 38:
                        return FloatColor.FromRgb(0, 206, 209).WithAlpha(alpha);
                    case 39:
                        return FloatColor.FromRgb(148, 0, 211).WithAlpha(alpha);
                    case 40:
                        return FloatColor.FromRgb(255, 20, 147).WithAlpha(alpha);
                    case 41:
                        return FloatColor.FromRgb(0, 191, 255).WithAlpha(alpha);
                    case 42:
                        return FloatColor.FromRgb(105, 105, 105).WithAlpha(alpha);
                    case 43:
                        return FloatColor.FromRgb(105, 105, 105).WithAlpha(alpha);
                    case 44:
                        // Cases 44 to 62 largely repeat the triples of cases 21 to 39 in the same
                        // order. Each case holds its own literals, so editing one value does not
                        // carry over to its counterpart; both must be changed on their own.
                        return FloatColor.FromRgb(0, 0, 139).WithAlpha(alpha);
                    case 45:
                        return FloatColor.FromRgb(0, 139, 139).WithAlpha(alpha);
                    case 46:
                        return FloatColor.FromRgb(184, 134, 11).WithAlpha(alpha);
                    case 47:
                        return FloatColor.FromRgb(169, 169, 169).WithAlpha(alpha);
                    case 48:
                        return FloatColor.FromRgb(0, 100, 0).WithAlpha(alpha);
                    case 49:
                        return FloatColor.FromRgb(169, 169, 169).WithAlpha(alpha);
                    case 50:
                        return FloatColor.FromRgb(189, 183, 107).WithAlpha(alpha);
                    case 51:
                        return FloatColor.FromRgb(139, 0, 139).WithAlpha(alpha);
                    case 52:
                        return FloatColor.FromRgb(85, 107, 47).WithAlpha(alpha);
                    case 53:
                        return FloatColor.FromRgb(255, 140, 0).WithAlpha(alpha);
                    case 54:
                        return FloatColor.FromRgb(153, 50, 204).WithAlpha(alpha);
                    case 55:
                        return FloatColor.FromRgb(139, 0, 0).WithAlpha(alpha);
                    case 56:
                        return FloatColor.FromRgb(233, 150, 122).WithAlpha(alpha);
                    case 57:
                        return FloatColor.FromRgb(143, 188, 139).WithAlpha(alpha);
                    case 58:
                        return FloatColor.FromRgb(72, 61, 139).WithAlpha(alpha);
                    case 59:
                        return FloatColor.FromRgb(47, 79, 79).WithAlpha(alpha);
                    case 60:
                        return FloatColor.FromRgb(47, 79, 79).WithAlpha(alpha);
                    case 61:
                        return FloatColor.FromRgb(0, 206, 209).WithAlpha(alpha);
                    case 62:
                        return FloatColor.FromRgb(148, 0, 211).WithAlpha(alpha);
                    case 63:
                        return FloatColor.FromRgb(30, 144, 255).WithAlpha(alpha);
                    case 64:
                        return FloatColor.FromRgb(178, 34, 34).WithAlpha(alpha);
                    case 65:
                        return FloatColor.FromRgb(255, 250, 240).WithAlpha(alpha);
                    case 66:
                        return FloatColor.FromRgb(34, 139, 34).WithAlpha(alpha);
                    case 67:
                        return FloatColor.FromRgb(255, 0, 255).WithAlpha(alpha);
                    case 68:
                        return FloatColor.FromRgb(220, 220, 220).WithAlpha(alpha);
                    case 69:
                        return FloatColor.FromRgb(248, 248, 255).WithAlpha(alpha);
                    case 70:
                        return FloatColor.FromRgb(255, 215, 0).WithAlpha(alpha);
                    case 71:
                        return FloatColor.FromRgb(218, 165, 32).WithAlpha(alpha);
                    case 72:
                        return FloatColor.FromRgb(128, 128, 128).WithAlpha(alpha);
                    case 73:
                        return FloatColor.FromRgb(0, 128, 0).WithAlpha(alpha);
                    case 74:
                        return FloatColor.FromRgb(173, 255, 47).WithAlpha(alpha);
                    case 75:
                        return FloatColor.FromRgb(128, 128, 128).WithAlpha(alpha);
                    case 76:
                        return FloatColor.FromRgb(240, 255, 240).WithAlpha(alpha);
                    case 77:
                        return FloatColor.FromRgb(255, 105, 180).WithAlpha(alpha);
                    case 78:
                        return FloatColor.FromRgb(205, 92, 92).WithAlpha(alpha);
                    case 79:
                        return FloatColor.FromRgb(75, 0, 130).WithAlpha(alpha);
                    case 80:
                        return FloatColor.FromRgb(255, 255, 240).WithAlpha(alpha);
                    case 81:
                        return FloatColor.FromRgb(240, 230, 140).WithAlpha(alpha);
                    case 82:
                        return FloatColor.FromRgb(230, 230, 250).WithAlpha(alpha);
                    case 83:
                        return FloatColor.FromRgb(255, 240, 245).WithAlpha(alpha);
                    case 84:
                        return FloatColor.FromRgb(124, 252, 0).WithAlpha(alpha);
                    case 85:
                        return FloatColor.FromRgb(255, 250, 205).WithAlpha(alpha);
                    case 86:
                        return FloatColor.FromRgb(173, 216, 230).WithAlpha(alpha);
                    case 87:
                        return FloatColor.FromRgb(240, 128, 128).WithAlpha(alpha);
                    case 88:
                        return FloatColor.FromRgb(224, 255, 255).WithAlpha(alpha);
                    case 89:
                        return FloatColor.FromRgb(250, 250, 210).WithAlpha(alpha);
                    case 90:
                        return FloatColor.FromRgb(211, 211, 211).WithAlpha(alpha);
                    case 91:
                        return FloatColor.FromRgb(144, 238, 144).WithAlpha(alpha);
                    case 92:
                        return FloatColor.FromRgb(211, 211, 211).WithAlpha(alpha);
                    case 93:
                        return FloatColor.FromRgb(255, 182, 193).WithAlpha(alpha);
                    case 94:
                        return FloatColor.FromRgb(255, 160, 122).WithAlpha(alpha);
                    case 95:
                        return FloatColor.FromRgb(32, 178, 170).WithAlpha(alpha);
                    case 96:
                        return FloatColor.FromRgb(135, 206, 250).WithAlpha(alpha);
                    case 97:
                        return FloatColor.FromRgb(119, 136, 153).WithAlpha(alpha);
                    case 98:
                        return FloatColor.FromRgb(119, 136, 153).WithAlpha(alpha);
                    case 99:
                        return FloatColor.FromRgb(176, 196, 222).WithAlpha(alpha);
                    case 100:
                        return FloatColor.FromRgb(255, 255, 224).WithAlpha(alpha);
                    case 101:
                        return FloatColor.FromRgb(0, 255, 0).WithAlpha(alpha);
                    case 102:
                        return FloatColor.FromRgb(50, 205, 50).WithAlpha(alpha);
                    case 103:
                        return FloatColor.FromRgb(250, 240, 230).WithAlpha(alpha);
                    case 104:
                        // Cases 104 to 118 mostly repeat the triples of cases 86 to 100 in order.
                        // As with the earlier run, every case keeps separate literal values.
                        return FloatColor.FromRgb(173, 216, 230).WithAlpha(alpha);
                    case 105:
                        return FloatColor.FromRgb(240, 128, 128).WithAlpha(alpha);
                    case 106:
                        return FloatColor.FromRgb(224, 255, 255).WithAlpha(alpha);
                    case 107:
                        return FloatColor.FromRgb(250, 250, 120).WithAlpha(alpha);
                    case 108:
                        return FloatColor.FromRgb(211, 211, 211).WithAlpha(alpha);
                    case 109:
                        return FloatColor.FromRgb(144, 238, 144).WithAlpha(alpha);
                    case 110:
                        return FloatColor.FromRgb(211, 211, 211).WithAlpha(alpha);
                    case 111:
                        return FloatColor.FromRgb(255, 182, 193).WithAlpha(alpha);
                    case 112:
                        return FloatColor.FromRgb(255, 160, 122).WithAlpha(alpha);
                    case 113:
                        return FloatColor.FromRgb(32, 178, 170).WithAlpha(alpha);
                    case 114:
                        return FloatColor.FromRgb(135, 206, 250).WithAlpha(alpha);
                    case 115:
                        return FloatColor.FromRgb(119, 136, 153).WithAlpha(alpha);
                    case 116:
                        return FloatColor.FromRgb(119, 136, 153).WithAlpha(alpha);
                    case 117:
                        return FloatColor.FromRgb(176, 196, 222).WithAlpha(alpha);
                    case 118:
                        return FloatColor.FromRgb(255, 255, 224).WithAlpha(alpha);
                    case 119:
                        return FloatColor.FromRgb(255, 0, 255).WithAlpha(alpha);
                    case 120:
                        // 128 / 256 is exactly 0.5, so case 120 gives red 0.5, green 0 and blue 0
                        // before WithAlpha applies the caller's alpha.
                        return FloatColor.FromRgb(128, 0, 0).WithAlpha(alpha);
                    case 121:
                        return FloatColor.FromRgb(102, 205, 170).WithAlpha(alpha);
                    case 122:
                        return FloatColor.FromRgb(0, 0, 205).WithAlpha(alpha);
                    case 123:
                        return FloatColor.FromRgb(102, 205, 170).WithAlpha(alpha);
                    case 124:
                        return FloatColor.FromRgb(0, 0, 205).WithAlpha(alpha);
                    case 125:
                        return FloatColor.FromRgb(186, 85, 211).WithAlpha(alpha);
                    case 126:
                        return FloatColor.FromRgb(147, 112, 219).WithAlpha(alpha);
                    case 127:
                        return FloatColor.FromRgb(60, 179, 113).WithAlpha(alpha);
                    case 128:
                        return FloatColor.FromRgb(123, 104, 238).WithAlpha(alpha);
                    case 129:
                        return FloatColor.FromRgb(0, 250, 154).WithAlpha(alpha);
                    case 130:
                        return FloatColor.FromRgb(72, 209, 204).WithAlpha(alpha);
                    case 131:
                        return FloatColor.FromRgb(199, 21, 133).WithAlpha(alpha);
                    case 132:
                        // Cases 132 to 138 return the same seven triples as cases 125 to 131, in
                        // the same order. Cases 121 and 123, and 122 and 124, also share a triple.
                        return FloatColor.FromRgb(186, 85, 211).WithAlpha(alpha);
                    case 133:
                        return FloatColor.FromRgb(147, 112, 219).WithAlpha(alpha);
                    case 134:
                        return FloatColor.FromRgb(60, 179, 113).WithAlpha(alpha);
                    case 135:
                        return FloatColor.FromRgb(123, 104, 238).WithAlpha(alpha);
                    case 136:
                        return FloatColor.FromRgb(0, 250, 154).WithAlpha(alpha);
                    case 137:
                        return FloatColor.FromRgb(72, 209, 204).WithAlpha(alpha);
                    case 138:
                        return FloatColor.FromRgb(199, 21, 133).WithAlpha(alpha);
                    case 139:
                        return FloatColor.FromRgb(25, 25, 112).WithAlpha(alpha);
                    case 140:
                        return FloatColor.FromRgb(245, 255, 250).WithAlpha(alpha);
                    case 141:
                        return FloatColor.FromRgb(255, 228, 225).WithAlpha(alpha);
                    case 142:
                        return FloatColor.FromRgb(255, 228, 181).WithAlpha(alpha);
                    case 143:
                        return FloatColor.FromRgb(255, 222, 173).WithAlpha(alpha);
                    case 144:
                        return FloatColor.FromRgb(0, 0, 128).WithAlpha(alpha);
                    case 145:
                        return FloatColor.FromRgb(253, 245, 230).WithAlpha(alpha);
                    case 146:
                        return FloatColor.FromRgb(128, 128, 0).WithAlpha(alpha);
                    case 147:
                        return FloatColor.FromRgb(107, 142, 35).WithAlpha(alpha);
                    case 148:
                        return FloatColor.FromRgb(255, 165, 0).WithAlpha(alpha);
                    case 149:
                        return FloatColor.FromRgb(255, 69, 0).WithAlpha(alpha);
                    case 150:
                        return FloatColor.FromRgb(218, 112, 214).WithAlpha(alpha);
                    case 151:
                        return FloatColor.FromRgb(238, 232, 170).WithAlpha(alpha);
                    case 152:
                        return FloatColor.FromRgb(152, 251, 152).WithAlpha(alpha);
                    case 153:
                        return FloatColor.FromRgb(175, 238, 238).WithAlpha(alpha);
                    case 154:
                        return FloatColor.FromRgb(219, 112, 147).WithAlpha(alpha);
                    case 155:
                        return FloatColor.FromRgb(255, 239, 213).WithAlpha(alpha);
                    case 156:
                        return FloatColor.FromRgb(255, 218, 185).WithAlpha(alpha);
                    case 157:
                        return FloatColor.FromRgb(205, 133, 63).WithAlpha(alpha);
                    case 158:
                        return FloatColor.FromRgb(255, 192, 203).WithAlpha(alpha);
                    case 159:
                        return FloatColor.FromRgb(221, 160, 221).WithAlpha(alpha);
                    case 160:
                        return FloatColor.FromRgb(176, 224, 230).WithAlpha(alpha);
                    case 161:
                        return FloatColor.FromRgb(128, 0, 128).WithAlpha(alpha);
                    case 162:
                        return FloatColor.FromRgb(255, 0, 0).WithAlpha(alpha);
                    case 163:
                        return FloatColor.FromRgb(188, 143, 143).WithAlpha(alpha);
                    case 164:
                        return FloatColor.FromRgb(65, 105, 225).WithAlpha(alpha);
                    case 165:
                        return FloatColor.FromRgb(139, 69, 19).WithAlpha(alpha);
                    case 166:
                        return FloatColor.FromRgb(250, 128, 114).WithAlpha(alpha);
                    case 167:
                        return FloatColor.FromRgb(244, 164, 96).WithAlpha(alpha);
                    case 168:
                        return FloatColor.FromRgb(46, 139, 87).WithAlpha(alpha);
                    case 169:
                        return FloatColor.FromRgb(255, 245, 238).WithAlpha(alpha);
                    case 170:
                        return FloatColor.FromRgb(160, 82, 45).WithAlpha(alpha);
                    case 171:
                        return FloatColor.FromRgb(192, 192, 192).WithAlpha(alpha);
                    case 172:
                        return FloatColor.FromRgb(135, 206, 235).WithAlpha(alpha);
                    case 173:
                        return FloatColor.FromRgb(106, 90, 205).WithAlpha(alpha);
                    case 174:
                        return FloatColor.FromRgb(112, 128, 144).WithAlpha(alpha);
                    case 175:
                        return FloatColor.FromRgb(112, 128, 144).WithAlpha(alpha);
                    case 176:
                        return FloatColor.FromRgb(255, 250, 250).WithAlpha(alpha);
                    case 177:
                        return FloatColor.FromRgb(0, 255, 127).WithAlpha(alpha);
                    case 178:
                        return FloatColor.FromRgb(70, 130, 180).WithAlpha(alpha);
                    case 179:
                        return FloatColor.FromRgb(210, 180, 140).WithAlpha(alpha);
                    case 180:
                        return FloatColor.FromRgb(0, 128, 128).WithAlpha(alpha);
                    case 181:
                        return FloatColor.FromRgb(216, 191, 216).WithAlpha(alpha);
                    case 182:
                        return FloatColor.FromRgb(255, 99, 71).WithAlpha(alpha);
                    case 183:
                        return FloatColor.FromRgb(64, 224, 208).WithAlpha(alpha);
                    case 184:
                        return FloatColor.FromRgb(238, 130, 238).WithAlpha(alpha);
                    case 185:
                        return FloatColor.FromRgb(245, 222, 179).WithAlpha(alpha);
                    case 186:
                        // With every channel at 255, FromRgb yields 0.99609375 for red, green and
                        // blue alike, since the divisor is 256.
                        return FloatColor.FromRgb(255, 255, 255).WithAlpha(alpha);
                    case 187:
                        return FloatColor.FromRgb(245, 245, 245).WithAlpha(alpha);
                    case 188:
                        return FloatColor.FromRgb(255, 255, 0).WithAlpha(alpha);
                    case 189:
                        return FloatColor.FromRgb(154, 205, 50).WithAlpha(alpha);
                }
            }
        }
        // Reached for a null name, for a name the table lacks, or for a table index with no
        // matching case. The message argument is built by TextLineFormatCollection.b from an
        // encoded literal.
        throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("≊⏌⩎⽐⍒♔❖⑘⹚⩜", 9));
    }
    /// <summary>
    /// Finds name in a second static table and returns whatever the matching method on source
    /// returns. The channel values, and whether a fresh instance is made, depend on source rather
    /// than on this class. Unlike FromName, no alpha is applied here.
    /// </summary>
    public static FloatColor FromSystemColor(SystemColorSource source, string name)
    {
        string text;
        // Uses the same null screening as FromName: a null name skips the lookup and reaches the
        // throw at the end without touching source.
        if ((text = name) != null)
        {
            // Built on first use and cached in the shared field. The collection initializer runs
            // all 17 Add calls on a new object before the assignment, so a repeated key throws
            // ArgumentException and leaves the field null for the next call to retry.
            if (LookupTables.StringIndexTable158 == null)
            {
                // The capacity of 17 equals the entry count. Keys come from
                // TextLineFormatCollection.b with 18 as the second argument, and the values 0 to
                // 16 are the case labels below.
                LookupTables.StringIndexTable158 = new Dictionary<string, int>(17)
                {
                    { TextLineFormatCollection.b("", 18), 0 },
                    { TextLineFormatCollection.b("", 18), 1 },
                    { TextLineFormatCollection.b("", 18), 2 },
                    { TextLineFormatCollection.b("", 18), 3 },
                    { TextLineFormatCollection.b("", 18), 4 },
                    { TextLineFormatCollection.b("", 18), 5 },
                    { TextLineFormatCollection.b("", 18), 6 },
                    { TextLineFormatCollection.b("", 18), 7 },
                    { TextLineFormatCollection.b("", 18), 8 },
                    { TextLineFormatCollection.b("", 18), 9 },
                    { TextLineFormatCollection.b("", 18), 10 },
                    { TextLineFormatCollection.b("", 18), 11 },
                    { TextLineFormatCollection.b("", 18), 12 },
                    { TextLineFormatCollection.b("", 18), 13 },
                    { TextLineFormatCollection.b("", 18), 14 },
                    { TextLineFormatCollection.b("", 18), 15 },
                    { TextLineFormatCollection.b("", 18), 16 }
                };
            }
            int num;
            // A name missing from this table makes TryGetValue return false and skips the switch,
            // so source is never called for it.
            if (LookupTables.StringIndexTable158.TryGetValue(text, out num))
            {
                // The order of the indices does not follow the method names alphabetically: index
                // 6 calls qkf, 13 calls qkh and 16 calls qkd. Renumbering the table without
                // updating the cases, or the other way round, would send names to different
                // methods.
                switch (num)
                {
                    case 0:
                        return source.qkc();
                    case 1:
                        return source.qke();
                    case 2:
                        return source.qkg();
                    case 3:
                        return source.qki();
                    case 4:
                        return source.qkj();
                    case 5:
                        return source.qkl();
                    case 6:
                        return source.qkf();
                    case 7:
                        return source.qkn();
                    case 8:
                        return source.qkm();
                    case 9:
                        return source.qkq();
                    case 10:
                        return source.qkr();
                    case 11:
                        return source.qks();
                    case 12:
                        return source.qku();
                    case 13:
                        return source.qkh();
                    case 14:
                        return source.qkp();
                    case 15:
                        return source.qkv();
                    case 16:
                        return source.qkd();
                }
            }
        }
        // Reached for a null name or for one absent from the table; the message is built by
        // TextLineFormatCollection.b with 18 as its second argument.
        throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("荘茪夬威歭㾯叱屳㾵ॷ謹畻㖽詿嶩䁫蚭", 18));
    }
    /// <summary>
    /// Stores float channels as given, with alpha 0 and no division by 256. Overload choice
    /// matters: FromRgb(1, 0, 0) picks the int overload and yields red 0.00390625, while
    /// FromRgb(1f, 0f, 0f) picks this one and yields red 1. FromRgb(0.5f, 0f, 0f) equals
    /// FromRgb(128, 0, 0) in every channel.
    /// </summary>
    public static FloatColor FromRgb(float red, float green, float blue)
    {
        // Goes through the constructor, so the channels are not checked against
        // Guard.IsPercentage.
        return new FloatColor(red, green, blue, 0f);
    }
    public static FloatColor FromNameOrDefault(string name, FloatColor defaultColor)
    {
        // A null name is rejected here with ArgumentOutOfRangeException before anything else in
        // the method runs.
        if (name == null)
        {
            throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("⍘⬚Ⱜⴞ㴠犢㼤", 4));
        }
        throw new NotImplementedException(TextLineFormatCollection.b("倖䡐䲒䳔", 4));
    }
}
