internal partial class CodeTranslator
{
	/// <summary>
	/// Translates an ElementProperty into a FormatCode through a fixed lookup table, one case per
	/// mapped property. The table does not keep order: property 1 gives 20, 5 gives 1 and 12 gives
	/// 2049, so no formula replaces it and a new pair must be added as its own case. Every property
	/// without its own return, listed or not, ends at the default and yields 4095. CanReadToken
	/// treats 4095 as the style that has no usable code.
	/// </summary>
	internal static FormatCode ToCode(ElementProperty property)
	{
		// C# enums accept any value of their underlying type, so a cast number that no enum member
		// names still reaches this switch and lands in the default branch instead of throwing.
		switch (property)
		{
		case (ElementProperty)1:
			return (FormatCode)20;
		case (ElementProperty)3:
			return (FormatCode)5;
		case (ElementProperty)4:
			return (FormatCode)6;
		case (ElementProperty)5:
			return (FormatCode)1;
		case (ElementProperty)6:
			return (FormatCode)4;
		case (ElementProperty)7:
			return (FormatCode)7;
		case (ElementProperty)8:
			return (FormatCode)8;
		case (ElementProperty)10:
			return (FormatCode)56;
		case (ElementProperty)11:
			return (FormatCode)9;
		// Some properties map into a separate block from 2049 upward instead of the low range.
		// Here property 12 gives 2049, 14 gives 2050 and 15 gives 2051, and the block continues to
		// 2076 further down.
		case (ElementProperty)12:
			return (FormatCode)2049;
		case (ElementProperty)13:
			return (FormatCode)10;
		case (ElementProperty)14:
			return (FormatCode)2050;
		case (ElementProperty)15:
			return (FormatCode)2051;
		case (ElementProperty)16:
			return (FormatCode)187;
		case (ElementProperty)17:
			return (FormatCode)12;
		case (ElementProperty)18:
			return (FormatCode)2052;
		case (ElementProperty)19:
			return (FormatCode)2053;
		case (ElementProperty)20:
			return (FormatCode)58;
		case (ElementProperty)21:
			return (FormatCode)2054;
		case (ElementProperty)22:
			return (FormatCode)2055;
		case (ElementProperty)23:
			return (FormatCode)59;
		case (ElementProperty)24:
			return (FormatCode)92;
		case (ElementProperty)25:
			return (FormatCode)60;
		case (ElementProperty)26:
			return (FormatCode)2;
		case (ElementProperty)27:
			return (FormatCode)2056;
		case (ElementProperty)28:
			return (FormatCode)2057;
		case (ElementProperty)29:
			return (FormatCode)2058;
		case (ElementProperty)30:
			return (FormatCode)2059;
		case (ElementProperty)31:
			return (FormatCode)2060;
		case (ElementProperty)32:
			return (FormatCode)2061;
		case (ElementProperty)33:
			return (FormatCode)2062;
		case (ElementProperty)34:
			return (FormatCode)21;
		case (ElementProperty)35:
			return (FormatCode)3;
		case (ElementProperty)36:
			return (FormatCode)2063;
		case (ElementProperty)37:
			return (FormatCode)15;
		case (ElementProperty)38:
			return (FormatCode)55;
		case (ElementProperty)40:
			return (FormatCode)2064;
		case (ElementProperty)41:
			return (FormatCode)95;
		case (ElementProperty)42:
			return (FormatCode)23;
		case (ElementProperty)43:
			return (FormatCode)57;
		case (ElementProperty)44:
			return (FormatCode)13;
		case (ElementProperty)45:
			return (FormatCode)66;
		case (ElementProperty)46:
			return (FormatCode)68;
		case (ElementProperty)47:
			return (FormatCode)67;
		case (ElementProperty)48:
			return (FormatCode)93;
		case (ElementProperty)49:
			return (FormatCode)94;
		case (ElementProperty)50:
			return (FormatCode)90;
		case (ElementProperty)51:
			return (FormatCode)69;
		case (ElementProperty)52:
			return (FormatCode)70;
		case (ElementProperty)53:
			return (FormatCode)89;
		case (ElementProperty)54:
			return (FormatCode)182;
		case (ElementProperty)55:
			return (FormatCode)76;
		case (ElementProperty)56:
			return (FormatCode)77;
		case (ElementProperty)57:
			return (FormatCode)78;
		case (ElementProperty)58:
			return (FormatCode)79;
		case (ElementProperty)59:
			return (FormatCode)80;
		case (ElementProperty)60:
			return (FormatCode)81;
		case (ElementProperty)61:
			return (FormatCode)82;
		case (ElementProperty)62:
			return (FormatCode)83;
		case (ElementProperty)63:
			return (FormatCode)91;
		case (ElementProperty)64:
			return (FormatCode)101;
		case (ElementProperty)65:
			return (FormatCode)99;
		// Properties 66 and 67 have no case of their own here; they are listed further down and
		// fall through to 4095.
		case (ElementProperty)68:
			return (FormatCode)102;
		case (ElementProperty)69:
			return (FormatCode)103;
		case (ElementProperty)70:
			return (FormatCode)104;
		case (ElementProperty)71:
			return (FormatCode)105;
		case (ElementProperty)73:
			return (FormatCode)16;
		case (ElementProperty)74:
			return (FormatCode)22;
		case (ElementProperty)75:
			return (FormatCode)73;
		case (ElementProperty)76:
			return (FormatCode)74;
		case (ElementProperty)77:
			return (FormatCode)183;
		case (ElementProperty)78:
			return (FormatCode)184;
		case (ElementProperty)79:
			return (FormatCode)96;
		case (ElementProperty)80:
			return (FormatCode)71;
		case (ElementProperty)81:
			return (FormatCode)72;
		case (ElementProperty)82:
			return (FormatCode)65;
		case (ElementProperty)83:
			return (FormatCode)84;
		case (ElementProperty)84:
			return (FormatCode)2065;
		case (ElementProperty)85:
			return (FormatCode)2066;
		case (ElementProperty)86:
			return (FormatCode)2067;
		case (ElementProperty)87:
			return (FormatCode)2068;
		case (ElementProperty)88:
			return (FormatCode)2069;
		case (ElementProperty)89:
			return (FormatCode)19;
		case (ElementProperty)90:
			return (FormatCode)85;
		case (ElementProperty)91:
			return (FormatCode)86;
		case (ElementProperty)92:
			return (FormatCode)87;
		case (ElementProperty)93:
			return (FormatCode)88;
		case (ElementProperty)94:
			return (FormatCode)185;
		case (ElementProperty)95:
			return (FormatCode)186;
		case (ElementProperty)96:
			return (FormatCode)32;
		case (ElementProperty)97:
			return (FormatCode)33;
		case (ElementProperty)98:
			return (FormatCode)34;
		case (ElementProperty)99:
			return (FormatCode)35;
		case (ElementProperty)100:
			return (FormatCode)36;
		case (ElementProperty)101:
			return (FormatCode)37;
		case (ElementProperty)102:
			return (FormatCode)38;
		case (ElementProperty)103:
			return (FormatCode)39;
		case (ElementProperty)104:
			return (FormatCode)40;
		case (ElementProperty)105:
			return (FormatCode)178;
		case (ElementProperty)106:
			return (FormatCode)42;
		case (ElementProperty)107:
			return (FormatCode)43;
		case (ElementProperty)108:
			return (FormatCode)44;
		case (ElementProperty)109:
			return (FormatCode)45;
		case (ElementProperty)110:
			return (FormatCode)46;
		case (ElementProperty)111:
			return (FormatCode)180;
		case (ElementProperty)112:
			return (FormatCode)48;
		case (ElementProperty)113:
			return (FormatCode)49;
		case (ElementProperty)114:
			return (FormatCode)50;
		case (ElementProperty)115:
			return (FormatCode)51;
		case (ElementProperty)116:
			return (FormatCode)52;
		case (ElementProperty)117:
			return (FormatCode)61;
		case (ElementProperty)118:
			return (FormatCode)62;
		case (ElementProperty)119:
			return (FormatCode)63;
		case (ElementProperty)120:
			return (FormatCode)106;
		case (ElementProperty)121:
			return (FormatCode)2070;
		case (ElementProperty)122:
			return (FormatCode)53;
		case (ElementProperty)123:
			return (FormatCode)54;
		case (ElementProperty)124:
			return (FormatCode)107;
		case (ElementProperty)125:
			return (FormatCode)108;
		case (ElementProperty)127:
			return (FormatCode)97;
		case (ElementProperty)128:
			return (FormatCode)98;
		case (ElementProperty)129:
			return (FormatCode)64;
		case (ElementProperty)130:
			return (FormatCode)188;
		case (ElementProperty)131:
			return (FormatCode)11;
		case (ElementProperty)132:
			return (FormatCode)109;
		case (ElementProperty)133:
			return (FormatCode)110;
		case (ElementProperty)134:
			return (FormatCode)111;
		case (ElementProperty)135:
			return (FormatCode)112;
		case (ElementProperty)136:
			return (FormatCode)113;
		case (ElementProperty)137:
			return (FormatCode)114;
		case (ElementProperty)138:
			return (FormatCode)115;
		case (ElementProperty)139:
			return (FormatCode)116;
		case (ElementProperty)140:
			return (FormatCode)117;
		case (ElementProperty)141:
			return (FormatCode)118;
		case (ElementProperty)142:
			return (FormatCode)119;
		case (ElementProperty)143:
			return (FormatCode)120;
		case (ElementProperty)144:
			return (FormatCode)121;
		case (ElementProperty)145:
			return (FormatCode)122;
		case (ElementProperty)146:
			return (FormatCode)123;
		case (ElementProperty)147:
			return (FormatCode)124;
		case (ElementProperty)148:
			return (FormatCode)125;
		case (ElementProperty)149:
			return (FormatCode)126;
		case (ElementProperty)150:
			return (FormatCode)127;
		case (ElementProperty)151:
			return (FormatCode)128;
		// Property 152 is skipped between 151 and 153, so the results jump from 128 to 130.
		case (ElementProperty)153:
			return (FormatCode)130;
		case (ElementProperty)154:
			return (FormatCode)131;
		case (ElementProperty)155:
			return (FormatCode)132;
		case (ElementProperty)156:
			return (FormatCode)133;
		case (ElementProperty)157:
			return (FormatCode)134;
		case (ElementProperty)158:
			return (FormatCode)135;
		case (ElementProperty)159:
			return (FormatCode)176;
		case (ElementProperty)160:
			return (FormatCode)177;
		// Properties 176 to 181 map one-to-one onto the consecutive codes 2071 to 2076, so
		// property 178 gives 2073.
		case (ElementProperty)176:
			return (FormatCode)2071;
		case (ElementProperty)177:
			return (FormatCode)2072;
		case (ElementProperty)178:
			return (FormatCode)2073;
		case (ElementProperty)179:
			return (FormatCode)2074;
		case (ElementProperty)180:
			return (FormatCode)2075;
		case (ElementProperty)181:
			return (FormatCode)2076;
		// These properties are named only so that they fall through to the default. They produce
		// exactly the same 4095 as a property that is not listed anywhere, such as 182 or 0.
		case (ElementProperty)2:
		case (ElementProperty)9:
		case (ElementProperty)39:
		case (ElementProperty)66:
		case (ElementProperty)67:
		case (ElementProperty)72:
		case (ElementProperty)126:
		case (ElementProperty)152:
		case (ElementProperty)161:
		case (ElementProperty)162:
		case (ElementProperty)163:
		case (ElementProperty)164:
		case (ElementProperty)165:
		case (ElementProperty)166:
		case (ElementProperty)167:
		case (ElementProperty)168:
		case (ElementProperty)169:
		case (ElementProperty)170:
		case (ElementProperty)171:
		case (ElementProperty)172:
		case (ElementProperty)173:
		case (ElementProperty)174:
		case (ElementProperty)175:
		// 4095 is the shared result for every unmapped property. Changing it here would also
		// change which shapes CanReadToken treats as having no style code.
		default:
			return (FormatCode)4095;
		}
	}

