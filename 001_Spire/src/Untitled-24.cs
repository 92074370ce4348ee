/*
 * Converts slide layout enum values to and from names through one shared string table, defines an
 * abstract base for presentation elements, and reads and writes one XML element with an optional
 * attribute and up to five known children. The converter fills its table once in a static
 * constructor, and both directions use the enum's integer value as the table position.
 * ThemeElement.ReadXml reads the attribute first and then walks the children, keeping the ones it
 * recognizes and skipping the rest. WriteXml emits them in a fixed order, whatever order they had
 * in the input. For four of the children, paired create and set delegates let outside code build
 * them: the create side throws if that child already exists.
 */
using System;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SlideLayoutTypeConverter
{
    /// <summary>
    /// Shared by Parse and Format, and filled only by the static constructor. Position N holds the
    /// name for the enum member whose integer value is N.
    /// </summary>
    internal static readonly StringIndexMap LayoutNames;

    /// <summary>
    /// Casts whatever integer GetIndex returns straight to the enum, with no range check, so the
    /// result may not be a defined member.
    /// </summary>
    public static SlideLayoutType Parse(string name)
    {
        return (SlideLayoutType)LayoutNames.GetIndex(name);
    }

    /// <summary>
    /// Looks up the name by the enum's integer value. Only values 0 to 35 have a slot in the table.
    /// </summary>
    public static string Format(SlideLayoutType layoutType)
    {
        return LayoutNames.GetString((int)layoutType);
    }

    /// <summary>
    /// Runs before the first use of Parse, Format or LayoutNames. The array positions fix the enum
    /// mapping, so reordering, inserting or removing an entry shifts every later value in both
    /// directions.
    /// </summary>
    static SlideLayoutTypeConverter()
    {
        string[] array;
        // The same key is passed to every GetString call that builds this table.
        int num = 7;
        // Handed to StringIndexMap as its first constructor argument, together with the finished
        // table.
        int num2 = -1;
        array = new string[36];
        array[0] = TextLineFormatCollection.GetString("3020AFAD80442CD4C624E0FC1011556DEF310509C4C7A0480F12759B03E94E", num);
        array[1] = TextLineFormatCollection.GetString("B9DCF12C2FB509C4D4CA7AFB87097BE58EC3BDA532CCA0389C16EC86F9FC6FD", num);
        array[2] = TextLineFormatCollection.GetString("32F5DC616F30FFF2E1EC7F747B6991C3218CDEE93A79E8955DC2A99470C8F2B", num);
        array[3] = TextLineFormatCollection.GetString("993DBADACCA58F597671B3806863D5CEFC743E5E7F4F19DD5586F3800A79BA77", num);
        array[4] = TextLineFormatCollection.GetString("FD1A9A1A87988722B9E637B1F0110C26451C13DBE80B2F0A0FDEDA1F279667C", num);
        array[5] = TextLineFormatCollection.GetString("20D07FBE7E50AD595AE709194274DF4C2EFDAA8EFF2A4BCEEB1851B9EA95C05BAA6BBE43C1B13EF", num);
        array[6] = TextLineFormatCollection.GetString("6B0097970C2588FCEB64DA8C9B45B60148D82E7AF01E6F6CFFCE2802002D43FE", num);
        array[7] = TextLineFormatCollection.GetString("B8C861796E154386EA245790A23D09C5B7D1F9C7C243C71FE3DF665FB656A94F", num);
        array[8] = TextLineFormatCollection.GetString("7305F56CB7CC384361C8EF0FF105370BD04DBAC89A59AAE99A034FC3C845B36E", num);
        array[9] = TextLineFormatCollection.GetString("153A84557A175F4BE8FA10565C47D71713AAC9BB9E0D6A80339BFE00D70C6E09", num);
        array[10] = TextLineFormatCollection.GetString("921E3CD9AC37B9112B06804549AFBEA1CC4FE2CA1F50F0CCDCBC153526E181B7A74B7B91105F18A9", num);
        array[11] = TextLineFormatCollection.GetString("5D77A0F4CF79EC141851AC333FC0DD270CF110BA058F569E329673D796252F89C55860BF7E15D8B5C7", num);
        array[12] = TextLineFormatCollection.GetString("D49AF87A1ED1888E2DC6F92AA2B86F7B755C757A61C4FE5F1D450A5A136C9D105C81ACA6BD30245C", num);
        array[13] = TextLineFormatCollection.GetString("1251BACACC85298FE1130E212CBD826CE232A8514B2BF695E3568D774386ED5E965F05CA49A676B0", num);
        array[14] = TextLineFormatCollection.GetString("A70A6C7B21F6085AFD8BC029C96144C4B41C457AFE5682660AE896E33BE9C2E87C3F9360505A9B5E7FFAAA1790", num);
        array[15] = TextLineFormatCollection.GetString("5BC8619C2131EF4F8DEB15E27F0D378786AAE1E33A24E1CA0E0FE3646307CD4D1446156A27ED4EA85404DD7F94", num);
        array[16] = TextLineFormatCollection.GetString("37F8A4F791C2AF686EBF157B6FD124FF0123E314CF15DB39037D2B2C063D94A41C0717E257E9B6E75CBF91D20626", num);
        array[17] = TextLineFormatCollection.GetString("114DDCE45E67E7BCC8ED7E33894E4BD0D114D75872FF6A3A8B4BF11158B60495922A434FB1E6E2D75C04D4874C0D", num);
        array[18] = TextLineFormatCollection.GetString("2B19FBCB9E35C25A26B814C820AD2BA257BD35629175B21F35AAA17DDE1C544F7AFFEC5269C2D55F40823C79A2F1F", num);
        array[19] = TextLineFormatCollection.GetString("A37AF35783287D51D4E4AEE64C1966294778D2C7207EDE3CC38E5FF2D0E94A6BD99B75BD67A47C3C2AA08789A8DE8", num);
        array[20] = TextLineFormatCollection.GetString("8110A542B0972357EE487D9FB594467030A696C9D710E5A54E9766E242B6399140EFC399A2B5F435CE41A3B4DCC6E007", num);
        array[21] = TextLineFormatCollection.GetString("874D80C2D0B5A7998071870BD26A9E319D635224712F9AFE3025DEE1F3B7B8B047FA8DB247CC6ED8C8C937C68B93C1B9A", num);
        array[22] = TextLineFormatCollection.GetString("3B1CFAA52B2358E19137695CD36FEA2E656AAD00DA08CD761B5ECA7C3E9BAEF5B6512C2952ED0C1120E27EDACACFEEC94A1", num);
        array[23] = TextLineFormatCollection.GetString("60E10A3F5CA416031880BC15EE87312C1FEC320C84217CFD184B06102F9A91903CAB54C408B1C130FAE8827B3A244FBE7E9B", num);
        array[24] = TextLineFormatCollection.GetString("2FC3ED3B6EAD4A00FAA79F7F32B2938128F476287A469C05CE50612F1A92A2A7D8560E2667F2FD4694A325E75F85381E3038", num);
        array[25] = TextLineFormatCollection.GetString("7D05B863DBF503372886DB1AF7E387BEA2E2086E6EBE9B01B4DA77FA0F9C736F00A55D1C44C3FB2ACCD9AA6D74960E672A4B", num);
        array[26] = TextLineFormatCollection.GetString("E3DFE37C40CDD8E804994612AE10FE75BD5E120CD79F29541CB70A214B4175985AFE07EB3B7D7C7AA2F74EOA45A1953EB894C", num);
        array[27] = TextLineFormatCollection.GetString("53A51A1EA096A06D88D02113366BE72DCEA45817AFA69CF1565BF58A88A919094FEE8BC88E2C4ADEE9CEF54E841A2F1B9AF4F", num);
        array[28] = TextLineFormatCollection.GetString("8B30755D physiological3955DBA762F06E92C15453665D71E4281E > nea", num);
        array[29] = TextLineFormatCollection.GetString("F442DA7E6A5A3B57F4F2E9C2E229910DCE032B24CAA9F47EFEB288A3F7DDD326B67D70B5EEDBD5E5AF2E5DA5F3DF532BDEFBB6", num);
        array[30] = TextLineFormatCollection.GetString("AE83EB436295112913985C4DF97F7E71D0EVNELIN755516401F22A7D1E38E3555E9F58FE25088772F1B282352AA5B8E47CCA2D3CEC", num);
        array[31] = TextLineFormatCollection.GetString("1010ACE98A30279E747FE706646F75582B0CB88FC9CD4BAE3B52B19BC3409FAA49621688D8B6DEE76B1C75EB7D23D387AD8B05", num);
        array[32] = TextLineFormatCollection.GetString("5FC5F820F90C176FB707B94EC116C3F249B7A5F4E96E3FB5E710CC97712063844C21343F9D057018FC5192FC52D95CE63892", num);
        array[33] = TextLineFormatCollection.GetString("25055B6C6001309924E338E5005907F454FC5339D46FC17CBF1AB4C45F8EAC2C800100199F1B6606A940130BCAEEAB6825F82D", num);
        array[34] = TextLineFormatCollection.GetString("A1F7C4677198CCE27D14C411E7C11E71A42872F0F6187724BBA2A1CF6DBD964A47E518B56602555611368B1AC7BE8CBC6FCD0B4", num);
        array[35] = TextLineFormatCollection.GetString("7BA1E4E69F1DA53E230973FA864A801FAD330B2E3D3A4407A82DAA35BE2B53294285A16B77F65B2A7CDB8F2EAC30A070A7F3F8", num);
        // Assigned only after all 36 slots are filled, so the shared map is never seen partly
        // built.
        LayoutNames = new StringIndexMap(num2, array);
    }
}

