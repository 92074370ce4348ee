internal partial class CodeTranslator
{
    /// <summary>
    /// Translates an ElementProperty into the FormatCode used on the target side, using a fixed
    /// table of 37 pairs. Any property not in the table gets FormatCode 4095. That includes numeric
    /// values with no named member, which an enum variable can still hold. No listed case returns
    /// 4095, so callers can test for it to tell "no equivalent" apart from a real translation.
    /// ToSourceCode holds exactly the same pairs reversed, so any edit here needs the mirrored edit
    /// there to keep round trips intact.
    /// </summary>
    internal static FormatCode ToTargetCode(ElementProperty property)
    {
        // Switching on the underlying int means every value an ElementProperty can hold, named or
        // not, reaches either a case or the default.
        switch ((int)property)
        {
            // Most pairs change the number: property 3 becomes code 5 and property 5 becomes code
            // 1, while 7 and 8 are the only values that map to themselves.
            case 3:
                return (FormatCode)5;
            case 4:
                return (FormatCode)6;
            case 5:
                return (FormatCode)1;
            case 6:
                return (FormatCode)4;
            case 7:
                return (FormatCode)7;
            case 8:
                return (FormatCode)8;
            // The codes do not follow the order of the properties. Property 10 jumps to code 56
            // while its neighbours 8 and 11 land on 8 and 9, so an offset or range check cannot
            // replace the table.
            case 10:
                return (FormatCode)56;
            case 11:
                return (FormatCode)9;
            case 13:
                return (FormatCode)10;
            case 26:
                return (FormatCode)2;
            case 34:
                return (FormatCode)21;
            case 35:
                return (FormatCode)3;
            case 41:
                return (FormatCode)95;
            case 42:
                return (FormatCode)23;
            case 43:
                return (FormatCode)57;
            case 73:
                return (FormatCode)16;
            case 74:
                return (FormatCode)22;
            case 75:
                return (FormatCode)73;
            case 76:
                return (FormatCode)74;
            // Properties 77, 78, 94 and 95 map to codes 183 to 186, which are higher than every
            // other code this method returns.
            case 77:
                return (FormatCode)183;
            case 78:
                return (FormatCode)184;
            case 79:
                return (FormatCode)96;
            case 82:
                return (FormatCode)65;
            case 83:
                return (FormatCode)84;
            case 89:
                return (FormatCode)19;
            case 90:
                return (FormatCode)85;
            case 91:
                return (FormatCode)86;
            case 92:
                return (FormatCode)87;
            case 93:
                return (FormatCode)88;
            case 94:
                return (FormatCode)185;
            case 95:
                return (FormatCode)186;
            case 96:
                return (FormatCode)32;
            case 117:
                return (FormatCode)61;
            case 118:
                return (FormatCode)62;
            case 119:
                return (FormatCode)63;
            case 120:
                return (FormatCode)106;
            case 131:
                return (FormatCode)11;
            // Example of the fallback: property 9 lies between two listed cases but has none of
            // its own, so it yields 4095. ToSourceCode then turns 4095 into property 188, not back
            // into 9.
            default:
                return (FormatCode)4095;
        }
    }

    /// <summary>
    /// Reverses ToTargetCode: its 37 cases are that table's pairs swapped, so for every property
    /// listed there, ToSourceCode(ToTargetCode(p)) returns p. For example, property 42 goes to code
    /// 23 and back to 42. Codes outside those 37 give ElementProperty 188, which no case returns,
    /// so it marks "unmatched" on the source side just as 4095 does on the target side.
    /// </summary>
    internal static ElementProperty ToSourceCode(FormatCode code)
    {
        // Because the input is switched as an int, the 4095 fallback from ToTargetCode matches no
        // case and goes to the default.
        switch ((int)code)
        {
            // Cases are ordered by code, not by property, so a pair sits at different positions in
            // the two tables; search by value when checking that both sides agree.
            case 1:
                return (ElementProperty)5;
            case 2:
                return (ElementProperty)26;
            case 3:
                return (ElementProperty)35;
            case 4:
                return (ElementProperty)6;
            case 5:
                return (ElementProperty)3;
            case 6:
                return (ElementProperty)4;
            case 7:
                return (ElementProperty)7;
            case 8:
                return (ElementProperty)8;
            case 9:
                return (ElementProperty)11;
            case 10:
                return (ElementProperty)13;
            case 11:
                return (ElementProperty)131;
            case 16:
                return (ElementProperty)73;
            case 19:
                return (ElementProperty)89;
            case 21:
                return (ElementProperty)34;
            case 22:
                return (ElementProperty)74;
            case 23:
                return (ElementProperty)42;
            case 32:
                return (ElementProperty)96;
            case 56:
                return (ElementProperty)10;
            case 57:
                return (ElementProperty)43;
            case 61:
                return (ElementProperty)117;
            case 62:
                return (ElementProperty)118;
            case 63:
                return (ElementProperty)119;
            case 65:
                return (ElementProperty)82;
            case 73:
                return (ElementProperty)75;
            case 74:
                return (ElementProperty)76;
            case 84:
                return (ElementProperty)83;
            case 85:
                return (ElementProperty)90;
            case 86:
                return (ElementProperty)91;
            case 87:
                return (ElementProperty)92;
            case 88:
                return (ElementProperty)93;
            case 95:
                return (ElementProperty)41;
            case 96:
                return (ElementProperty)79;
            case 106:
                return (ElementProperty)120;
            // Codes 183 to 186 go back to properties 77, 78, 94 and 95, closing the loop with the
            // high codes that ToTargetCode produces.
            case 183:
                return (ElementProperty)77;
            case 184:
                return (ElementProperty)78;
            case 185:
                return (ElementProperty)94;
            case 186:
                return (ElementProperty)95;
            // Code 188 has a case in ToSourceCodeAlternate, but here it is just another unmatched
            // code and yields the fallback property.
            default:
                return (ElementProperty)188;
        }
    }

    /// <summary>
    /// Covers many more codes than ToSourceCode, and gives the same property for every code
    /// ToSourceCode lists, plus a block from 2049 to 2076. Unlike the other two tables it is not
    /// one-to-one, so the starting code cannot be recovered from the result. Unmatched codes give
    /// property 188, which no case returns.
    /// </summary>
    internal static ElementProperty ToSourceCodeAlternate(FormatCode code)
    {
        // A property produced here can fall outside ToTargetCode's table. Code 12 gives property
        // 17, and ToTargetCode(17) yields 4095, so converting a code here and back only recovers
        // it for codes that ToSourceCode also lists.
        switch ((int)code)
        {
            case 1:
                return (ElementProperty)5;
            case 2:
                return (ElementProperty)26;
            case 3:
                return (ElementProperty)35;
            case 4:
                return (ElementProperty)6;
            case 5:
                return (ElementProperty)3;
            case 6:
                return (ElementProperty)4;
            case 7:
                return (ElementProperty)7;
            case 8:
                return (ElementProperty)8;
            case 9:
                return (ElementProperty)11;
            case 10:
                return (ElementProperty)13;
            case 11:
                return (ElementProperty)131;
            // Codes 12, 13 and 15 are missing from ToSourceCode, which returns 188 for them; here
            // they give properties 17, 44 and 37. Code 14 is missing from both tables.
            case 12:
                return (ElementProperty)17;
            case 13:
                return (ElementProperty)44;
            case 15:
                return (ElementProperty)37;
            case 16:
                return (ElementProperty)73;
            case 19:
                return (ElementProperty)89;
            // Code 20 maps to property 1, the lowest property that either source-side table
            // returns.
            case 20:
                return (ElementProperty)1;
            case 21:
                return (ElementProperty)34;
            case 22:
                return (ElementProperty)74;
            case 23:
                return (ElementProperty)42;
            case 32:
                return (ElementProperty)96;
            // In codes 33 to 52 each code maps to the property 64 higher, so code 33 gives 97 and
            // code 52 gives 116. The pattern stops at code 53, which gives 122, so cases past 52
            // cannot be computed from the offset.
            case 33:
                return (ElementProperty)97;
            case 34:
                return (ElementProperty)98;
            case 35:
                return (ElementProperty)99;
            case 36:
                return (ElementProperty)100;
            case 37:
                return (ElementProperty)101;
            case 38:
                return (ElementProperty)102;
            case 39:
                return (ElementProperty)103;
            case 40:
                return (ElementProperty)104;
            case 41:
                return (ElementProperty)105;
            case 42:
                return (ElementProperty)106;
            case 43:
                return (ElementProperty)107;
            case 44:
                return (ElementProperty)108;
            case 45:
                return (ElementProperty)109;
            case 46:
                return (ElementProperty)110;
            case 47:
                return (ElementProperty)111;
            case 48:
                return (ElementProperty)112;
            case 49:
                return (ElementProperty)113;
            case 50:
                return (ElementProperty)114;
            case 51:
                return (ElementProperty)115;
            case 52:
                return (ElementProperty)116;
            case 53:
                return (ElementProperty)122;
            case 54:
                return (ElementProperty)123;
            case 55:
                return (ElementProperty)38;
            case 56:
                return (ElementProperty)10;
            case 57:
                return (ElementProperty)43;
            case 58:
                return (ElementProperty)20;
            case 59:
                return (ElementProperty)23;
            case 60:
                return (ElementProperty)25;
            case 61:
                return (ElementProperty)117;
            case 62:
                return (ElementProperty)118;
            case 63:
                return (ElementProperty)119;
            case 64:
                return (ElementProperty)129;
            case 65:
                return (ElementProperty)82;
            case 66:
                return (ElementProperty)45;
            case 67:
                return (ElementProperty)47;
            case 68:
                return (ElementProperty)46;
            case 69:
                return (ElementProperty)51;
            case 70:
                return (ElementProperty)52;
            case 71:
                return (ElementProperty)80;
            case 72:
                return (ElementProperty)81;
            case 73:
                return (ElementProperty)75;
            case 74:
                return (ElementProperty)76;
            // Code 75 has no case, so it returns 188 even though codes 74 and 76 are both listed.
            case 76:
                return (ElementProperty)55;
            case 77:
                return (ElementProperty)56;
            case 78:
                return (ElementProperty)57;
            case 79:
                return (ElementProperty)58;
            case 80:
                return (ElementProperty)59;
            case 81:
                return (ElementProperty)60;
            case 82:
                return (ElementProperty)61;
            case 83:
                return (ElementProperty)62;
            case 84:
                return (ElementProperty)83;
            case 85:
                return (ElementProperty)90;
            case 86:
                return (ElementProperty)91;
            case 87:
                return (ElementProperty)92;
            case 88:
                return (ElementProperty)93;
            case 89:
                return (ElementProperty)53;
            case 90:
                return (ElementProperty)50;
            case 91:
                return (ElementProperty)63;
            case 92:
                return (ElementProperty)24;
            case 93:
                return (ElementProperty)48;
            case 94:
                return (ElementProperty)49;
            case 95:
                return (ElementProperty)41;
            case 96:
                return (ElementProperty)79;
            case 97:
                return (ElementProperty)127;
            case 98:
                return (ElementProperty)128;
            case 99:
                return (ElementProperty)65;
            // Code 100 is skipped in the same way and falls to the default, between codes 99 and
            // 101, which give properties 65 and 64.
            case 101:
                return (ElementProperty)64;
            case 102:
                return (ElementProperty)68;
            case 103:
                return (ElementProperty)69;
            case 104:
                return (ElementProperty)70;
            case 105:
                return (ElementProperty)71;
            case 106:
                return (ElementProperty)120;
            case 107:
                return (ElementProperty)124;
            case 108:
                return (ElementProperty)125;
            // In codes 109 to 128 each code maps to the property 23 higher, so 109 gives 132 and
            // 128 gives 151. Code 129 has no case and returns 188, and the run resumes at code 130
            // with property 153.
            case 109:
                return (ElementProperty)132;
            case 110:
                return (ElementProperty)133;
            case 111:
                return (ElementProperty)134;
            case 112:
                return (ElementProperty)135;
            case 113:
                return (ElementProperty)136;
            case 114:
                return (ElementProperty)137;
            case 115:
                return (ElementProperty)138;
            case 116:
                return (ElementProperty)139;
            case 117:
                return (ElementProperty)140;
            case 118:
                return (ElementProperty)141;
            case 119:
                return (ElementProperty)142;
            case 120:
                return (ElementProperty)143;
            case 121:
                return (ElementProperty)144;
            case 122:
                return (ElementProperty)145;
            case 123:
                return (ElementProperty)146;
            case 124:
                return (ElementProperty)147;
            case 125:
                return (ElementProperty)148;
            case 126:
                return (ElementProperty)149;
            case 127:
                return (ElementProperty)150;
            case 128:
                return (ElementProperty)151;
            case 130:
                return (ElementProperty)153;
            case 131:
                return (ElementProperty)154;
            case 132:
                return (ElementProperty)155;
            case 133:
                return (ElementProperty)156;
            case 134:
                return (ElementProperty)157;
            case 135:
                return (ElementProperty)158;
            // Codes 136 to 175 have no cases and fall to the default; the table resumes here at
            // 176.
            case 176:
                return (ElementProperty)159;
            case 177:
                return (ElementProperty)160;
            // Codes 178 and 179 give property 105, as code 41 does, and codes 180 and 181 give
            // 111, as code 47 does. A caller converting the result back cannot tell which of those
            // codes it started from.
            case 178:
                return (ElementProperty)105;
            case 179:
                return (ElementProperty)105;
            case 180:
                return (ElementProperty)111;
            case 181:
                return (ElementProperty)111;
            case 182:
                return (ElementProperty)54;
            case 183:
                return (ElementProperty)77;
            case 184:
                return (ElementProperty)78;
            case 185:
                return (ElementProperty)94;
            case 186:
                return (ElementProperty)95;
            case 187:
                return (ElementProperty)16;
            // Here code 188 is an ordinary input that gives property 130. It is unrelated to the
            // property value 188 that the default returns.
            case 188:
                return (ElementProperty)130;
            // Codes 189 to 2048 have no cases. Every code from 2049 to 2076 is listed, and the
            // properties rise but are not consecutive: 2049 gives 12, 2050 gives 14, and 2076
            // gives 181.
            case 2049:
                return (ElementProperty)12;
            case 2050:
                return (ElementProperty)14;
            case 2051:
                return (ElementProperty)15;
            case 2052:
                return (ElementProperty)18;
            case 2053:
                return (ElementProperty)19;
            case 2054:
                return (ElementProperty)21;
            case 2055:
                return (ElementProperty)22;
            case 2056:
                return (ElementProperty)27;
            case 2057:
                return (ElementProperty)28;
            case 2058:
                return (ElementProperty)29;
            case 2059:
                return (ElementProperty)30;
            case 2060:
                return (ElementProperty)31;
            case 2061:
                return (ElementProperty)32;
            case 2062:
                return (ElementProperty)33;
            case 2063:
                return (ElementProperty)36;
            case 2064:
                return (ElementProperty)40;
            case 2065:
                return (ElementProperty)84;
            case 2066:
                return (ElementProperty)85;
            case 2067:
                return (ElementProperty)86;
            case 2068:
                return (ElementProperty)87;
            case 2069:
                return (ElementProperty)88;
            case 2070:
                return (ElementProperty)121;
            case 2071:
                return (ElementProperty)176;
            case 2072:
                return (ElementProperty)177;
            case 2073:
                return (ElementProperty)178;
            case 2074:
                return (ElementProperty)179;
            case 2075:
                return (ElementProperty)180;
            case 2076:
                return (ElementProperty)181;
            // Any other code, including the 4095 fallback from ToTargetCode, gives property 188.
            default:
                return (ElementProperty)188;
        }
    }
}
