/*
 * Holds two optional attributes of one XML element, spcPts as a float and spcPct as a three-state
 * AutoFitKind. ReadElement takes the attributes through OnReadAttribute and then skips any child
 * elements, and WriteElement writes back only the attributes that are set. NaN and NotDefined mark
 * a value as not set, and ResetState restores both markers.
 */
using System;
using System.Xml;

internal class TextBodyProperties : XmlElementBase2
{
    public delegate TextBodyProperties TextBodyFactory();
    public delegate void BodyUpdatedHandler(TextBodyProperties cv);
    public delegate void BodyChangedHandler(TextBodyProperties cv);

    public float Rotation
    {
        get { return _spc_Pts; }
        set { _spc_Pts = value; }
    }

    public AutoFitKind Upright
    {
        get { return _spc_Percent; }
        set { _spc_Percent = value; }
    }

    public const float spc_PtsDefaultValue = float.NaN;
    public const AutoFitKind DefaultUpright = AutoFitKind.NotDefined;

    public TextBodyProperties()
    {
    }

    public TextBodyProperties(XmlReader reader) : base(reader)
    {
    }

    private void OnReadAttribute(XmlReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            // Namespace declarations are not data attributes, so they are passed over.
            if (reader.Prefix == "xmlns")
            {
                continue;
            }
            string name = GetAttributeName(reader);
            if (name == null)
            {
                continue;
            }
            switch (name) {
            case "spcPts":
                // The stored integer is divided by 60000, so "120000" becomes 2.0; a non-integer
                // value makes XmlConvert throw.
                _spc_Pts = XmlConvert.ToInt32(reader.Value) / 60000.0f;
                break;
            case "spcPct":
                // XmlConvert accepts "true", "false", "1" or "0"; any other text throws.
                _spc_Percent = XmlConvert.ToBoolean(reader.Value) ? AutoFitKind.True : AutoFitKind.False;
                break;
            default:
                break;
            }
        }
        // Returns the reader to the element node so the IsEmptyElement check in ReadElement sees
        // the element, not the last attribute.
        reader.MoveToElement();
    }

    protected override void ReadElement(XmlReader reader)
    {
        string ___name;
        ___name = reader.LocalName;
        OnReadAttribute(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Set after Skip, which already leaves the reader on the following node; the next loop
        // pass then must not call Read again, or that node would be lost.
        bool __pass;
        __pass = false;
        while (true)
        {
            if (!__pass || reader.EOF)
            {
                if (reader.Read() == false) break;
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == ___name)
            {
                break;
            }
            __pass = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                reader.Skip();
                __pass = true;
            }
        }
    }

    protected override void ResetState()
    {
        _spc_Pts = float.NaN;
        _spc_Percent = AutoFitKind.NotDefined;
    }

    protected override void Initialize()
    {
    }

    protected override void Finish()
    {
    }

    public override void WriteElement(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        if (float.IsNaN(_spc_Pts) == false) {
            // Reverses the read scaling: 2.0 becomes 120000 after rounding.
            writer.WriteAttributeString("spcPts", XmlConvert.ToString((int)Math.Round(_spc_Pts*60000)));
        }
        if (_spc_Percent != AutoFitKind.NotDefined)
        {
            writer.WriteAttributeString("spcPct", _spc_Percent == AutoFitKind.True ? "1" : "0");
        }
        writer.WriteEndElement();
    }

    float _spc_Pts;
    AutoFitKind _spc_Percent;
}
