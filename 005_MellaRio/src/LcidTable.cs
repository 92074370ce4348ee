/// <summary>
/// Maps 16-bit language ids to and from CalculationSettings values, culture-name parts and
/// CultureInfo objects, and tests ids against small fixed sets. GetLcid splits a culture name on
/// '-' and passes the pieces to GetLcidFromParts, which tries the region first and then falls back
/// to the language. CreateCulture goes the other way, from an id to a CultureInfo. ToLcid and
/// FromLcid translate between the enum and ids, and HasSamePrimaryId compares only the low byte of
/// two ids. No member keeps state, and 0 is the shared no-match result: FromLcid maps it to None
/// and GetCultureName gives null for it.
/// </summary>
internal class LcidTable
{
    /// <summary>
    /// Zero is what ToLcid and GetLcidFromParts return when nothing matches. FromLcid turns it into
    /// CalculationSettings.None, and GetCultureName has no case for it, so that method returns
    /// null.
    /// </summary>
    public const short LanguageId0 = 0;

    /// <summary>
    /// This and the next constant are the only negative values here. CreateCulture masks with
    /// 0xFFFF, so -2048 reaches the CultureInfo constructor as 63488 and -3072 as 62464. Both are
    /// 0xF800 and 0xF400 as 16 bits, so their low byte, the part HasSamePrimaryId compares, is 0.
    /// No switch in this class lists either value, so GetCultureName returns null and FromLcid
    /// returns None for them.
    /// </summary>
    public const short LanguageIdMinus2048 = -2048;

    public const short LanguageIdMinus3072 = -3072;

    /// <summary>
    /// From here on, a value below 256 is usually followed by larger values with the same low byte.
    /// For example, 1078 is 1024 + 54, so HasSamePrimaryId(54, 1078) is true.
    /// </summary>
    public const short LanguageId54 = 54;

    public const short LanguageId1078 = 1078;

    /// <summary>
    /// The sixteen constants after this one are 1 + k × 1024 for every k from 1 to 16, from 1025 up
    /// to 16385. Their low byte is 1, so HasSamePrimaryId(1, x) is true for each of them.
    /// </summary>
    public const short LanguageId1 = 1;

    public const short LanguageId14337 = 14337;

    public const short LanguageId15361 = 15361;

    public const short LanguageId5121 = 5121;

    public const short LanguageId3073 = 3073;

    public const short LanguageId2049 = 2049;

    public const short LanguageId11265 = 11265;

    public const short LanguageId13313 = 13313;

    public const short LanguageId12289 = 12289;

    public const short LanguageId4097 = 4097;

    public const short LanguageId6145 = 6145;

    public const short LanguageId8193 = 8193;

    public const short LanguageId16385 = 16385;

    public const short LanguageId1025 = 1025;

    public const short LanguageId10241 = 10241;

    public const short LanguageId7169 = 7169;

    public const short LanguageId9217 = 9217;

    /// <summary>
    /// 2092 is 2048 + 44 and 1068 is 1024 + 44, so both share low byte 44 with this constant.
    /// GetLcidFromParts chooses between those two in one region branch by looking at the script
    /// argument.
    /// </summary>
    public const short LanguageId44 = 44;

    public const short LanguageId2092 = 2092;

    public const short LanguageId1068 = 1068;

    public const short LanguageId35 = 35;

    public const short LanguageId1059 = 1059;

    public const short LanguageId2 = 2;

    public const short LanguageId1026 = 1026;

    public const short LanguageId3 = 3;

    public const short LanguageId1027 = 1027;

    public const short LanguageId5 = 5;

    public const short LanguageId1029 = 1029;

    public const short LanguageId6 = 6;

    public const short LanguageId1030 = 1030;

    /// <summary>
    /// The five constants that follow (3079, 2055, 1031, 5127, 4103) are 7 plus 3, 2, 1, 5 and 4
    /// times 1024, so all share low byte 7.
    /// </summary>
    public const short LanguageId7 = 7;

    public const short LanguageId3079 = 3079;

    public const short LanguageId2055 = 2055;

    public const short LanguageId1031 = 1031;

    public const short LanguageId5127 = 5127;

    public const short LanguageId4103 = 4103;

    /// <summary>
    /// 1125 is 1024 + 101, the only larger constant with this low byte.
    /// </summary>
    public const short LanguageId101 = 101;

    public const short LanguageId1125 = 1125;

    public const short LanguageId8 = 8;

    public const short LanguageId1032 = 1032;

    /// <summary>
    /// The fourteen constants after this one are 9 + k × 1024 for k from 1 to 13 and for k = 16.
    /// IsKnownLcid accepts each of them except 16393, the k = 16 case.
    /// </summary>
    public const short LanguageId9 = 9;

    public const short LanguageId3081 = 3081;

    public const short LanguageId10249 = 10249;

    public const short LanguageId4105 = 4105;

    public const short LanguageId9225 = 9225;

    public const short LanguageId2057 = 2057;

    public const short LanguageId6153 = 6153;

    public const short LanguageId16393 = 16393;

    public const short LanguageId8201 = 8201;

    public const short LanguageId5129 = 5129;

    public const short LanguageId13321 = 13321;

    public const short LanguageId11273 = 11273;

    public const short LanguageId1033 = 1033;

    public const short LanguageId7177 = 7177;

    public const short LanguageId12297 = 12297;

    /// <summary>
    /// The nineteen constants after this one are 10 + k × 1024 for every k from 2 to 20, up to
    /// 20490. No constant has k = 1, which would be 1034, so GetCultureName(1034) returns null even
    /// though GetCultureName(10) has a case.
    /// </summary>
    public const short LanguageId10 = 10;

    public const short LanguageId11274 = 11274;

    public const short LanguageId16394 = 16394;

    public const short LanguageId13322 = 13322;

    public const short LanguageId9226 = 9226;

    public const short LanguageId5130 = 5130;

    public const short LanguageId7178 = 7178;

    public const short LanguageId12298 = 12298;

    public const short LanguageId3082 = 3082;

