/*
 * Reads drawing-related XML into the object model: path lists become ShapeStyle2 entries built
 * from ShapeGeometry2 segments, defined names are attached to the current object, and image and
 * hyperlink objects are created and linked to entries in Bindings. Most methods work on an
 * ElementReadState whose afxn holds the object being built, and LoadImageData and ApplyHyperlink
 * create that object when needed. Image indexes are cached per name in Context.Owner.awrf, so a
 * name seen again reuses its stored index instead of re-reading the stream. The Collect helpers
 * add Bindings values to PendingItems, skipping values already present.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class XmlStyleReader
{
	private void ParseDrawingElement(XmlElement A_0, ElementReadState A_1)
	{
		// Returns without changes when the path list child is absent. Inside it, non-element nodes
		// and elements with other local names are skipped.
		XmlElement pathList = XmlHelper.alnv(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		if (pathList == null)
		{
			return;
		}
		XmlNodeList xmlNodeList = pathList.ChildNodes;
		// This is a direct cast, so it throws InvalidCastException when the current object is not
		// a ShapeCollection.
		spr6054 lmd = ((ShapeCollection)A_1.afxn).fnz();
		for (int j = 0; j < xmlNodeList.Count; j++)
		{
			if (!(xmlNodeList[j] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)xmlNodeList[j];
			if (xmlElement.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				continue;
			}
			ShapeStyle2 chartObject = new ShapeStyle2();
			string attribute = XmlHelper.alnw(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			if (attribute != null && attribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				chartObject.aikn = true;
			}
			attribute = XmlHelper.alnw(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			if (attribute != null)
			{
				chartObject.aiko = DateConverter.wzl(attribute);
			}
			attribute = XmlHelper.alnw(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			if (attribute != null && attribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				chartObject.aikp = false;
			}
			attribute = XmlHelper.alnw(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			if (attribute != null)
			{
				chartObject.aikq = long.Parse(attribute, CultureInfo.InvariantCulture);
			}
			else
			{
				// When the attribute is missing, the value falls back to the read state, and the
				// same happens at the next attribute with afxa.
				chartObject.aikq = A_1.afxb;
			}
			attribute = XmlHelper.alnw(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			if (attribute != null)
			{
				chartObject.aikr = long.Parse(attribute, CultureInfo.InvariantCulture);
			}
			else
			{
				chartObject.aikr = A_1.afxa;
			}
			lmd.skq();
			XmlNodeList childNodes = xmlElement.ChildNodes;
			// point holds the current pen position and is shared by the move, curve and line
			// cases. It starts at Point.Empty (0,0), so a line or curve read before any move
			// begins at the origin.
			Point point = Point.Empty;
			for (int i2 = 0; i2 < childNodes.Count; i2++)
			{
				if (!(childNodes[i2] is XmlElement))
				{
					continue;
				}
				XmlElement xmlElement2 = (XmlElement)childNodes[i2];
				ShapeGeometry2 val;
				if (xmlElement2.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
				{
					// ChildNodes also counts text and comment nodes, so a move with whitespace
					// around its point is skipped. If the single child is not an element, the cast
					// below throws.
					if (xmlElement2.ChildNodes.Count != 1)
					{
						continue;
					}
					val = new ShapeGeometry2(GeometryKind.MoveTo);
					point = ParsePoint((XmlElement)xmlElement2.ChildNodes[0]);
					val.pmm().Add(point);
					chartObject.aikt(val);
				}
				else if (xmlElement2.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
				{
					if (xmlElement2.ChildNodes.Count != 3)
					{
						continue;
					}
					// A curve stores four points: the current position, two control points and the
					// end point, and the end point becomes the new position. From (10,10) with
					// children (20,0), (30,0) and (40,10), it stores those four points and point
					// becomes (40,10).
					val = new ShapeGeometry2(GeometryKind.CubicBezierTo);
					val.pmm().Add(point);
					val.pmm().Add(ParsePoint((XmlElement)xmlElement2.ChildNodes[0]));
					val.pmm().Add(ParsePoint((XmlElement)xmlElement2.ChildNodes[1]));
					point = ParsePoint((XmlElement)xmlElement2.ChildNodes[2]);
					val.pmm().Add(point);
					chartObject.aikt(val);
				}
				else if (xmlElement2.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
				{
					// The four arc values default to 0 when their attributes are absent. The arc's
					// first point comes from A_1.afwy and A_1.afwz rather than from the tracked
					// position, and point is not updated afterwards.
					int num = 0;
					int num2 = 0;
					int num3 = 0;
					int num4 = 0;
					attribute = XmlHelper.alnw(xmlElement2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
					if (attribute != null)
					{
						num = XmlHelper.alpm(attribute);
					}
					attribute = XmlHelper.alnw(xmlElement2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
					if (attribute != null)
					{
						num2 = XmlHelper.alpm(attribute);
					}
					attribute = XmlHelper.alnw(xmlElement2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
					if (attribute != null)
					{
						num3 = XmlHelper.alpm(attribute);
					}
					attribute = XmlHelper.alnw(xmlElement2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
					if (attribute != null)
					{
						num4 = XmlHelper.alpm(attribute);
					}
					val = new ShapeGeometry2(GeometryKind.ArcTo);
					val.pmm().Add(new Point(A_1.afwy, A_1.afwz));
					val.pmm().Add(new Point(num, num2));
					val.pmm().Add(new Point(num3, num4));
					chartObject.aikt(val);
				}
				else if (xmlElement2.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
				{
					if (xmlElement2.ChildNodes.Count != 1)
					{
						continue;
					}
					// A line stores its start (the current position) and its end, then moves the
					// position to the end.
					val = new ShapeGeometry2(GeometryKind.LineTo);
					val.pmm().Add(point);
					point = ParsePoint((XmlElement)xmlElement2.ChildNodes[0]);
					val.pmm().Add(point);
					chartObject.aikt(val);
				}
				else if (xmlElement2.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
				{
					// Close carries no points and leaves point unchanged for the segments that
					// follow.
					val = new ShapeGeometry2(GeometryKind.Close);
					chartObject.aikt(val);
				}
			}
			// Every path is terminated with EndPath, even one that holds no segments.
			chartObject.aikt(new ShapeGeometry2(GeometryKind.EndPath));
			lmd.skq().Add(chartObject);
		}
	}

	/// <summary>
	/// Both coordinates go through int.Parse without a culture argument. A non-integer value throws
	/// FormatException, and a null lookup result throws ArgumentNullException.
	/// </summary>
	private Point ParsePoint(XmlElement A_0)
	{
		string attribute = XmlHelper.alnw(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		string attribute2 = XmlHelper.alnw(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		return new Point(int.Parse(attribute), int.Parse(attribute2));
	}

	private void ParseDefinedNames(XmlElement A_0, ElementReadState A_1)
	{
		string attribute = XmlHelper.alnw(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		if (attribute != null)
		{
			// The optional attribute is converted to an ElementCode and stored on the current
			// object as a short.
			ElementCode code = XmlHelper.alpj(attribute);
			A_1.afxn.fky();
			A_1.afxn.fki().auzf().amrm((short)XmlHelper.alnv(code));
		}
		XmlElement xmlElement = XmlHelper.alnv(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		if (xmlElement == null)
		{
			return;
		}
		XmlNodeList childNodes = xmlElement.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement2 = (XmlElement)childNodes[i];
			string localName = xmlElement2.LocalName;
			if (!(localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
			{
				continue;
			}
			DefinedName val = new DefinedName();
			// GetAttribute returns an empty string rather than null when an attribute is absent,
			// so each DefinedName always receives non-null values.
			val.sku = xmlElement2.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			val.skv = xmlElement2.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			A_1.afxn.fjl().sla().Add(val);
		}
	}

	/// <summary>
	/// Re-parses the element's OuterXml as a standalone element fragment with whitespace nodes
	/// dropped. The reader is advanced once so it is already on the element's start tag. The caller
	/// owns the returned reader.
	/// </summary>
	private XmlTextReader CreateElementReader(XmlElement A_0)
	{
		string outerXml = A_0.OuterXml;
		XmlTextReader xmlTextReader = XmlReaderFactory.apel(outerXml, XmlNodeType.Element, null);
		xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
		xmlTextReader.Read();
		return xmlTextReader;
	}

	private void LoadImageData(ElementReadState A_0)
	{
		FormatEntry val = (FormatEntry)Bindings[A_0.afxc];
		// In this mode a linked object is created and the method returns before any image bytes
		// are looked up.
		if (A_0.afxd)
		{
			CellObject linked = objectFactory.uqc(0, 0, 0, 0, val.aaix);
			A_0.afxn = linked;
			A_0.afxp();
			linked.fhr = new SheetEntry(true);
			return;
		}
		// num is the image index passed to nfj below, and it stays 0 when no image is found.
		int num = 0;
		if (val.aaix != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
		{
			string imageName = XmlHelper.alrv(val.aaix);
			object cached = Context.Owner.awrf[imageName];
			if (cached != null)
			{
				num = (int)cached;
				// The cached index is used as num - 1 for the lookup, so a cached 3 addresses
				// entry 2.
				theme.adzh().shp().aopx().amrv(num - 1).aoqt();
			}
			else
			{
				ImageEntry val2 = atks.geb(imageName);
				if (val2 != null)
				{
					Stream outputStream = atks.gdr(val2);
					byte[] buffer = new byte[(int)val2.giv()];
					// A zero-length image records only the file name and returns, so no picture
					// object is created.
					if (buffer.Length <= 0)
					{
						theme.adyk.hln.Add(Path.GetFileName(val.aaix));
						return;
					}
					outputStream.Read(buffer, 0, (int)val2.giv());
					num = theme.adzh().shp().aopv(new MemoryStream(buffer));
					// The index is cached only after the bytes have been added, so a name is never
					// cached without data.
					Context.Owner.awrf.Add(imageName, num);
				}
			}
		}
		// The anchor is FreeFloating unless the state carries a reference in afwj.
		CellReference2 val3 = CellReference2.FreeFloating;
		if (A_0.afwj != null)
		{
			val3 = XmlHelper.alot(A_0.afwj);
		}
		CellObject metaFile;
		if (A_0.afxf == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
		{
			metaFile = objectFactory.uqc(ItemKind2.Picture, 0, 0, 0, 0, null, false);
			A_0.afxn = metaFile;
			A_0.afxp();
		}
		else if (!IsRecordMode)
		{
			metaFile = objectFactory.uqc(ItemKind2.Picture, val3, A_0.afwm, A_0.afwn, A_0.afwk, A_0.afwl, A_0.afwq, A_0.afwr, A_0.afwo, A_0.afwp, null);
			A_0.afxn = metaFile;
			if (A_0.afxf == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				metaFile.fja(A_0.afww);
				metaFile.flz(A_0.afwx);
			}
			else if (A_0.afxf == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				metaFile.fjv(A_0.afwy, A_0.afwz, A_0.afww, A_0.afwx);
			}
		}
		else
		{
			// In record mode the four double extents are multiplied by 4000 and truncated to int,
			// so 1.5 becomes 6000 and 0.00001 becomes 0.
			metaFile = objectFactory.uqc(ItemKind2.Picture, val3, (int)(A_0.afws * 4000d), (int)(A_0.afwt * 4000d), (int)(A_0.afwu * 4000d), (int)(A_0.afwv * 4000d));
			A_0.afxn = metaFile;
		}
		((NamedRange)metaFile).nfj(num);
		// Each of the three creation paths ends here with a fresh SheetEntry and the image file
		// name recorded.
		metaFile.fhr = new SheetEntry(true);
		theme.adyk.hln.Add(Path.GetFileName(val.aaix));
	}

	private void ApplyHyperlink(ElementReadState A_0, string A_1, int A_2)
	{
		ItemKind2 kind = ItemKind2.Hyperlink;
		// num records whether the object was created in this call, and keys are collected at the
		// end only in that case.
		bool num = A_0.afxn == null;
		if (A_0.afxn == null)
		{
			if (A_0.afxe)
			{
				A_0.afxn = objectFactory.uqc(kind);
				A_0.afxp();
			}
			else if (!IsRecordMode)
			{
				A_0.afxn = objectFactory.uqc(kind, 0, 0, 0, 0, 0, 0);
				A_0.afxp();
			}
			else
			{
				A_0.afxn = objectFactory.uqc(kind, CellReference2.Move, 0, 0, 0, 0);
			}
		}
		// A new SheetEntry replaces any one already on the object.
		A_0.afxn.fhr = new SheetEntry(true);
		A_0.afxn.fhr.alsg = A_2;
		A_0.afxn.fhr.alsi = A_1;
		if (A_0.afxg != null)
		{
			// A value in afxg that fails to parse is ignored, and Ordinal keeps whatever the
			// SheetEntry constructor set.
			try
			{
				A_0.afxn.fhr.Ordinal = XmlHelper.alpm(A_0.afxg);
			}
			catch
			{
			}
		}
		if (num)
		{
			CollectMatchingKeys(A_0.afxn.fhr.alsi);
		}
	}

	/// <summary>
	/// Adds the value of every Bindings key that occurs as a substring of A_0. For example, the key
	/// "img1" matches "see img1.png". A null A_0 throws when Bindings is non-null.
	/// </summary>
	private void CollectMatchingKeys(string A_0)
	{
		if (Bindings != null)
		{
			IDictionaryEnumerator enumerator = Bindings.GetEnumerator();
			while (enumerator.MoveNext())
			{
				string key = (string)enumerator.Key;
				if (A_0.IndexOf(key) != -1 && !PendingItems.Contains(enumerator.Value))
				{
					PendingItems.Add(enumerator.Value);
				}
			}
		}
	}

	/// <summary>
	/// Looks up an exact key, ignoring a null key or a missing Bindings table. Values already in
	/// PendingItems are not added twice.
	/// </summary>
	private void CollectTableValue(string A_0)
	{
		if (Bindings == null || A_0 == null)
		{
			return;
		}
		object obj = Bindings[A_0];
		if (obj != null && !PendingItems.Contains(obj))
		{
			PendingItems.Add(obj);
		}
	}

	private void CollectEntriesEndingWith(XmlElement A_0, string A_1)
	{
		if (Bindings == null)
		{
			return;
		}
		// Each of the four attribute values is tried as an exact key. A missing attribute reaches
		// CollectTableValue as null and is ignored there.
		CollectTableValue(XmlHelper.alnw(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)));
		CollectTableValue(XmlHelper.alnw(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)));
		CollectTableValue(XmlHelper.alnw(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)));
		CollectTableValue(XmlHelper.alnw(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)));
		IDictionaryEnumerator enumerator = Bindings.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// Every value is cast to FormatEntry, so any other value type throws
			// InvalidCastException.
			FormatEntry val = (FormatEntry)enumerator.Value;
			if (val.aaiw == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) && val.aaix.EndsWith(A_1))
			{
				if (!PendingItems.Contains(enumerator.Value))
				{
					PendingItems.Add(enumerator.Value);
				}
				// The scan stops at the first matching entry even when that entry was already
				// pending, so at most one entry is added by this loop.
				break;
			}
		}
	}
}