	/// <summary>
	/// Decides from a shape's alignment and style whether the method answers true. Alignment 8
	/// always gives false, before the style is read. If the style is 4095 or its alternate
	/// translation is 188, the answer depends on alignment alone and is true only for alignment 1.
	/// Every other combination gives true. Examples: alignment 1 with style 4095 gives true,
	/// alignment 3 with style 4095 gives false, and alignment 3 with style 20 whose alternate is
	/// not 188 gives true.
	/// </summary>
	internal static bool CanReadToken(DrawingShape shape)
	{
		// This check must come first, because alignment 8 has to give false even when the style
		// would otherwise allow the shape.
		if (shape.GetAlignment() == (NodeKind)8)
		{
			return false;
		}
		// The || short-circuits, so ToSourceCodeAlternate is called only when the style is not
		// 4095.
		if (shape.GetStyle() == (FormatCode)4095 || ToSourceCodeAlternate(shape.GetStyle()) == (ElementProperty)188)
		{
			// GetAlignment is called a second time rather than cached, so the result relies on the
			// shape returning the same alignment on both calls.
			return shape.GetAlignment() == (NodeKind)1;
		}
		return true;
	}

	/// <summary>
	/// Returns a name for each code from 136 to 175 except 166. Each name is produced at call time
	/// by passing a stored string and the key to RecordTableEnumerator.b, so the literals in this
	/// method are not the returned names. Any other code returns an empty string without calling b.
	/// The set of codes handled here is exactly the set for which IsTerminalCode returns true, so
	/// adding a code to one method means adding it to the other.
	/// </summary>
	internal static string CodeToName(FormatCode code)
	{
		// All cases in this method share key 16. GetErrorMessage passes 15 for its own strings, so
		// a string moved from one method to the other would not come out the same.
		int key = 16;
		switch (code)
		{
		case (FormatCode)136:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("サ渀mì", key);
		case (FormatCode)137:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("æきさ尀そ栠mばは唾技う", key);
		case (FormatCode)138:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ÿしレはテあ囹圉囸囥囚囩囃囝囉囜囖囙囒", key);
		case (FormatCode)139:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ÿは国囥囻囱囹囧囨囗囏囚", key);
		case (FormatCode)140:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("テセ囥trlcやらほ唿ĆリIDE畕ワSセ暋8", key);
		case (FormatCode)141:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("きぐあぱ丶ぐ泐沼園は", key);
		case (FormatCode)142:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ÿは囮囶団囿囩図囱囯困図囗囍囔囀囏囑囉囀", key);
		case (FormatCode)143:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ç扑扃m団囯囕囎囑囔囓囆", key);
		case (FormatCode)144:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ぺ悩Ĉジqあせ幰幆囹囷囪囮団団", key);
		case (FormatCode)145:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ÿしレはテナný囗囝囌囦", key);
		case (FormatCode)146:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ÿこ原囆囯囬囷囦囋囝囚囌囍囘囕囄囓囂囁囐", key);
		case (FormatCode)147:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("モ学囆围囲囵囧図囱囻囎囗囑囖囜囍囘囕", key);
		case (FormatCode)148:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("な固けか唔囼囡囻因囨囫囹囗囖囕囜囍囘囕", key);
		case (FormatCode)149:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ã梓囁囨図図园囱囫囦困园囤囏囚囌囍囘囕囏", key);
		case (FormatCode)150:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ÿ囿囚囌囔囅図园囬囷囦园囱囨囗囏囚囌囍囘囕", key);
		case (FormatCode)151:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("サ渀mì囎囍囄囆", key);
		case (FormatCode)152:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("æき<ÿ囔囬囱囷囧囏囍囄囌捿丽囉囀囏囑囉囀", key);
		case (FormatCode)153:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("げえℽ囮囥囻囱囹囧囨困囩図囗囚囌囍囘囕", key);
		case (FormatCode)154:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ズあ<囩囥囻囱囹囧囨困囩図囗囓囎囉囋囊囃囎囿囙囏囄囑囀", key);
		case (FormatCode)155:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ホの因団囱囯囝囯囤囨囗囍囔囀囏囑囉囀", key);
		case (FormatCode)156:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ミが困囪囯困囩囲囤园囷囤囹囈囘囙囓囝囜捿丽囅囋囔囀囏囑囉囀", key);
		case (FormatCode)157:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ほ唿ĆリID曄地 wはれ丏払捿丽汁Č曳体棑囈囀", key);
		case (FormatCode)158:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ç扑扃m囊囈囋囅", key);
		case (FormatCode)159:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ソて囚泑尀囪戤", key);
		case (FormatCode)160:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("òこし唒ħこ曼晜", key);
		case (FormatCode)161:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ĝ打尀ユ囇囀囑囃", key);
		case (FormatCode)162:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ム倅囷囱囸囨国囷囹囈囘囙囓囝", key);
		case (FormatCode)163:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case (FormatCode)164:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case (FormatCode)165:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		// Code 166 has no case and goes to the default, in line with IsTerminalCode returning
		// false for it.
		case (FormatCode)167:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("å囩囲囪囥囻囱囹囧囨囗圔", key);
		case (FormatCode)168:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ノき囁ĎĔì囝囬固囷园囤囘囙囓囝", key);
		case (FormatCode)169:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ゑ婽婟婬婽婖婃婿婎婞婗婻尰帒囎回囐囝囚囃囇囨囝囈囜囗", key);
		case (FormatCode)170:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("å囩囲囪囥囻囱囹囧囨囗圔", key);
		case (FormatCode)171:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ã梓囁囨図図园囱囫囯囜", key);
		case (FormatCode)172:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ợ泍敊へ囻囜ܜ囿囷囪囮団団囔囒囆囜", key);
		case (FormatCode)173:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("å囩囲囪囥囓困囸図囸囈囏囪囿囬団囥囼囪困圗", key);
		case (FormatCode)174:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ムオナソらルわヿワ囤尮囼囮", key);
		case (FormatCode)175:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("æきÿ囸囹囲囿囘囋囑囃囅囏囒囑", key);
		// Unknown codes get an empty string rather than null, so callers can use the result
		// without a null check.
		default:
			return "";
		}
	}