    public const short LanguageId4106 = 4106;

    public const short LanguageId18442 = 18442;

    public const short LanguageId2058 = 2058;

    public const short LanguageId19466 = 19466;

    public const short LanguageId6154 = 6154;

    public const short LanguageId10250 = 10250;

    public const short LanguageId20490 = 20490;

    public const short LanguageId15370 = 15370;

    public const short LanguageId17418 = 17418;

    public const short LanguageId14346 = 14346;

    public const short LanguageId8202 = 8202;

    public const short LanguageId37 = 37;

    public const short LanguageId1061 = 1061;

    public const short LanguageId45 = 45;

    public const short LanguageId1069 = 1069;

    public const short LanguageId56 = 56;

    public const short LanguageId1080 = 1080;

    public const short LanguageId41 = 41;

    public const short LanguageId1065 = 1065;

    public const short LanguageId11 = 11;

    public const short LanguageId1035 = 1035;

    /// <summary>
    /// The six constants that follow are 12 + k × 1024 for k from 1 to 6, in the order 2, 3, 1, 5,
    /// 6, 4.
    /// </summary>
    public const short LanguageId12 = 12;

    public const short LanguageId2060 = 2060;

    public const short LanguageId3084 = 3084;

    public const short LanguageId1036 = 1036;

    public const short LanguageId5132 = 5132;

    public const short LanguageId6156 = 6156;

    public const short LanguageId4108 = 4108;

    public const short LanguageId86 = 86;

    public const short LanguageId1110 = 1110;

    public const short LanguageId71 = 71;

    public const short LanguageId1095 = 1095;

    public const short LanguageId13 = 13;

    public const short LanguageId1037 = 1037;

    public const short LanguageId57 = 57;

    public const short LanguageId1081 = 1081;

    public const short LanguageId26 = 26;

    public const short LanguageId1050 = 1050;

    public const short LanguageId14 = 14;

    public const short LanguageId1038 = 1038;

    public const short LanguageId43 = 43;

    public const short LanguageId1067 = 1067;

    public const short LanguageId33 = 33;

    public const short LanguageId1057 = 1057;

    public const short LanguageId15 = 15;

    public const short LanguageId1039 = 1039;

    public const short LanguageId16 = 16;

    public const short LanguageId2064 = 2064;

    public const short LanguageId1040 = 1040;

    public const short LanguageId17 = 17;

    public const short LanguageId1041 = 1041;

    public const short LanguageId55 = 55;

    public const short LanguageId1079 = 1079;

    public const short LanguageId63 = 63;

    public const short LanguageId1087 = 1087;

    public const short LanguageId75 = 75;

    public const short LanguageId1099 = 1099;

    public const short LanguageId18 = 18;

    public const short LanguageId1042 = 1042;

    public const short LanguageId87 = 87;

    public const short LanguageId1111 = 1111;

    public const short LanguageId64 = 64;

    public const short LanguageId1088 = 1088;

    public const short LanguageId38 = 38;

    public const short LanguageId1062 = 1062;

    public const short LanguageId39 = 39;

    public const short LanguageId1063 = 1063;

    public const short LanguageId47 = 47;

    public const short LanguageId1071 = 1071;

    /// <summary>
    /// 2110 is 2048 + 62 and 1086 is 1024 + 62. GetLcidFromParts returns each of them from a
    /// separate region branch rather than choosing between them by language.
    /// </summary>
    public const short LanguageId62 = 62;

    public const short LanguageId2110 = 2110;

    public const short LanguageId1086 = 1086;

    public const short LanguageId78 = 78;

    public const short LanguageId1102 = 1102;

    public const short LanguageId80 = 80;

    public const short LanguageId1104 = 1104;

    public const short LanguageId20 = 20;

    public const short LanguageId1044 = 1044;

    /// <summary>
    /// 2067 and 1043 share low byte 19 with this constant.
    /// </summary>
    public const short LanguageId19 = 19;

    public const short LanguageId2067 = 2067;

    public const short LanguageId1043 = 1043;

    /// <summary>
    /// 2068 is declared after the low-byte-19 group, but it is 2048 + 20. HasSamePrimaryId
    /// therefore pairs it with LanguageId20 and 1044, not with 19.
    /// </summary>
    public const short LanguageId2068 = 2068;

    public const short LanguageId70 = 70;

    public const short LanguageId1094 = 1094;

    public const short LanguageId21 = 21;

    public const short LanguageId1045 = 1045;

    public const short LanguageId22 = 22;

    public const short LanguageId1046 = 1046;

    public const short LanguageId2070 = 2070;

    public const short LanguageId24 = 24;

    public const short LanguageId1048 = 1048;

    public const short LanguageId25 = 25;

    public const short LanguageId1049 = 1049;

    public const short LanguageId79 = 79;

    public const short LanguageId1103 = 1103;

    public const short LanguageId27 = 27;

    public const short LanguageId1051 = 1051;

    public const short LanguageId36 = 36;

    public const short LanguageId1060 = 1060;

    public const short LanguageId28 = 28;

    public const short LanguageId1052 = 1052;

    /// <summary>
    /// 3098 is 3072 + 26 and 2074 is 2048 + 26. Both share low byte 26 with LanguageId26 and 1050,
    /// not low byte 28 with the constants just above them.
    /// </summary>
    public const short LanguageId3098 = 3098;

    public const short LanguageId2074 = 2074;

    public const short LanguageId29 = 29;

    public const short LanguageId2077 = 2077;

    public const short LanguageId1053 = 1053;

    public const short LanguageId65 = 65;

    public const short LanguageId1089 = 1089;

    public const short LanguageId90 = 90;

    public const short LanguageId1114 = 1114;

    public const short LanguageId73 = 73;

    public const short LanguageId1097 = 1097;

    public const short LanguageId74 = 74;

    public const short LanguageId1098 = 1098;

    public const short LanguageId30 = 30;

    public const short LanguageId1054 = 1054;

    public const short LanguageId31 = 31;

