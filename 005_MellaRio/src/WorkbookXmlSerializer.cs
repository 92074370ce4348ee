/*
 * Writes a worksheet's OLE objects, embedded controls, header/footer shape reference and cell
 * comments as XML elements. Relationship ids are read from each object or the worksheet data
 * holder, and when missing are generated from the sheet's relations collection and stored back, so
 * later writes reuse the same id. Both OLE writers call PrepareShape before reading the shape id.
 * WriteComments loops over the sheet's comments and hands each to WriteComment, which resolves the
 * author index from the caller's map and emits the rich text runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookXmlSerializer
	{
		public void WriteOleObject(XmlWriter A_0, XlsWorksheet A_1, OleObjectData A_2)
	{
	string a;
	WorksheetDataHolder b;
	OleObjectData c;
	if (A_0 == null)
	{
		throw new ArgumentNullException("writer");
	}
	if (A_1 == null)
	{
		throw new ArgumentNullException("sheet");
	}
	if (A_2 == null)
	{
		throw new Exception("Invalid OleObject");
	}
	a = null;
	b = A_1.DataHolder;
	c = A_2;
	// Only object type 0 carries a relationship id; a new one is generated and saved on the object
	// just when none is stored yet.
	if (c.GetObjectType() == 0)
	{
		a = c.GetRelationId();
		if (a == null)
		{
			a = b.Relations.GenerateRelationId();
			c.SetRelationId(a);
		}
	}
	A_0.WriteStartElement("shape");
	A_0.WriteAttributeString("shapeId", ContentTypeRegistry.GetProgId(c.GetOleType()));
	// The vanish attribute is written only for the icon aspect, with the enum member name as its
	// value.
	if (c.GetDvAspect() == DVAspect.DVASPECT_ICON)
	{
		A_0.WriteAttributeString("vanish", c.GetDvAspect().ToString());
	}
	// PrepareShape runs before GetShape so the spid comes from the prepared shape.
	c.PrepareShape();
	A_0.WriteAttributeString("spid", c.GetShape().ShapeId.ToString());
	if (c.GetObjectType() == 0)
	{
		// Written only for type 0, the one case where a holds a relation id.
		A_0.WriteAttributeString("r", "r", a);
	}
	// The controlPr block and its anchor are each written only when present; without properties
	// the shape element stays empty.
	if (c.GetProperties() != null)
	{
		A_0.WriteStartElement("controlPr");
		A_0.WriteAttributeString("defaultSize", c.GetProperties().GetDefaultSize().ToString());
		if (c.GetProperties().GetRelationId() != null)
		{
			A_0.WriteAttributeString("r", "r", c.GetProperties().GetRelationId());
		}
		if (c.GetProperties().GetAnchor() != null)
		{
			A_0.WriteStartElement("anchor");
			A_0.WriteAttributeString("cx", c.GetProperties().GetAnchor().GetExtentX().ToString());
			A_0.WriteAttributeString("cy", c.GetProperties().GetAnchor().GetExtentY().ToString());
			// The anchor rectangles pack cell positions: X is the column, Width the column offset,
			// Y the row, Height the row offset. For example, a From of Rectangle(2, 5, 100, 40)
			// writes col 2, colOff 100, row 5, rowOff 40.
			Rectangle i = c.GetProperties().GetAnchor().GetFrom();
			A_0.WriteStartElement("topLeftCell");
			A_0.WriteElementString("col", "a", i.X.ToString());
			A_0.WriteElementString("colOff", "a", i.Width.ToString());
			A_0.WriteElementString("row", "a", i.Y.ToString());
			A_0.WriteElementString("rowOff", "a", i.Height.ToString());
			A_0.WriteEndElement();
			Rectangle l = c.GetProperties().GetAnchor().GetTo();
			A_0.WriteStartElement("pos");
			A_0.WriteElementString("col", "a", l.X.ToString());
			A_0.WriteElementString("colOff", "a", l.Width.ToString());
			A_0.WriteElementString("row", "a", l.Y.ToString());
			A_0.WriteElementString("rowOff", "a", l.Height.ToString());
			A_0.WriteEndElement();
			// Closes anchor, then controlPr, then shape, in that order.
			A_0.WriteEndElement();
		}
		A_0.WriteEndElement();
	}
	A_0.WriteEndElement();
	}

		public void WriteEmbeddedObject(XmlWriter A_0, XlsWorksheet A_1, OleObjectData A_2)
		{
			string a = null;
			WorksheetDataHolder b = null;
			OleObjectData c = null;

			if (A_0 == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (A_1 == null)
			{
				throw new ArgumentNullException("sheet");
			}
			if (A_2 == null)
			{
				throw new Exception("Invalid OleObject");
			}
			a = null;
			b = A_1.DataHolder;
			// Outer element enclosing the shape, closed by the last WriteEndElement below.
			A_0.WriteStartElement("c", "control");
			c = A_2;
			if (c.GetObjectType() == 0)
			{
				a = c.GetRelationId();
				if (a == null)
				{
					a = b.Relations.GenerateRelationId();
					c.SetRelationId(a);
				}
				// Adds the id to the sheet's relations with a null value, so the id is taken in
				// that collection.
				b.Relations[a] = null;
			}
			A_0.WriteStartElement("shape");
			A_0.WriteAttributeString("shapeId", ContentTypeRegistry.GetProgId(c.GetOleType()));
			if (c.GetDvAspect() == DVAspect.DVASPECT_ICON)
			{
				A_0.WriteAttributeString("vanish", c.GetDvAspect().ToString());
			}
			c.PrepareShape();
			A_0.WriteAttributeString("spid", c.GetShape().ShapeId.ToString());
			if (c.GetObjectType() == 0)
			{
				A_0.WriteAttributeString("r", "r", a);
			}
			A_0.WriteEndElement();
			A_0.WriteEndElement();
		}

		internal static void WriteHeaderFooterShapes(XmlWriter A_0, XlsWorksheetBase A_1, ElementNames A_2, RelationsCollection A_3)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException("outputWriter");
			}
			if (A_1 == null)
			{
				throw new ArgumentNullException("worksheet");
			}
			XlsHeaderFooterShapeCollection innerHeaderFooterShapes = A_1.InnerHeaderFooterShapes;
			WorksheetDataHolder dataHolder = A_1.DataHolder;
			string text = dataHolder.HeaderFooterRelationId;
			// A reference is written when there are header/footer shapes or an id was already
			// assigned; otherwise nothing is output.
			if ((innerHeaderFooterShapes != null && innerHeaderFooterShapes.Count != 0) || text != null)
			{
				// A new id comes from A_3, or from the sheet's own relations when A_3 is null, and
				// is stored on the data holder so a second call reuses it.
				if (text == null)
				{
					if (A_3 == null)
					{
						A_3 = dataHolder.Relations;
					}
					dataHolder.HeaderFooterRelationId = (text = A_3.GenerateRelationId());
					A_3[text] = null;
				}
				A_0.WriteStartElement("cellWatches", A_2.GetNamespace());
				A_0.WriteAttributeString("r", "r", text);
				A_0.WriteEndElement();
			}
		}

		private void WriteComments(XmlWriter A_0, XlsWorksheet A_1, IDictionary<string, int> A_2)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (A_1 == null)
			{
				throw new ArgumentNullException("sheet");
			}
			if (A_2 == null)
			{
				throw new ArgumentNullException("mapAuthor");
			}
			XlsCommentsCollection innerComments = A_1.InnerComments;
			int num = innerComments.Count;
			// An empty collection writes nothing, not even the wrapping element.
			if (num <= 0)
			{
				return;
			}
			A_0.WriteStartElement("comments");
			int i = 0;
			int count = innerComments.Count;
			while (i < count)
			{
				ICommentShape xlsComment = innerComments[i];
				WriteComment(A_0, xlsComment, A_2);
				i++;
			}
			A_0.WriteEndElement();
		}

		private void WriteComment(XmlWriter A_0, ICommentShape A_1, IDictionary<string, int> A_2)
		{
			// Each null argument throws ArgumentNullException, checked in the order writer,
			// comment, map.
			if (A_0 != null)
			{
				if (A_1 != null)
				{
					if (A_2 != null)
					{
						string a = CellAddressHelper.GetCellName(A_1.Column, A_1.Row);
						// The author must already be a key in the map; the IDictionary indexer
						// throws KeyNotFoundException otherwise.
						int num = A_2[A_1.Author];
						// The cast requires the comment to be an XlsComment; any other
						// ICommentShape throws InvalidCastException.
						XlsComment xlsComment = (XlsComment)A_1;
						A_0.WriteStartElement("comment");
						A_0.WriteAttributeString("ref", a);
						A_0.WriteAttributeString("authorId", num.ToString());
						A_0.WriteStartElement("text");
						WriteRichTextRuns(A_0, xlsComment.InnerRichText.TextObject);
						A_0.WriteEndElement();
						A_0.WriteEndElement();
						return;
					}
					throw new ArgumentNullException("mapAuthor");
				}
				throw new ArgumentNullException("shapeBase");
			}
			throw new ArgumentNullException("writer");
		}
	}
