/*
 * Builds a CellRecord4 from one XML element by walking its child elements and sending each, by
 * local name, to a reader method or to a value-attribute read. ReadItem holds two attribute values
 * until the element's end tag has been consumed, then registers the record with the collection
 * from context2.jeq(), by explicit index if one was read. It also adds the record to loadedItems.
 * ApplyListValues turns a two-string pair, a name plus a bracketed comma list, into settings on
 * the record, with three modes chosen by its flags. ReadNestedNode, ReadSection and ReadBlock
 * descend three nested element levels, each skipping unknown children and handing matching ones to
 * the next level.
 */
#region Using Directives

using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

#endregion

internal partial class WorksheetReader
{
    /// <summary>
    /// The caller leaves A_0 on the item's start tag. The first Read steps inside it, and the final
    /// ReadEndElement consumes the closing tag, so the reader ends on whatever follows the item.
    /// </summary>
    CellRecord4 ReadItem(XmlTextReader A_0, sprỨ A_1)
    {
        CellRecord4 field;
        String baseText;
        String indexText;
        String numberText;
        String flagText;
        String toggleText;
        String optionText;
        String formatText;

        // The new record is tied to the workbook context and to the collection it is later
        // registered in.
        field = new CellRecord4(this.workbookContext, this.context2.jeq(), 0);
        field.ᜀ(A_1);
        // These two values are only stored during the loop and applied after it, because the index
        // decides how the finished record is registered.
        baseText = null;
        indexText = null;
        A_0.Read();
        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            // Each child handler consumes its whole element, so the loop stops at this element's
            // own end tag. Non-element nodes are skipped one at a time.
            A_0.MoveToContent();
            if (A_0.NodeType == XmlNodeType.Element)
            {
                if (A_0.LocalName == sprᅪ(3268))
                {
                    baseText = this.ReadValueAttribute(A_0);
                }
                else if (A_0.LocalName == sprᅪ(3269))
                {
                    indexText = this.ReadValueAttribute(A_0);
                }
                else if (A_0.LocalName == RecordTableEnumerator.b("", 19))
                {
                    this.ReadFieldNode(A_0, field);
                }
                else if (A_0.LocalName == sprᅪ(3275))
                {
                    numberText = this.ReadValueAttribute(A_0);

                    // A missing attribute leaves the record's value as constructed.
                    if (numberText != null)
                        field.ᜁ(ValueConverter2.ᝌ(numberText));
                }
                else if (A_0.LocalName == sprᅪ(3278) && !A_0.IsEmptyElement)
                {
                    // The !IsEmptyElement tests keep empty elements away from the nested readers.
                    // Such an element matches no later branch with the same test and ends in the
                    // final Skip.
                    this.ReadRecordValues(A_0, field.ᜰ());
                }
                else if (A_0.LocalName == sprᅪ(3306))
                {
                    // When the record's usv().ᜍ() is true, ReadOuterXml captures the whole subtree
                    // as text and also advances A_0 past it. The text is kept on urx.ᜀ and
                    // re-parsed by a separate reader so its content can feed ReadNestedNode.
                    // Otherwise the subtree is skipped unread.
                    if (field.usv().ᜍ())
                    {
                        string ExpressionSheetType = A_0.ReadOuterXml();
                        field.urx.ᜀ = ExpressionSheetType;
                        // Read plus MoveToContent puts the inner reader on the root element of the
                        // captured text.
                        XmlTextReader innerReader = XmlReaderFactory.ᜀ(new System.IO.StringReader(field.urx.ᜀ));
                        innerReader.Read();
                        innerReader.MoveToContent();

                        if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == sprᅪ(3263))
                        {
                            this.ReadNestedNode(innerReader, field);
                        }
                        // Closing the inner reader does not move A_0, which already stands past
                        // the subtree.
                        innerReader.Close();
                    }
                    else
                    {
                        A_0.Skip();
                    }
                }
                else if (A_0.LocalName == sprᅪ(3266))
                {
                    flagText = this.ReadValueAttribute(A_0);

                    // Any value other than sprᅪ(3265) gives true. A value equal to it gives false.
                    if (flagText != null)
                        field.usv().ᜀ(flagText != sprᅪ(3265));
                }
                else if (A_0.LocalName == sprᅪ(3279) && !A_0.IsEmptyElement)
                {
                    field.ᜆ(this.ReadElement(A_0, field.ᜉ()));
                }
                else if (A_0.LocalName == sprᅪ(3268) && !A_0.IsEmptyElement)
                {
                    this.ReadItemGroup(A_0, field);
                }
                else if (A_0.LocalName == sprᅪ(3272) && !A_0.IsEmptyElement)
                {
                    this.ReadSheetDetails(A_0, field.ᝋ(), field);
                }
                else if (A_0.LocalName == sprᅪ(3274) && !A_0.IsEmptyElement)
                {
                    this.ReadSheetRecord(A_0, field);
                }
                else if (A_0.LocalName == sprᅪ(3277) && !A_0.IsEmptyElement)
                {
                    this.ReadItemList(A_0, field);
                }
                else if (A_0.LocalName == sprᅪ(3281) && !A_0.IsEmptyElement)
                {
                    // The five range branches differ only in the flags they pass. (false, true)
                    // takes ApplyListValues' second mode, (false, false) its default mode, and
                    // (true, false) its first mode.
                    String[] ExpressionEvaluationHelper = this.ReadRangeValues(A_0);
                    this.ApplyListValues(field, ExpressionEvaluationHelper, false, true);
                }
                else if (A_0.LocalName == sprᅪ(3291) && !A_0.IsEmptyElement)
                {
                    String[] slicedData = this.ReadRangeValues(A_0);
                    this.ApplyListValues(field, slicedData, false, false);
                }
                else if (A_0.LocalName == sprᅪ(3285) && !A_0.IsEmptyElement)
                {
                    String[] strRg1 = this.ReadRangeValues(A_0);
                    this.ApplyListValues(field, strRg1, false, true);
                }
                else if (A_0.LocalName == sprᅪ(3282) && !A_0.IsEmptyElement)
                {
                    String[] strRg2 = this.ReadRangeValues(A_0);
                    this.ApplyListValues(field, strRg2, false, false);
                }
                else if (A_0.LocalName == sprᅪ(3284) && !A_0.IsEmptyElement)
                {
                    String[] strRgnew = this.ReadRangeValues(A_0);
                    this.ApplyListValues(field, strRgnew, true, false);
                }
                else if (A_0.LocalName == sprᅪ(3275))
                {
                    toggleText = this.ReadValueAttribute(A_0);

                    if (toggleText != null)
                        field.ᜀ(toggleText != sprᅪ(3265));
                }
                else if (A_0.LocalName == sprᅪ(3300))
                {
                    optionText = this.ReadValueAttribute(A_0);

                    if (optionText != null)
                        field.ᜊ(optionText != sprᅪ(3265));
                }
                else if (A_0.LocalName == sprᅪ(3301))
                {
                    formatText = this.ReadValueAttribute(A_0);

                    if (formatText != null)
                        field.ᜀ(ValueConverter2.saa(formatText));
                }
                else if (A_0.LocalName == RecordTableEnumerator.b("", 19))
                {
                    this.ReadExtensionList(A_0, field);
                }
                else
                {
                    A_0.Skip();
                }
            }
            else
            {
                A_0.Skip();
            }
        }
        // The index text is applied after this, so a bad index cannot leave the reader inside the
        // element.
        A_0.ReadEndElement();

        if (baseText != null) field.ᜆ(ValueConverter2.ᝌ(baseText));

        // With an index, the parsed number is stored on usp and the record is registered by
        // jeq().ᜀ(i, field). Without one, jeq().ᜃ(field) is used instead.
        if (indexText != null)
        {
            int i = ValueConverter2.ᝌ(indexText);

            field.usp = i;
            this.context2.jeq().ᜀ(i, field);
        }
        else
            this.context2.jeq().ᜃ(field);

        // Every record read is kept in loadedItems in document order.
        this.loadedItems.Add(field);

        return field;
    }

    /// <summary>
    /// A_1[0] is a single value and A_1[1] a list written with one delimiter character at each end.
    /// For example, "[a,b,c]" loses its first and last characters, becomes "a,b,c", and splits into
    /// three entries. A_2 is tested first, so it wins when both flags are set. With neither flag
    /// set, the default mode runs. If A_1 has fewer than two entries, the index error falls into
    /// the catch.
    /// </summary>
    void ApplyListValues(CellRecord4 A_0, String[] A_1, bool A_2, bool A_3)
    {
        String rowStr;
        ArrayList rows;

        bool canApplyOnDataField;
        bool showInFields;
        String valueFieldStr;
        ArrayList valueFields;
        bool showAll;
        String refStringName;
        ArrayList colValues;

        if (A_2)
        {
            try
            {
                if (A_1[0] != null)
                {
                    A_0.ᜁ(A_1[0]);
                }
                // Length > 2 needs at least one character between the delimiters, so "[]" leaves
                // the list unset.
                if (A_1[1] != null && A_1[1].Length > 2)
                {
                    rowStr = A_1[1].Substring(1, A_1[1].Length - 2);
                    rows = new ArrayList();
                    rows.AddRange(rowStr.Split(','));
                    A_0.ᜧ().ᜀ(rows);
                }
            }
            catch
            {
                try
                {
                    if (A_1[1] != null)
                    {
                        A_0.ᜁ(A_1[1]);
                    }
                }
                catch (Exception)
                {
                }
            }

            return;
        }

        if (A_3)
        {
            try
            {
                showInFields = false;
                if (A_1[0] != null)
                {
                    A_0.ᜃ(A_1[0]);
                    showInFields = A_0.utd().ᜀ();
                }
                // If the utd() object reports ᜀ() true while context2.ᜤ() is false, the list part
                // is not applied.
                if (showInFields && !this.context2.ᜤ())
                    return;
                if (A_1[1] != null && A_1[1].Length > 2)
                {
                    refStringName = A_1[1].Substring(1, A_1[1].Length - 2);
                    colValues = new ArrayList();
                    colValues.AddRange(refStringName.Split(','));
                    A_0.utd().ᜀ(colValues);
                }
            }
            catch
            {
                try
                {
                    if (A_1[1] != null)
                    {
                        A_0.ᜃ(A_1[1]);
                    }
                }
                catch (Exception)
                {
                }
            }

            return;
        }

        try
        {
            showAll = false;
            canApplyOnDataField = false;
            if (A_1[0] != null)
            {
                // The comparison is case-insensitive on A_1[0], done by upper-casing it. On a
                // match, A_1[1] becomes the value passed to ᜂ, and the list step is skipped.
                if (A_1[0].ToUpper() == sprᅪ(3258))
                {
                    showAll = true;
                    if (A_1[1] != null)
                    {
                        A_0.ᜂ(A_1[1]);
                    }
                }
                else
                {
                    A_0.ᜂ(A_1[0]);
                    canApplyOnDataField = A_0.utb().ᜀ();
                }
            }
            if (canApplyOnDataField && !this.context2.ᜤ())
                return;
            if (A_1[1] == null || showAll)
                return;
            // For a list of two characters or fewer, an empty ArrayList is applied only when
            // context2.ᜏ() is non-null. Otherwise nothing is set.
            if (A_1[1].Length > 2)
            {
                valueFieldStr = A_1[1].Substring(1, A_1[1].Length - 2);
                valueFields = new ArrayList();
                valueFields.AddRange(valueFieldStr.Split(','));
                A_0.utb().ᜀ(valueFields);
            }
            else if (this.context2.ᜏ() != null)
            {
                A_0.utb().ᜀ(new ArrayList());
            }
        }
        catch
        {
            try
            {
                // The same fallback as in the other modes: retry with A_1[1] as the single value
                // and ignore any further error.
                if (A_1[1] != null)
                {
                    A_0.ᜂ(A_1[1]);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// An empty element is consumed whole by Skip, because it has no end tag for ReadEndElement. In
    /// a non-empty one, children named sprᅪ(3263) go to ReadSection, and all others are skipped.
    /// </summary>
    void ReadNestedNode(XmlTextReader A_0, CellRecord4 A_1)
    {
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return;
        }
        else
        {
            A_0.Read();
        }

        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType == XmlNodeType.Element)
            {
                if (A_0.LocalName == sprᅪ(3263))
                {
                    this.ReadSection(A_0, A_1);
                }
                else
                {
                    A_0.Skip();
                }
            }
            else
            {
                A_0.Skip();
            }
        }
        A_0.ReadEndElement();
    }

    /// <summary>
    /// This level follows the same read-children-then-end-tag pattern. Children named sprᅪ(3271) go
    /// to ReadBlock.
    /// </summary>
    void ReadSection(XmlTextReader A_0, CellRecord4 A_1)
    {
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return;
        }
        else
        {
            A_0.Read();
        }

        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType == XmlNodeType.Element)
            {
                if (A_0.LocalName == sprᅪ(3271))
                {
                    this.ReadBlock(A_0, A_1);
                }
                else
                {
                    A_0.Skip();
                }
            }
            else
            {
                A_0.Skip();
            }
        }
        A_0.ReadEndElement();
    }

    /// <summary>
    /// This is the innermost level of the pattern. Children named sprᅪ(3270) are handed to
    /// ReadEntry together with the same record.
    /// </summary>
    void ReadBlock(XmlTextReader A_0, CellRecord4 A_1)
    {
        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
            return;
        }
        else
        {
            A_0.Read();
        }

        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType == XmlNodeType.Element)
            {
                if (A_0.LocalName == sprᅪ(3270))
                {
                    this.ReadEntry(A_0, A_1);
                }
                else
                {
                    A_0.Skip();
                }
            }
            else
            {
                A_0.Skip();
            }
        }
        // This leaves the reader after the block's end tag, so the loop in ReadSection resumes on
        // the next sibling.
        A_0.ReadEndElement();
    }
}