    public const short LanguageId1055 = 1055;

    public const short LanguageId68 = 68;

    public const short LanguageId1092 = 1092;

    public const short LanguageId34 = 34;

    public const short LanguageId1058 = 1058;

    public const short LanguageId32 = 32;

    public const short LanguageId1056 = 1056;

    /// <summary>
    /// 2115 is 2048 + 67 and 1091 is 1024 + 67. GetLcidFromParts chooses between these two by
    /// script.
    /// </summary>
    public const short LanguageId67 = 67;

    public const short LanguageId2115 = 2115;

    public const short LanguageId1091 = 1091;

    public const short LanguageId42 = 42;

    public const short LanguageId1066 = 1066;

    /// <summary>
    /// 2052 and the six constants after it all have low byte 4. 31748 is 31 × 1024 + 4, the largest
    /// constant here, and it still fits below short.MaxValue (32767). All seven are accepted by
    /// IsValidSortId.
    /// </summary>
    public const short LanguageId2052 = 2052;

    public const short LanguageId4 = 4;

    public const short LanguageId31748 = 31748;

    public const short LanguageId3076 = 3076;

    public const short LanguageId5124 = 5124;

    public const short LanguageId4100 = 4100;

    public const short LanguageId1028 = 1028;

    /// <summary>
    /// 1077 is 1024 + 53, and no constant with value 53 exists. The language stage of
    /// GetLcidFromParts returns 1077 directly.
    /// </summary>
    public const short LanguageId1077 = 1077;