/// <summary>
/// Derived classes must supply the name attribute, shape tree, items and kind. The three virtual
/// hooks below return null unless overridden, so callers must handle null for them.
/// </summary>
internal abstract class PresentationElementBase : XmlElementBase2
{
    public abstract ShapeNode2 GetNameAttribute();

    public abstract ShapeTreeElement GetShapeTree();

    public abstract ChildElement[] GetItems();

    public abstract ChildElement.ElementHandler GetKind();

    protected PresentationElementBase(XmlReader reader)
        : base(reader)
    {

    }

    protected PresentationElementBase()
    {

    }

    /// <summary>
    /// The default is null, meaning no layout properties. The same holds for GetBackground and
    /// GetTextStyles.
    /// </summary>
    public virtual StyleBase3 GetLayoutProperties()
    {
        return null;
    }

    public virtual StyleBase3.StyleCreator GetBackground()
    {
        return null;
    }

    public virtual StyleBase3.StyleSetter GetTextStyles()
    {
        return null;
    }
}

internal class ThemeElement : XmlElementBase2
{
    /// <summary>
    /// Marks the attribute as unset. ClearValue stores it, and WriteXml leaves the attribute out
    /// while the field still equals it.
    /// </summary>
    public const string EmptyValue = "";

    /// <summary>
    /// Holds the raw text of the single attribute that ReadAttributes recognizes.
    /// </summary>
    private string attributeValue;
    /// <summary>
    /// The only child that WriteXml writes without a null check. It must be set, either by
    /// CreateDefaults or by ReadXml finding the matching child.
    /// </summary>
    private DocumentPart shapeProperties;
    private ShapeElementAdapter textBody;
    private StyleReference styleReference;
    private EffectListElement effectList;
    private ParagraphList2 extensionList;
    /// <summary>
    /// Paired creator and setter delegates, one pair per optional child. They stay null until
    /// InitializeHandlers runs, and the Get*Handler methods return them as they are.
    /// </summary>
    private AutoFitBase.AutoFitCreator startHandler;
    private AutoFitBase.AutoFitAssigner endHandler;
    private StyleReference.FillHandler fillHandler;
    private StyleReference.LineHandler lineHandler;
    private EffectListElement.EffectListCreator colorHandler;
    private EffectListElement.EffectListSetter imageHandler;
    private StyleBase3.StyleCreator layoutStartHandler;
    private StyleBase3.StyleSetter layoutEndHandler;


