/*
 * Builds one XML element under the document root for a shape entry, filling its attributes and
 * child elements from the shape's name, fill, size, link data, protection and layout. WriteSheet
 * drives the work and calls the helpers in a fixed order: GetSafeName, GetNumberFormat,
 * GetFormula, then WritePageSetup. Each helper returns a string or appends a child element, so the
 * order of attributes and children in the output follows the order of these calls. All of them
 * share the Document, the three namespace fields and Context.Relations.
 */
using System.Drawing;
using System.Xml;

internal partial class SheetXmlWriter
{
    private void WriteSheet(CellEntry3 A_0)
    {
        // Every helper below reads this shape; A_0 itself only supplies the two indices written at
        // the end.
        CellFormat _loc_11_ = A_0.GetShape();
        // Everything after this hangs under this element, so its children appear in the order they
        // are added.
        XmlElement _loc_12_ = AddElement(Document.DocumentElement, _SR.TracepointDisconnected, _SR.PrintingDoublePartDataFile, mainNamespace);
        string _loc_13_ = GetSafeName(_loc_11_);
        // A null name leaves the element without this attribute.
        if (_loc_13_ != null)
        {
            AddAttribute(_loc_12_, _SR.TracepointDisconnected, _loc_13_);
        }

        // Both strings are computed up front; _loc_15_ is null when there is no link, but it is
        // only written inside the HasLink branch below.
        string _loc_14_ = GetNumberFormat(_loc_11_);
        string _loc_15_ = GetFormula(_loc_11_);
        AddAttribute(_loc_12_, _SR.TracepointDisconnected, _SR.TracepointDisconnected);
        AddAttribute(_loc_12_, _SR.TracepointDisconnected, BuildSheetSizeSpec(_loc_11_));
        AddAttribute(_loc_12_, _SR.TracepointDisconnected, _loc_14_);
        // These attributes exist only for linked shapes; the second one appends a fixed suffix to
        // the line count, so a count of 3 is written as "3" followed by that suffix.
        if (_loc_11_.GetLinkInfo().HasLink())
        {
            AddAttribute(_loc_12_, _SR.TracepointDisconnected, _loc_15_);
            AddAttribute(_loc_12_, _SR.TracepointDisconnected, _loc_11_.GetLinkInfo().GetLineCount() + _SR.TracepointDisconnected);
        }

        AddQualifiedAttribute(_loc_12_, _SR.TracepointDisconnected, _SR.PrintingServiceProviderNotFound, relationshipNamespace, _SR.Unknown);
        // WritePageSetup may append a child element here, which places that child before the link
        // child added next.
        WritePageSetup(_loc_12_, _loc_11_);

        // The second HasLink check adds a child that pairs the formatted target area with the
        // source cell range.
        if (_loc_11_.GetLinkInfo().HasLink())
        {
            XmlElement _loc_16_ = AddElement(_loc_12_, _SR.TracepointDisconnected, _SR.TracepointDisconnected, mainNamespace);
            AddAttribute(_loc_16_, _SR.TracepointDisconnected, CodeMapper.FormatAreaReference(_loc_11_.GetLinkInfo().GetTargetArea()));
            AddAttribute(_loc_16_, _SR.TracepointDisconnected, CodeMapper.FormatCellRange(_loc_11_.GetLinkInfo().GetSourceArea()));
        }

        XmlElement _loc_17_ = AddElement(_loc_12_, _SR.TracepointDisconnected, _SR.TracepointDisconnected, mainNamespace);
        AddAttribute(_loc_17_, _SR.TracepointDisconnected, _SR.TracepointDisconnected);
        AddAttribute(_loc_17_, _SR.TracepointDisconnected, _SR.TracepointDisconnected);
        AddAttribute(_loc_17_, _SR.TracepointDisconnected, _SR.TracepointDisconnected);
        AddAttribute(_loc_17_, _SR.TracepointDisconnected, _SR.TracepointDisconnected);
        AddElement(_loc_12_, _SR.TracepointDisconnected, _SR.TracepointDisconnected, mainNamespace);
        AddQualifiedAttribute(_loc_12_, _SR.TracepointDisconnected, _SR.TracepointDisconnected, relationshipNamespace, _SR.TracepointDisconnected);
        XmlElement _loc_18_ = AddElement(_loc_12_, _SR.TracepointDisconnected, _SR.TracepointDisconnected, mainNamespace);
        // The value starts from a fixed string and gets one more string appended only when the
        // shape's protection reports it as locked.
        string _loc_19_ = _SR.TracepointDisconnected;
        if (_loc_11_.GetProtection().IsLocked())
        {
            _loc_19_ += _SR.TracepointDisconnected;
        }

        AddAttribute(_loc_18_, _SR.TracepointDisconnected, _loc_19_);
        XmlElement _loc_20_ = AddElement(_loc_18_, _SR.TracepointDisconnected);
        AddAttribute(_loc_20_, _SR.TracepointDisconnected, _SR.TracepointDisconnected);
        // This element in extensionNamespace holds three text children: the layout string, then
        // the first and second index converted with invariant formatting, so the text does not
        // depend on the current culture.
        XmlElement _loc_21_ = AddElement(_loc_12_, _SR.TracepointDisconnected, _SR.TracepointDisconnected, extensionNamespace);
        AddAttribute(_loc_21_, _SR.TracepointDisconnected, _SR.TracepointDisconnected);
        XmlElement _loc_22_ = AddElement(_loc_21_, _SR.TracepointDisconnected, _SR.TracepointDisconnected, extensionNamespace);
        XmlHelper.SetInnerText(_loc_22_, BuildCellLayout(_loc_11_));
        XmlElement _loc_23_ = AddElement(_loc_21_, _SR.TracepointDisconnected, _SR.TracepointDisconnected, extensionNamespace);
        XmlHelper.SetInnerText(_loc_23_, CodeMapper.ToInvariantString(A_0.GetFirstIndex()));
        XmlElement _loc_24_ = AddElement(_loc_21_, _SR.TracepointDisconnected, _SR.TracepointDisconnected, extensionNamespace);
        XmlHelper.SetInnerText(_loc_24_, CodeMapper.ToInvariantString(A_0.GetSecondIndex()));
    }