    /// <summary>
    /// Returns true only for the fourteen values 9 + k × 1024 with k from 0 to 13, for example 9,
    /// 1033 (k = 1) and 13321 (k = 13). 16393 is 9 + 16 × 1024 and is returned by ToLcid for India,
    /// but it gives false here. The parameter is an int, so any value outside the listed set,
    /// including ones beyond short range, gives false.
    /// </summary>
    public static bool IsKnownLcid(int lcid)
    {
        switch (lcid)
        {
        case 9:
        case 1033:
        case 2057:
        case 3081:
        case 4105:
        case 5129:
        case 6153:
        case 7177:
        case 8201:
        case 9225:
        case 10249:
        case 11273:
        case 12297:
        case 13321:
            return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts eleven exact values: the seven constants with low byte 4 (4, 1028, 2052, 3076, 4100,
    /// 5124, 31748), plus 17 and 1041 (low byte 17) and 18 and 1042 (low byte 18). Membership does
    /// not go by low byte, so 6148, which is 6 × 1024 + 4, returns false.
    /// </summary>
    public static bool IsValidSortId(int lcid)
    {
        switch (lcid)
        {
        case 2052:
        case 3076:
        case 4:
        case 5124:
        case 31748:
        case 4100:
        case 1028:
        case 1041:
        case 1042:
        case 17:
        case 18:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// Each short is promoted to int (negative values are sign-extended) and masked with 0xFF, so
    /// only the low eight bits are compared. Example: 1033 &amp; 255 = 9 and 2057 &amp; 255 = 9, so
    /// the pair gives true. But 3098 &amp; 255 = 26 and 1052 &amp; 255 = 28, so that pair gives
    /// false. -2048 masks to 0, so it matches 0 and 256 alike.
    /// </summary>
    public static bool HasSamePrimaryId(short first, short second)
    {
        return (first & byte.MaxValue) == (second & byte.MaxValue);
    }

    /// <summary>
    /// Exact lookup on the whole value, with one string constant per listed id. Any unlisted value
    /// returns null, including 0, both negative constants and gaps such as 23 or 1034. It never
    /// falls back to the low byte, so an unlisted variant gets null even when the matching low-byte
    /// id has a case. Callers must handle null.
    /// </summary>
    public static string GetCultureName(short lcid)
    {
        switch (lcid)
        {
        case 1:
            return "";
        case 2:
            return "";
        case 3:
            return "";
        case 4:
            return "";
        case 5:
            return "";
        case 6:
            return "";
        case 7:
            return "";
        case 8:
            return "";
        case 9:
            return "";
        case 10:
            return "";
        case 11:
            return "";
        case 12:
            return "";
        case 13:
            return "";
        case 14:
            return "";
        case 15:
            return "";
        case 16:
            return "";
        case 17:
            return "";
        case 18:
            return "";
        case 19:
            return "";
        case 20:
            return "";
        case 21:
            return "";
        case 22:
            return "";
        case 24:
            return "";
        case 25:
            return "";
        case 26:
            return "";
        case 27:
            return "";
        case 28:
            return "";
        case 29:
            return "";
        case 30:
            return "";
        case 31:
            return "";
        case 32:
            return "";
        case 33:
            return "";
        case 34:
            return "";
        case 35:
            return "";
        case 36:
            return "";
        case 37:
            return "";
        case 38:
            return "";
        case 39:
            return "";
        case 41:
            return "";
        case 42:
            return "";
        case 43:
            return "";
        case 44:
            return "";
        case 45:
            return "";
        case 47:
            return "";
        case 54:
            return "";
        case 55:
            return "";
        case 56:
            return "";
        case 57:
            return "";
        case 62:
            return "";
        case 63:
            return "";
        case 64:
            return "";
        case 65:
            return "";
        case 67:
            return "";
        case 68:
            return "";
        case 70:
            return "";
        case 71:
            return "";
        case 73:
            return "";
        case 74:
            return "";
        case 75:
            return "";
        case 78:
            return "";
        case 79:
            return "";
        case 80:
            return "";
        case 86:
            return "";
        case 87:
            return "";
        case 90:
            return "";
        case 101:
            return "";
        case 1025:
            return "";
        case 1026:
            return "";
        case 1027:
            return "";
        case 1028:
            return "";
        case 1029:
            return "";
        case 1030:
            return "";
        case 1031:
            return "";
        case 1032:
            return "";
        case 1033:
            return "";
        case 1035:
            return "";
        case 1036:
            return "";
        case 1037:
            return "";
        case 1038:
            return "";
        case 1039:
            return "";
        case 1040:
            return "";
        case 1041:
            return "";
        case 1042:
            return "";
        case 1043:
            return "";
        case 1044:
            return "";
        case 1045:
            return "";
        case 1046:
            return "";
        case 1048:
            return "";
        case 1049:
            return "";
        case 1050:
            return "";
        case 1051:
            return "";
        case 1052:
            return "";
        case 1053:
            return "";
        case 1054:
            return "";
        case 1055:
            return "";
        case 1056:
            return "";
        case 1057:
            return "";
        case 1058:
            return "";
        case 1059:
            return "";
        case 1060:
            return "";
        case 1061:
            return "";
        case 1062:
            return "";
        case 1063:
            return "";
        case 1065:
            return "";
        case 1066:
            return "";
        case 1067:
            return "";
        case 1068:
            return "";
        case 1069:
            return "";
        case 1071:
            return "";
        case 1077:
            return "";
        case 1078:
            return "";
        case 1079:
            return "";
        case 1080:
            return "";
        case 1081:
            return "";
        case 1086:
            return "";
        case 1087:
            return "";
        case 1088:
            return "";
        case 1089:
            return "";
        case 1091:
            return "";
        case 1092:
            return "";
        case 1094:
            return "";
        case 1095:
            return "";
        case 1097:
            return "";
        case 1098:
            return "";
        case 1099:
            return "";
        case 1102:
            return "";
        case 1103:
            return "";
        case 1104:
            return "";
        case 1110:
            return "";
        case 1111:
            return "";
        case 1114:
            return "";
        case 1125:
            return "";
        case 2049:
            return "";
        case 2052:
            return "";
        case 2055:
            return "";
        case 2057:
            return "";
        case 2058:
            return "";
        case 2060:
            return "";
        case 2064:
            return "";
        case 2067:
            return "";
        case 2068:
            return "";
        case 2070:
            return "";
        case 2074:
            return "";
        case 2077:
            return "";
        case 2092:
            return "";
        case 2110:
            return "";
        case 2115:
            return "";
        case 3073:
            return "";
        case 3076:
            return "";
        case 3079:
            return "";
        case 3081:
            return "";
        case 3082:
            return "";
        case 3084:
            return "";
        case 3098:
            return "";
        case 4097:
            return "";
        case 4100:
            return "";
        case 4103:
            return "";
        case 4105:
            return "";
        case 4106:
            return "";
        case 4108:
            return "";
        case 5121:
            return "";
        case 5124:
            return "";
        case 5127:
            return "";
        case 5129:
            return "";
        case 5130:
            return "";
        case 5132:
            return "";
        case 6145:
            return "";
        case 6153:
            return "";
        case 6154:
            return "";
        case 6156:
            return "";
        case 7169:
            return "";
        case 7177:
            return "";
        case 7178:
            return "";
        case 8193:
            return "";
        case 8201:
            return "";
        case 8202:
            return "";
        case 9217:
            return "";
        case 9225:
            return "";
        case 9226:
            return "";
        case 10241:
            return "";
        case 10249:
            return "";
        case 10250:
            return "";
        case 11265:
            return "";
        case 11273:
            return "";
        case 11274:
            return "";
        case 12289:
            return "";
        case 12297:
            return "";
        case 12298:
            return "";
        case 13313:
            return "";
        case 13321:
            return "";
        case 13322:
            return "";
        case 14337:
            return "";
        case 14346:
            return "";
        case 15361:
            return "";
        case 15370:
            return "";
        case 16385:
            return "";
        case 16393:
            return "";
        case 16394:
            return "";
        case 17418:
            return "";
        case 18442:
            return "";
        case 19466:
            return "";
        case 20490:
            return "";
        case 31748:
            return "";
        default:
            return null;
        }
    }

    /// <summary>
    /// Fixed table from CalculationSettings to id. UnitedStates and LatinAmerica both map to 1033,
    /// and FromLcid(1033) gives UnitedStates, so LatinAmerica does not survive a round trip. Every
    /// other listed member maps back to itself through FromLcid. None, and any member not listed,
    /// returns 0.
    /// </summary>
    public static short ToLcid(CalculationSettings country)
    {
        switch (country)
        {
        case CalculationSettings.UnitedStates:
            return 1033;
        case CalculationSettings.Canada:
            return 4105;
        case CalculationSettings.LatinAmerica:
            return 1033;
        case CalculationSettings.Russia:
            return 1049;
        case CalculationSettings.Egypt:
            return 3073;
        case CalculationSettings.Greece:
            return 1032;
        case CalculationSettings.Netherlands:
            return 1043;
        case CalculationSettings.Belgium:
            return 2067;
        case CalculationSettings.France:
            return 1036;
        case CalculationSettings.Spain:
            return 3082;
        case CalculationSettings.Hungary:
            return 1038;
        case CalculationSettings.Italy:
            return 1040;
        case CalculationSettings.Switzerland:
            return 2055;
        case CalculationSettings.Austria:
            return 3079;
        case CalculationSettings.UnitedKingdom:
            return 2057;
        case CalculationSettings.Denmark:
            return 1030;
        case CalculationSettings.Sweden:
            return 1053;
        case CalculationSettings.Norway:
            return 1044;
        case CalculationSettings.Poland:
            return 1045;
        case CalculationSettings.Germany:
            return 1031;
        case CalculationSettings.Mexico:
            return 2058;
        case CalculationSettings.Brazil:
            return 1046;
        case CalculationSettings.Australia:
            return 3081;
        case CalculationSettings.NewZealand:
            return 5129;
        case CalculationSettings.Thailand:
            return 1054;
        case CalculationSettings.Japan:
            return 1041;
        case CalculationSettings.Korea:
            return 1042;
        case CalculationSettings.Vietnam:
            return 1066;
        case CalculationSettings.China:
            return 2052;
        case CalculationSettings.Turkey:
            return 1055;
        // 16393 is 9 + 16 × 1024. IsKnownLcid rejects it, yet HasSamePrimaryId still pairs it with
        // 1033 and 2057.
        case CalculationSettings.India:
            return 16393;
        case CalculationSettings.Algeria:
            return 5121;
        case CalculationSettings.Tunisia:
            return 6145;
        case CalculationSettings.Libya:
            return 4097;
        case CalculationSettings.Portugal:
            return 2070;
        case CalculationSettings.Iceland:
            return 1039;
        case CalculationSettings.Finland:
            return 1035;
        case CalculationSettings.CzechRepublic:
            return 1029;
        case CalculationSettings.Taiwan:
            return 1028;
        case CalculationSettings.Lebanon:
            return 12289;
        case CalculationSettings.Jordan:
            return 11265;
        case CalculationSettings.Syria:
            return 10241;
        case CalculationSettings.Iraq:
            return 2049;
        case CalculationSettings.Kuwait:
            return 13313;
        case CalculationSettings.SaudiArabia:
            return 1025;
        case CalculationSettings.UnitedArabEmirates:
            return 14337;
        case CalculationSettings.Israel:
            return 1037;
        case CalculationSettings.Qatar:
            return 16385;
        case CalculationSettings.Iran:
            return 1065;
        default:
            return 0;
        }
    }

    /// <summary>
    /// Inverse of ToLcid over the 48 distinct nonzero ids that ToLcid can produce. Each of those
    /// ids maps to the member that produces it, and 1033 goes to UnitedStates. Matching uses the
    /// whole value, so 0, and any id that differs from a listed one above the low byte (3084
    /// compared with 1036, for instance), returns CalculationSettings.None.
    /// </summary>
    public static CalculationSettings FromLcid(short lcid)
    {
        switch (lcid)
        {
        case 1025:
            return CalculationSettings.SaudiArabia;
        case 1028:
            return CalculationSettings.Taiwan;
        case 1029:
            return CalculationSettings.CzechRepublic;
        case 1030:
            return CalculationSettings.Denmark;
        case 1031:
            return CalculationSettings.Germany;
        case 1032:
            return CalculationSettings.Greece;
        case 1033:
            return CalculationSettings.UnitedStates;
        case 1035:
            return CalculationSettings.Finland;
        case 1036:
            return CalculationSettings.France;
        case 1037:
            return CalculationSettings.Israel;
        case 1038:
            return CalculationSettings.Hungary;
        case 1039:
            return CalculationSettings.Iceland;
        case 1040:
            return CalculationSettings.Italy;
        case 1041:
            return CalculationSettings.Japan;
        case 1042:
            return CalculationSettings.Korea;
        case 1043:
            return CalculationSettings.Netherlands;
        case 1044:
            return CalculationSettings.Norway;
        case 1045:
            return CalculationSettings.Poland;
        case 1046:
            return CalculationSettings.Brazil;
        case 1049:
            return CalculationSettings.Russia;
        case 1053:
            return CalculationSettings.Sweden;
        case 1054:
            return CalculationSettings.Thailand;
        case 1055:
            return CalculationSettings.Turkey;
        case 1065:
            return CalculationSettings.Iran;
        case 1066:
            return CalculationSettings.Vietnam;
        case 2049:
            return CalculationSettings.Iraq;
        case 2052:
            return CalculationSettings.China;
        case 2055:
            return CalculationSettings.Switzerland;
        case 2057:
            return CalculationSettings.UnitedKingdom;
        case 2058:
            return CalculationSettings.Mexico;
        case 2067:
            return CalculationSettings.Belgium;
        case 2070:
            return CalculationSettings.Portugal;
        case 3073:
            return CalculationSettings.Egypt;
        case 3079:
            return CalculationSettings.Austria;
        case 3081:
            return CalculationSettings.Australia;
        case 3082:
            return CalculationSettings.Spain;
        case 4097:
            return CalculationSettings.Libya;
        case 4105:
            return CalculationSettings.Canada;
        case 5121:
            return CalculationSettings.Algeria;
        case 5129:
            return CalculationSettings.NewZealand;
        case 6145:
            return CalculationSettings.Tunisia;
        case 10241:
            return CalculationSettings.Syria;
        case 11265:
            return CalculationSettings.Jordan;
        case 12289:
            return CalculationSettings.Lebanon;
        case 13313:
            return CalculationSettings.Kuwait;
        case 14337:
            return CalculationSettings.UnitedArabEmirates;
        case 16385:
            return CalculationSettings.Qatar;
        case 16393:
            return CalculationSettings.India;
        default:
            return CalculationSettings.None;
        }
    }

    /// <summary>
    /// Widens the short to int and masks with 0xFFFF, so the constructor gets a value from 0 to
    /// 65535. Positive ids pass unchanged (1033 stays 1033), and negative ones become their
    /// unsigned 16-bit form (-2048 becomes 63488). useUserOverride: true lets the culture pick up
    /// the current user's customized settings when the id is the user's own culture. The
    /// CultureInfo constructor throws CultureNotFoundException for ids the runtime does not
    /// support, and this method does not catch it.
    /// </summary>
    public static System.Globalization.CultureInfo CreateCulture(short lcid)
    {
        return new System.Globalization.CultureInfo(lcid & 0xFFFF, useUserOverride: true);
    }

    /// <summary>
    /// culture must be non-null because its Name is read directly. String.Split always returns at
    /// least one element, so array[0] exists even when the name has no '-'.
    /// </summary>
    public static short GetLcid(System.Globalization.CultureInfo culture)
    {
        string[] array = culture.Name.Split('-');
        // The first piece becomes language, the second region and the third script, and a missing
        // piece becomes null. Any pieces beyond the third are dropped. The second piece is always
        // treated as the region, even when a name has three parts.
        return GetLcidFromParts(array[0], (array.Length > 1) ? array[1] : null, (array.Length > 2) ? array[2] : null);
    }

    /// <summary>
    /// Resolves an id in two stages, each an ordered chain of ordinal string comparisons where the
    /// first match returns. The region stage runs only when region is non-null and passes its first
    /// check; once a region branch matches, the result is always nonzero. A few region branches
    /// also read language or script to pick between ids. When no region branch returns, the
    /// language stage runs. Moving a branch earlier or later can change which id a given input
    /// produces.
    /// </summary>
    public static short GetLcidFromParts(string language, string region, string script)
    {
        if (region != null && !region.Equals(""))
        {
            // Region is upper-cased once here, so every branch below compares the upper-cased
            // form. Language and script are lower-cased separately, only inside the branches that
            // read them.
            region = region.ToUpper();
            if (region.Equals(""))
            {
                return 14337;
            }
            if (region.Equals(""))
            {
                return 1052;
            }
            if (region.Equals(""))
            {
                return 1067;
            }
            if (region.Equals(""))
            {
                return 11274;
            }
            if (region.Equals(""))
            {
                return 3079;
            }
            if (region.Equals(""))
            {
                return 3081;
            }
            if (region.Equals(""))
            {
                // Script branches keep the low byte: 2092 and 1068 are both low byte 44. A null
                // script, or one that does not match, gives 1068.
                if (script != null && script.ToLower().Equals(""))
                {
                    return 2092;
                }
                return 1068;
            }
            if (region.Equals(""))
            {
                // The null check stops ToLower from throwing when only a region is given. A null
                // or non-matching language gives 2067. In most single-language branches like this
                // one, the two results differ in low byte: here 2060 is 12 and 2067 is 19.
                if (language != null && language.ToLower().Equals(""))
                {
                    return 2060;
                }
                return 2067;
            }
            if (region.Equals(""))
            {
                return 1026;
            }
            if (region.Equals(""))
            {
                return 15361;
            }
            if (region.Equals(""))
            {
                return 2110;
            }
            if (region.Equals(""))
            {
                return 16394;
            }
            if (region.Equals(""))
            {
                return 1046;
            }
            if (region.Equals(""))
            {
                return 1059;
            }
            if (region.Equals(""))
            {
                return 10249;
            }
            if (region.Equals(""))
            {
                // A match gives 3084 (low byte 12). A null or other language gives 4105 (low byte
                // 9).
                if (language != null && language.ToLower().Equals(""))
                {
                    return 3084;
                }
                return 4105;
            }
            if (region.Equals(""))
            {
                return 9225;
            }
            // There are three outcomes for this region. A null language returns 2055 before
            // ToLower runs. The two checked languages give 4108 or 2064. Any other language also
            // gives 2055. Lowering reassigns the parameter, but every path in this branch returns,
            // so the language stage never sees the changed value.
            if (region.Equals(""))
            {
                if (language == null)
                {
                    return 2055;
                }
                language = language.ToLower();
                if (language.Equals(""))
                {
                    return 4108;
                }
                if (language.Equals(""))
                {
                    return 2064;
                }
                return 2055;
            }
            // The id returned here (4) and the one from the next branch (31748) are both in the
            // IsValidSortId set.
            if (region.Equals(""))
            {
                return 4;
            }
            if (region.Equals(""))
            {
                return 31748;
            }
            if (region.Equals(""))
            {
                return 13322;
            }
            if (region.Equals(""))
            {
                return 2052;
            }
            if (region.Equals(""))
            {
                return 9226;
            }
            if (region.Equals(""))
            {
                return 5130;
            }
            if (region.Equals(""))
            {
                return 1029;
            }
            if (region.Equals(""))
            {
                return 1031;
            }
            if (region.Equals(""))
            {
                return 1030;
            }
            if (region.Equals(""))
            {
                return 7178;
            }
            if (region.Equals(""))
            {
                return 5121;
            }
            if (region.Equals(""))
            {
                return 12298;
            }
            if (region.Equals(""))
            {
                return 1061;
            }
            if (region.Equals(""))
            {
                return 3073;
            }
            if (region.Equals(""))
            {
                // As in the earlier multi-language branch, null returns the region default (3082)
                // before lowering. Three language matches choose 1027, 1069 or 1110, and no match
                // repeats 3082.
                if (language == null)
                {
                    return 3082;
                }
                language = language.ToLower();
                if (language.Equals(""))
                {
                    return 1027;
                }
                if (language.Equals(""))
                {
                    return 1069;
                }
                if (language.Equals(""))
                {
                    return 1110;
                }
                return 3082;
            }
            if (region.Equals(""))
            {
                // A match gives 2077 (low byte 29). A null or other language gives 1035 (low byte
                // 11).
                if (language != null && language.ToLower().Equals(""))
                {
                    return 2077;
                }
                return 1035;
            }
            if (region.Equals(""))
            {
                return 1080;
            }
            if (region.Equals(""))
            {
                return 1036;
            }
            if (region.Equals(""))
            {
                return 2057;
            }
            if (region.Equals(""))
            {
                return 1079;
            }
            if (region.Equals(""))
            {
                return 1032;
            }
            if (region.Equals(""))
            {
                return 4106;
            }
            if (region.Equals(""))
            {
                return 3076;
            }
            if (region.Equals(""))
            {
                return 18442;
            }
            if (region.Equals(""))
            {
                return 1050;
            }
            if (region.Equals(""))
            {
                return 1038;
            }
            if (region.Equals(""))
            {
                return 1057;
            }
            if (region.Equals(""))
            {
                return 6153;
            }
            if (region.Equals(""))
            {
                return 1037;
            }
            if (region.Equals(""))
            {
                // This is the largest refinement. A null language returns 16393. Nine language
                // checks each pick a specific id, and no match falls back to 16393. The nine ids,
                // in the same order, are also returned by the nine region branches that follow.
                // Each of them can therefore be reached either through this region plus a
                // language, or through its own region.
                if (language == null)
                {
                    return 16393;
                }
                language = language.ToLower();
                if (language.Equals(""))
                {
                    return 1095;
                }
                if (language.Equals(""))
                {
                    return 1081;
                }
                if (language.Equals(""))
                {
                    return 1099;
                }
                if (language.Equals(""))
                {
                    return 1111;
                }
                if (language.Equals(""))
                {
                    return 1102;
                }
                if (language.Equals(""))
                {
                    return 1094;
                }
                if (language.Equals(""))
                {
                    return 1103;
                }
                if (language.Equals(""))
                {
                    return 1097;
                }
                if (language.Equals(""))
                {
                    return 1098;
                }
                return 16393;
            }
            // The ids returned here and in the next eight branches are, in order, 1095, 1081,
            // 1099, 1111, 1102, 1094, 1103, 1097 and 1098, the same sequence as the language
            // checks above.
            if (region.Equals(""))
            {
                return 1095;
            }
            if (region.Equals(""))
            {
                return 1081;
            }
            if (region.Equals(""))
            {
                return 1099;
            }
            if (region.Equals(""))
            {
                return 1111;
            }
            if (region.Equals(""))
            {
                return 1102;
            }
            if (region.Equals(""))
            {
                return 1094;
            }
            if (region.Equals(""))
            {
                return 1103;
            }
            if (region.Equals(""))
            {
                return 1097;
            }
            if (region.Equals(""))
            {
                return 1098;
            }
            if (region.Equals(""))
            {
                return 2049;
            }
            if (region.Equals(""))
            {
                return 1065;
            }
            if (region.Equals(""))
            {
                return 1039;
            }
            if (region.Equals(""))
            {
                return 1040;
            }
            if (region.Equals(""))
            {
                return 8201;
            }
            if (region.Equals(""))
            {
                return 11265;
            }
            if (region.Equals(""))
            {
                return 1041;
            }
            if (region.Equals(""))
            {
                return 1089;
            }
            if (region.Equals(""))
            {
                return 1088;
            }
            if (region.Equals(""))
            {
                return 1042;
            }
            if (region.Equals(""))
            {
                return 13313;
            }
            if (region.Equals(""))
            {
                return 1087;
            }
            if (region.Equals(""))
            {
                return 12289;
            }
            if (region.Equals(""))
            {
                return 5127;
            }
            if (region.Equals(""))
            {
                return 1063;
            }
            if (region.Equals(""))
            {
                // A match gives 5132 (low byte 12). A null or other language gives 4103 (low byte
                // 7).
                if (language != null && language.ToLower().Equals(""))
                {
                    return 5132;
                }
                return 4103;
            }
            if (region.Equals(""))
            {
                return 1062;
            }
            if (region.Equals(""))
            {
                return 4097;
            }
            if (region.Equals(""))
            {
                return 6145;
            }
            if (region.Equals(""))
            {
                return 6156;
            }
            if (region.Equals(""))
            {
                return 1071;
            }
            if (region.Equals(""))
            {
                return 1104;
            }
            if (region.Equals(""))
            {
                return 5124;
            }
            if (region.Equals(""))
            {
                return 1125;
            }
            if (region.Equals(""))
            {
                return 2058;
            }
            if (region.Equals(""))
            {
                return 1086;
            }
            if (region.Equals(""))
            {
                return 19466;
            }
            if (region.Equals(""))
            {
                return 1043;
            }
            if (region.Equals(""))
            {
                // This is the one single-language branch whose two results share a low byte: 2068
                // is 2048 + 20 and 1044 is 1024 + 20, so HasSamePrimaryId treats them as equal.
                if (language != null && language.ToLower().Equals(""))
                {
                    return 2068;
                }
                return 1044;
            }
            if (region.Equals(""))
            {
                return 5129;
            }
            if (region.Equals(""))
            {
                return 8193;
            }
            if (region.Equals(""))
            {
                return 6154;
            }
            if (region.Equals(""))
            {
                return 10250;
            }
            if (region.Equals(""))
            {
                return 13321;
            }
            if (region.Equals(""))
            {
                return 1056;
            }
            if (region.Equals(""))
            {
                return 1045;
            }
            if (region.Equals(""))
            {
                return 20490;
            }
            if (region.Equals(""))
            {
                return 2070;
            }
            if (region.Equals(""))
            {
                return 15370;
            }
            if (region.Equals(""))
            {
                return 16385;
            }
            if (region.Equals(""))
            {
                return 1048;
            }
            if (region.Equals(""))
            {
                // A match gives 1092 (low byte 68). A null or other language gives 1049 (low byte
                // 25), the id ToLcid uses for Russia.
                if (language != null && language.ToLower().Equals(""))
                {
                    return 1092;
                }
                return 1049;
            }
            if (region.Equals(""))
            {
                return 1025;
            }
            if (region.Equals(""))
            {
                return 1053;
            }
            if (region.Equals(""))
            {
                return 4100;
            }
            if (region.Equals(""))
            {
                return 1060;
            }
            if (region.Equals(""))
            {
                return 1051;
            }
            if (region.Equals(""))
            {
                // Script again keeps the low byte: 3098 and 2074 are both 26. A null or
                // non-matching script gives 2074.
                if (script != null && script.ToLower().Equals(""))
                {
                    return 3098;
                }
                return 2074;
            }
            if (region.Equals(""))
            {
                return 17418;
            }
            if (region.Equals(""))
            {
                // A match gives 10241, which FromLcid maps to Syria. A null or other language
                // gives 1114, for which FromLcid has no case, so it returns None.
                if (language != null && language.ToLower().Equals(""))
                {
                    return 10241;
                }
                return 1114;
            }
            if (region.Equals(""))
            {
                return 1054;
            }
            if (region.Equals(""))
            {
                return 7169;
            }
            if (region.Equals(""))
            {
                return 1055;
            }
            if (region.Equals(""))
            {
                return 11273;
            }
            if (region.Equals(""))
            {
                return 1028;
            }
            if (region.Equals(""))
            {
                return 1058;
            }
            if (region.Equals(""))
            {
                return 1033;
            }
            if (region.Equals(""))
            {
                return 14346;
            }
            if (region.Equals(""))
            {
                // 2115 and 1091 both have low byte 67, so this script choice changes only the
                // upper bits.
                if (script != null && script.ToLower().Equals(""))
                {
                    return 2115;
                }
                return 1091;
            }
            if (region.Equals(""))
            {
                return 8202;
            }
            if (region.Equals(""))
            {
                return 1066;
            }
            if (region.Equals(""))
            {
                return 9217;
            }
            if (region.Equals(""))
            {
                // A match gives 1078 (low byte 54). A null or other language gives 7177 (low byte
                // 9), which IsKnownLcid accepts.
                if (language != null && language.ToLower().Equals(""))
                {
                    return 1078;
                }
                return 7177;
            }
            if (region.Equals(""))
            {
                return 12297;
            }
        }
        // Reached when region is null, did not pass its first check, or matched no branch above.
        // Without a language there is nothing left to try, so 0 is returned. This also covers a
        // call where all three arguments are null.
        if (language == null || language.Equals(""))
        {
            return 0;
        }
        // This lowered value is compared in order, and the first match wins. Of the seventy ids
        // returned below, sixty-five are under 256, so for those the low byte is the whole value.
        // The other five, 1044, 2068, 3098, 2052 and 1077, are full ids with bits above the low
        // byte.
        language = language.ToLower();
        if (language.Equals(""))
        {
            return 54;
        }
        if (language.Equals(""))
        {
            return 1;
        }
        if (language.Equals(""))
        {
            return 44;
        }
        if (language.Equals(""))
        {
            return 35;
        }
        if (language.Equals(""))
        {
            return 2;
        }
        if (language.Equals(""))
        {
            return 3;
        }
        if (language.Equals(""))
        {
            return 5;
        }
        if (language.Equals(""))
        {
            return 6;
        }
        if (language.Equals(""))
        {
            return 7;
        }
        if (language.Equals(""))
        {
            return 101;
        }
        if (language.Equals(""))
        {
            return 8;
        }
        if (language.Equals(""))
        {
            return 9;
        }
        if (language.Equals(""))
        {
            return 10;
        }
        if (language.Equals(""))
        {
            return 37;
        }
        if (language.Equals(""))
        {
            return 45;
        }
        if (language.Equals(""))
        {
            return 56;
        }
        if (language.Equals(""))
        {
            return 41;
        }
        if (language.Equals(""))
        {
            return 11;
        }
        if (language.Equals(""))
        {
            return 12;
        }
        if (language.Equals(""))
        {
            return 86;
        }
        if (language.Equals(""))
        {
            return 71;
        }
        if (language.Equals(""))
        {
            return 13;
        }
        if (language.Equals(""))
        {
            return 57;
        }
        if (language.Equals(""))
        {
            return 26;
        }
        if (language.Equals(""))
        {
            return 14;
        }
        if (language.Equals(""))
        {
            return 43;
        }
        if (language.Equals(""))
        {
            return 33;
        }
        if (language.Equals(""))
        {
            return 15;
        }
        if (language.Equals(""))
        {
            return 16;
        }
        if (language.Equals(""))
        {
            return 17;
        }
        if (language.Equals(""))
        {
            return 55;
        }
        if (language.Equals(""))
        {
            return 63;
        }
        if (language.Equals(""))
        {
            return 75;
        }
        if (language.Equals(""))
        {
            return 18;
        }
        if (language.Equals(""))
        {
            return 87;
        }
        if (language.Equals(""))
        {
            return 64;
        }
        if (language.Equals(""))
        {
            return 38;
        }
        if (language.Equals(""))
        {
            return 39;
        }
        if (language.Equals(""))
        {
            return 47;
        }
        if (language.Equals(""))
        {
            return 62;
        }
        if (language.Equals(""))
        {
            return 78;
        }
        if (language.Equals(""))
        {
            return 80;
        }
        if (language.Equals(""))
        {
            return 20;
        }
        // The branch above returns 20, and this one returns 1044, whose low byte is also 20. Two
        // different language strings therefore give ids that HasSamePrimaryId considers equal.
        if (language.Equals(""))
        {
            return 1044;
        }
        if (language.Equals(""))
        {
            return 19;
        }
        // 2068 also has low byte 20. It is returned after the branch that returns 19, and it does
        // not share a low byte with 19.
        if (language.Equals(""))
        {
            return 2068;
        }
        if (language.Equals(""))
        {
            return 70;
        }
        if (language.Equals(""))
        {
            return 21;
        }
        if (language.Equals(""))
        {
            return 22;
        }
        if (language.Equals(""))
        {
            return 24;
        }
        if (language.Equals(""))
        {
            return 25;
        }
        if (language.Equals(""))
        {
            return 79;
        }
        if (language.Equals(""))
        {
            return 27;
        }
        if (language.Equals(""))
        {
            return 36;
        }
        if (language.Equals(""))
        {
            return 28;
        }
        // 3098 has low byte 26, matching the 26 returned several branches earlier.
        if (language.Equals(""))
        {
            return 3098;
        }
        if (language.Equals(""))
        {
            return 29;
        }
        if (language.Equals(""))
        {
            return 65;
        }
        if (language.Equals(""))
        {
            return 90;
        }
        if (language.Equals(""))
        {
            return 73;
        }
        if (language.Equals(""))
        {
            return 74;
        }
        if (language.Equals(""))
        {
            return 30;
        }
        if (language.Equals(""))
        {
            return 31;
        }
        if (language.Equals(""))
        {
            return 68;
        }
        if (language.Equals(""))
        {
            return 34;
        }
        if (language.Equals(""))
        {
            return 32;
        }
        if (language.Equals(""))
        {
            return 67;
        }
        if (language.Equals(""))
        {
            return 42;
        }
        // 2052 has low byte 4 and is one of the values IsValidSortId accepts.
        if (language.Equals(""))
        {
            return 2052;
        }
        // 1077 has low byte 53, which no other constant or return in this class uses.
        if (language.Equals(""))
        {
            return 1077;
        }
        // No language matched. The result is 0, the same no-match value ToLcid uses, which
        // FromLcid maps to None and GetCultureName maps to null.
        return 0;
    }
}
