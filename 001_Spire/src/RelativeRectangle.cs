using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class RelativeRectangle : ReaderBase
{
    public delegate void ShadowAction(RelativeRectangle value);

    public delegate RelativeRectangle ShadowFactory();

    public delegate void ShadowVisitor(RelativeRectangle value);
    public RelativeRectangle(XmlReader reader) : base(reader)
    {
    }

    public RelativeRectangle()
    {
    }

    public const double DefaultBlurRadius = 0D;

    public const float DefaultScaleX = 100f;

    public const float DefaultSkewX = 0f;

    public const float DefaultSkewY = 0f;

    public const float DefaultScaleY = 100f;

    public const double DefaultDistance = 0D;

    public const float DefaultAngle = 0f;

    public const float DefaultDirection = 90f;

    public const float DefaultScaleHorizontal = 100f;

    public const float DefaultScaleVertical = 100f;

    public const float DefaultSkewXAngle = 0f;

    public const float DefaultSkewYAngle = 0f;

    public const bool DefaultRotateWithShape = true;

    public static readonly RectangleAlignment DefaultAlignment = AlignmentConverter.Parse("b");

    private double _blurRadius;
    private float _scaleX;
    private float _skewX;
    private float _skewY;
    private float _scaleY;
    private double _distance;

    private float _angle;

    private float _direction;

    private float _scaleHorizontal;

    private float _scaleVertical;

    private float _skewXAngle;

    private float _skewYAngle;

    private RectangleAlignment _alignment;

    private bool _rotateWithShape;

    /// <summary>
    /// Read the element, setting its properties and skipping its child elements.
    /// </summary>
    /// <param name="reader"></param>
    protected override void ReadElement(XmlReader reader)
    {
        // The name is captured before the attributes are read so the loop below can recognise this
        // element's own end tag and stop there.
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        // An empty element has no content and no end tag, so reading any further would consume
        // nodes that belong to the parent.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // reader.Skip() already leaves the reader on the node after the skipped subtree, so while
        // this flag is set the loop condition tests that node directly instead of calling Read()
        // and losing it; the EOF check ends the loop if the skip reached the end of the input.
        bool skipped = false;
        while ((skipped && !reader.EOF) || reader.Read())
        {
            // Only the end tag with this element's own name ends the read; any other end tag is
            // passed over.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }
            skipped = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Child elements are never parsed; each one is skipped whole, together with its
                // descendants.
                reader.Skip();
                skipped = true;
            }
        }
    }

    /// <summary>
    /// Read the XML attributes, setting the element properties
    /// </summary>
    /// <param name="reader"></param>
    private void ReadAttributes(XmlReader reader)
    {
        // Attributes are visited one at a time, and each value is converted into its field as soon
        // as the attribute name is matched.
        while (reader.MoveToNextAttribute())
        {
            // Any attribute whose prefix equals OpenXmlNamespaces.DrawingML is ignored, as is any
            // attribute for which GetAttributeName returns null.
            if (reader.Prefix == OpenXmlNamespaces.DrawingML)
            {
                continue;
            }
            string item = GetAttributeName(reader);
            if (item == null)
            {
                continue;
            }
            // The name-to-index table is static on AttributeIndexTable, so it is built on the
            // first attribute read and reused by every later instance; the index it returns picks
            // the switch case below.
            if (AttributeIndexTable.ShadowEffectAttributes == null)
            {
                AttributeIndexTable.ShadowEffectAttributes = new Dictionary<string, int>(14)
                {
                    {
                        "l",
                        0
                    },
                    {
                        "t",
                        1
                    },
                    {
                        "r",
                        2
                    },
                    {
                        "b",
                        3
                    },
                    {
                        "fadeDir",
                        4
                    },
                    {
                        "scaleX",
                        5
                    },
                    {
                        "scaleY",
                        6
                    },
                    {
                        "sx",
                        7
                    },
                    {
                        "sy",
                        8
                    },
                    {
                        "kx",
                        9
                    },
                    {
                        "ky",
                        10
                    },
                    {
                        "algn",
                        11
                    },
                    {
                        "rotWithShape",
                        12
                    },
                    {
                        "angle",
                        13
                    }
                };
            }
            int num1 = default;
            // Attribute names that are not in the table are ignored, so unknown attributes leave
            // their fields unchanged.
            if (!AttributeIndexTable.ShadowEffectAttributes.TryGetValue(item, out num1))
            {
                continue;
            }
            switch (num1)
            {
                case 0:
                {
                    // The integer is divided by 12700, the number of EMUs in one point, so "25400"
                    // gives 2.0. XmlConvert throws a FormatException on text that is not an
                    // integer.
                    _blurRadius = System.Xml.XmlConvert.ToInt64(reader.Value) / 12700d;
                    break;
                }
                case 1:
                {
                    // A value ending in '%' has the sign stripped and is read as a plain number,
                    // so "50%" gives 50. Any other value is read as an integer in thousandths, so
                    // "50000" also gives 50.
                    _scaleX = (reader.Value[reader.Value.Length - 1] == '%') ? (float)System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1)) : ((float)System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f);
                    break;
                }
                case 2:
                {
                    _skewX = (reader.Value[reader.Value.Length - 1] == '%') ? (float)System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1)) : ((float)System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f);
                    break;
                }
                case 3:
                {
                    _skewY = (reader.Value[reader.Value.Length - 1] == '%') ? (float)System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1)) : ((float)System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f);
                    break;
                }
                case 4:
                {
                    _scaleY = (reader.Value[reader.Value.Length - 1] == '%') ? (float)System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1)) : ((float)System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f);
                    break;
                }
                case 5:
                {
                    // The value from the "scaleX" attribute is scaled the same way as the blur
                    // radius, so "12700" gives a distance of 1.0.
                    _distance = System.Xml.XmlConvert.ToInt64(reader.Value) / 12700d;
                    break;
                }
                case 6:
                {
                    // Angles are stored as integer 60000ths of a degree, so "5400000" gives 90,
                    // which equals DefaultDirection.
                    _angle = (float)System.Xml.XmlConvert.ToInt32(reader.Value) / 60000f;
                    break;
                }
                case 7:
                {
                    _direction = (float)System.Xml.XmlConvert.ToInt32(reader.Value) / 60000f;
                    break;
                }
                case 8:
                {
                    _scaleHorizontal = (reader.Value[reader.Value.Length - 1] == '%') ? (float)System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1)) : ((float)System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f);
                    break;
                }
                case 9:
                {
                    _scaleVertical = (reader.Value[reader.Value.Length - 1] == '%') ? (float)System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1)) : ((float)System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f);
                    break;
                }
                case 10:
                {
                    _skewXAngle = (float)System.Xml.XmlConvert.ToInt32(reader.Value) / 60000f;
                    break;
                }
                case 11:
                {
                    _skewYAngle = (float)System.Xml.XmlConvert.ToInt32(reader.Value) / 60000f;
                    break;
                }
                case 12:
                {
                    // The raw text of the "rotWithShape" attribute is passed to
                    // AlignmentConverter.Parse, the same converter that built DefaultAlignment.
                    _alignment = AlignmentConverter.Parse(reader.Value);
                    break;
                }
                case 13:
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; any other text
                    // throws a FormatException.
                    _rotateWithShape = System.Xml.XmlConvert.ToBoolean(reader.Value);
                    break;
                }
            }
        }
        // The reader is returned to the element node so that IsEmptyElement and the content loop
        // in ReadElement act on the element itself and not on its last attribute.
        reader.MoveToElement();
    }

    /// <summary>
    /// Initialize the element structure.
    /// </summary>
    protected override void Initialize()
    {

    }
    /// <summary>
    /// Initialize the element attributes.
    /// </summary>
    protected override void ResetDefaults()
    {
        // Every field is reset to its Default constant. These are the same constants WriteElement
        // compares against, so an object that has only been reset writes a bare element with no
        // attributes.
        _blurRadius = DefaultBlurRadius;
        _scaleX = DefaultScaleX;
        _skewX = DefaultSkewX;
        _skewY = DefaultSkewY;
        _scaleY = DefaultScaleY;
        _distance = DefaultDistance;
        _angle = DefaultAngle;
        _direction = DefaultDirection;
        _scaleHorizontal = DefaultScaleHorizontal;
        _scaleVertical = DefaultScaleVertical;
        _skewXAngle = DefaultSkewXAngle;
        _skewYAngle = DefaultSkewYAngle;
        _alignment = DefaultAlignment;
        _rotateWithShape = DefaultRotateWithShape;
    }
    protected override void Finish()
    {
    }
    /// <summary>
    /// Output the element with the attributes that differ from their defaults.
    /// </summary>

    public override void WriteElement(string prefix, XmlWriter writer, string localName)
    {
        // The null namespace argument leaves the writer to resolve the namespace from the prefix.
        writer.WriteStartElement(prefix, localName, null);
        // Each attribute is written only when its field differs exactly from its default. Each one
        // uses the same attribute name that ReadAttributes maps to that field, so reading a
        // document and then writing it keeps every value paired with its name.
        if (_blurRadius != DefaultBlurRadius)
        {
            // This reverses the read scaling with rounding: 2.0 becomes 25400, and 1.00001 × 12700
            // = 12700.127 rounds to 12700.
            writer.WriteAttributeString("l", System.Xml.XmlConvert.ToString((long)Math.Round(_blurRadius * 12700d)));
        }
        if (_scaleX != DefaultScaleX)
        {
            // Percent fields are always written as integer thousandths and never with a '%'
            // suffix, so a value read as "50%" is written back as "50000".
            writer.WriteAttributeString("t", System.Xml.XmlConvert.ToString((int)Math.Round((_scaleX * 1000f))));
        }
        if (_skewX != DefaultSkewX)
        {
            writer.WriteAttributeString("r", System.Xml.XmlConvert.ToString((int)Math.Round((_skewX * 1000f))));
        }
        if (_skewY != DefaultSkewY)
        {
            writer.WriteAttributeString("b", System.Xml.XmlConvert.ToString((int)Math.Round((_skewY * 1000f))));
        }
        if (_scaleY != DefaultScaleY)
        {
            writer.WriteAttributeString("fadeDir", System.Xml.XmlConvert.ToString((int)Math.Round((_scaleY * 1000f))));
        }
        if (_distance != DefaultDistance)
        {
            // The distance goes out under the "scaleX" attribute name, matching the case that
            // ReadAttributes uses to fill _distance.
            writer.WriteAttributeString("scaleX", System.Xml.XmlConvert.ToString((long)Math.Round(_distance * 12700d)));
        }
        if (_angle != DefaultAngle)
        {
            // Angle-type fields are multiplied by 60000 and rounded, so 90 becomes 5400000 and
            // 45.5 becomes 2730000.
            writer.WriteAttributeString("scaleY", System.Xml.XmlConvert.ToString((int)Math.Round((_angle * 60000f))));
        }
        if (_direction != DefaultDirection)
        {
            writer.WriteAttributeString("sx", System.Xml.XmlConvert.ToString((int)Math.Round((_direction * 60000f))));
        }
        if (_scaleHorizontal != DefaultScaleHorizontal)
        {
            writer.WriteAttributeString("sy", System.Xml.XmlConvert.ToString((int)Math.Round((_scaleHorizontal * 1000f))));
        }
        if (_scaleVertical != DefaultScaleVertical)
        {
            writer.WriteAttributeString("kx", System.Xml.XmlConvert.ToString((int)Math.Round((_scaleVertical * 1000f))));
        }
        if (_skewXAngle != DefaultSkewXAngle)
        {
            writer.WriteAttributeString("ky", System.Xml.XmlConvert.ToString((int)Math.Round((_skewXAngle * 60000f))));
        }
        if (_skewYAngle != DefaultSkewYAngle)
        {
            writer.WriteAttributeString("algn", System.Xml.XmlConvert.ToString((int)Math.Round((_skewYAngle * 60000f))));
        }
        // The alignment is written under "rotWithShape" through AlignmentConverter.ToXmlString,
        // and only when it is not equal to DefaultAlignment.
        if (_alignment != DefaultAlignment)
        {
            writer.WriteAttributeString("rotWithShape", AlignmentConverter.ToXmlString(_alignment));
        }
        if (_rotateWithShape != DefaultRotateWithShape)
        {
            // Because the default is true, this branch only ever writes "false", since
            // XmlConvert.ToString writes booleans in lower case.
            writer.WriteAttributeString("angle", System.Xml.XmlConvert.ToString(_rotateWithShape));
        }
        // The closing tag is written even when no attributes were emitted, so the output is always
        // one complete element.
        writer.WriteEndElement();
    }
    /// <summary>
    /// The getters and setters read and write the converted fields directly, with no range check or
    /// unit conversion; WriteElement scales the stored values back to XML units.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public double GetBlurRadius()
    {
        return _blurRadius;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetBlurRadius(double value)
    {
        _blurRadius = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float GetScaleX()
    {
        return _scaleX;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetScaleX(float value)
    {

        _scaleX = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float GetSkewX()
    {
        return _skewX;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSkewX(float value)
    {
        _skewX = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float GetSkewY()
    {
        return _skewY;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSkewY(float value)
    {

        _skewY = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float GetScaleY()
    {
        return _scaleY;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetScaleY(float value)
    {
        _scaleY = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double GetDistance()
    {
        return _distance;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetDistance(double value)
    {
        // The stored distance is multiplied by 12700 and rounded to a long when it is written, so
        // fractions finer than 1/12700 are lost.
        _distance = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float GetAngle()
    {
        return _angle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAngle(float value)
    {
        // Angle setters take degrees; for example, SetAngle(1.5f) is written as 90000 on output.
        _angle = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float GetDirection()
    {
        return _direction;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetDirection(float value)
    {
        _direction = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float GetScaleHorizontal()
    {
        return _scaleHorizontal;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetScaleHorizontal(float value)
    {
        _scaleHorizontal = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float GetScaleVertical()
    {
        return _scaleVertical;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetScaleVertical(float value)
    {
        _scaleVertical = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float GetSkewXAngle()
    {
        return _skewXAngle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSkewXAngle(float value)
    {
        _skewXAngle = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float GetSkewYAngle()
    {
        return _skewYAngle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSkewYAngle(float value)
    {
        _skewYAngle = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public RectangleAlignment GetAlignment()
    {
        return _alignment;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAlignment(RectangleAlignment value)
    {
        // Setting the default alignment here makes WriteElement omit the "rotWithShape" attribute.
        _alignment = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetRotateWithShape()
    {
        return _rotateWithShape;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRotateWithShape(bool value)
    {
        // Only false is emitted on write; true matches DefaultRotateWithShape and is left out.
        _rotateWithShape = value;
    }
}
