/*
 * Reads and writes an XML element that carries four boolean attributes (firstRow, firstCol,
 * lastRow, lastCol) and up to four child slots. The primary slot holds one of lnT, lnR or lnB, the
 * secondary slot holds one of lnL, lnTlToBr or lnBlToTr, and two more slots hold cell3D and
 * fillRef. ReadXml fills the fields from a reader, and WriteXml writes them back in a fixed order,
 * leaving out flags that equal the ResetDefaults values. Other code can also fill the slots
 * through delegates bound in InitializeHandlers: these creators refuse to replace a filled slot,
 * while the plain setters overwrite it.
 */
using System;
using System.Xml;

internal class LineFormatSerializer : ElementReaderBase
{
    /// <summary>
    /// ResetDefaults sets these four flags to false, false, true, true, and WriteXml emits a flag
    /// only when it differs from that default.
    /// </summary>
    private bool _firstRow;
    private bool _firstCol;
    private bool _lastRow;
    private bool _lastCol;
    /// <summary>
    /// Holds whichever of lnT, lnR or lnB was read or created last; WriteXml uses the holder's name
    /// to pick the reader type passed to GetChild.
    /// </summary>
    private ChildHolder _primaryChild;
    /// <summary>
    /// Same as the primary slot, but for lnL, lnTlToBr or lnBlToTr.
    /// </summary>
    private ChildHolder _secondaryChild;
    private BulletSize2 _bulletSize;
    private EffectNode2 _effect;
    /// <summary>
    /// InitializeHandlers binds these delegates once, and the public Get methods hand them out, so
    /// callers reach the private creators and setters only through them.
    /// </summary>
    private ChildHolder.VoidAction _createPrimaryChild;
    private ChildHolder.VoidAction _createSecondaryChild;
    private BulletSize2.ElementCreator _bulletSizeCreator;
    private BulletSize2.ElementAssigner _bulletSizeAssigner;
    private BulletBlock.ExtensionFactory _effectFactory;
    private BulletBlock.ExtensionSetter _effectSetter;

