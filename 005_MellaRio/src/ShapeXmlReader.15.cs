/*
 * Reads shape, hyperlink and comment markup from an XmlReader into worksheet shape objects. The
 * shape readers look up a prepared XlsShape by its decoded id attribute and pick a ShapeParser
 * from the shared aslp table by instance number. They copy the element into a memory buffer so it
 * can be parsed a second time by a DefaultShapeParser if the chosen parser returns false.
 * ReadShapeCollection can also fill an empty shape dictionary and add entries to aslp, and later
 * lookups in both readers depend on those entries. The comment reader removes worksheet comments
 * whose cell has no match in the parsed comment list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
    #region Members
    /// <summary>
    /// Resolves the relation id attribute in the relations namespace into a RelationEntry and marks
    /// the shape as a hyperlink that uses that relation. If the attribute is absent the shape is
    /// left unchanged and only the element is skipped. The items argument is neither checked nor
    /// used.
    /// </summary>
    private static void ReadShapeHyperlink(XmlReader reader, XlsShape shape,
        RelationsCollection relations, string sId, ChartDataRecords chartRecords,
        List<string> relationIds, Dictionary<string, object> items)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (shape == null)
            throw new ArgumentNullException("shape");
        if (relations == null)
            throw new ArgumentNullException("relations");
        if (sId == null)
            throw new ArgumentNullException("sId");
        if (chartRecords == null)
            throw new ArgumentNullException("chartRecords");
        if (relationIds == null)
            throw new ArgumentNullException("relationIds");

        if (reader.MoveToAttribute(XmlReaderTable.sId, XmlReaderTable.RelationsNamespace))
        {
            string sRelId = reader.Value;
            RelationEntry relation = relations[sRelId];
            // The id is recorded before the null check, so an id with no matching relation is
            // still in relationIds when the XmlException is thrown.
            relationIds.Add(sRelId);
            if (relation == null)
                throw new XmlException("relation");
            shape.ImageRelation = relation;
            shape.IsHyperlink = true;
        }

        // Skip moves back to the owning element and passes its whole subtree, so the caller
        // resumes at the next sibling.
        reader.Skip();
    }

    /// <summary>
    /// Returns the text of each direct child element that has the same local name as the outer
    /// Hyperlink element, in document order. Other nodes are stepped over. An empty element gives
    /// an empty list.
    /// </summary>
    private List<string> ReadStringList(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException();

        if (reader.LocalName != XmlReaderTable.Hyperlink)
            throw new XmlException();

        List<string> annotations = new List<string>();

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return annotations;
        }

        reader.Read();

        // ReadElementContentAsString leaves the reader after the child's end tag, so only
        // non-matching nodes need an explicit Read to keep the loop moving.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == XmlReaderTable.Hyperlink)
                annotations.Add(reader.ReadElementContentAsString());
            else
                reader.Read();
        }
        // Consumes the outer end tag so the caller continues after this element.
        reader.Read();

        return annotations;
    }

    //Обрабатывает комментарии
    private void ReadWorksheetComments(XmlReader reader, List<string> shapeHyperLinks, XlsWorksheet parent)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (shapeHyperLinks == null)
            throw new ArgumentNullException("shapeHyperLinks");
        if (parent == null)
            throw new ArgumentNullException("parent");

        // Expects the reader to be on the comment list element. Each child comment that
        // ReadComment parses to a non-null result is collected for the matching pass below.
        if (reader.LocalName != XmlReaderTable.commentList)
            throw new XmlException(XmlReaderTable.commentList);

        reader.Read();

        List<XlsComment> indents = new List<XlsComment>();
        XlsComment indent = null;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == XmlReaderTable.comment)
            {
                indent = ReadComment(reader, shapeHyperLinks, parent);
                if (indent != null)
                    indents.Add(indent);
            }
            else
                reader.Skip();
        }

        // Marks every comment already in parent.Comments whose Row and Column match no parsed
        // comment. For example, if the parent holds (1,1) and (2,3) and the list parsed only
        // (1,1), then (2,3) is marked. Any single match is enough to keep a comment.
        List<XlsComment> indentsnew = new List<XlsComment>();
        bool isFind = false;
        int k = 0;
        XlsComment commentInfo = null;
        int j = 0;
        XlsComment commentEl;

        while (j < parent.Comments.Count)
        {
            commentEl = (XlsComment)(parent.Comments[j]);

            isFind = false;
            k = 0;

            while (k < indents.Count)
            {
                commentInfo = indents[k];

                if (commentInfo.Row == commentEl.Row && commentInfo.Column == commentEl.Column)
                    isFind = true;

                k++;
            }

            if (!isFind)
                indentsnew.Add(commentEl);

            j++;
        }

        int iRel = 0;

        // Removal happens in a second pass so the index walk over parent.Comments above is not
        // shifted by removals.
        while (iRel < indentsnew.Count)
        {
            ((XlsCommentsCollection)(parent.Comments)).RemoveComment((ICommentShape)indentsnew[iRel]);
            iRel++;
        }
    }

    /// <summary>
    /// Requires an id attribute. An id not found in shapes skips the element without error. An
    /// instance with no registered parser throws.
    /// </summary>
    private void ReadShapeEntries(XmlReader reader, Dictionary<string, XlsShape> shapes,
   RelationsCollection relations, string target)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (shapes == null)
            throw new ArgumentNullException("shapes");
        if (target == null || target.Length == 0)
            throw new ArgumentOutOfRangeException("target");

        string shapeId;
        if (reader.MoveToAttribute(XmlReaderTable.id))
            shapeId = UtilityMethods.DecodeName(reader.Value);
        else
            throw new XmlException();

        XlsShape curShape;
        if (!shapes.TryGetValue(shapeId, out curShape))
        {
            reader.Skip();
            return;
        }

        int instance;
        // An explicit instance attribute overrides the instance stored on the shape's inner
        // record.
        if (reader.MoveToAttribute(XmlReaderTable.instance))
            instance = int.Parse(reader.Value);
        else
            instance = curShape.InnerSpRecord.GetInstance();

        if (!aslp.TryGetValue(instance, out ShapeParser parser))
            throw new XmlException();
        // Returns from the attribute to the element, so WriteNode copies the element itself and
        // not the attribute.
        reader.MoveToElement();

        // Buffers the element subtree so it can be re-read from position 0 if the first parser
        // returns false.
        MemoryStream mStream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateWriter(mStream,
            System.Text.Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        mStream.Position = 0;
        reader = UtilityMethods.CreateReader(mStream);

        if (parser.ParseShape(reader, curShape, relations, target))
            return;

        // Fallback path that builds a new XlsShape on the same parent with VmlShape set, keeping
        // the original XmlTypeStream and Instance, and lets the default parser fill it.
        parser = new DefaultShapeParser();
        mStream.Position = 0;
        reader = UtilityMethods.CreateReader(mStream);
        Stream typeStreamToStore = curShape.XmlTypeStream;
        int shapeInstanceToStore = curShape.Instance;
        curShape = new XlsShape((ApplicationHost)curShape.AppImplementation, curShape.Parent);
        curShape.VmlShape = true;
        curShape.XmlTypeStream = typeStreamToStore;
        curShape.SetInstance(shapeInstanceToStore);
        parser.ParseShape(reader, curShape, relations, target);
    }

    /// <summary>
    /// Works like ReadShapeEntries, with two differences: a missing id falls back to
    /// XmlReaderTable.DefaultShapeId, and an empty dictionary is first seeded from this element's
    /// type.
    /// </summary>
    private void ReadShapeCollection(XmlReader reader, Dictionary<string, XlsShape> shapes,
      RelationsCollection relations, string target, ShapeCollectionBase shapes1, Stream shapeLayoutStream)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (shapes == null)
            throw new ArgumentNullException("shapes");
        if (target == null || target.Length == 0)
            throw new ArgumentOutOfRangeException("target");

        string shapeId;
        if (reader.MoveToAttribute(XmlReaderTable.id))
            shapeId = UtilityMethods.DecodeName(reader.Value);
        else
            shapeId = XmlReaderTable.DefaultShapeId;

        XlsShape curShape;
        if (shapes.Count == 0)
        {
            string shapeType;
            // Drops the first character of the type value. For example, "#t12" becomes "t12", the
            // text after the first 't' is "12", and the type id is 12. If there is no 't', IndexOf
            // gives -1 and the whole string is parsed, which throws FormatException for
            // non-numeric text.
            if (reader.MoveToAttribute(XmlReaderTable.type))
                shapeType = reader.Value.Substring(1, reader.Value.Length - 1);
            else
                shapeType = shapeId;

            if (shapeType == null)
                throw new XmlException();

            string typeNumber = shapeType.Substring(shapeType.IndexOf('t') + 1);
            int shapeTypeId = int.Parse(typeNumber);
            reader.MoveToElement();

            // Unknown type ids are registered with a DefaultShapeParser, so the instance lookup
            // below finds a parser for them.
            if (!aslp.TryGetValue(shapeTypeId, out ShapeParser typeParser))
            {
                typeParser = new DefaultShapeParser();
                aslp[shapeTypeId] = typeParser;
            }

            if (shapeLayoutStream != null)
            {
                shapes1.ShapeLayoutStream = shapeLayoutStream;
            }

            // Shape ids are created as ExcelPicture by default, except type id 202, which is
            // created as an XlsComment instead. The entry is keyed by shapeType.
            curShape = new ExcelPicture((ObjectHandle)(object)shapes1.AppImplementation, shapes1);
            curShape.SetInstance(shapeTypeId);
            curShape.VmlShape = true;

            if (!shapes.ContainsKey(shapeType))
            {
                if (shapeTypeId == 202)
                {
                    curShape = new XlsComment((ApplicationHost)shapes1.AppImplementation, shapes1);
                    curShape.SetInstance(shapeTypeId);
                    curShape.VmlShape = true;
                }
                shapes.Add(shapeType, curShape);
            }
        }

        // The lookup uses shapeId, so a shape seeded above under shapeType is found only when the
        // two strings are equal, as when the type attribute is absent.
        if (!shapes.TryGetValue(shapeId, out curShape))
        {
            reader.Skip();
            return;
        }

        int instance;
        if (reader.MoveToAttribute(XmlReaderTable.instance))
            instance = int.Parse(reader.Value);
        else
            instance = curShape.InnerSpRecord.GetInstance();

        if (!aslp.TryGetValue(instance, out ShapeParser parser))
            throw new XmlException();
        reader.MoveToElement();

        MemoryStream memoryStream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateWriter(memoryStream, System.Text.Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        memoryStream.Position = 0;
        reader = UtilityMethods.CreateReader(memoryStream);

        if (parser.ParseShape(reader, curShape, relations, target))
            return;

        // Same fallback as in ReadShapeEntries. The replacement shape is not stored back into
        // shapes here.
        parser = new DefaultShapeParser();
        memoryStream.Position = 0;
        reader = UtilityMethods.CreateReader(memoryStream);
        Stream typeStreamToStore = curShape.XmlTypeStream;
        int shapeInstanceToStore = curShape.Instance;
        curShape = new XlsShape((ApplicationHost)curShape.AppImplementation, curShape.Parent);
        curShape.VmlShape = true;
        curShape.XmlTypeStream = typeStreamToStore;
        curShape.SetInstance(shapeInstanceToStore);
        parser.ParseShape(reader, curShape, relations, target);
    }
    #endregion
}
