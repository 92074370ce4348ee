/*
 * Holds one DrawingML shape guide, a name plus a formula string such as "val 11942", and converts
 * it between XML attributes, XML text and a tagged binary record. In binary the formula is split:
 * tag 0 carries the name, tag 1 an integer operator code, and tags 2 upward one argument each.
 * WriteBinary encodes the operator through OfficeValueConverters.ParseGeometryOperator, while
 * ReadBinary decodes it through GetOperatorName and joins the arguments back with single spaces.
 * Two further lookups map an operator name, or just its first two characters, to the same 0 to 16
 * codes GetOperatorName uses.
 */
using System;
using System.Xml;

/// <summary>
/// A single gd guide, made of a name and a formula (it stood under the name GuideDefinition, which
/// the 97-2003 preset tables give their guides, ShapeGuide). In binary form the formula is stored as an
/// operator code followed by its arguments as strings.
/// </summary>
internal class GeometryGuide : ChartElement
{
    //示例:none无
    //<pic:spPr>
    //    <a:xfrm>
    //      <a:off x="457200" y="1600200"/>
    //      <a:ext cx="3600000" cy="2314949"/>
    //      <a:chOff x="457200" y="1600200"/>
    //      <a:chExt cx="3600000" cy="2314949"/>
    //    </a:xfrm>
    //    <a:prstGeom prst="rect">
    //      <a:avLst/>
    //      <a:gdLst>
    //        <a:gd name="adj1" fmla="val 11942"/>
    //        <a:gd name="adj2" fmla="val 5400000"/>
    //      </a:gdLst>
    //      <a:ahLst>
    //        <a:ahPolar gdRefAng="adj2" gdRefR="0" maxAng="cd1" minAng="0" minR="0">
    //          <a:pos x="r" y="g4"/>
    //        </a:ahPolar>
    //        <a:ahXY gdRefX="r" gdRefY="b" maxX="r" maxY="b" minX="r" minY="b">
    //          <a:pos x="r" y="b"/>
    //        </a:ahXY>
    //     </a:ahLst>
    //   </a:prstGeom>
    // </pic:spPr>
    internal string GuideName;//name
    internal string Formula;//fmla





    /// <summary>
    /// 默认值
    /// </summary>
    internal GeometryGuide() : this("a:gd")
    {
    }
    internal GeometryGuide(string name) : base(name)
    {

    }