    protected override void ReadXml(System.Xml.XmlReader reader)
    {
        // The loop uses this name to recognise the element's own end tag.
        string name = reader.LocalName;
        // ReadAttributes returns the reader to the element, so the IsEmptyElement check below
        // tests the element and not its last attribute.
        ReadAttributes(reader);
        // An empty element has no children and no end tag, so reading on would consume the
        // parent's content.
        if (reader.IsEmptyElement)
        {
            return;
        }
        bool skipped = false;
        // After Skip the reader already sits on the node after the skipped subtree, so Read is not
        // called again, or that node would be lost. The EOF check ends the loop if Skip reached
        // the end of input.
        while ((skipped && !reader.EOF) || reader.Read())
        {
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == name)
            {
                break;
            }
            skipped = false;
            // Text, whitespace and comments between children are ignored.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                continue;
            }
            switch (reader.LocalName)
            {
                // Each case overwrites its slot, so if lnT is followed by lnB, only lnB remains in
                // the primary slot.
                case "lnT":
                    _primaryChild = ChildHolder.CreateChild<FontReader>("lnT", new FontReader(reader));
                    break;
                case "lnR":
                    _primaryChild = ChildHolder.CreateChild<ShadowReader>("lnR", new ShadowReader(reader));
                    break;
                case "lnB":
                    _primaryChild = ChildHolder.CreateChild<BorderReader>("lnB", new BorderReader(reader));
                    break;
                case "lnL":
                    _secondaryChild = ChildHolder.CreateChild<FontReader>("lnL", new FontReader(reader));
                    break;
                case "lnTlToBr":
                    _secondaryChild = ChildHolder.CreateChild<GradientReader>("lnTlToBr", new GradientReader(reader));
                    break;
                case "lnBlToTr":
                    _secondaryChild = ChildHolder.CreateChild<ColorReader>("lnBlToTr", new ColorReader(reader));
                    break;
                case "cell3D":
                    _bulletSize = new BulletSize2(reader);
                    break;
                case "fillRef":
                    _effect = new EffectNode2(reader);
                    break;
                // An unknown child is skipped together with its whole subtree.
                default:
                    reader.Skip();
                    skipped = true;
                    break;
            }
        }
    }

    private void ReadAttributes(System.Xml.XmlReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            // Attributes with this prefix are passed over before their names are matched.
            if (reader.Prefix == "ignored")
            {
                continue;
            }
            switch (GetAttributeName(reader))
            {
                case "firstRow":
                    // XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws FormatException
                    // on any other value; attribute names not listed here fall to the default case
                    // and are left alone.
                    _firstRow = System.Xml.XmlConvert.ToBoolean(reader.Value);
                    continue;
                case "firstCol":
                    _firstCol = System.Xml.XmlConvert.ToBoolean(reader.Value);
                    continue;
                case "lastRow":
                    _lastRow = System.Xml.XmlConvert.ToBoolean(reader.Value);
                    continue;
                case "lastCol":
                    _lastCol = System.Xml.XmlConvert.ToBoolean(reader.Value);
                    continue;
                default:
                    continue;
            }
        }
        // Moving back to the element lets the caller's IsEmptyElement check and Read calls
        // continue from the element itself.
        reader.MoveToElement();
    }

    public LineFormatSerializer(System.Xml.XmlReader reader) : base(reader)
    {
    }

    public LineFormatSerializer()
    {
    }

    /// <summary>
    /// WriteXml treats these values as implied and leaves them out of the output.
    /// </summary>
    protected override void ResetDefaults()
    {
        _firstRow = false;
        _firstCol = false;
        _lastRow = true;
        _lastCol = true;
    }

    protected override void InitializeHandlers()
    {
        _createPrimaryChild = new ChildHolder.VoidAction(CreatePrimaryChild);
        _createSecondaryChild = new ChildHolder.VoidAction(CreateSecondaryChild);
        _bulletSizeCreator = new BulletSize2.ElementCreator(CreateBulletSize);
        _bulletSizeAssigner = new BulletSize2.ElementAssigner(SetBulletSize);
        _effectFactory = new BulletBlock.ExtensionFactory(CreateEffect);
        _effectSetter = new BulletBlock.ExtensionSetter(SetEffect);
    }

    protected override void InitializeState()
    {
    }

    /// <summary>
    /// The output order is fixed: flags, primary slot, secondary slot, cell3D, then fillRef,
    /// whatever order the input had. Children get the prefix ns, not the prefix argument, and the
    /// start element is written with a null namespace.
    /// </summary>
    public override void WriteXml(string prefix, System.Xml.XmlWriter writer, string qname)
    {
        writer.WriteStartElement(prefix, qname, null);
        // Only non-default flags are written, so firstRow and firstCol can appear only as 1, and
        // lastRow and lastCol only as 0; for example, firstRow true and lastCol false give
        // firstRow="1" lastCol="0".
        if (_firstRow)
        {
            writer.WriteAttributeString("firstRow", (_firstRow) ? "1" : "0");
        }
        if (_firstCol)
        {
            writer.WriteAttributeString("firstCol", (_firstCol) ? "1" : "0");
        }
        if (!_lastRow)
        {
            writer.WriteAttributeString("lastRow", (_lastRow) ? "1" : "0");
        }
        if (!_lastCol)
        {
            writer.WriteAttributeString("lastCol", (_lastCol) ? "1" : "0");
        }
        // The holder's name selects both the reader type and the element name; a holder carrying
        // any other name writes nothing.
        if (_primaryChild != null)
        {
            string childName = _primaryChild.GetName();
            if (childName == "lnT")
            {
                _primaryChild.GetChild<FontReader>().WriteXml("ns", writer, _primaryChild.GetName());
            }
            else if (childName == "lnR")
            {
                _primaryChild.GetChild<ShadowReader>().WriteXml("ns", writer, _primaryChild.GetName());
            }
            else if (childName == "lnB")
            {
                _primaryChild.GetChild<BorderReader>().WriteXml("ns", writer, _primaryChild.GetName());
            }
        }
        if (_secondaryChild != null)
        {
            // This works the same way as the primary slot, and an unrecognised name is likewise
            // dropped from the output.
            string childName = _secondaryChild.GetName();
            if (childName == "lnL")
            {
                _secondaryChild.GetChild<FontReader>().WriteXml("ns", writer, _secondaryChild.GetName());
            }
            else if (childName == "lnTlToBr")
            {
                _secondaryChild.GetChild<GradientReader>().WriteXml("ns", writer, _secondaryChild.GetName());
            }
            else if (childName == "lnBlToTr")
            {
                _secondaryChild.GetChild<ColorReader>().WriteXml("ns", writer, _secondaryChild.GetName());
            }
        }
        if (_bulletSize != null)
        {
            _bulletSize.WriteXml("ns", writer, "cell3D");
        }
        if (_effect != null)
        {
            _effect.WriteXml("ns", writer, "fillRef");
        }
        writer.WriteEndElement();
    }

    public BulletSize2.ElementCreator GetElementFactory()
    {
        return _bulletSizeCreator;
    }

    public BulletSize2.ElementAssigner GetElementAssigner()
    {
        return _bulletSizeAssigner;
    }

    /// <summary>
    /// Backs the creator delegate by making an empty cell3D child; it throws if one already exists,
    /// so an existing child is never replaced, whereas SetBulletSize overwrites freely.
    /// </summary>
    BulletSize2 CreateBulletSize()
    {
        if (_bulletSize != null)
        {
            throw new System.Exception("_lnL not null");
        }
        else
        {
            _bulletSize = new BulletSize2();
        }
        return _bulletSize;
    }

    void SetBulletSize(BulletSize2 value)
    {
        _bulletSize = value;
    }

    public BulletBlock.ExtensionFactory GetRootHandler()
    {
        return _effectFactory;
    }

    public BulletBlock.ExtensionSetter GetRootCallback()
    {
        return _effectSetter;
    }

    /// <summary>
    /// Makes an empty fillRef node and returns it as a BulletBlock; like CreateBulletSize, it
    /// throws instead of replacing an existing node.
    /// </summary>
    BulletBlock CreateEffect()
    {
        if (_effect != null)
        {
            throw new System.Exception("_cell3D not null");
        }
        else
        {
            _effect = new EffectNode2();
        }
        return _effect;
    }

    void SetEffect(BulletBlock value)
    {
        // The cast throws InvalidCastException for a BulletBlock that is not an EffectNode2; null
        // passes the cast and clears the slot.
        _effect = (EffectNode2)value;
    }

    /// <summary>
    /// Returns the delegate bound to CreatePrimaryChild.
    /// </summary>
    public ChildHolder.VoidAction GetResetHandler()
    {
        return _createPrimaryChild;
    }

    /// <summary>
    /// Fills the primary slot with an empty reader chosen by name. It throws if the slot is already
    /// filled or the name is not lnT, lnR or lnB, and in both cases the slot is left unchanged.
    /// </summary>
    private ChildHolder CreatePrimaryChild(string name)
    {
        if (_primaryChild != null)
        {
            throw new System.Exception("_primaryChild not null");
        }
        switch (name)
        {
            case "lnT":
                _primaryChild = ChildHolder.CreateChild<FontReader>("lnT", new FontReader());
                break;
            case "lnR":
                _primaryChild = ChildHolder.CreateChild<ShadowReader>("lnR", new ShadowReader());
                break;
            case "lnB":
                _primaryChild = ChildHolder.CreateChild<BorderReader>("lnB", new BorderReader());
                break;
            default:
                throw new System.Exception("unknown element: " + name);
        }
        return _primaryChild;
    }

    /// <summary>
    /// Returns the delegate bound to CreateSecondaryChild.
    /// </summary>
    public ChildHolder.VoidAction GetInitializeHandler()
    {
        return _createSecondaryChild;
    }

    /// <summary>
    /// Works like CreatePrimaryChild but accepts only lnL, lnTlToBr or lnBlToTr.
    /// </summary>
    private ChildHolder CreateSecondaryChild(string name)
    {
        if (_secondaryChild != null)
        {
            throw new System.Exception("_secondaryChild not null");
        }
        switch (name)
        {
            case "lnL":
                _secondaryChild = ChildHolder.CreateChild<FontReader>("lnL", new FontReader());
                break;
            case "lnTlToBr":
                _secondaryChild = ChildHolder.CreateChild<GradientReader>("lnTlToBr", new GradientReader());
                break;
            case "lnBlToTr":
                _secondaryChild = ChildHolder.CreateChild<ColorReader>("lnBlToTr", new ColorReader());
                break;
            default:
                throw new System.Exception("unknown element: " + name);
        }
        return _secondaryChild;
    }

    /// <summary>
    /// The flag accessors map IsEnabled to firstRow, IsReadOnly to firstCol, IsVisible to lastRow
    /// and IsDefault to lastCol.
    /// </summary>
    public bool GetIsEnabled()
    {
        return this._firstRow;
    }

    public void SetIsEnabled(bool value)
    {
        this._firstRow = value;
    }

    public bool GetIsReadOnly()
    {
        return this._firstCol;
    }

    public void SetIsReadOnly(bool value)
    {
        this._firstCol = value;
    }

    public bool GetIsVisible()
    {
        return this._lastRow;
    }

    public void SetIsVisible(bool value)
    {
        this._lastRow = value;
    }

    public bool GetIsDefault()
    {
        return this._lastCol;
    }

    public void SetIsDefault(bool value)
    {
        this._lastCol = value;
    }

    public ChildHolder GetPrimaryChild()
    {
        return _primaryChild;
    }

    /// <summary>
    /// Replaces the slot without the already-filled and name checks that CreatePrimaryChild
    /// applies.
    /// </summary>
    public void SetPrimaryChild(ChildHolder value)
    {
        _primaryChild = value;
    }

    public ChildHolder GetSecondaryChild()
    {
        return _secondaryChild;
    }

    /// <summary>
    /// Like SetPrimaryChild, this skips the checks in CreateSecondaryChild; a holder with an
    /// unrecognised name is kept but not written.
    /// </summary>
    public void SetSecondaryChild(ChildHolder value)
    {
        _secondaryChild = value;
    }

    /// <summary>
    /// Returns null when no cell3D child was read, created or set.
    /// </summary>
    public BulletSize2 GetElement()
    {
        return _bulletSize;
    }

    /// <summary>
    /// Returns null when no fillRef child was read, created or set.
    /// </summary>
    public EffectNode2 GetRootNode()
    {
        return _effect;
    }
}
