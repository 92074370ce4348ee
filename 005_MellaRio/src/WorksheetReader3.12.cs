/*
 * Reads nested XML elements with an XmlTextReader and stores what it finds on a
 * RichTextSerializer, in RunInfo entries and in FontFormat objects. ReadSeriesCollection walks the
 * children of the current element and sends each one, by its local name, to ReadValueEntry (which
 * builds a RunInfo), ReadStyleInfo (which builds a FontFormat from attributes and color children)
 * or ReadDataLabels. The new runs go into the serializer's runs ArrayList, and the first run is
 * then given an "a:" prefix, or a default run is added when none was read. Each reader method
 * expects to be positioned on an element's start tag and leaves the reader past that element. The
 * remaining helpers test placeholder strings, read a percentage, throw a parse error and copy
 * three optional settings.
 */
using System;
using System.Xml;
using System.Collections;
using System.Windows.Forms;

internal partial class WorksheetReader3
{
    /// <summary>
    /// 读取文本段集合及其格式
    /// </summary>
    /// <param name="A_0"></param>
    /// <param name="A_1"></param>
    /// <param name="A_2"></param>
    internal static void ReadSeriesCollection(XmlTextReader A_0, RichTextSerializer A_1, bool A_2)
    {
        // Holds the format from an "a:extLst" read before any run; only the default run built
        // after the loop uses it.
        FontFormat styleConvertItem = null;
        // parseresultExtList keeps the first run read, so that after the loop its name can be
        // prefixed or a default run added in its place.
        RunInfo parseresultExtList = null, parseresultChildList = null, parseresultResolvedSchemeColor = null, parseresultTemp = null;

        // Returning here also skips the code after the loop, so an empty element adds no default
        // run even when A_2 is false.
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return;
        }
        // Steps from the start tag onto the first child so the loop sees only children.
        A_0.Read();

        /// 遍历元素内部的所有节点
        while (XmlSerializationHelper.LoadXmlFlag(A_0))
        {
            if (A_0.LocalName == "extLst")
            {
                ReadDataLabels(A_0, A_1);
            }
            else if (A_0.LocalName == "ext")
            {
                // The "ext" and "a:ext" branches do the same work: each run is appended in
                // document order, and only the first is remembered.
                parseresultChildList = ReadValueEntry(A_0);
                if (A_1.runs == null)
                {
                    A_1.runs = new ArrayList();
                }
                A_1.runs.Add(parseresultChildList);
                if (parseresultExtList == null)
                {
                    parseresultExtList = parseresultChildList;
                }
            }
            else if (A_0.LocalName == "theme")
            {
                // ReadStyleInfo returns null when the parsed format reports HasChanges; apqu then
                // stays null and hasOverride is raised instead.
                A_1.apqu = ReadStyleInfo(A_0);
                if (A_1.apqu == null)
                {
                    A_1.hasOverride = true;
                }
            }
            else if (A_0.LocalName == "a:ext")
            {
                parseresultResolvedSchemeColor = ReadValueEntry(A_0);
                if (A_1.runs == null)
                {
                    A_1.runs = new ArrayList();
                }
                A_1.runs.Add(parseresultResolvedSchemeColor);
                if (parseresultExtList == null)
                {
                    parseresultExtList = parseresultResolvedSchemeColor;
                }
            }
            else if (A_0.LocalName == "a:extLst")
            {
                // Once a run exists, the element is kept as raw markup; ReadOuterXml also moves
                // the reader past it. Before any run, it is parsed as the format for the default
                // run.
                if (parseresultExtList != null)
                {
                    A_1.label = A_0.ReadOuterXml();
                }
                else
                {
                    styleConvertItem = ReadStyleInfo(A_0);
                }
            }
            else
            {
                A_0.Skip();
            }
        }

