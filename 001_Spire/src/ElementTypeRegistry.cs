/*
 * Gives the base ColorsPart one static TypeMap for Namespace, with XmlElementNode as the fallback
 * type. The static constructor fills it once, registering ShapeElement3, TableElement and the
 * other element types under their names. FirstElement looks up the first element with the
 * ShapeElement3 tag in that namespace.
 */
using System.Xml;
using System.Xml.XPath;

using Collections = Spire.Presentation.Collections;

internal class ElementTypeRegistry : ColorsPart
{
    #region 构造函数
    internal static readonly string Namespace = Collections.TextLineFormatCollection.b("ةዬ໮惰', ⯲整浶⹸ᅺ뮼悾컀恂Ẅńךإ⋬崮歰氲❴歶⍸᭺嚼热꽀档਄だⵆ㽈灊埌傐姒婔㯖侘掚癜Ὼ寠帢Ң摤䳦㳨ⷪ㻬ᣮᇰ㷲ⷴ⳶⽸戺ａႼᗾ", 6);
    internal static readonly string DefaultName = Collections.TextLineFormatCollection.b("ةዬ໮惰', ⯲整浶⹸ᅺ뮼悾컀恂Ẅńךإ⋬崮歰氲❴歶⍸᭺嚼热꽀档਄だⵆ㽈灊埌傐姒婔㯖൘㇚剜嫞无関麤", 6);

    /// <summary>
    /// The initializer reads Namespace, which works only because Namespace is declared above it.
    /// Static field initializers run in textual order, before the static constructor adds its
    /// entries.
    /// </summary>
    internal static TypeMap typeMap = new TypeMap(ElementTypeRegistry.Namespace, typeof(XmlElementNode));

    static ElementTypeRegistry()
    {
        typeMap.ᜀ(ShapeElement3.aaoy, typeof(ShapeElement3));
        typeMap.ᜀ(TableElement.wuf, typeof(TableElement));
        typeMap.ᜀ(NotesElement.nms, typeof(NotesElement));
        typeMap.ᜀ(ConnectionElement.zqu, typeof(ConnectionElement));
        typeMap.ᜀ(ConnectorElement.aapa, typeof(ConnectorElement));
        typeMap.ᜀ(GroupElement.dvg, typeof(GroupElement));
        typeMap.ᜀ(ImageElement.nmt, typeof(ImageElement));
        typeMap.ᜀ(ElementTypeRegistry.DefaultName);
        typeMap.ᜀ(ParagraphSpacing.ᜀ, typeof(ParagraphSpacing));
        typeMap.ᜀ(BlipFillData.ᜁ, typeof(BlipFillData));
    }

    internal ElementTypeRegistry(ContextBase context)
        : base(context)
    {
    }

    internal string rootName = Collections.TextLineFormatCollection.b("Ⓤ⽦⽨挪洬欮方洲漴湶滸战", 2);
    #endregion

    #region 属性
    protected override TypeMap GetTypeMap
    {
        get
        {
            return typeMap;
        }
    }

    public ShapeElement3 FirstElement
    {
        get
        {
            XmlNodeList nodes = GetElementsByTagName(ShapeElement3.aaoy, ElementTypeRegistry.Namespace);
            // Returns null both when no element has the tag and when the first match is not a
            // ShapeElement3.
            if (nodes.Count > 0)
                return nodes[0] as ShapeElement3;
            return null;
        }
    }
    #endregion
}