	/// <summary>
	/// Reports whether a code belongs to the group 136 to 175, leaving out 166. This is the same
	/// set that CodeToName gives names for, so a true result here means CodeToName has a case for
	/// the code. Example: 150 gives true, 166 gives false and 20 gives false.
	/// </summary>
	internal static bool IsTerminalCode(FormatCode code)
	{
		switch (code)
		{
		// These consecutive cases share a single return true, so a new code in the group needs one
		// more label here plus a matching case in CodeToName.
		case (FormatCode)136:
		case (FormatCode)137:
		case (FormatCode)138:
		case (FormatCode)139:
		case (FormatCode)140:
		case (FormatCode)141:
		case (FormatCode)142:
		case (FormatCode)143:
		case (FormatCode)144:
		case (FormatCode)145:
		case (FormatCode)146:
		case (FormatCode)147:
		case (FormatCode)148:
		case (FormatCode)149:
		case (FormatCode)150:
		case (FormatCode)151:
		case (FormatCode)152:
		case (FormatCode)153:
		case (FormatCode)154:
		case (FormatCode)155:
		case (FormatCode)156:
		case (FormatCode)157:
		case (FormatCode)158:
		case (FormatCode)159:
		case (FormatCode)160:
		case (FormatCode)161:
		case (FormatCode)162:
		case (FormatCode)163:
		case (FormatCode)164:
		case (FormatCode)165:
		case (FormatCode)167:
		case (FormatCode)168:
		case (FormatCode)169:
		case (FormatCode)170:
		case (FormatCode)171:
		case (FormatCode)172:
		case (FormatCode)173:
		case (FormatCode)174:
		case (FormatCode)175:
			return true;
		// 166 sits inside the 136 to 175 range but is kept out of the group on purpose. Its
		// explicit case returns false, the same as the default.
		case (FormatCode)166:
			return false;
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns a message for each page setup kind from 327 to 336, each produced by passing a
	/// stored string to RecordTableEnumerator.b with key 15. Any other kind returns null.
	/// </summary>
	internal static string GetErrorMessage(PageSetupKind kind)
	{
		// Key 15 is shared by every case in this method and differs from the 16 used in
		// CodeToName.
		int key = 15;
		switch (kind)
		{
		case (PageSetupKind)327:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ナはれ囩囥囧囨囥困囷囧", key);
		case (PageSetupKind)328:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ナはれ囩囥囧囨囱囷囯", key);
		case (PageSetupKind)329:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ナはれ囩囥囧囨図困囼囲", key);
		case (PageSetupKind)330:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ナはれ囩囥囧囨囹围囧困囯", key);
		case (PageSetupKind)331:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ナはれ囩囥囧囨囥囩囯囨囯囘", key);
		case (PageSetupKind)332:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ナはれ囩囥囧囨囥囩囯囘団园囔囱団囪囷団", key);
		case (PageSetupKind)333:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ナはれ囩囥囧囨囱囯団囥囷囵囯囜", key);
		case (PageSetupKind)334:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case (PageSetupKind)335:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ナはれ囩囥囧囨囩园囗囧围", key);
		case (PageSetupKind)336:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ナはれ囩囥囧囨困囯囬园囥围", key);
		default:
			// Unlike CodeToName, an unknown value returns null rather than an empty string, so
			// callers must check for null before using the message.
			return null;
		}
	}
}