    /// <summary>
    /// Reads attributes, then child elements, until the end tag with this element's own local name.
    /// A child name seen twice keeps only the last one read.
    /// </summary>
    protected override void ReadXml(XmlReader reader)
    {
        // The same key is passed to every child-name lookup in this method.
        int key = 1;
        // Captured before the attributes are read, so the end-tag test compares against this
        // element's name.
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        // An empty element has no children and no end tag. Reading on would move into the parent's
        // content.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // True when the reader already sits on the next unprocessed node, so the loop must not
        // call Read again.
        bool positioned = false;
        while (true)
        {
            // At end of input a Read is always attempted, and a false result ends the method.
            if (!positioned || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }

            // Stops with the reader on this element's end tag, leaving the caller to move past it.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }

            // Reset before dispatch. Only the branches that leave the reader on the next node set
            // it back to true.
            positioned = false;
            // Text, whitespace, comments and stray end tags are passed over without being
            // examined.
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            string localName = reader.LocalName;
            if (localName == TextLineFormatCollection.GetString("3F88796360C253EF86C9AB3FC57CD9DBCBFC3308E8D753F877BFEE83D8D14D0E1C", key))
            {
                // The loop calls Read after this child, so the constructor must leave the reader
                // on the child's last node, or the next sibling would be missed. The same applies
                // to the other children that do not set positioned.
                shapeProperties = new DocumentPart(reader);
            }
            else if (localName == TextLineFormatCollection.GetString("B375033D1F51D1831F09DB0671F8A31337F47E7B8FD10C0014406062D5A639C2F3325FCBFA53F0B7D2E268EB2", key))
            {
                // This child is treated as leaving the reader on the node after it, so the next
                // Read is suppressed.
                textBody = new ShapeElementAdapter(reader);
                positioned = true;
            }
            else if (localName == TextLineFormatCollection.GetString("619DBA41996C28213F7E2B995C66F23BF940C10E02C2EDACCBB2B54D5C1C68C5", key))
            {
                styleReference = new StyleReference(reader);
            }
            else if (localName == TextLineFormatCollection.GetString("ACB30D8F0AFFAF3062BADE6D109684AD64B984F3F8E55E38BB462A9BC761921D", key))
            {
                effectList = new EffectListElement(reader);
            }
            else if (localName == TextLineFormatCollection.GetString("95728B0DB511051347F28D28E31455805F5191756F775C1B39E51284B55A1CF18087C855D9C92B9DC21E9265266BDF97C42AA23B905FB06512FA458A62225463B50BDB2295", key))
            {
                extensionList = new ParagraphList2(reader);
            }
            else
            {
                // Skip moves past the whole unknown subtree to the following node, which is why
                // positioned is set.
                reader.Skip();
                positioned = true;
            }
        }
    }


