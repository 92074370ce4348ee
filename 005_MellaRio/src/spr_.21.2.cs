/*
 * Writes a worksheet's VML drawing reference and its OLE object markup through an XmlWriter.
 * Relationship ids come from the worksheet's data holder or the OLE object, or are generated from
 * the sheet's relation collection and stored back, so repeated writes reuse the same id.
 * WriteOleObjects wraps WriteOleObjectList, which writes one element per object holding
 * WriteOleObjectElement's output (shape markup from WriteShapeXml) followed by WriteOleObjectXml.
 * WriteOleObjectProperties writes one child per object with its shape id and, for embedded
 * objects, its relation id.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class sprᶃ
{
	internal void WriteVmlDrawingReference(XmlWriter A_0, XlsWorksheetBase A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("");
		}
		// Sheets without VML shapes get no reference element at all.
		if (!A_1.HasVmlShapes)
		{
			return;
		}
		sprᶂ dataHolder = A_1.DataHolder;
		string text = dataHolder.VmlPartName;
		// The id is generated once and cached in VmlPartName, so later calls write the same id.
		if (text == null)
		{
			dataHolder.VmlPartName = text = dataHolder.SheetRelations.GenerateRelationId();
			dataHolder.SheetRelations[text] = (PackageRelationship2)null;
		}
		A_0.WriteStartElement("");
		A_0.WriteAttributeString("", "", text);
		A_0.WriteEndElement();
	}

	private void WriteOleObjectProperties(XmlWriter A_0, XlsWorksheet A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("");
		}
		// Returns before the wrapping element opens, so a sheet with no OLE objects emits nothing.
		if (!A_1.HasOleObjects || A_1.OleObjects.Count == 0)
		{
			return;
		}
		// Declared outside the loop, but only read in the Embed branch below, after being set for
		// the same object.
		string text = null;
		sprᶂ dataHolder = A_1.DataHolder;
		A_0.WriteStartElement("");
		sprᝒ sprᝒ3 = (sprᝒ)A_1.OleObjects;
		int count = sprᝒ3.Count;
		for (int i = 0; i < count; i++)
		{
			sprṇ sprṇ4 = (sprṇ)sprᝒ3[i];
			if (sprṇ4.ᜉ() == OleLinkType.Embed)
			{
				text = sprṇ4.ᜍ();
				if (text == null)
				{
					// A missing id is generated and stored on the object, so the next write reuses
					// it.
					text = dataHolder.SheetRelations.GenerateRelationId();
					sprṇ4.ᜂ(text);
				}
				dataHolder.SheetRelations[text] = (PackageRelationship2)null;
			}
			A_0.WriteStartElement("");
			A_0.WriteAttributeString("", ContentTypeNames.ᜀ(sprṇ4.ᜑ()));
			if (sprṇ4.ᜎ() == DVAspect.DVASPECT_ICON)
			{
				A_0.WriteAttributeString("", sprṇ4.ᜎ().ToString());
			}
			if (sprṇ4.ᜉ() == OleLinkType.Link)
			{
				// qgj() is passed to the format plus one, e.g. 0 is passed as 1.
				string val = string.Format("", sprṇ4.qgj() + 1);
				A_0.WriteAttributeString("", val);
				string update = sprṇ4.ᜎ() == DVAspect.DVASPECT_ICON ? "" : "";
				A_0.WriteAttributeString("", update);
			}
			// ᜂ() must return an XlsShape, because ShapeId is read from the cast result.
			int shapeId = (sprṇ4.ᜂ() as XlsShape).ShapeId;
			A_0.WriteAttributeString("", shapeId.ToString());
			if (sprṇ4.ᜉ() == OleLinkType.Embed)
			{
				A_0.WriteAttributeString("", "", text);
			}
			A_0.WriteEndElement();
		}
		A_0.WriteEndElement();
	}

	private void WriteOleObjects(XmlWriter A_0, XlsWorksheet A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("");
		}
		if (!A_1.HasOleObjects || A_1.OleObjects.Count == 0)
		{
			return;
		}
		A_0.WriteStartElement("");
		WriteOleObjectList(A_0, A_1);
		A_0.WriteEndElement();
	}

	public void WriteOleObjectList(XmlWriter A_0, XlsWorksheet A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("");
		}
		// There is no empty check here, so an empty collection writes nothing.
		sprᝒ sprᝒ3 = (sprᝒ)A_1.OleObjects;
		foreach (sprṇ item in sprᝒ3)
		{
			A_0.WriteStartElement("", "");
			this.WriteOleObjectElement(A_0, A_1, item);
			this.WriteOleObjectXml(A_0, A_1, item);
			A_0.WriteEndElement();
		}
	}

	public void WriteOleObjectElement(XmlWriter A_0, XlsWorksheet A_1, sprṇ A_2)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("");
		}
		if (A_2 == null)
		{
			throw new Exception("");
		}
		A_0.WriteStartElement("", "");
		A_0.WriteAttributeString("", "");
		this.WriteShapeXml(A_0, A_1, A_2);
		A_0.WriteEndElement();
	}
}
