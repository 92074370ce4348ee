/*
 * Writes worksheet XML fragments for legacy VML drawings and OLE objects, creating relationship
 * ids on the sheet's data holder when none exist yet. WriteLegacyDrawing emits a single element
 * that carries the VML part's relation id. WriteOleObjectEntry writes one child element per OLE
 * object, with its prog id, display aspect, link details, shape id and relation id.
 * WriteOleObjects wraps WriteOleObjectList, which writes one element per object: first
 * WriteOleObjectProperties (which delegates to WriteOleObject) and then WriteEmbeddedObject.
 * Generated relation ids are stored back on the holder or on the object.
 */
using System;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Xml;
using MellaRio.Core;
using MellaRio;

internal partial class Excel2007Serializer {
	internal void WriteLegacyDrawing(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet)
	{
		// Argument checks run before anything is written, so a null argument leaves the writer
		// untouched.
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		// When the sheet has no VML shapes, no element is written and no relation id is created.
		if (!sheet.HasVmlShapes)
		{
			return;
		}
		WorksheetDataHolder holder = sheet.DataHolder;
		string relationId = holder.VmlPartName;
		// The id is generated only when VmlPartName is unset and is then cached there; it is also
		// added to Relations with a null value.
		if (relationId == null)
		{
			holder.VmlPartName = relationId = holder.Relations.GenerateRelationId();
			holder.Relations[relationId] = null;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 10));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), relationId);
		writer.WriteEndElement();
	}

	private void WriteOleObjectEntry(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		// The flag and a non-empty collection are both required; otherwise not even the wrapping
		// element is written.
		if (!sheet.HasOleObjects)
		{
			return;
		}
		if (sheet.OleObjects.Count == 0)
		{
			return;
		}
		// The id is assigned only for objects whose link type is the default value, and it is read
		// only under that same condition, so it always comes from the current iteration.
		string relationId = null;
		WorksheetDataHolder holder = sheet.DataHolder;
		writer.WriteStartElement(RecordTableEnumerator.b("", 11));
		OleObjectCollection oleObjects = (OleObjectCollection)sheet.OleObjects;
		int count = oleObjects.Count;
		for (int index = 0; index < count; index++)
		{
			WorksheetOleObject oleObject = (WorksheetOleObject)oleObjects[index];
			if (oleObject.GetLinkType() == default(OleLinkType))
			{
				relationId = oleObject.GetRelationId();
				// A missing id is generated and saved on the object, so later reads of
				// GetRelationId see it.
				if (relationId == null)
				{
					relationId = holder.Relations.GenerateRelationId();
					oleObject.SetRelationId(relationId);
				}
				holder.Relations[relationId] = null;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", 11));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ContentTypeRegistry.GetProgId(oleObject.GetObjectType()));
			// The aspect attribute appears only for icon display; any other aspect omits it.
			if (oleObject.GetDisplayAspect() == DVAspect.DVASPECT_ICON)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 11), oleObject.GetDisplayAspect().ToString());
			}
			if (oleObject.GetLinkType() == OleLinkType.Link)
			{
				// The zero-based index is shifted by one, so GetIndex() returning 0 puts 1 into
				// the formatted link string.
				int linkIndex = oleObject.GetIndex() + 1;
				string link = string.Format(RecordTableEnumerator.b("", 11), linkIndex);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 11), link);
				string updateMode;
				// The update mode string depends only on whether the object is shown as an icon.
				if (oleObject.GetDisplayAspect() == DVAspect.DVASPECT_ICON)
				{
					updateMode = RecordTableEnumerator.b("", 11);
				}
				else
				{
					updateMode = RecordTableEnumerator.b("", 11);
				}
				writer.WriteAttributeString(RecordTableEnumerator.b("", 11), updateMode);
			}
			// Writes the ShapeId of the object's shape as an attribute.
			int shapeId = (oleObject.GetShape() as XlsShape).ShapeId;
			writer.WriteAttributeString(RecordTableEnumerator.b("", 11), shapeId.ToString());
			if (oleObject.GetLinkType() == default(OleLinkType))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), relationId);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteOleObjects(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		// These are the same guards as in WriteOleObjectEntry, so an empty collection produces no
		// wrapper element.
		if (!sheet.HasOleObjects)
		{
			return;
		}
		if (sheet.OleObjects.Count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 5));
		WriteOleObjectList(writer, sheet);
		writer.WriteEndElement();
	}

	public void WriteOleObjectList(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		// This method has no HasOleObjects check of its own; an empty collection writes nothing.
		OleObjectCollection oleObjects = (OleObjectCollection)sheet.OleObjects;
		foreach (WorksheetOleObject oleObject in oleObjects)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			WriteOleObjectProperties(writer, sheet, oleObject);
			WriteEmbeddedObject(writer, sheet, oleObject);
			writer.WriteEndElement();
		}
	}

	public void WriteOleObjectProperties(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, WorksheetOleObject oleObject)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		// A null object throws a plain Exception, not ArgumentNullException.
		if (oleObject == null)
		{
			throw new Exception(RecordTableEnumerator.b("", 9));
		}
		// The element gets one attribute before WriteOleObject writes its content, so the
		// attribute has to come first.
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		WriteOleObject(writer, sheet, oleObject);
		writer.WriteEndElement();
	}
}
