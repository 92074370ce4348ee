/*
 * Serialises workbook data as one XML document into an OutputTarget and records a PartEntry2 for
 * it in the caller's list. WriteStyleSheet creates the shared writer and then starts a single
 * nested call chain: WriteFonts calls WriteFills, which calls WriteCellFill, which calls
 * WriteCellStyles, which calls WriteCellStyle once per item. Each step opens an element, writes
 * its attributes and children, calls the next step, and closes its element, so the nesting in the
 * output follows the call order. Almost every leaf is emitted through WriteElement. All element
 * and attribute names come from RecordTableEnumerator.b.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StyleSheetWriter
{
	/// <summary>
	/// Set by the constructor; the code here reads only its Workbook property.
	/// </summary>
	private sprḕ owner;

	/// <summary>
	/// Cached from the owner; the collection from ola() and the settings from ᜧ() are read through
	/// it.
	/// </summary>
	private Workbook2 workbook;

	/// <summary>
	/// Shared by every method and null until WriteStyleSheet assigns it, so calling any other
	/// writing method first throws a NullReferenceException.
	/// </summary>
	private System.Xml.XmlTextWriter writer;

	/// <summary>
	/// Stores the owner and caches its workbook; no output is produced until WriteStyleSheet runs.
	/// </summary>
	internal StyleSheetWriter(sprḕ owner)
	{
		this.owner = owner;
		workbook = owner.Workbook;
	}

	internal void WriteStyleSheet(System.Collections.ArrayList entries, OutputTarget target)
	{
		PartEntry2 entry;
		// The writer comes from XmlWriterFactory bound to the given target, and every later method
		// writes through this instance.
		writer = XmlWriterFactory.ᜀ(RecordTableEnumerator.b("\u3188\u3b98㞨㗃愱䛃䏕奉䷣㖉㵷㯳㧱", 0x10), target);
		entry = new PartEntry2(RecordTableEnumerator.b("䫢嫺嗊晷㙄晆㑉昋㭍敏㽑攓⯕⳷䏹㽻⛽⧿┋捍哏⍍⻯晱㓓晕⫗", 16), RecordTableEnumerator.b("翀揂敄晆案攊λ敎昐整畔攖㏘㣚㧜㣞⇠⏢⏤♦㓨㳪㻬㳮㗰㣲㻴ㇶ㏸", 16));
		// The entry is added before any XML is written, so it stays in the list even if a later
		// write throws.
		entries.Add(entry);
		writer.WriteStartDocument();
		writer.WriteStartElement(RecordTableEnumerator.b("尟㫡㯣㳥攧敩", 16));
		// These four root attributes use the prefix, localName, null namespace, value overload, so
		// the writer resolves each prefix itself.
		writer.WriteAttributeString(RecordTableEnumerator.b("攗㛙", 16), RecordTableEnumerator.b("敛㫝攟敡", 16), null, RecordTableEnumerator.b("㻰♲㏔㣶㯸㫺⯼⏾㻀", 16));
		writer.WriteAttributeString(RecordTableEnumerator.b("昄㫆晈摊昌明", 16), RecordTableEnumerator.b("敐杒昔杖昘昚", 16), null, RecordTableEnumerator.b("摜昞⻠⯢è⇤晦㳨㳪㫬摮㛰㻲", 16));
		writer.WriteAttributeString(RecordTableEnumerator.b("昄㫆晈杊昌明", 16), RecordTableEnumerator.b("昐㻒晖晘㻚㻜㻞", 16), null, RecordTableEnumerator.b("攬㏰摲攴摶㣸㻺㛼摾", 16));
		writer.WriteAttributeString(RecordTableEnumerator.b("＂㳤", 16), RecordTableEnumerator.b("㛘带攜泞㣠攢⯤㫦㳨㏪着㳮㓰㻲", 16), null, RecordTableEnumerator.b("㛘带攜泞㣠攢⯤㫦㳨㏪着㳮㓰㻲", 16));
		writer.WriteStartElement(RecordTableEnumerator.b("捗⻙昛㏝㧟㣡㗣㏥攧晩㋫攭㗯敱⻳敵", 16));
		// All remaining content comes from this one call and the chain it starts; the two
		// EndElement calls below then close the inner element and the root, in that order.
		WriteFonts();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes buffered output to the target; the writer is not closed here.
		writer.Flush();
	}

	/// <summary>
	/// Opens one element with a single attribute and hands all of its content to WriteFills.
	/// </summary>
	internal void WriteFonts()
	{
		int num = 4;
		writer.WriteStartElement(RecordTableEnumerator.b("㧣春敧昩攫敭㯯昱㷳愵暷㧹捻昽", num));
		writer.WriteAttributeString(RecordTableEnumerator.b("钁挃恅愇攉挋愍意", num), RecordTableEnumerator.b("挑挓爕愗", num), null, RecordTableEnumerator.b("攙攛㏝恟攡昣㏥攧", num));
		WriteFills();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Opens one element and writes one attribute whose value string equals its name string, then
	/// nests everything WriteCellFill writes inside it.
	/// </summary>
	internal void WriteFills()
	{
		int num = 13;
		writer.WriteStartElement(RecordTableEnumerator.b("㫯昱敳昵攷昹㧻敽晿暁混", num));
		writer.WriteAttributeString(RecordTableEnumerator.b("㫯昱敳昵攷昹㧻敽晿暁混", num), RecordTableEnumerator.b("支㳱捳扵晷晹晻㯽", num), null, RecordTableEnumerator.b("支㳱捳扵晷晹晻㯽", num));
		WriteCellFill();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element whose children describe a single item of workbook.ola(), preceded by the
	/// whole list that WriteCellStyles produces.
	/// </summary>
	internal void WriteCellFill()
	{
		int num = 1;
		Color fontColor;
		SheetContext3 xFont;
		writer.WriteStartElement(RecordTableEnumerator.b("敔昖㧘敚昜昞映㷢昤晦ᨨ攪ỬỮ", num));
		WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
		// The full per-item list is nested here, before any value of xFont is read, so it comes
		// before those children in the output.
		WriteCellStyles();
		// Selects one item by passing the result of ola().ᝉ() to ola().ᜊ, the same accessor
		// WriteCellStyles calls with each loop index.
		xFont = workbook.ola().ᜊ(workbook.ola().ᝉ());
		WriteElement(RecordTableEnumerator.b("晬愮", num), RecordTableEnumerator.b("愰晲愴愶", num), xFont.ᜮ());
		WriteElement(RecordTableEnumerator.b("Ṱ㳲昴收愸攺敼", num), RecordTableEnumerator.b("攌㧎愐攒晔昖㷘昚昜㳞㳠", num), xFont.ᝅ() ? RecordTableEnumerator.b("㧁㗣㧥㧧", num) : RecordTableEnumerator.b("捩攫昭是昱昳晵捷", num));
		WriteElement(RecordTableEnumerator.b("攮攰攲攴晶晸昺捼", num), RecordTableEnumerator.b("昿㗁暃㓅㓇攗暉㷋㧍", num), xFont.gwb() ? RecordTableEnumerator.b("昏攒㷔木昘攚愜㳞㧠", num) : RecordTableEnumerator.b("㧂㧤㧦㓨昪昬昮昰攲昴昶", num));
		WriteElement(RecordTableEnumerator.b("攸智昼㧾暀㗂㗄攆㗈㓊㷌攎ᨐ", num), RecordTableEnumerator.b("㧒愔愖攘愚㷜㓞映昢㗤㳦㧨昪暬攮", num), xFont.gwa() ? RecordTableEnumerator.b("暰昲㭴晶昸智", num) : RecordTableEnumerator.b("朼朾暀暂㷄暆㗈㗊㗌昮㧰晲昴㷶㗸", num));
		WriteElement(RecordTableEnumerator.b("攼㓾晀攂攄攆㯈攊愌明㓐㓒ᨔ", num), RecordTableEnumerator.b("attribē", num), xFont.ᜋ() ? RecordTableEnumerator.b("㧚敜攞㷠敤㣦攨㳪", num) : RecordTableEnumerator.b("暚㧜暞㧠暢昤暦㓨敪㣬㷮㧰攲整㳶", num));
		fontColor = xFont.ᜆ();
		// Only a Color other than Color.Empty gets a numeric value; an empty color falls through
		// to the fixed element in the else branch.
		if (!fontColor.IsEmpty)
		{
			string item = RecordTableEnumerator.b("攨愪晎愠愢晥愵昷", num);
			string item2 = RecordTableEnumerator.b("昭㭷昣ṹ攭昳Ṿ", num);
			fontColor = xFont.ᜆ();
			// The mask drops the alpha byte. For example, opaque red with ARGB 0xFFFF0000 becomes
			// 0xFF0000 (16711680), and that value is formatted by FormulaConverter.ᜀ.
			WriteElement(item, item2, FormulaConverter.ᜀ(fontColor.ToArgb() & 0xFFFFFF));
		}
		else
		{
			WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
		}
		// These two values come from workbook-level settings in workbook.ᜧ(), not from xFont.
		WriteElement(RecordTableEnumerator.b("晫㷭是攱㳳昵敷", num), RecordTableEnumerator.b("昹㷻昽政昁㗃明㗇", num), workbook.ᜧ().mdn() ? RecordTableEnumerator.b("昉㷋堍ᨏ", num) : RecordTableEnumerator.b("愑ᨓ昕愗愙ᨛ", num));
		WriteElement(RecordTableEnumerator.b("攝ㇱ晣暥暧㯩ĩ昫昭ᨯ峱ᨳ碵攷碹昻攼", num), RecordTableEnumerator.b("显攀峂攄ᨆ䀈砊攎畐礒", num), FormulaConverter.ᜀ(workbook.ᜧ().mdm()));
		// When ᝅ() is true, three extra elements are added; the last two both carry the value of
		// gwx().
		if (xFont.ᝅ())
		{
			WriteElement(RecordTableEnumerator.b("攕晗㳘攚攜昞敠ᨢ昤晦㳨攪㓬㣮攰敲昴", num), RecordTableEnumerator.b("攙㳛昝敟昡昣ᨥ昧敩昫攭㧯㧱敳摵㷷", num), RecordTableEnumerator.b("昽晿昁ㇵ昅㳇昉㧋ṍ昏㗑", num));
			WriteElement(RecordTableEnumerator.b("攚攜昞敠ᨢ昤晦㳨攪㓬㣮攰敲昴", num), RecordTableEnumerator.b("ʓ͗̕textΙϛЍ玟ᨡ珣Ư", num), FormulaConverter.ᜀ(xFont.gwx()));
			WriteElement(RecordTableEnumerator.b("ŝ砟錡Ť", num), RecordTableEnumerator.b("Ͱͣͥ͡Typeϧᨩͬͮ㧰攲整㳶", num), FormulaConverter.ᜀ(xFont.gwx()));
		}
		// Emitted only when ᝆ() returns false.
		if (!xFont.ᝆ())
		{
			WriteElement(RecordTableEnumerator.b("㏠愢Ṥ昦敨", num), RecordTableEnumerator.b("Ψ晰", num), RecordTableEnumerator.b("昲㗴ṶṸ", num));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a wrapper element with one attribute and then one WriteCellStyle child per item of
	/// workbook.ola().
	/// </summary>
	internal void WriteCellStyles()
	{
		int num = 16;
		writer.WriteStartElement(RecordTableEnumerator.b("晖敘敚", num));
		writer.WriteAttributeString(RecordTableEnumerator.b("晖敘敚", num), RecordTableEnumerator.b("敜晞", num), null, RecordTableEnumerator.b("映㧢攤攦攨攪敬㣮攰㧲㓴㓶數㯺ṼṾ", num));
		// Count is read again on each pass, and items are written in index order from 0 to
		// Count-1. An empty collection leaves the wrapper with only its attribute.
		for (int i = 0; i < workbook.ola().Count; i++)
		{
			WriteCellStyle(workbook.ola().ᜊ(i));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element for the given item. Which children follow depends on whether gvw()
	/// returns null, on ᜂ(), and on which of the header's values are nonzero.
	/// </summary>
	internal void WriteCellStyle(SheetContext3 style)
	{
		HeaderInfo info = null;
		short indent = 0;
		int num = 10;
		string elementName = RecordTableEnumerator.b("杙摛昝㗟暡㗣晥杧晩㗫晭㗯晱㷳晵摷", num);
		writer.WriteStartElement(elementName);
		writer.WriteAttributeString(RecordTableEnumerator.b("㳼拾拀拂椄㷆楈椊椌㯎", 10), RecordTableEnumerator.b("拐䯒㷔", 10), null, style.ᜮ());
		string format = style.gxe();
		// DateConverter runs only when gxe() differs from the fixed comparison string. Its two
		// outputs are written second first, then first.
		if (format != RecordTableEnumerator.b("挾拀带拄", num))
		{
			DateConverter.ᜀ(format, out int first, out int second);
			WriteElement(RecordTableEnumerator.b("拑挓拕昗拙", num), RecordTableEnumerator.b("挜拞映拢㷤挦拨挪", num), FormulaConverter.ᜀ(second));
			WriteElement(RecordTableEnumerator.b("㗨挮昰捲昴挶挸拺摼", num), RecordTableEnumerator.b("捯捱昳", num), FormulaConverter.ᜀ(first));
		}
		info = style.gvw();
		// Without header info, four fixed elements are written, taken from style.ᝉ(), style.ᜭ()
		// and constants.
		if (info == null)
		{
			WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(style.ᝉ()));
			WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
			WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
			WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(style.ᜭ()));
		}
		else
		{
			// The indent value written below is 1 normally and 2 when style.ᜂ() is true.
			indent = 1;
			if (style.ᜂ())
			{
				indent = 2;
			}
			// Three layouts are possible: ᜅ() and ᜂ() both nonzero, only ᜅ() nonzero, or ᜅ() zero
			// whatever ᜂ() holds.
			if (info.ᜅ() != 0)
			{
				if (info.ᜂ() != 0)
				{
					WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(indent));
					WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(indent));
					if (style.ᜂ())
					{
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(info.ᜃ()));
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(info.ᜀ()));
					}
					else
					{
						// For an integer value the product is multiplied by 4 first, then divided
						// by 60 and rounded by adding 0.5 before truncation. For example, 100
						// gives 400/60 = 6.67, plus 0.5 = 7.17, which truncates to 7, while 45
						// gives 3.5, which truncates to 3.
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ((int)(info.ᜂ() * 4 / 60f + 0.5)));
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ((int)(info.ᜅ() * 4 / 60f + 0.5)));
					}
					// Each of the values 0 to 3 adds one element; any other value adds nothing.
					switch (info.ᜈ())
					{
					case 0:
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
						break;
					case 1:
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
						break;
					case 2:
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
						break;
					case 3:
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
						break;
					}
				}
				else
				{
					WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
					WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(indent));
					WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
					if (style.ᜂ())
					{
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(info.ᜀ()));
					}
					else
					{
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ((int)(info.ᜅ() * 4 / 60f + 0.5)));
					}
					// In this layout only the values 2 and 3 add an element; 0, 1 and any other
					// value add nothing.
					switch (info.ᜈ())
					{
					case 2:
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
						break;
					case 3:
						WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
						break;
					}
				}
			}
			else
			{
				WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(indent));
				WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
				if (style.ᜂ())
				{
					WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(info.ᜃ()));
				}
				else
				{
					WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ((int)(info.ᜂ() * 4 / 60f + 0.5)));
				}
				WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
				// Here only the values 1 and 3 add an element.
				switch (info.ᜈ())
				{
				case 1:
					WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
					break;
				case 3:
					WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
					break;
				}
			}
			WriteElement(RecordTableEnumerator.b("捩敫晭捯晱捳扵敷晹捻晽捿昁㷃旅昉", num), RecordTableEnumerator.b("㗧敩晫捯晱捳扵敷晹捻晽捿昁㷃旅昉", num), FormulaConverter.ᜀ(style.ᝉ()));
			WriteElement(RecordTableEnumerator.b("捲挴挶摸挺氂昀捄ᜆ昊挌挎昐挒㧔挖摘挚㱜开挢挤挦ᨨ", num), RecordTableEnumerator.b("㕲㗴昶捸挺暼捾㕀㳂捄㳆㕈", num), FormulaConverter.ᜀ(style.ᜭ()));
			if (style.ᜂ())
			{
				// These two values are sums: ᝉ() plus the header's ᜂ(), then ᜭ() plus the header's
				// ᜅ().
				WriteElement(RecordTableEnumerator.b("攡挣㳥挧捩捫敭捯挱攳㯵摷改摻捽", num), RecordTableEnumerator.b("昧敩晫捯晱捳扵敷晹挻攽昿昁昃ᝅ昉", num), FormulaConverter.ᜀ(style.ᝉ() + info.ᜂ()));
				WriteElement(RecordTableEnumerator.b("ሡ捣挥挧晩敫晭是挱攳᩵", num), RecordTableEnumerator.b("昧敩晫捯晱捳扵敷晹挻攽昿昁昃ᝅ昉", num), FormulaConverter.ᜀ(style.ᜭ() + info.ᜅ()));
			}
			else
			{
				WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(info.ᜃ()));
				WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(info.ᜀ()));
			}
		}
		WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
		WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(style.gwx()));
		WriteElement(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num), FormulaConverter.ᜀ(style.gwx()));
		string prefix = RecordTableEnumerator.b("", num);
		string localName = RecordTableEnumerator.b("", num);
		string value = style.ᜋ() ? RecordTableEnumerator.b("", num) : RecordTableEnumerator.b("", num);
		WriteElement(prefix, localName, value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Despite its parameter names, the first two arguments become values of two fixed attributes
	/// and the third becomes the element's text. Each call writes exactly one complete element at
	/// the writer's current position.
	/// </summary>
	internal void WriteElement(string prefix, string localName, string value)
	{
		int num = 9;
		writer.WriteStartElement(RecordTableEnumerator.b("㧤攦攨㳪摬攮", num));
		writer.WriteAttributeString(RecordTableEnumerator.b("㧤攦攨㳪摬攮", num), RecordTableEnumerator.b("㓰摲攴晶昸攺摼", num), null, prefix);
		writer.WriteAttributeString(RecordTableEnumerator.b("昀攂攄摆攈起璊", num), RecordTableEnumerator.b("磌礎碐䄒珔㵖", num), null, localName);
		writer.WriteString(value);
		writer.WriteEndElement();
	}
}
