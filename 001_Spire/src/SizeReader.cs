internal partial class SizeReader:ElementReaderBase
{
    // Width and height in points (the attributes hold EMUs: 12700 a point); NaN when not set.
    private double bcqh;
    private double bcqi;
    /// <summary>
    /// Same content walk as the other readers, but no child element is kept. Each one is skipped,
    /// so only the two size attributes survive a read and write cycle.
    /// </summary>
    protected override void ReadXml(System.Xml.XmlReader _reader)
    {
        var _loc_2 = false;
        var _loc_3 = _reader.LocalName;
        this.ReadAttributes(_reader);
        if (_reader.IsEmptyElement == false)
        {
            _loc_2 = false;
            while (true)
            {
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
                    _reader.Skip();
                    _loc_2 = true;
                }
            }
        }
        return;
    }

    /// <summary>
    /// Parses matching attributes as Int64 through XmlConvert, which throws on text that is not an
    /// integer or out of range. For example, 914400 becomes 914400 / 12700 = 72 points. An
    /// attribute that is absent leaves its field unchanged.
    /// </summary>
    private void ReadAttributes(System.Xml.XmlReader _reader)
    {
        int length = 2;
        while (_reader.MoveToNextAttribute())
        {
            if (_reader.Prefix == Spire.Presentation.Collections.TextLineFormatCollection.b("", length))
            {
                continue;
            }
            System.String stemp;
            if ((stemp = __nc2356069e9d1e79ca9243781(_reader)) != null)
            {
                if (stemp == Spire.Presentation.Collections.TextLineFormatCollection.b("", length))
                {
                    this.bcqh = System.Xml.XmlConvert.ToInt64(_reader.Value) / 12700d;
                }
                else if (stemp == Spire.Presentation.Collections.TextLineFormatCollection.b("", length))
                {
                    this.bcqi = System.Xml.XmlConvert.ToInt64(_reader.Value) / 12700d;
                }
            }
        }
        _reader.MoveToElement();
        return;
    }
    public SizeReader(System.Xml.XmlReader _reader) : base(_reader)
    {
    }
    public SizeReader() : base()
    {
    }
    /// <summary>
    /// NaN marks a dimension as unset, which is different from a real size of zero.
    /// </summary>
    protected override void ResetDimensions()
    {
        this.bcqh = double.NaN;
        this.bcqi = double.NaN;
        return;
    }
    protected override void ClearState()
    {
        return;
    }
    protected override void InitializeChild()
    {
        return;
    }
    public override void WriteXml(System.String _prefix, System.Xml.XmlWriter _writer, System.String _localName)
    {
        int length = 13;
        _writer.WriteStartElement(_prefix, _localName, null);
        // Both attributes are always written, so each field must hold a finite number here, since
        // NaN has no EMU integer. Math.Round rounds to the nearest EMU, for example 72.5 points
        // becomes 920750, so an integer read in comes back out unchanged.
        _writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", length), System.Xml.XmlConvert.ToString(((System.Int64)(System.Math.Round(this.bcqh * 12700d)))));
        _writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", length), System.Xml.XmlConvert.ToString(((System.Int64)(System.Math.Round(this.bcqi * 12700d)))));
        _writer.WriteEndElement();
        return;
    }
    /// <summary>
    /// Values are in points, not EMUs. The setters store them without range checks.
    /// </summary>
    public double GetWidth()
    {
        return this.bcqh;
    }
    public void SetWidth(double value)
    {
        this.bcqh = value;
        return;
    }
    public double GetHeight()
    {
        return this.bcqi;
    }
    public void SetHeight(double value)
    {
        this.bcqi = value;
        return;
    }
}