    /// <summary>
    /// Writes PrimaryByteLimit, the tagged name and formula parts, then SecondaryByteLimit. When
    /// either the name or the formula is null or empty, only the two marker bytes are written.
    /// </summary>
    internal override byte[] WriteBinary()
    {
        class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        if (!string.IsNullOrEmpty(GuideName) && !string.IsNullOrEmpty(Formula))
        {
            class61_0.WriteOptionalTaggedUnicode(0, GuideName);
            if (Formula != null && Formula.Length > 0)
            {
                // Splitting on single spaces turns "val 11942" into "val" and "11942": index 0
                // becomes the operator code under tag 1, and each later index i is written under
                // tag i + 1, so "11942" goes under tag 2.
                string[] parts = Formula.Split(' ');
                if (parts != null && parts.Length != 0)
                {
                    for (int index = 0; index < parts.Length; index++)
                    {
                        if (index == 0)
                        {
                            class61_0.WriteTaggedInt32Sized(1, OfficeValueConverters.ParseGeometryOperator(parts[index]));
                        }
                        else
                        {
                            class61_0.WriteOptionalTaggedString((byte)(index + 1), parts[index]);
                        }
                    }
                }
            }
        }
        class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        return class61_0.GetTrimmedBuffer();
    }
    /// <summary>
    /// Takes name and fmla from the element's attributes; other attributes are ignored, and a
    /// missing one leaves its field as it was.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        //<a:gd fmla="val 11942" name="adj1"/>
        //<a:gd fmla="val 5400000" name="adj2"/>
        base.ReadXml(node);
        foreach (XmlAttribute attribute in node.Attributes)
        {
            string localName = attribute.LocalName;
            switch (localName)
            {
                case "name":
                    {
                        GuideName = attribute.Value;
                        break;
                    }
                case "fmla":
                    {
                        Formula = attribute.Value;
                        break;
                    }
            }
        }
    }
    private int GetOperatorIndex(string op)
    {


        if ("*/" == op) { return 0; }
        else if ("+-" == op) { return 1; }
        else if ("+/" == op) { return 2; }
        else if ("?:" == op) { return 3; }
        else if ("abs" == op) { return 4; }
        else if ("at2" == op) { return 5; }
        else if ("cat2" == op) { return 6; }
        else if ("cos" == op) { return 7; }
        else if ("max" == op) { return 8; }
        else if ("min" == op) { return 16; }
        else if ("mod" == op) { return 9; }
        else if ("pin" == op) { return 10; }
        else if ("sat2" == op) { return 11; }
        else if ("sin" == op) { return 12; }
        else if ("sqrt" == op) { return 13; }
        else if ("tan" == op) { return 14; }
        else if ("val" == op) { return 15; }
        return 0;
    }
    private string GetOperatorName(int index)
    {

        switch (index)
        {
            case 0:
                return "*/";
            case 1:
                return "+-";
            case 2:
                return "+/";
            case 3:
                return "?:";
            case 4:
                return "abs";
            case 5:
                return "at2";
            case 6:
                return "cat2";
            case 7:
                return "cos";
            case 8:
                return "max";
            case 9:
                return "mod";
            case 10:
                return "pin";
            case 11:
                return "sat2";
            case 12:
                return "sin";
            case 13:
                return "sqrt";
            case 14:
                return "tan";
            case 15:
                return "val";
            case 16:
                return "min";
            default:
                return "*/";
        }
    }
    /// <summary>
    /// Finds the operator code from only the first two characters of a name, giving the same code
    /// as GetOperatorIndex for each of the 17 names. Traces: "sqrt" reaches 's' with second 'q',
    /// neither 'a' nor 'i', so 13; "mod" reaches 'm' with 'o', so 9; "+/" gives 2 because its
    /// second character is not '-'.
    /// </summary>
    private int GetOperatorIndexFromChars(char first, char second)
    {

        // Characters up to '?' cover the symbol operators '*', '+' and '?'; any other first
        // character in that range returns 0.
        if (first <= '?')
        {
            if (first == '*')
            {
                return 0;
            }
            if (first == '+')
            {
                if ('-' == second)
                {
                    return 1;
                }
                return 2;
            }

            else
            {
                if (first == '?')
                {
                    return 3;
                }
            }

        }
        else
        {
            if (first == 'c')
            {
                if ('a' == second)
                {
                    return 6;
                }
                return 7;
            }

            else
            {
                if (first == 'a')
                {
                    if ('b' == second)
                    {
                        return 4;
                    }
                    return 5;
                }

                else
                {
                    if (first == 'p')
                    {
                        return 10;
                    }
                    if (first == 's')
                    {
                        if ('a' == second)
                        {
                            return 11;
                        }
                        if ('i' == second)
                        {
                            return 12;
                        }
                        return 13;
                    }
                    else
                    {
                        if (first == 't')
                        {
                            return 14;
                        }
                        // First characters 'q', 'r' and 'u' match no operator and drop through to
                        // the final return 0, as does any letter not tested here.
                        if (first == 'q' || first == 'r' || first == 'u')
                        {
                        }
                        else
                        {
                            if (first == 'v')
                            {
                                return 15;
                            }
                            if (first == 'm')
                            {
                                if ('a' == second)
                                {
                                    return 8;
                                }
                                if ('i' == second)
                                {
                                    return 16;
                                }
                                return 9;
                            }
                        }
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Rebuilds the guide from a tagged record after skipping 5 leading bytes, reading tag by tag
    /// until SecondaryByteLimit: tag 0 is the name, tag 1 the operator code, higher tags the
    /// arguments.
    /// </summary>
    internal override void ReadBinary(PacketBuffer buffer)
    {
        buffer.SkipRead(5);
        string text = "";
        byte val_type3;
        while ((val_type3 = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (val_type3 == 0)
            {
                GuideName = buffer.ReadSizedString();
            }
            else
            {
                if (1 == val_type3)
                {
                    // A tag 1 replaces text with the operator name, discarding anything gathered
                    // before it.
                    text = GetOperatorName(buffer.ReadInt32());
                }
                else
                {
                    // Each argument after the operator gets one space in front: tag 1 "val" then
                    // tag 2 "11942" rebuilds "val 11942". An argument arriving while text is still
                    // empty is appended with no space.
                    if (1 < val_type3 && text != "")
                    {
                        text += " ";
                    }
                    text += buffer.ReadSizedString();
                }
            }
        }
        // With no operator or argument tags, text stays empty and Formula keeps its earlier value.
        if ("" != text)
        {
            Formula = text;
        }
    }
    /// <summary>
    /// Writes a self-closing element carrying name and fmla through vmethod_35 on stringBuilder_0,
    /// and returns the builder's text.
    /// </summary>
    internal override string WriteXml(string tagName)
    {
        this.stringBuilder_0.Append("<").Append(tagName);
        base.vmethod_35("name", GuideName);
        base.vmethod_35("fmla", Formula);
        this.stringBuilder_0.Append("/>");
        return this.stringBuilder_0.ToString();
    }
}