    /// <summary>
    /// Returns null for a shape without a link, otherwise a fixed prefix joined to the linked area;
    /// this uses GetLinkedArea, not the target or source areas that WriteSheet writes.
    /// </summary>
    private string GetFormula(RecordBase A_0)
    {
        if (!A_0.GetLinkInfo().HasLink())
        {
            return null;
        }

        return _SR.TracepointDisconnected + CodeMapper.FormatAreaReference(A_0.GetLinkInfo().GetLinkedArea());
    }

    /// <summary>
    /// ListBox and ScrollBar return null before the fill is examined. A solid fill with a non-empty
    /// colour gives a prefix plus the formatted colour, and an empty Color falls back to a fixed
    /// string. A non-solid fill gives one string for Button and another for every other kind. The
    /// null start value is replaced on every path after the switch.
    /// </summary>
    private string GetNumberFormat(RecordBase A_0)
    {
        string _loc_2_ = null;
        RecordKind3 _loc_3_ = A_0.GetKind();
        switch (_loc_3_)
        {
            case RecordKind3.ListBox:
            case RecordKind3.ScrollBar:
                return null;
        }

        if (A_0.GetFill().GetMode() == ColorMode2.Solid)
        {
            Color _loc_4_ = A_0.GetFill().GetForeground().GetColor();
            if (!_loc_4_.IsEmpty)
            {
                _loc_2_ = _SR.TracepointDisconnected + CodeMapper.FormatColor(_loc_4_);
            }
            else
            {
                _loc_2_ = _SR.TracepointDisconnected;
            }
        }
        else if (_loc_3_ == RecordKind3.Button)
        {
            _loc_2_ = _SR.TracepointDisconnected;
        }
        else
        {
            _loc_2_ = _SR.TracepointDisconnected;
        }

        return _loc_2_;
    }