        // With A_2 true, runs are collected but neither prefixed nor defaulted.
        if (A_2)
        {
            return;
        }
        // When no run was read, a run named "a:theme" is added, carrying the "a:extLst" format, or
        // null if none was seen. The runs list is created on demand, so it is non-null afterwards.
        if (parseresultExtList == null)
        {
            parseresultTemp = new RunInfo();
            parseresultTemp.hvn = "a:theme";
            parseresultTemp.hvm = styleConvertItem;
            if (A_1.runs == null)
            {
                A_1.runs = new ArrayList();
            }
            A_1.runs.Add(parseresultTemp);
        }
        else
        {
            // For example, a run named "r" becomes "a:r"; a null name becomes "a:", because C#
            // treats null as empty in concatenation.
            parseresultExtList.hvn = "a:" + parseresultExtList.hvn;
        }
    }

    /// <summary>
    /// 读取元素的属性及其子元素
    /// </summary>
    /// <param name="A_0"></param>
    /// <param name="A_1"></param>
    private static void ReadDataLabels(XmlTextReader A_0, RichTextSerializer A_1)
    {
        // GetAttribute does not move the reader, so both attributes are read while it is still on
        // the start tag.
        string extName = A_0.GetAttribute("uri");
        string extProperty = A_0.GetAttribute("PROPERTY");
        if (extName == "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}")
        {
            A_1.emptyValueKind = ProtectionKind.xlPropertyThemeSource;
        }
        if (extProperty != null)
        {
            // The attribute text is converted by ParseValueKindCached before being passed on.
            A_1.VerticalAlignment(CodeTranslator.ParseValueKindCached(extProperty));
        }
        // The attributes above are applied even when the element has no children.
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return;
        }
        A_0.Read();

        while (XmlSerializationHelper.LoadXmlFlag(A_0))
        {
            if (A_0.LocalName == "ext")
            {
                A_1.apqu = ReadStyleInfo(A_0);
                if (A_1.apqu == null)
                {
                    A_1.hasOverride = true;
                }
            }
            else if (A_0.LocalName == "extLst")
            {
                // Moves into the child's content; if that first node is not "ext", empty elements
                // and whitespace nodes are skipped first.
                A_0.Read();
                if (A_0.LocalName != "ext")
                {
                    ///空元素和空白节点直接跳过
                    while (A_0.IsEmptyElement || A_0.NodeType == System.Xml.XmlNodeType.Whitespace)
                    {
                        A_0.Skip();
                    }
                }
                while (A_0.MoveToNextAttribute())
                {
                    if (A_0.LocalName == "val")
                    {
                        // anin's result is assigned to an int in ReadPercentage, so this division
                        // truncates: 9950 gives 99, and 10000 gives 100, which the next check
                        // replaces with -1.
                        A_1.scaleFactor = CodeTranslator.anin(A_0.Value) / 100;
                        if (A_1.scaleFactor >= 100f)
                        {
                            A_1.scaleFactor = -1f;
                        }
                    }
                    A_0.Read();
                }
                // Moves the reader past the node it stopped on.
                A_0.Skip();
            }
            else
            {
                A_0.Skip();
            }
        }
    }

    /// <summary>
    /// 读取某个节点下的文本和格式
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    private static RunInfo ReadValueEntry(XmlTextReader A_0)
    {
        // Fields whose child element is absent keep RunInfo's defaults.
        RunInfo result = new RunInfo();
        ///读下一个节点
        A_0.Read();
        while (XmlSerializationHelper.LoadXmlFlag(A_0))
        {
            if (A_0.LocalName == "ext")
            {
                FontFormat styleConvertr = ReadStyleInfo(A_0);
                result.hvm = styleConvertr;
            }
            else if (A_0.LocalName == "a:ext")
            {
                // All whitespace is kept while this element's text is read, then handling is set
                // to Significant for the rest of the reading.
                A_0.WhitespaceHandling = WhitespaceHandling.All;
                // ReadElementString consumes the whole element, so no Skip is needed in this
                // branch.
                result.hvn = CodeTranslator.anhb(A_0.ReadElementString());
                A_0.WhitespaceHandling = WhitespaceHandling.Significant;
            }
            else
            {
                A_0.Skip();
            }
        }
        return result;
    }

    /// <summary>
    /// 读取当前元素的格式属性
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    private static FontFormat ReadStyleInfo(XmlTextReader A_0)
    {
        // Attributes are read first, and MoveToElement then returns the reader to the element so
        // that IsEmptyElement and Read act on it.
        FontFormat styleConvertItem = new FontFormat();
        if (A_0.HasAttributes)
        {
            ///遍历元素下的属性集合
            while (A_0.MoveToNextAttribute())
            {
                if (A_0.LocalName == "shade")
                {
                    styleConvertItem.Caption(A_0.Value);
                }
                else if (A_0.LocalName == "lumOff")
                {
                    styleConvertItem.Format(A_0.Value);
                }
                else if (A_0.LocalName == "lumMod")
                {
                    // Integer division again: 240 becomes 48 and 12 becomes 2.
                    styleConvertItem.Height(CodeTranslator.anin(A_0.Value) / 5);
                }
                else if (A_0.LocalName == "satOff")
                {
                    // Only the exact text "1" counts as true; "true" gives false.
                    styleConvertItem.Locked(A_0.Value == "1");
                }
                else if (A_0.LocalName == "hueOff")
                {
                    styleConvertItem.Hidden(A_0.Value == "1");
                }
                else if (A_0.LocalName == "shadow")
                {
                    styleConvertItem.Active(A_0.Value == "1");
                }
                else if (A_0.LocalName == "alphaMod")
                {
                    styleConvertItem.Scale(CodeTranslator.anij(A_0.Value));
                }
                else if (A_0.LocalName == "satMod")
                {
                    // Values other than "tint" or "alpha" leave Wrapped unset.
                    if (A_0.Value == "tint" || A_0.Value == "alpha")
                    {
                        styleConvertItem.Wrapped(true);
                    }
                }
                else if (A_0.LocalName == "hueMod")
                {
                    // Only values above 10000 or below -10000 set a flag; anything between, such
                    // as 5000, changes nothing.
                    double num = CodeTranslator.anim(A_0.Value);
                    if (num != 0.0)
                    {
                        if (num > 10000.0)
                        {
                            styleConvertItem.Frozen(true);
                        }
                        else if (num < -10000.0)
                        {
                            styleConvertItem.Automatic(true);
                        }
                    }
                }
            }
            A_0.MoveToElement();
        }

        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            // Empty elements follow the same null-when-HasChanges rule as the end of the method.
            if (styleConvertItem.HasChanges())
            {
                return null;
            }
            return styleConvertItem;
        }

        A_0.Read();
        while (XmlSerializationHelper.LoadXmlFlag(A_0))
        {
            if (A_0.LocalName == "srgbClr")
            {
                styleConvertItem.Shading(ColorConverter3.bbnq(A_0, null));
            }
            else if (A_0.LocalName == "schemeClr")
            {
                styleConvertItem.Identifier = A_0.GetAttribute("val");
                // A scheme color becomes the pending value only when none is set yet and it fails
                // the placeholder test, so the first qualifying child wins.
                if (!IsEmptyPlaceholder(styleConvertItem.Identifier) && styleConvertItem.PendingValue() == null)
                {
                    styleConvertItem.PendingValue(styleConvertItem.Identifier);
                }
                A_0.Skip();
            }
            else if (A_0.LocalName == "sysClr")
            {
                styleConvertItem.Alias = A_0.GetAttribute("lastClr");
                if (!IsEmptyPlaceholder(styleConvertItem.Alias) && styleConvertItem.PendingValue() == null)
                {
                    styleConvertItem.PendingValue(styleConvertItem.Alias);
                }
                A_0.Skip();
            }
            else if (A_0.LocalName == "ext")
            {
                // Any non-null uri qualifies here, with no placeholder test.
                styleConvertItem.Comment = A_0.GetAttribute("uri");
                if (styleConvertItem.Comment != null && styleConvertItem.PendingValue() == null)
                {
                    styleConvertItem.PendingValue(styleConvertItem.Comment);
                }
                A_0.Skip();
            }
            else
            {
                A_0.Skip();
            }
        }

        if (styleConvertItem.HasChanges())
        {
            return null;
        }
        return styleConvertItem;
    }

    /// <summary>
    /// 判断该字符串从第二个字符起是否为占位引用
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    internal static bool IsEmptyPlaceholder(string A_0)
    {
        bool flag = false;
        // Null, empty and one-character strings are never placeholders.
        if (string.IsNullOrEmpty(A_0))
        {
            return false;
        }
        if (A_0.Length <= 1)
        {
            return false;
        }
        // Compares up to three characters starting at index 1, case-sensitively: "-inf" and "+NaN"
        // match, "NaN" does not (it compares "aN"), and "xinfinity" does.
        if (string.Compare(A_0, 1, "NaN", 0, 3) == 0)
        {
            flag = true;
        }
        else if (string.Compare(A_0, 1, "inf", 0, 3) == 0)
        {
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// 读取百分比值
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    private double ReadPercentage(System.Xml.XmlTextReader A_0)
    {
        // The result stays 0.0 on an empty element, when there is no "color" child, when the text
        // is null or when parsing fails.
        double num = 0.0;
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return num;
        }
        A_0.Read();
        // MoveToContent passes over comments and whitespace; the loop ends at the closing tag,
        // which ReadEndElement then consumes.
        while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (A_0.LocalName == "color")
                {
                    string text = ReadValueOrElement(A_0);
                    if (text != null)
                    {
                        try
                        {
                            int num2 = CodeTranslator.anin(text);
                            // The double divisor makes this floating-point division: 25000 gives
                            // 0.75, 100000 gives 0, and 0 gives 1. With several "color" children,
                            // the last one that parses wins.
                            num = (100000 - num2) / 100000.0;
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
                else
                {
                    A_0.Skip();
                }
            }
            else
            {
                A_0.Skip();
            }
        }
        A_0.ReadEndElement();
        return num;
    }

    /// <summary>
    /// 抛出属性值解析错误
    /// </summary>
    /// <param name="A_0"></param>
    private void ThrowParseError(string A_0)
    {
        // Always throws, with the offending text appended to the message.
        throw new FormulaException(ErrorCode3.UnexpectedValue, "Unexpected color attribute value: " + A_0);
    }

    /// <summary>
    /// 把A_0中的语言设置写入A_1
    /// </summary>
    /// <param name="A_0"></param>
    /// <param name="A_1"></param>
    private void CopyShapeFormat(ReferenceSettings A_0, ReferenceSettings A_1)
    {
        // Only non-null settings are forwarded, so null ones leave the target's PrimarySource as
        // it was. Prefix and Suffix both go through tym, Prefix first, after conversion by anif
        // and anim respectively.
        if (A_0.Prefix != null)
        {
            A_1.PrimarySource.tym(CodeTranslator.anif(A_0.Prefix));
        }
        if (A_0.Suffix != null)
        {
            A_1.PrimarySource.tym(CodeTranslator.anim(A_0.Suffix));
        }
        if (A_0.Alias != null)
        {
            // tyv receives true only when Alias is exactly "x-none".
            A_1.PrimarySource.tyv(A_0.Alias == "x-none");
        }
    }
}
