/*
 * Writes worksheet drawing data as XML through an XmlWriter: OLE shapes with optional property and
 * anchor blocks, a wrapped reference form of those shapes, a header/footer drawing relation, and
 * the worksheet's comment list. Embedded shapes and header/footer drawings both rely on relation
 * ids kept on the worksheet's DataHolder. An existing id is reused; otherwise one is generated
 * from a relations collection and stored back, so later writes emit the same id. Each method
 * checks its arguments first and closes every element it opens, leaving the writer at the depth it
 * started.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

internal partial class WorksheetXmlWriter
{
	/// <summary>
	/// Writes one shape element. Its attributes carry the OLE object type, an optional icon aspect,
	/// the shape id and, for embedded links, a relation id. Nested property and anchor elements
	/// follow only when present. Unlike WriteShapeReference, it does not add the id to the
	/// relations collection.
	/// </summary>
	public void WriteDrawingShape(XmlWriter writer, XlsWorksheet worksheet, DrawingShape shape)
	{
		string iD = null;
		ChartDataHolder dataHolder;
		DrawingShape shapeInfo;
		int shapeId;
		Rectangle rectangle;
		Rectangle rectangle2;
		// Arguments are checked in the order writer, worksheet, shape, so the first null one
		// decides which exception is thrown.
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0001\r\u000f\u000bm$\b\f\t\u001b\u0012\u0016\u000b\u001b\f", 17));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("2\b\u000b\u000fh!\b\r\u0019Q\u0012\u0018\u001c\u0011\u001b\u0019\u001f\b>", 17));
		}
		if (shape == null)
		{
			throw new Exception(RecordTableEnumerator.b("5,-1!m2>-", 17));
		}
		iD = null;
		dataHolder = worksheet.DataHolder;
		shapeInfo = shape;
		// For embedded links, an id already on the shape is reused. Otherwise a new one is
		// generated from the DataHolder's relations and saved on the shape, so repeated calls
		// write the same id.
		if (shapeInfo.GetLinkType() == OleLinkType.Embed)
		{
			iD = shapeInfo.GetRelationId();
			if (iD == null)
			{
				iD = dataHolder.GetRelations().GenerateRelationId();
				shapeInfo.SetRelationId(iD);
			}
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 17));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 17), XmlValueConverter.OleObjectTypeToString(shapeInfo.GetOleObjectType()));
		// The attribute is written only when the aspect equals DVASPECT_ICON, so its value is
		// always the enum name "DVASPECT_ICON".
		if (shapeInfo.GetDisplayAspect() == DVAspect.DVASPECT_ICON)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("\u0017\r?\"\u0013\u0016\u000b\u0004\u0013\u001e\u0014", 17), shapeInfo.GetDisplayAspect().ToString());
		}
		// The shape id is read only after PrepareShape runs, so the attribute reflects the shape
		// as PrepareShape leaves it.
		shapeInfo.PrepareShape();
		shapeId = shapeInfo.GetShape().ShapeId;
		writer.WriteAttributeString(RecordTableEnumerator.b("", 17), shapeId.ToString());
		// This is the same Embed test as above, so the id here is non-null: either read from the
		// shape or freshly generated.
		if (shapeInfo.GetLinkType() == OleLinkType.Embed)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("\r\u001b\u0011\u0016\u0011\u001cq\u000b\n\f", 17), RecordTableEnumerator.b("\u000f\u0011\u0018\u001a\u001d", 17), iD);
		}
		// A null properties object skips the whole nested block, while a null anchor skips only
		// the anchor part inside it.
		if (shapeInfo.GetObjectProperties() != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("\u001f\u000b>2\u0013\u001b\u0011\u001fQ", 17));
			writer.WriteAttributeString(RecordTableEnumerator.b("\u0017\"++0", 17), shapeInfo.GetObjectProperties().GetDefaultSize().ToString());
			if (shapeInfo.GetObjectProperties().GetImageRelationId() != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("\u000f\u001a\u0016#\u0011\r\u000bQ.9", 17), RecordTableEnumerator.b("", 17), shapeInfo.GetObjectProperties().GetImageRelationId());
			}
			if (shapeInfo.GetObjectProperties().GetAnchor() != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("5$\"+;!20$", 17));
				writer.WriteAttributeString(RecordTableEnumerator.b("776\"5", 17), shapeInfo.GetObjectProperties().GetAnchor().GetMoveWithCells().ToString());
				writer.WriteAttributeString(RecordTableEnumerator.b(">3'\"5", 17), shapeInfo.GetObjectProperties().GetAnchor().GetSizeWithCells().ToString());
				// The four Rectangle fields become separate child elements in the order X, Width,
				// Y, Height. For example, new Rectangle(2, 5, 10, 3) writes 2, 10, 5, 3.
				rectangle = shapeInfo.GetObjectProperties().GetAnchor().GetFrom();
				writer.WriteStartElement(RecordTableEnumerator.b("+!29!5", 17));
				writer.WriteElementString(RecordTableEnumerator.b("/*29!5", 17), RecordTableEnumerator.b(",!4!.2", 17), rectangle.X.ToString());
				writer.WriteElementString(RecordTableEnumerator.b(")$\r\u001b\u0016", 17), RecordTableEnumerator.b(",!4!.2", 17), rectangle.Width.ToString());
				writer.WriteElementString(RecordTableEnumerator.b("\u0017\u001b\u0018\u0016\u0011\u001d", 17), RecordTableEnumerator.b(",!4!.2", 17), rectangle.Y.ToString());
				writer.WriteElementString(RecordTableEnumerator.b("\u000b\u0013\u0010\f", 17), RecordTableEnumerator.b(",!4!.2", 17), rectangle.Height.ToString());
				writer.WriteEndElement();
				// The end rectangle is written with the same field order as the start one.
				rectangle2 = shapeInfo.GetObjectProperties().GetAnchor().GetTo();
				writer.WriteStartElement(RecordTableEnumerator.b("5 \r \u0014$+ (\"-", 17));
				writer.WriteElementString(RecordTableEnumerator.b("- \r \u0014$+ (\"-", 17), RecordTableEnumerator.b("05)52", 17), rectangle2.X.ToString());
				writer.WriteElementString(RecordTableEnumerator.b("# \u001c\u001f\u001b\u0015\u0011", 17), RecordTableEnumerator.b("05)52", 17), rectangle2.Width.ToString());
				writer.WriteElementString(RecordTableEnumerator.b(" \u001b\n+2", 17), RecordTableEnumerator.b("05)52", 17), rectangle2.Y.ToString());
				writer.WriteElementString(RecordTableEnumerator.b(">1$\u00182,", 17), RecordTableEnumerator.b("05)52", 17), rectangle2.Height.ToString());
				writer.WriteEndElement();
				// This closes the anchor element; the next end closes the properties element, and
				// the last one closes the shape element.
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the same shape content inside an outer namespaced element. For embedded links, it
	/// also enters the id in the DataHolder's relations with a null value.
	/// </summary>
	public void WriteShapeReference(XmlWriter writer, XlsWorksheet worksheet, DrawingShape shape)
	{
		string text = null;
		ChartDataHolder dataHolder;
		DrawingShape shapeInfo;
		int shapeId;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u001a\u000e\r\n.\r\u001c\u0004\u0012\u000f\u001d\u0004\u001f", 3));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0011\u001d\u0000\u0001m(\u0010\u0012\u0007\u0005\r\b\u0014\u00066", 3));
		}
		if (shape == null)
		{
			throw new Exception(RecordTableEnumerator.b("8/.4\u0018\"1.", 3));
		}
		text = null;
		dataHolder = worksheet.DataHolder;
		writer.WriteStartElement(RecordTableEnumerator.b("\u001b\u0019\u001d(FMB", 3), RecordTableEnumerator.b("\u001b\u0019\u001d(FMB", 3));
		shapeInfo = shape;
		if (shapeInfo.GetLinkType() == OleLinkType.Embed)
		{
			text = shapeInfo.GetRelationId();
			if (text == null)
			{
				text = dataHolder.GetRelations().GenerateRelationId();
				shapeInfo.SetRelationId(text);
			}
			// The indexer assignment makes the relations collection hold this id as a key, with a
			// null value, before the shape is written.
			dataHolder.GetRelations()[text] = null;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 3));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), XmlValueConverter.OleObjectTypeToString(shapeInfo.GetOleObjectType()));
		if (shapeInfo.GetDisplayAspect() == DVAspect.DVASPECT_ICON)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("#\u001b\u001d\u0010\u0014\u000f3\u001c\u0015\u0002\u001f\u0007>\u0019\u001d", 3), shapeInfo.GetDisplayAspect().ToString());
		}
		shapeInfo.PrepareShape();
		shapeId = shapeInfo.GetShape().ShapeId;
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), shapeId.ToString());
		if (shapeInfo.GetLinkType() == OleLinkType.Embed)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("\u0002\u001e\r\u001b+$\b\f\u0002\u001f\u0007>\u0019\u001d", 3), RecordTableEnumerator.b("\u0002\u001e\r\u001b+$\b\f\u0002\u001f\u0007>\u0019\u001d", 3), text);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element that points to the header/footer drawing through a relation id. It writes
	/// nothing when the worksheet has no header/footer shapes and no stored id. For example, zero
	/// shapes and a null id return silently, but zero shapes with a stored id still write the
	/// element.
	/// </summary>
	internal static void WriteHeaderFooterDrawing(XmlWriter writer, XlsWorksheetBase worksheet, SheetPartContext context, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("Ñ¾½¿Ã¹Äº»½µÉ·¸¹¹°½µÅº°³²°»Àª«", 18));
		}
		XlsHeaderFooterShapeCollection innerHeaderFooterShapes;
		// A null worksheet is rejected only after the writer check, by the throw at the end of the
		// method.
		if (worksheet != null)
		{
			innerHeaderFooterShapes = worksheet.InnerHeaderFooterShapes;
			ChartDataHolder dataHolder = worksheet.DataHolder;
			string text = dataHolder.GetHeaderFooterRelationId();
			if ((innerHeaderFooterShapes == null || innerHeaderFooterShapes.Count == 0) && text == null)
			{
				return;
			}
			if (text == null)
			{
				// A null relations argument falls back to the DataHolder's own collection. The
				// generated id is stored on the DataHolder and entered in the collection with a
				// null value before the element is written.
				if (relations == null)
				{
					relations = dataHolder.GetRelations();
				}
				dataHolder.SetHeaderFooterRelationId(text = relations.GenerateRelationId());
				relations[text] = null;
			}
			// The context supplies the namespace for this element.
			writer.WriteStartElement(RecordTableEnumerator.b("Á¸¹¿½®Ä¶¼¾¸", 18), context.GetNamespace());
			writer.WriteAttributeString(RecordTableEnumerator.b("Ã°»¿·ª¯»³¸Â±·¯", 18), RecordTableEnumerator.b("Á¸¹¿½®Ä¶¼¾¸", 18), text);
			writer.WriteEndElement();
			return;
		}
		throw new ArgumentNullException(RecordTableEnumerator.b("Ã½¢¨§¯¯¥¥±äÇ°¯¦´¡¨§Æ°¡¸½¼³É¿­ª§ª©®·Ç¢®©ª©»", 18));
	}

	/// <summary>
	/// Writes every comment shape of the worksheet inside one wrapper element, passing each to
	/// WriteComment with the same style index map. An empty collection writes nothing.
	/// </summary>
	private void WriteComments(XmlWriter writer, XlsWorksheet worksheet, IDictionary<string, int> styleIndexes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ïÕÒÚäÐÕÓÔÒÄÐÓØÑïÒÄÔÕÓÝÚ", 18));
		}
		XlsCommentsCollection comments;
		int num;
		if (worksheet != null)
		{
			// The map is checked before the comment count, so a null map throws even when the
			// worksheet has no comments.
			if (styleIndexes == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
			}
			comments = worksheet.InnerComments;
			num = comments.Count;
			if (num > 0)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("éÍÒÜÓììÇÙ¿ÍÈÕÌØ¿ÐÕÓÝÚ", 18));
				// The loop reads comments.Count again rather than using num; the two agree unless
				// WriteComment changes the collection.
				for (int i = 0; i < comments.Count; i++)
				{
					ICommentShape xlsShape = comments[i];
					WriteComment(writer, xlsShape, styleIndexes);
				}
				writer.WriteEndElement();
				return;
			}
			return;
		}
		throw new ArgumentNullException(RecordTableEnumerator.b("êÞÓÝÔÔÙÑ¿ÖÑÓÒÅÁ¾´®¼µïÃÑÜ·ÏÙÜ¾¯Ó¹¼»Æ¢¯­Ï¾ÑÓ»Æß", 18));
	}
}
