/*
 * Writes a worksheet's OLE objects, embedded objects, header/footer drawing reference and cell
 * comments as XML through an XmlWriter. Each method checks its arguments and then emits nested
 * elements that it closes itself. When a relation id is missing, one is generated from a relations
 * collection taken from the sheet's data holder. The new id is handed back to the object or the
 * holder, so later writes find it instead of generating another. WriteComments loops over the
 * sheet's comments and hands each one to WriteComment, which turns the author name into a number
 * through the caller's dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter4
{
	public void WriteOleObject(XmlWriter writer, XlsWorksheet sheet, OleObject oleObject)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (oleObject == null)
		{
			throw new Exception("Ole object is not specified.");
		}
		string text = null;
		WorksheetDataHolder dataHolder = sheet.DataHolder;
		OleObject obj = oleObject;
		// The id is looked up or generated only when ajhd() returns 0; ObjectID below is written
		// under the same test, so it reuses this id.
		if (obj.ajhd() == 0)
		{
			text = obj.__n6b86b273ff34fce19d6b804e();
			if (text == null)
			{
				text = dataHolder.uyb().GenerateRelationId();
				obj.ajhn(text);
			}
		}
		writer.WriteStartElement("OleObject");
		writer.WriteAttributeString("Type", OleObjectHelper.GetProgId(obj.__n4fc82b26aecb47d2868c4efb()));
		// Only the icon aspect adds DrawType; every other aspect leaves the attribute out.
		if (obj.ajhk() == DVAspect.DVASPECT_ICON)
		{
			writer.WriteAttributeString("DrawType", obj.ajhk().ToString());
		}
		obj.ajhn();
		int shapeId = obj.ajho().ShapeId;
		writer.WriteAttributeString("ShapeId", shapeId.ToString());
		if (obj.ajhd() == 0)
		{
			writer.WriteAttributeString("ObjectID", text);
		}
		// VmlDrawingPath is written only when ajhr() is non-null, and its RelationId and Anchor
		// children are each optional on their own null checks.
		if (obj.ajhr() != null)
		{
			writer.WriteStartElement("VmlDrawingPath");
			int num = obj.ajhr().zfd();
			writer.WriteAttributeString("Id", num.ToString());
			if (obj.ajhr().zfe() != null)
			{
				writer.WriteAttributeString("RelationId", obj.ajhr().zfe());
			}
			if (obj.ajhr() != null && obj.ajhr().zff() != null)
			{
				writer.WriteStartElement("Anchor");
				num = obj.ajhr().zff().faf();
				string text2 = num.ToString();
				writer.WriteAttributeString("Row", text2);
				num = obj.ajhr().zff().fae();
				string text3 = num.ToString();
				writer.WriteAttributeString("Column", text3);
				if (obj.ajhr() != null && obj.ajhr().zff() != null)
				{
					// The rectangle packs the anchor cell and offsets: X is column, Width column
					// offset, Y row, Height row offset, so (3, 5, 120, 40) writes Col 3, ColOff
					// 120, Row 5, RowOff 40.
					Rectangle rectangle = obj.ajhr().zff().fag();
					writer.WriteStartElement("From");
					writer.WriteElementString("Col", rectangle.X.ToString());
					writer.WriteElementString("ColOff", rectangle.Width.ToString());
					writer.WriteElementString("Row", rectangle.Y.ToString());
					writer.WriteElementString("RowOff", rectangle.Height.ToString());
					writer.WriteEndElement();
				}
				if (obj.ajhr() != null && obj.ajhr().zff() != null)
				{
					Rectangle rectangle = obj.ajhr().zff().fah();
					writer.WriteStartElement("To");
					writer.WriteElementString("Col", rectangle.X.ToString());
					writer.WriteElementString("ColOff", rectangle.Width.ToString());
					writer.WriteElementString("Row", rectangle.Y.ToString());
					writer.WriteElementString("RowOff", rectangle.Height.ToString());
					writer.WriteEndElement();
				}
				// These three calls close Anchor, VmlDrawingPath and OleObject in that nesting
				// order.
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	public void WriteEmbeddedObject(XmlWriter writer, XlsWorksheet sheet, OleObject oleObject)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (oleObject == null)
		{
			throw new Exception("Ole object is not specified.");
		}
		string text = null;
		WorksheetDataHolder dataHolder = sheet.DataHolder;
		// Unlike WriteOleObject, this output is wrapped in an Objects element.
		writer.WriteStartElement("Objects");
		OleObject obj = oleObject;
		if (obj.ajhd() == 0)
		{
			text = obj.__n6b86b273ff34fce19d6b804e();
			if (text == null)
			{
				text = dataHolder.uyb().GenerateRelationId();
				obj.ajhn(text);
			}
			// The id is entered in the relations collection with a null value, reserving it even
			// when it already existed on the object.
			dataHolder.uyb()[text] = null;
		}
		writer.WriteStartElement("OleObject");
		writer.WriteAttributeString("Type", OleObjectHelper.GetProgId(obj.__n4fc82b26aecb47d2868c4efb()));
		if (obj.ajhk() == DVAspect.DVASPECT_ICON)
		{
			// This attribute is named DVAspect, where WriteOleObject names the same value
			// DrawType.
			writer.WriteAttributeString("DVAspect", obj.ajhk().ToString());
		}
		obj.ajhn();
		int shapeId = obj.ajho().ShapeId;
		writer.WriteAttributeString("ShapeId", shapeId.ToString());
		if (obj.ajhd() == 0)
		{
			// The id is written as RelationId here, where WriteOleObject names it ObjectID.
			writer.WriteAttributeString("RelationId", text);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	internal static void WriteHeaderFooterDrawing(XmlWriter writer, XlsWorksheetBase sheet, ElementNameProvider names, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		XlsHeaderFooterShapeCollection innerHeaderFooterShapes = sheet.InnerHeaderFooterShapes;
		WorksheetDataHolder dataHolder = sheet.DataHolder;
		string text = dataHolder.uyf();
		// Nothing is written when the sheet has no header/footer shapes and no stored id.
		if ((innerHeaderFooterShapes == null || innerHeaderFooterShapes.Count == 0) && text == null)
		{
			return;
		}
		// Shapes exist but no id does, so one is generated from the given relations, or from the
		// data holder's collection when none is given, stored with uyg and reserved with a null
		// entry.
		if (text == null)
		{
			if (relations == null)
			{
				relations = dataHolder.uyb();
			}
			text = relations.GenerateRelationId();
			dataHolder.uyg(text);
			relations[text] = null;
		}
		writer.WriteStartElement("HeaderFooterDrawing", names.__n7902699be42c8a8e46fbbb45());
		writer.WriteAttributeString("RelId", text);
		writer.WriteEndElement();
	}

	private void WriteComments(XmlWriter writer, XlsWorksheet sheet, IDictionary<string, int> authors)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (authors == null)
		{
			throw new ArgumentNullException("authors");
		}
		XlsCommentsCollection innerComments = sheet.InnerComments;
		// An empty collection writes no ComComments element at all.
		if (innerComments.Count <= 0)
		{
			return;
		}
		writer.WriteStartElement("ComComments");
		for (int i = 0; i < innerComments.Count; i++)
		{
			ICommentShape comment = innerComments[i];
			WriteComment(writer, comment, authors);
		}
		writer.WriteEndElement();
	}

	private void WriteComment(XmlWriter writer, ICommentShape comment, IDictionary<string, int> authors)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (comment == null)
		{
			throw new ArgumentNullException("comment");
		}
		if (authors == null)
		{
			throw new ArgumentNullException("authors");
		}
		string value = CellReference.kp(comment.Column, comment.Row);
		// The dictionary indexer throws when an author is absent, so the caller must supply an
		// entry for every comment author.
		int value2 = authors[comment.Author];
		// The cast throws if any comment is not an XlsComment.
		XlsComment xlsComment = (XlsComment)comment;
		writer.WriteStartElement("ComComment");
		writer.WriteAttributeString("Ref", value);
		writer.WriteAttributeString("Author", value2.ToString());
		writer.WriteStartElement("Text");
		__n5feceb66ffc86f38d952786c(writer, xlsComment.InnerRichText.TextObject);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
}
