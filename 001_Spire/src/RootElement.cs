/*
 * An XmlNodeBase built from a prefix, local name, namespace URI and owner document, whose
 * namespace writing adds three fixed entries of its own.
 */
using System;
using System.Xml;
using Collections = Spire.Presentation.Collections;

internal class RootElement : XmlNodeBase
{
    #region 构造函数

    internal static readonly String ElementName = Collections.TextLineFormatCollection.b("༷ሎѐ຿◗㍯ܥ䋿㽯璾顒ﻐ㱆⥘Ưᄈ୴ഺ戼罞鿠䳢㭤弦騨ꇪ厬⯮尰濲側₶᩸ॺﳼ⻾憀匂㫄㳆碈ジବ䀮渰枲औﭴনᔸ►㕼⫾尀瀂沄ø㣈ਊﳌ቎㙐㗒搔狖ﯘ临鏜崞㭠椢޾᤬柮㳰圲㉴浶⏸᭺᥼㯾紀Ⳃᡄ·㱈ઊ檌㗎", 2);

    /// <summary>
    /// 构造函数
    /// </summary>
    public RootElement(String prefix, String localName, String namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    #endregion

    #region override

    internal override void WriteNamespaces()
    {
        // All three ᜇ calls pair a fixed string with this element's own NamespaceURI, and they run
        // before base.WriteNamespaces.
        ᜇ(Collections.TextLineFormatCollection.b("ຄ࿆䅈⛊㽌瑎ꥐ癒큔牖窘룚紜娞", 3), NamespaceURI);
        ᜇ(Collections.TextLineFormatCollection.b("佀ᑂ沄杆萈䳊ੌ缎紐栒੔鳖ﻘ尚鯜缞钠灢鑤穦剨紪岬泮猰洲缴ቶ딸ၺ鸼❾䓀㣂଄傆㣈ꋊे玌扎뻐枒欔曖战璚蹜妞侠஢Ⴄ鏦羨ꃪ暬䟮挰瞲狴공", 3), NamespaceURI);
        ᜇ(Collections.TextLineFormatCollection.b("佀ᑂ欄ꇆ箈Ⰲ굔琒祘샚キ灠㧢悤員鿨Ͽ", 3), NamespaceURI);
        base.WriteNamespaces();
    }

    #endregion
}