    /// <summary>
    /// A non-empty option string with id 50048 overrides Info.Name. Drawing kinds return the
    /// encoded result as it stands, while other kinds fall back to GetName() when no name was
    /// found. EncodeName escapes characters that are not allowed in XML names.
    /// </summary>
    private string GetSafeName(RecordBase A_0)
    {
        string _loc_2_ = null;
        if (A_0.Info != null)
        {
            _loc_2_ = A_0.Info.Name;
        }

        string _loc_3_ = A_0.GetShapeRecord().GetOptions().GetStringProperty(50048);
        if (_loc_3_ != null && _loc_3_ != "")
        {
            _loc_2_ = _loc_3_;
        }

        if (A_0.GetKind() == RecordKind3.Drawing)
        {
            return XmlConvert.EncodeName(_loc_2_);
        }

        string _loc_4_ = _loc_2_ != null ? _loc_2_ : A_0.GetName();
        return XmlConvert.EncodeName(_loc_4_);
    }

    /// <summary>
    /// Returns the encoded Info.Title, or null when Info is missing.
    /// </summary>
    private string GetSafeAlias(RecordBase A_0)
    {
        if (A_0.Info != null)
        {
            return XmlConvert.EncodeName(A_0.Info.Title);
        }

        return null;
    }

    /// <summary>
    /// The relation id is looked up once and shared by all branches. Drawing, Comment and Button
    /// always add a child element. Other kinds add one only when there is a relation id or a scale
    /// other than 1.
    /// </summary>
    private void WritePageSetup(XmlElement A_0, RecordBase A_1)
    {
        string _loc_4_ = Context.Relations.GetRelationId(A_1);
        switch (A_1.GetKind())
        {
            case RecordKind3.Drawing:
                XmlElement _loc_5_ = AddElement(A_0, _SR.Unknown, _SR.Unknown, mainNamespace);
                if (_loc_4_ != null)
                {
                    AddQualifiedAttribute(_loc_5_, _SR.Unknown, _SR.Unknown, relationshipNamespace, _loc_4_);
                }

                AddAttribute(_loc_5_, _SR.Unknown, _SR.Unknown);
                if (_loc_4_ != null)
                {
                    AddAttribute(_loc_5_, _SR.Unknown, _SR.Unknown);
                }
                return;

            case RecordKind3.Comment:
                XmlElement _loc_7_ = AddElement(A_0, _SR.Unknown, _SR.Unknown, mainNamespace);
                if (_loc_4_ != null)
                {
                    AddQualifiedAttribute(_loc_7_, _SR.Unknown, _SR.Unknown, relationshipNamespace, _loc_4_);
                }

                // The scale is written only when it is not exactly 1; the test uses exact
                // equality, so a value such as 1.0000001 is still written.
                if (A_1.GetLayout().GetScale() != 1d)
                {
                    AddAttribute(_loc_7_, _SR.Unknown, CodeMapper.ToInvariantString(A_1.GetLayout().GetScale()));
                }

                // For the Comment kind this writes the same fill-derived string that WriteSheet
                // writes on the parent element.
                AddAttribute(_loc_7_, _SR.Unknown, GetNumberFormat(A_1));
                if (_loc_4_ != null)
                {
                    AddAttribute(_loc_7_, _SR.Unknown, _SR.Unknown);
                }
                return;

            case RecordKind3.Button:
                XmlElement _loc_8_ = AddElement(A_0, _SR.Unknown, _SR.Unknown, mainNamespace);
                AddAttribute(_loc_8_, _SR.Unknown, _SR.Unknown);
                // The Button branch ignores the looked-up relation id and writes a fixed value.
                AddQualifiedAttribute(_loc_8_, _SR.Unknown, _SR.Unknown, relationshipNamespace, _SR.Unknown);
                return;

            default:
                // With no relation id and a scale of 1 there is nothing to write, so no element is
                // added.
                if (_loc_4_ == null && A_1.GetLayout().GetScale() == 1d)
                {
                    return;
                }

                XmlElement _loc_9_ = AddElement(A_0, _SR.Unknown, _SR.Unknown, mainNamespace);
                if (_loc_4_ != null)
                {
                    AddQualifiedAttribute(_loc_9_, _SR.Unknown, _SR.Unknown, relationshipNamespace, _loc_4_);
                }

                if (A_1.GetLayout().GetScale() != 1d)
                {
                    AddAttribute(_loc_9_, _SR.Unknown, CodeMapper.ToInvariantString(A_1.GetLayout().GetScale()));
                }

                if (_loc_4_ != null)
                {
                    AddAttribute(_loc_9_, _SR.Unknown, _SR.Unknown);
                }
                return;
        }
    }
}
