/*
 * Converts KeyCode values to BorderCode values and classifies the results. MapTokenToCode looks a
 * key up in a fixed table and returns 4095 for any key the table lacks. IsValidToken reads
 * record.fsn() and record.fso(). It accepts that 4095 result, or a code that
 * FromExtendedPlatformKey turns into KeyCode 188, only for record kind 1. GetCodeName and
 * IsFunctionCode both cover the same BorderCode set, 136 through 175 without 166, so the two must
 * be edited together. All members are static and keep no state, so they can be called in any
 * order.
 */
using MellaRio.Core.Spreadsheet.Collections;
internal partial class CodeMapper
{
	/// <summary>
	/// Each case returns a fixed BorderCode. The table is not one formula, so a value cannot be
	/// worked out from its key: key 12 gives 2049, key 13 gives 10 and key 16 gives 187. Keys with
	/// no case drop through to the 4095 result at the end. These are 0, 2, 9, 39, 66, 67, 72, 126,
	/// 152, 161 to 175, and anything above 181. No value returned here lies in 136 to 175, so a
	/// code from this method never passes IsFunctionCode.
	/// </summary>
	internal static BorderCode MapTokenToCode(KeyCode key)
	{
		switch (key)
		{
		case (KeyCode)1:
			return (BorderCode)20;
		case (KeyCode)3:
			return (BorderCode)5;
		case (KeyCode)4:
			return (BorderCode)6;
		case (KeyCode)5:
			return (BorderCode)1;
		case (KeyCode)6:
			return (BorderCode)4;
		case (KeyCode)7:
			return (BorderCode)7;
		case (KeyCode)8:
			return (BorderCode)8;
		case (KeyCode)10:
			return (BorderCode)56;
		case (KeyCode)11:
			return (BorderCode)9;
		// Values from 2049 upward are handed out in key order without gaps, from 2049 for key 12
		// to 2076 for key 181. A new entry in that range would shift or collide with this run.
		case (KeyCode)12:
			return (BorderCode)2049;
		case (KeyCode)13:
			return (BorderCode)10;
		case (KeyCode)14:
			return (BorderCode)2050;
		case (KeyCode)15:
			return (BorderCode)2051;
		case (KeyCode)16:
			return (BorderCode)187;
		case (KeyCode)17:
			return (BorderCode)12;
		case (KeyCode)18:
			return (BorderCode)2052;
		case (KeyCode)19:
			return (BorderCode)2053;
		case (KeyCode)20:
			return (BorderCode)58;
		case (KeyCode)21:
			return (BorderCode)2054;
		case (KeyCode)22:
			return (BorderCode)2055;
		case (KeyCode)23:
			return (BorderCode)59;
		case (KeyCode)24:
			return (BorderCode)92;
		case (KeyCode)25:
			return (BorderCode)60;
		case (KeyCode)26:
			return (BorderCode)2;
		case (KeyCode)27:
			return (BorderCode)2056;
		case (KeyCode)28:
			return (BorderCode)2057;
		case (KeyCode)29:
			return (BorderCode)2058;
		case (KeyCode)30:
			return (BorderCode)2059;
		case (KeyCode)31:
			return (BorderCode)2060;
		case (KeyCode)32:
			return (BorderCode)2061;
		case (KeyCode)33:
			return (BorderCode)2062;
		case (KeyCode)34:
			return (BorderCode)21;
		case (KeyCode)35:
			return (BorderCode)3;
		case (KeyCode)36:
			return (BorderCode)2063;
		case (KeyCode)37:
			return (BorderCode)15;
		case (KeyCode)38:
			return (BorderCode)55;
		// Key 39 has no case and so maps to 4095.
		case (KeyCode)40:
			return (BorderCode)2064;
		case (KeyCode)41:
			return (BorderCode)95;
		case (KeyCode)42:
			return (BorderCode)23;
		case (KeyCode)43:
			return (BorderCode)57;
		case (KeyCode)44:
			return (BorderCode)13;
		case (KeyCode)45:
			return (BorderCode)66;
		case (KeyCode)46:
			return (BorderCode)68;
		case (KeyCode)47:
			return (BorderCode)67;
		case (KeyCode)48:
			return (BorderCode)93;
		case (KeyCode)49:
			return (BorderCode)94;
		case (KeyCode)50:
			return (BorderCode)90;
		case (KeyCode)51:
			return (BorderCode)69;
		case (KeyCode)52:
			return (BorderCode)70;
		case (KeyCode)53:
			return (BorderCode)89;
		case (KeyCode)54:
			return (BorderCode)182;
		// Keys 55 to 62 map to key plus 21, so key 55 gives 76 and key 62 gives 83.
		case (KeyCode)55:
			return (BorderCode)76;
		case (KeyCode)56:
			return (BorderCode)77;
		case (KeyCode)57:
			return (BorderCode)78;
		case (KeyCode)58:
			return (BorderCode)79;
		case (KeyCode)59:
			return (BorderCode)80;
		case (KeyCode)60:
			return (BorderCode)81;
		case (KeyCode)61:
			return (BorderCode)82;
		case (KeyCode)62:
			return (BorderCode)83;
		case (KeyCode)63:
			return (BorderCode)91;
		case (KeyCode)64:
			return (BorderCode)101;
		case (KeyCode)65:
			return (BorderCode)99;
		// Keys 66 and 67 have no case and map to 4095.
		case (KeyCode)68:
			return (BorderCode)102;
		case (KeyCode)69:
			return (BorderCode)103;
		case (KeyCode)70:
			return (BorderCode)104;
		case (KeyCode)71:
			return (BorderCode)105;
		case (KeyCode)73:
			return (BorderCode)16;
		case (KeyCode)74:
			return (BorderCode)22;
		case (KeyCode)75:
			return (BorderCode)73;
		case (KeyCode)76:
			return (BorderCode)74;
		case (KeyCode)77:
			return (BorderCode)183;
		case (KeyCode)78:
			return (BorderCode)184;
		case (KeyCode)79:
			return (BorderCode)96;
		case (KeyCode)80:
			return (BorderCode)71;
		case (KeyCode)81:
			return (BorderCode)72;
		case (KeyCode)82:
			return (BorderCode)65;
		case (KeyCode)83:
			return (BorderCode)84;
		// Keys 84 to 88 take the consecutive codes 2065 to 2069.
		case (KeyCode)84:
			return (BorderCode)2065;
		case (KeyCode)85:
			return (BorderCode)2066;
		case (KeyCode)86:
			return (BorderCode)2067;
		case (KeyCode)87:
			return (BorderCode)2068;
		case (KeyCode)88:
			return (BorderCode)2069;
		case (KeyCode)89:
			return (BorderCode)19;
		case (KeyCode)90:
			return (BorderCode)85;
		case (KeyCode)91:
			return (BorderCode)86;
		case (KeyCode)92:
			return (BorderCode)87;
		case (KeyCode)93:
			return (BorderCode)88;
		case (KeyCode)94:
			return (BorderCode)185;
		case (KeyCode)95:
			return (BorderCode)186;
		// Keys 96 to 116 mostly map to key minus 64, so key 100 gives 36. Keys 105 and 111 are the
		// exceptions and jump to 178 and 180. As a result, 41 and 47 are never produced in this
		// run.
		case (KeyCode)96:
			return (BorderCode)32;
		case (KeyCode)97:
			return (BorderCode)33;
		case (KeyCode)98:
			return (BorderCode)34;
		case (KeyCode)99:
			return (BorderCode)35;
		case (KeyCode)100:
			return (BorderCode)36;
		case (KeyCode)101:
			return (BorderCode)37;
		case (KeyCode)102:
			return (BorderCode)38;
		case (KeyCode)103:
			return (BorderCode)39;
		case (KeyCode)104:
			return (BorderCode)40;
		case (KeyCode)105:
			return (BorderCode)178;
		case (KeyCode)106:
			return (BorderCode)42;
		case (KeyCode)107:
			return (BorderCode)43;
		case (KeyCode)108:
			return (BorderCode)44;
		case (KeyCode)109:
			return (BorderCode)45;
		case (KeyCode)110:
			return (BorderCode)46;
		case (KeyCode)111:
			return (BorderCode)180;
		case (KeyCode)112:
			return (BorderCode)48;
		case (KeyCode)113:
			return (BorderCode)49;
		case (KeyCode)114:
			return (BorderCode)50;
		case (KeyCode)115:
			return (BorderCode)51;
		case (KeyCode)116:
			return (BorderCode)52;
		case (KeyCode)117:
			return (BorderCode)61;
		case (KeyCode)118:
			return (BorderCode)62;
		case (KeyCode)119:
			return (BorderCode)63;
		case (KeyCode)120:
			return (BorderCode)106;
		case (KeyCode)121:
			return (BorderCode)2070;
		case (KeyCode)122:
			return (BorderCode)53;
		case (KeyCode)123:
			return (BorderCode)54;
		case (KeyCode)124:
			return (BorderCode)107;
		case (KeyCode)125:
			return (BorderCode)108;
		case (KeyCode)127:
			return (BorderCode)97;
		case (KeyCode)128:
			return (BorderCode)98;
		case (KeyCode)129:
			return (BorderCode)64;
		case (KeyCode)130:
			return (BorderCode)188;
		case (KeyCode)131:
			return (BorderCode)11;
		// Keys 132 to 158 map to key minus 23, so key 140 gives 117. Key 152 has no case, so 129
		// is never produced here. Keys 159 and 160 then break the pattern with 176 and 177.
		case (KeyCode)132:
			return (BorderCode)109;
		case (KeyCode)133:
			return (BorderCode)110;
		case (KeyCode)134:
			return (BorderCode)111;
		case (KeyCode)135:
			return (BorderCode)112;
		case (KeyCode)136:
			return (BorderCode)113;
		case (KeyCode)137:
			return (BorderCode)114;
		case (KeyCode)138:
			return (BorderCode)115;
		case (KeyCode)139:
			return (BorderCode)116;
		case (KeyCode)140:
			return (BorderCode)117;
		case (KeyCode)141:
			return (BorderCode)118;
		case (KeyCode)142:
			return (BorderCode)119;
		case (KeyCode)143:
			return (BorderCode)120;
		case (KeyCode)144:
			return (BorderCode)121;
		case (KeyCode)145:
			return (BorderCode)122;
		case (KeyCode)146:
			return (BorderCode)123;
		case (KeyCode)147:
			return (BorderCode)124;
		case (KeyCode)148:
			return (BorderCode)125;
		case (KeyCode)149:
			return (BorderCode)126;
		case (KeyCode)150:
			return (BorderCode)127;
		case (KeyCode)151:
			return (BorderCode)128;
		case (KeyCode)153:
			return (BorderCode)130;
		case (KeyCode)154:
			return (BorderCode)131;
		case (KeyCode)155:
			return (BorderCode)132;
		case (KeyCode)156:
			return (BorderCode)133;
		case (KeyCode)157:
			return (BorderCode)134;
		case (KeyCode)158:
			return (BorderCode)135;
		case (KeyCode)159:
			return (BorderCode)176;
		case (KeyCode)160:
			return (BorderCode)177;
		// Keys 176 to 181 take the consecutive codes 2071 to 2076, the top of the 2049-based run.
		case (KeyCode)176:
			return (BorderCode)2071;
		case (KeyCode)177:
			return (BorderCode)2072;
		case (KeyCode)178:
			return (BorderCode)2073;
		case (KeyCode)179:
			return (BorderCode)2074;
		case (KeyCode)180:
			return (BorderCode)2075;
		case (KeyCode)181:
			return (BorderCode)2076;
		}
		// Fallback for every unlisted key. It lies above the largest mapped value, 2076, so it
		// cannot be confused with a real mapping. IsValidToken tests for it.
		return (BorderCode)4095;
	}
	/// <summary>
	/// Decides validity from the record's kind and code together. The kind check runs first, and
	/// the code check narrows things only for codes treated as unmapped.
	/// </summary>
	internal static bool IsValidToken(RecordBase record)
	{
		// Kind 8 is rejected before the code is read, so no code can make such a record valid.
		if (record.fsn() == (RecordKind3)8)
		{
			return false;
		}
		// The || short-circuits, so FromExtendedPlatformKey is called only when fso() is not
		// already 4095. In both cases the record passes only as kind 1. For example, a kind 2
		// record with code 4095 returns false.
		if (record.fso() == (BorderCode)4095 || FromExtendedPlatformKey(record.fso()) == (KeyCode)188)
		{
			return record.fsn() == (RecordKind3)1;
		}
		// Any other code is accepted for every kind except 8.
		return true;
	}
	/// <summary>
	/// Returns a string only for codes 136 to 175 other than 166, which is exactly the set where
	/// IsFunctionCode is true. Every case makes the same call to RecordTableEnumerator.b with 15 as
	/// the second argument, and only the first argument differs.
	/// </summary>
	internal static string GetCodeName(BorderCode code)
	{
		switch (code)
		{
		// Several codes pass identical arguments and so produce equal results. Codes 136, 154 and
		// 167 share one pair, and 145, 156 and 163 share another.
		case (BorderCode)136:
			return RecordTableEnumerator.b("\ufffc\ufffe", 15);
		case (BorderCode)137:
			return RecordTableEnumerator.b("\ufffc\uffe2", 15);
		case (BorderCode)138:
			return RecordTableEnumerator.b("\ufffc\u0002", 15);
		case (BorderCode)139:
			return RecordTableEnumerator.b("\ufffd\u0032", 15);
		case (BorderCode)140:
			return RecordTableEnumerator.b("\ufffc\ufff2", 15);
		case (BorderCode)141:
			return RecordTableEnumerator.b("\ufffc\uffe0", 15);
		case (BorderCode)142:
			return RecordTableEnumerator.b("\ufffc\ufff8", 15);
		case (BorderCode)143:
			return RecordTableEnumerator.b("\ufffc\ufffa", 15);
		case (BorderCode)144:
			return RecordTableEnumerator.b("\ufffc\ufff6", 15);
		case (BorderCode)145:
			return RecordTableEnumerator.b("\ufffc\uffee", 15);
		case (BorderCode)146:
			return RecordTableEnumerator.b("\ufffc\u0006", 15);
		case (BorderCode)147:
			return RecordTableEnumerator.b("\ufffc\ufff4", 15);
		case (BorderCode)148:
			return RecordTableEnumerator.b("\ufffc\u0026", 15);
		case (BorderCode)149:
			return RecordTableEnumerator.b("\ufffc\u0008", 15);
		case (BorderCode)150:
			return RecordTableEnumerator.b("\ufffc\ufffc", 15);
		case (BorderCode)151:
			return RecordTableEnumerator.b("\ufffc\uffea", 15);
		case (BorderCode)152:
			return RecordTableEnumerator.b("\ufffc\ufff0", 15);
		case (BorderCode)153:
			return RecordTableEnumerator.b("\ufffc\uffe6", 15);
		case (BorderCode)154:
			return RecordTableEnumerator.b("\ufffc\ufffe", 15);
		case (BorderCode)155:
			return RecordTableEnumerator.b("\ufffc\uffe4", 15);
		case (BorderCode)156:
			return RecordTableEnumerator.b("\ufffc\uffee", 15);
		case (BorderCode)157:
			return RecordTableEnumerator.b("\ufffc\uffe8", 15);
		case (BorderCode)158:
			return RecordTableEnumerator.b("\ufffc\uffec", 15);
		case (BorderCode)159:
			return RecordTableEnumerator.b("\ufffd\u0000", 15);
		case (BorderCode)160:
			return RecordTableEnumerator.b("\ufffc\ufff6", 15);
		case (BorderCode)161:
			return RecordTableEnumerator.b("\ufffc\ufff4", 15);
		case (BorderCode)162:
			return RecordTableEnumerator.b("\ufffc\uffe2", 15);
		case (BorderCode)163:
			return RecordTableEnumerator.b("\ufffc\uffee", 15);
		case (BorderCode)164:
			return RecordTableEnumerator.b("\ufffc\uffe6", 15);
		case (BorderCode)165:
			return RecordTableEnumerator.b("\ufffc\uffe0", 15);
		// Code 166 has no case here, so it gets the empty result, matching its false in
		// IsFunctionCode.
		case (BorderCode)167:
			return RecordTableEnumerator.b("\ufffc\ufffe", 15);
		case (BorderCode)168:
			return RecordTableEnumerator.b("\ufffc\ufff2", 15);
		case (BorderCode)169:
			return RecordTableEnumerator.b("\ufffc\ufff8", 15);
		case (BorderCode)170:
			return RecordTableEnumerator.b("\ufffc\ufff2", 15);
		case (BorderCode)171:
			return RecordTableEnumerator.b("\ufffc\u0006", 15);
		case (BorderCode)172:
			return RecordTableEnumerator.b("\ufffc\ufff0", 15);
		case (BorderCode)173:
			return RecordTableEnumerator.b("\ufffd\u0008", 15);
		case (BorderCode)174:
			return RecordTableEnumerator.b("\ufffc\u000a", 15);
		case (BorderCode)175:
			return RecordTableEnumerator.b("\ufffc\ufff0", 15);
		}
		// Codes below 136, above 175, and 166 all return an empty string.
		return "";
	}
	/// <summary>
	/// True for codes 136 to 175 except 166, and false for everything else. Any code added to or
	/// removed from this set needs the same change in GetCodeName.
	/// </summary>
	internal static bool IsFunctionCode(BorderCode code)
	{
		switch (code)
		{
		case (BorderCode)136:
		case (BorderCode)137:
		case (BorderCode)138:
		case (BorderCode)139:
		case (BorderCode)140:
		case (BorderCode)141:
		case (BorderCode)142:
		case (BorderCode)143:
		case (BorderCode)144:
		case (BorderCode)145:
		case (BorderCode)146:
		case (BorderCode)147:
		case (BorderCode)148:
		case (BorderCode)149:
		case (BorderCode)150:
		case (BorderCode)151:
		case (BorderCode)152:
		case (BorderCode)153:
		case (BorderCode)154:
		case (BorderCode)155:
		case (BorderCode)156:
		case (BorderCode)157:
		case (BorderCode)158:
		case (BorderCode)159:
		case (BorderCode)160:
		case (BorderCode)161:
		case (BorderCode)162:
		case (BorderCode)163:
		case (BorderCode)164:
		case (BorderCode)165:
		case (BorderCode)167:
		case (BorderCode)168:
		case (BorderCode)169:
		case (BorderCode)170:
		case (BorderCode)171:
		case (BorderCode)172:
		case (BorderCode)173:
		case (BorderCode)174:
		case (BorderCode)175:
			return true;
		// The explicit false for 166 gives the same result as the default below. It marks the
		// single gap inside the 136 to 175 run.
		case (BorderCode)166:
			return false;
		}
		return false;
	}
}
