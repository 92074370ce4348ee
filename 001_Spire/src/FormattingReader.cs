internal partial class FormattingReader:ElementReaderBase
{
    /// <summary>
    /// Reads this element's attributes and then walks its content up to the end tag with the same
    /// local name. One recognised child element becomes bcqs, built from the reader. Every other
    /// child element is skipped whole, so its contents are lost on a later WriteXml. A nested
    /// element with this element's own name inside a skipped child never reaches the end-tag test,
    /// because Skip consumes it.
    /// </summary>
    protected override void ReadXml(System.Xml.XmlReader _reader)
    {
        var _loc_2 = false;
        var _loc_3 = _reader.LocalName;
        this.ReadAttributes(_reader);
        // An empty element has no end tag, so entering the loop would read past it into the next
        // sibling nodes.
        if (_reader.IsEmptyElement == false)
        {
            _loc_2 = false;
            while (true)
            {
                // The flag is true only after Skip, which already leaves the reader on the next
                // node; calling Read then would step over a sibling. The EOF test still forces a
                // Read, which ends the loop at the end of input.
                if (_loc_2 == false || _reader.EOF)
                {
                    if (_reader.Read() == false)
                    {
                        break;
                    }
                }
                if (_reader.NodeType == System.Xml.XmlNodeType.EndElement && _reader.LocalName == _loc_3)
                {
                    break;
                }
                _loc_2 = false;
                if (_reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    var _loc_4 = _reader.LocalName;
                    if (_loc_4 != null && _loc_4 == Spire.Presentation.Collections.TextLineFormatCollection.b("", 10))
                    {
                        // The flag stays false here, so the next pass calls Read before testing
                        // the node again.
                        this.bcqs = new ChildElement(_reader);
                    }
                    else
                    {
                        _reader.Skip();
                        _loc_2 = true;
                    }
                }
            }
        }
        return;
    }
    /// <summary>
    /// Copies up to six attributes into string fields, as raw text with no parsing. Attributes
    /// whose prefix matches the first test, or for which the helper returns null, are passed over.
    /// Names not in the lookup are ignored.
    /// </summary>
    private void ReadAttributes(System.Xml.XmlReader _reader)
    {
        var attrLength = 3;
        while (_reader.MoveToNextAttribute())
        {
            if (_reader.Prefix == Spire.Presentation.Collections.TextLineFormatCollection.b("", attrLength))
            {
                continue;
            }
            System.String stemp;
            if ((stemp = __nc2356069e9d1e79ca9243781(_reader)) != null)
            {
                // The name-to-index table is static, built on first use and then reused by every
                // instance. Indexes 0 to 5 pick bcqm to bcqr in order.
                if (NameLookup.bede == null)
                {
                    var _dict = new System.Collections.Generic.Dictionary<System.String, int>(6);
                    _dict.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", attrLength), 0);
                    _dict.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", attrLength), 1);
                    _dict.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", attrLength), 2);
                    _dict.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", attrLength), 3);
                    _dict.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", attrLength), 4);
                    _dict.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", attrLength), 5);
                    NameLookup.bede = _dict;
                }
                int ivalue;
                if (NameLookup.bede.TryGetValue(stemp, out ivalue))
                {
                    switch (ivalue)
                    {
                        case 0:
                            this.bcqm = _reader.Value;
                            break;
                        case 1:
                            this.bcqn = _reader.Value;
                            break;
                        case 2:
                            this.bcqo = _reader.Value;
                            break;
                        case 3:
                            this.bcqp = _reader.Value;
                            break;
                        case 4:
                            this.bcqq = _reader.Value;
                            break;
                        case 5:
                            this.bcqr = _reader.Value;
                            break;
                    }
                }
            }
        }
        // Returns the reader from the last attribute to the element node, so IsEmptyElement and
        // Read in ReadXml act on the element itself.
        _reader.MoveToElement();
        return;
    }
    public FormattingReader(System.Xml.XmlReader _reader) : base(_reader)
    {
    }
    public FormattingReader() : base()
    {
    }
    protected override void ResetAttributes()
    {
        return;
    }
    protected override void ClearState()
    {
        return;
    }
    /// <summary>
    /// WriteXml calls bcqs.WriteXml with no null check, so bcqs must be set here or by ReadXml
    /// before any write.
    /// </summary>
    protected override void CreateChild()
    {
        this.bcqs = new ChildElement();
        return;
    }
    /// <summary>
    /// Writes the start element with a null namespace. Each of the six string fields becomes an
    /// attribute only when it is non-null, so a field set to null drops that attribute. Then comes
    /// the child, then the end tag.
    /// </summary>
    public override void WriteXml(System.String _prefix, System.Xml.XmlWriter _writer, System.String _localName)
    {
        int length = 14;
        _writer.WriteStartElement(_prefix, _localName, null);
        if (this.bcqm != null)
        {
            _writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", length), this.bcqm);
        }
        if (this.bcqn != null)
        {
            _writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", length), this.bcqn);
        }
        if (this.bcqo != null)
        {
            _writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", length), this.bcqo);
        }
        if (this.bcqp != null)
        {
            _writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", length), this.bcqp);
        }
        if (this.bcqq != null)
        {
            _writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", length), this.bcqq);
        }
        if (this.bcqr != null)
        {
            _writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", length), this.bcqr);
        }
        // The child must come after every attribute, because XmlWriter rejects attribute writes
        // once element content has started.
        this.bcqs.WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", length), _writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", length));
        _writer.WriteEndElement();
    }
    /// <summary>
    /// Each Get/Set pair reads or replaces one field with no checks. A value set here is what
    /// WriteXml emits for that attribute.
    /// </summary>
    public System.String GetName()
    {
        return this.bcqm;
    }
    public void SetName(System.String value)
    {
        this.bcqm = value;
        return;
    }
    public System.String GetStyle()
    {
        return this.bcqn;
    }
    public void SetStyle(System.String value)
    {
        this.bcqn = value;
        return;
    }
    public System.String GetLabel()
    {
        return this.bcqo;
    }
    public void SetLabel(System.String value)
    {
        this.bcqo = value;
        return;
    }
    public System.String GetTitle()
    {
        return this.bcqp;
    }
    public void SetTitle(System.String value)
    {
        this.bcqp = value;
        return;
    }
    public System.String GetAlias()
    {
        return this.bcqq;
    }
    public void SetAlias(System.String value)
    {
        this.bcqq = value;
        return;
    }
    public System.String GetDescription()
    {
        return this.bcqr;
    }
    public void SetDescription(System.String value)
    {
        this.bcqr = value;
        return;
    }
    /// <summary>
    /// There is no setter; only ReadXml or CreateChild replaces the child.
    /// </summary>
    public ChildElement GetChildElement()
    {
        return this.bcqs;
    }
}
