/*
 * Holds a slide transition's side direction and two boolean flags, loading them from an XML
 * element and writing them back. ReadElement takes values from the element's attributes through
 * ReadAttributes, then skips any child content up to the matching end tag. WriteElement emits an
 * attribute only when its value differs from what ResetToDefaults restores, so an instance in that
 * state writes a bare element.
 */
using System.Xml;
using Spire.Presentation.Drawing.Transition;
using Spire.Presentation.Collections;

internal class SideDirectionTransition : XmlElementBase2
{
    public delegate SideDirectionTransition SideDirectionTransitionFactory();

    public delegate void SideDirectionTransitionHandler(SideDirectionTransition transition);

    public delegate void SideDirectionTransitionAction(SideDirectionTransition transition);

    public const bool IsLegacyMode = false;

    public const bool IsCompatMode = false;

    /// <summary>
    /// Compared against DefaultDirection on write; an equal value produces no attribute.
    /// </summary>
    private TransitionSideDirectionType direction;

    private bool isReversed;

    private bool isInverted;

    /// <summary>
    /// Assigned once by the static constructor; ResetToDefaults and WriteElement both depend on it.
    /// </summary>
    public static readonly TransitionSideDirectionType DefaultDirection;

    protected override void ReadElement(XmlReader reader)
    {
        // Set right after Skip, which already leaves the reader on the following node, so the next
        // pass must not call Read and lose that node.
        bool skipped = false;
        string localName = reader.LocalName;
        ReadAttributes(reader);
        if(reader.IsEmptyElement)
        {
            return;
        }
        while(true)
        {
            // After a skip that reached end of file, Read is still called so that it returns false
            // and ends the loop.
            if(!skipped || reader.EOF)
            {
                if(!reader.Read())
                {
                    break;
                }
            }
            // Only this element's own closing tag stops the loop, because Skip consumes each child
            // element whole, including its end tag.
            if((reader.NodeType == XmlNodeType.EndElement) && (reader.LocalName == localName))
            {
                break;
            }
            skipped = false;
            if(reader.NodeType == XmlNodeType.Element)
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        string name = null;
        while(reader.MoveToNextAttribute())
        {
            // Attributes with this prefix, or for which ᜂ yields null, are passed over without
            // touching any field.
            if(reader.Prefix == TextLineFormatCollection.b("", 9))
            {
                continue;
            }
            if((name = ᜂ(reader)) == null)
            {
                continue;
            }
            // An attribute that matches no branch is ignored and leaves every field as it was.
            if(name == TextLineFormatCollection.b("", 9))
            {
                direction = TransitionDirectionConverter.ᜀ(reader.Value);
            }
            else if(name == TextLineFormatCollection.b("", 9))
            {
                isReversed = XmlConvert.ToBoolean(reader.Value);
            }
            else if(name == TextLineFormatCollection.b("", 9))
            {
                isInverted = XmlConvert.ToBoolean(reader.Value);
            }
        }
        // Moves the reader from the last attribute back to the element node, which ReadElement
        // needs before it tests IsEmptyElement and reads on.
        reader.MoveToElement();
    }

    public SideDirectionTransition(XmlReader reader) : base(reader)
    {
    }

    public SideDirectionTransition()
    {
    }

    protected override void ResetToDefaults()
    {
        direction = DefaultDirection;
        isReversed = false;
        isInverted = false;
    }

    protected override void ClearState()
    {
    }

    protected override void InitializeState()
    {
    }

    /// <summary>
    /// Saves the object to an Xml element.
    /// </summary>
    public override void WriteElement(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, (string)null);
        // Fields at their default are left out, so on reading the output back ReadAttributes never
        // assigns those fields.
        if(direction != DefaultDirection)
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 3), TransitionDirectionConverter.ᜀ(direction));
        }
        // Each flag is written only when true; false is expressed by the attribute's absence.
        if(isReversed)
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 3), isReversed ? TextLineFormatCollection.b("", 3) : TextLineFormatCollection.b("", 3));
        }
        if(isInverted)
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 3), isInverted ? TextLineFormatCollection.b("", 3) : TextLineFormatCollection.b("", 3));
        }
        writer.WriteEndElement();
    }

    public TransitionSideDirectionType GetDirection()
    {
        return direction;
    }

    public void SetDirection(TransitionSideDirectionType value)
    {
        direction = value;
    }

    public bool GetIsReversed()
    {
        return isReversed;
    }

    public void SetIsReversed(bool value)
    {
        isReversed = value;
    }

    public bool GetIsInverted()
    {
        return isInverted;
    }

    public void SetIsInverted(bool value)
    {
        isInverted = value;
    }

    static SideDirectionTransition()
    {
        // Runs once before the type is first used, so DefaultDirection stays fixed for the rest of
        // the program.
        DefaultDirection = TransitionDirectionConverter.ᜀ(TextLineFormatCollection.b("", 4));
    }
}