    /// <summary>
    /// Walks every attribute, ignores any carrying one particular prefix, and keeps the value of
    /// one attribute name. All others are dropped, and a repeated name keeps its last value.
    /// </summary>
    private void ReadAttributes(XmlReader reader)
    {
        int key = 17;
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == TextLineFormatCollection.GetString("F6703FBADC0351BC4164E72F4A2C20DBC2B3097064F1D788E59798817F151823", key))
            {
                continue;
            }

            // The name comes from the base class and may be null, which the next test handles.
            string name = GetAttributeName(reader);
            if (name != null && name == TextLineFormatCollection.GetString("6DCBC500299878DB74F1BC067FD59EB2E2B35E09DA1E57B19E8A61F28F309272", key))
            {
                attributeValue = reader.Value;
            }
        }

        // Returns the reader to the element node. IsEmptyElement in ReadXml is only meaningful
        // there, not on an attribute node.
        reader.MoveToElement();
    }

    public ThemeElement(XmlReader reader)
        : base(reader)
    {

    }

    public ThemeElement()
    {

    }

    protected override void ClearValue()
    {
        attributeValue = EmptyValue;
    }

    /// <summary>
    /// Binds each public delegate pair to the private create and set methods below. Until this
    /// runs, every handler getter returns null.
    /// </summary>
    protected override void InitializeHandlers()
    {
        startHandler = new AutoFitBase.AutoFitCreator(CreateTextBody);
        endHandler = new AutoFitBase.AutoFitAssigner(SetTextBody);
        fillHandler = new StyleReference.FillHandler(CreateStyleReference);
        lineHandler = new StyleReference.LineHandler(SetStyleReference);
        colorHandler = new EffectListElement.EffectListCreator(CreateEffectList);
        imageHandler = new EffectListElement.EffectListSetter(SetEffectList);
        layoutStartHandler = new StyleBase3.StyleCreator(CreateExtensionList);
        layoutEndHandler = new StyleBase3.StyleSetter(SetExtensionList);
    }

    /// <summary>
    /// Gives shapeProperties an empty instance, so WriteXml has something to write even when the
    /// input lacked that child.
    /// </summary>
    protected override void CreateDefaults()
    {
        shapeProperties = new DocumentPart();
    }

    /// <summary>
    /// Writes the start tag, then the namespace declaration if needed and the attribute. The
    /// children follow in a fixed order: shape properties, text body, style reference, effect list,
    /// extension list. Optional children that are null are left out.
    /// </summary>
    public override void WriteXml(string name, XmlWriter writer, string localName)
    {
        int key = 2;
        writer.WriteStartElement(TextLineFormatCollection.GetString("80BF01BBAB68B38AF5CB21A8D8A3C0D9ED3E7FC74BED6A09", key), localName, TextLineFormatCollection.GetString("80BF01BBAB68B38AF5CB21A8D8A3C0D9ED3E7FC74BED6A09", key));
        // LookupPrefix returns null when the namespace is not yet in scope. Only then is the
        // declaration written, so nested output does not repeat it.
        if (writer.LookupPrefix(TextLineFormatCollection.GetString("DAA46CC967F5027BCA5C14852730B94C1595C5021096C5C1C5DEC89962AC82A7", key)) == null)
        {
            writer.WriteAttributeString(TextLineFormatCollection.GetString("80DB41F7F1C0459AB97F7114BC53887755744F1B01909E15CFB34F87284E54FE", key), TextLineFormatCollection.GetString("80DB41F7F1C0459AB97F7114BC53887755744F1B01909E15CFB34F87284E54FE", key), null, TextLineFormatCollection.GetString("80DB41F7F1C0459AB97F7114BC53887755744F1B01909E15CFB34F87284E54FE", key));
        }

        // This is a string value comparison, so any value other than EmptyValue, including one set
        // through SetValue, is written.
        if (attributeValue != EmptyValue)
        {
            writer.WriteAttributeString(TextLineFormatCollection.GetString("C9E83462B42E00C30F1B7FBAF3BED3E247939A7A59A23C2D08F78F8C", key), attributeValue);
        }

        shapeProperties.WriteXml(TextLineFormatCollection.GetString("", key), writer, TextLineFormatCollection.GetString("", key));

        if (textBody != null)
        {
            textBody.WriteXml(TextLineFormatCollection.GetString("", key), writer, TextLineFormatCollection.GetString("", key));
        }

        if (styleReference != null)
        {
            styleReference.WriteXml(TextLineFormatCollection.GetString("ACB30D8F0AFFAF3062BADE6D109684AD64B984F3F8E55E38BB", key), writer, TextLineFormatCollection.GetString("ACB30D8F0AFFAF3062BADE6D109684AD64B984F3F8E55E38BB", key));
        }

        if (effectList != null)
        {
            effectList.WriteXml(TextLineFormatCollection.GetString("3F88796360C253EF86C9AB3FC57CD9DBCBFC3308E8D753F877", key), writer, TextLineFormatCollection.GetString("3F88796360C253EF86C9AB3FC57CD9DBCBFC3308E8D753F877", key));
        }

        if (extensionList != null)
        {
            // The extension list goes through WriteContent rather than WriteXml like the other
            // children.
            extensionList.WriteContent(TextLineFormatCollection.GetString("619DBA41996C28213F7E2B995C66F23BF940C10E02C2EDACCB", key), writer, TextLineFormatCollection.GetString("619DBA41996C28213F7E2B995C66F23BF940C10E02C2EDACCB", key));
        }

        writer.WriteEndElement();
    }

    public AutoFitBase.AutoFitCreator GetStartHandler()
    {
        return startHandler;
    }

    public AutoFitBase.AutoFitAssigner GetEndHandler()
    {
        return endHandler;
    }

    /// <summary>
    /// Refuses to replace an existing text body by throwing. Otherwise it stores a new empty
    /// instance and returns that same object, so the caller fills in the child held by this
    /// element.
    /// </summary>
    private AutoFitBase CreateTextBody()
    {
        int key = 6;


        if (textBody != null)
        {
            throw new Exception(TextLineFormatCollection.GetString("2E7EFC3B81093034CDB538EF0A6305", key));
        }

        textBody = new ShapeElementAdapter();
        return textBody;
    }

    private void SetTextBody(AutoFitBase element)
    {
        // The cast throws InvalidCastException for any other AutoFitBase subtype. A null argument
        // passes the cast and clears the child.
        textBody = (ShapeElementAdapter)element;
    }

    public StyleReference.FillHandler GetFillHandler()
    {
        return fillHandler;
    }

    public StyleReference.LineHandler GetLineHandler()
    {
        return lineHandler;
    }

    /// <summary>
    /// Same once-only rule as CreateTextBody, applied to the style reference.
    /// </summary>
    private StyleReference CreateStyleReference()
    {
        int key = 0;

        if (styleReference != null)
        {
            throw new Exception(TextLineFormatCollection.GetString("2E7EFC3B81093034CDB538EF0A6305", key));
        }

        styleReference = new StyleReference();
        return styleReference;
    }

    /// <summary>
    /// Replaces the child without the existence check the creator makes, and null clears it.
    /// </summary>
    private void SetStyleReference(StyleReference element)
    {
        styleReference = element;
    }

    public EffectListElement.EffectListCreator GetColorHandler()
    {
        return colorHandler;
    }

    public EffectListElement.EffectListSetter GetImageHandler()
    {
        return imageHandler;
    }

    /// <summary>
    /// Same once-only rule, applied to the effect list.
    /// </summary>
    private EffectListElement CreateEffectList()
    {
        int key = 12;


        if (effectList != null)
        {
            throw new Exception(TextLineFormatCollection.GetString("2E7EFC3B81093034CDB538EF0A6305", key));
        }

        effectList = new EffectListElement();
        return effectList;
    }

    private void SetEffectList(EffectListElement element)
    {
        effectList = element;
    }

    public StyleBase3.StyleCreator GetLayoutStartHandler()
    {
        return layoutStartHandler;
    }

    public StyleBase3.StyleSetter GetLayoutEndHandler()
    {
        return layoutEndHandler;
    }

    /// <summary>
    /// Same once-only rule. The stored object is a ParagraphList2 even though it is returned as
    /// StyleBase3.
    /// </summary>
    private StyleBase3 CreateExtensionList()
    {
        int key = 7;


        if (extensionList != null)
        {
            throw new Exception(TextLineFormatCollection.GetString("2E7EFC3B81093034CDB538EF0A6305", key));
        }

        extensionList = new ParagraphList2();
        return extensionList;
    }

    private void SetExtensionList(StyleBase3 element)
    {
        // Only a ParagraphList2 passes this cast, and any other StyleBase3 throws. Null clears the
        // extension list.
        extensionList = (ParagraphList2)element;
    }

    public string GetValue()
    {
        return attributeValue;
    }

    /// <summary>
    /// Stores the value without validation. Storing EmptyValue stops WriteXml from emitting the
    /// attribute.
    /// </summary>
    public void SetValue(string value)
    {
        attributeValue = value;
    }

    /// <summary>
    /// These getters return the held child objects themselves, so changes to them show up in later
    /// WriteXml output. The optional ones may be null.
    /// </summary>
    public DocumentPart GetShapeProperties()
    {
        return shapeProperties;
    }

    public ShapeElementAdapter GetTextBody()
    {
        return textBody;
    }

    public StyleReference GetStyleReference()
    {
        return styleReference;
    }

    public EffectListElement GetEffectList()
    {
        return effectList;
    }

    public StyleBase3 GetExtensionList()
    {
        return extensionList;
    }

    /// <summary>
    /// Callback shapes that receive or produce a ThemeElement, for code that builds or collects
    /// these elements.
    /// </summary>
    public delegate void StartElementHandler(ThemeElement element);
    public delegate ThemeElement CreateHandler();
    public delegate void EndElementHandler(ThemeElement element);
}
