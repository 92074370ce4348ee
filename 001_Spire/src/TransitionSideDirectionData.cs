/*
 * Stores a transition's side direction and its reversed and inverted flags, and moves them to and
 * from an XML element. ReadElement takes the values from the element's attributes and then
 * discards any child content up to the element's own end tag. ResetState restores the three
 * defaults. WriteElement writes only the values that differ from those defaults.
 */
using System.Xml;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Transition;

internal class TransitionSideDirectionData : ReaderBase
{
    #region Constant
    public const bool IsReversedDefault = false;
    public const bool IsInvertedDefault = false;
    public static readonly TransitionSideDirectionType DefaultSideDirection;
    #endregion

    #region Field
    private TransitionSideDirectionType _side;
    private bool _reversed;
    private bool _inverted;
    #endregion

    static TransitionSideDirectionData()
    {
        // Computed once when the type is first used; both ResetState and the default comparison in
        // WriteElement depend on this value.
        DefaultSideDirection = TransitionSideDirectionConverter.Parse(GradientStopDataCollection.Decode("", 2));
    }

    #region Override
    protected override void ReadElement(XmlReader reader)
    {
        // Captured before reading the attributes so that the loop stops at this element's closing
        // tag and not at the closing tag of a skipped child.
        string localName = reader.LocalName;
        ReadAttributes(reader);
        // An empty element has no end tag, so returning here keeps the reader from moving past the
        // element into the next sibling.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Skip already moves the reader to the node after the child, so the next pass must not
        // call Read again, or that node would be lost.
        bool skipped = false;
        while (true)
        {
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }

            skipped = false;
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
            {
                return;
            }

            // Child elements are thrown away whole, while text and whitespace nodes are simply
            // passed over.
            if (reader.NodeType == XmlNodeType.Element)
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            // Attributes with this prefix are ignored without being parsed.
            if (reader.Prefix == GradientStopDataCollection.Decode("", 15))
            {
                continue;
            }

            string name = GetAttributeName(reader);
            if (name == null)
            {
                continue;
            }

            if (name == GradientStopDataCollection.Decode("e", 15))
            {
                _side = TransitionSideDirectionConverter.Parse(reader.Value);
            }
            else if (name == GradientStopDataCollection.Decode("e", 15))
            {
                // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws a
                // FormatException for any other value.
                _reversed = XmlConvert.ToBoolean(reader.Value);
            }
            else if (name == GradientStopDataCollection.Decode("e", 15))
            {
                _inverted = XmlConvert.ToBoolean(reader.Value);
            }
        }

        // Puts the reader back on the element node, so that the IsEmptyElement check and the
        // following Read start from the element and not from its last attribute.
        reader.MoveToElement();
    }
    #endregion

    #region Construct
    public TransitionSideDirectionData(XmlReader reader) : base(reader)
    {
    }

    public TransitionSideDirectionData()
    {
    }
    #endregion

    #region Method
    protected override void ResetState()
    {
        _side = DefaultSideDirection;
        _reversed = IsReversedDefault;
        _inverted = IsInvertedDefault;
    }

    protected override void OnInitialize()
    {
    }

    protected override void OnFinish()
    {
    }

    public override void WriteElement(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        // When all three values equal their defaults, the element is written with no attributes.
        if (_side != DefaultSideDirection)
        {
            writer.WriteAttributeString(GradientStopDataCollection.Decode("", 18), TransitionSideDirectionConverter.Format(_side));
        }

        // Each flag is written only when it is true, so a false flag shows up as a missing
        // attribute.
        if (_reversed)
        {
            writer.WriteAttributeString(GradientStopDataCollection.Decode("", 18), _reversed ? GradientStopDataCollection.Decode("", 18) : GradientStopDataCollection.Decode("", 18));
        }

        if (_inverted)
        {
            writer.WriteAttributeString(GradientStopDataCollection.Decode("", 18), _inverted ? GradientStopDataCollection.Decode("", 18) : GradientStopDataCollection.Decode("", 18));
        }

        writer.WriteEndElement();
    }

    public TransitionSideDirectionType SideDirection
    {
        get
        {
            return _side;
        }
        set
        {
            _side = value;
        }
    }

    public bool Reversed
    {
        get
        {
            return _reversed;
        }
        set
        {
            _reversed = value;
        }
    }

    public bool Inverted
    {
        get
        {
            return _inverted;
        }
        set
        {
            _inverted = value;
        }
    }
    #endregion

    public delegate TransitionSideDirectionData SideDirectionFactory();

    public delegate void SideDirectionHandler(TransitionSideDirectionData item);

    public delegate void SideDirectionAction(TransitionSideDirectionData item);
}
