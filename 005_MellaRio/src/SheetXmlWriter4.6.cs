/*
 * Writes drawing shapes as XML in two forms, each method streaming straight into the caller's
 * XmlWriter. SerializeXmlV95Shapes emits one root element and makes two passes over the shapes.
 * The first pass gathers raw type streams, once each, and registers shapes that lack one. It then
 * writes the layout stream, the registered types and the gathered streams, and finally each
 * shape's body. SerializeXmlV95V97Shapes writes a whole document and sends each shape to a
 * serializer chosen by type, raw data, alternate content or child shapes.
 */
using MellaRio.Core;
using System;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class SheetXmlWriter4
{
	#region Methods

	/// <summary>
	/// Both passes act only on shapes flagged VmlShape or held by a header/footer collection.
	/// Serializers are keyed by the shape's Instance number, and image relations are added to rels.
	/// </summary>
	internal void SerializeXmlV95Shapes(XmlWriter writer, ShapeCollectionBase shapes, WorksheetDataHolder context,
		Dictionary<int, ColorHelper3> serializers, RelationsCollection rels)
	{
		#region Parameter Validation
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("Yd!!&('''\u0016#+-+*+\u001f/+z>043\u0003669,;9=", 5));

		if (shapes == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("\x000 !\"#\x0000\x0016#*./,2.p;?2\x0018@5 <)0:&\x0017&/#", 5));
		#endregion

		writer.WriteStartElement(RecordTableEnumerator.b("my}xs\u007f\u0006i_nNniltA`OLTWfFWWadWBrZ~xwbq|\u007fq<cm", 5));
		writer.WriteAttributeString(RecordTableEnumerator.b("em~h`cW[WSWtacaOLTW", 5), RecordTableEnumerator.b("my}xs\u007f\u0006i_nNniltA`OLTWfFWWadW", 5), null, RecordTableEnumerator.b("my}xs\u007f\u0006i_nNniltA`OLTWfFWWad\u007f\u0001d~rr~", 5));
		writer.WriteAttributeString(RecordTableEnumerator.b("em~h`cW", 5), RecordTableEnumerator.b("ab`n~bcp}h}~WfFWWadW", 5), null, RecordTableEnumerator.b(":\u000f/!5'&%/-/2;9\u001c?2}I65>>8D<!9", 5));
		writer.WriteAttributeString(RecordTableEnumerator.b("em~h`cW", 5), RecordTableEnumerator.b("ab`n~bcp}h}~SlLXidbdtx", 5), null, RecordTableEnumerator.b(":\u000f/!5'&%/-/2;' 6 &(<\"5&&\u001c^nm{oirc`", 5));

		ShapeRegistry shapetype = new ShapeRegistry();

		// The dictionary acts as a set, with null values, so a type stream shared by several
		// shapes is written once.
		Dictionary<Stream, object> hash = new Dictionary<Stream, object>();

		int total = shapes.Count;
		for (int i = 0; i < total; i++)
		{
			XlsShape shape = shapes[i] as XlsShape;
			// The inner shape is created before its streams or flags are read.
			shape.EnsureInnerShapeCreated();

			if (shape.VmlShape || shape.Parent is XlsHeaderFooterShapeCollection)
			{
				if (shape.XmlTypeStream != null)
				{
					hash[shape.XmlTypeStream] = null;

					if (shape.ImageRelation != null)
					{
						// Indexer assignment overwrites any relation already stored under the same
						// id.
						rels[shape.ImageRelationId] = shape.ImageRelation;
					}
				}
				else
				{
					// Shapes without a raw type stream are registered, so their type definition is
					// written later by a serializer.
					shapetype.RegisterShape(shape);
				}
			}
		}

		if (shapes.ShapeLayoutStream != null)
		{
			ShapeParser.WriteNodeFromStream(writer, shapes.ShapeLayoutStream);
		}

		// A registered entry whose key has no serializer is skipped, and nothing is written for
		// it.
		foreach (KeyValuePair<int, Type> entry in shapetype.EnumerateEntries())
		{
			ColorHelper3 typeSerializer;

			if (serializers.TryGetValue(entry.Key, out typeSerializer))
			{
				typeSerializer.SerializeShapeType(writer, entry.Value);
			}
		}

		foreach (Stream stream in hash.Keys)
		{
			// The position is reset because a reader starts at the stream's current position,
			// which an earlier read may have left at the end.
			stream.Position = 0;
			XmlReader reader = UtilityMethods.ReadXmlReader(stream);
			writer.WriteNode(reader, false);
		}

		int idx = 0;
		int count = shapes.Count;
		while (idx < count)
		{
			XlsShape shape = (XlsShape)shapes[idx];
			shape.EnsureInnerShapeCreated();

			int shapeId = shape.Instance;

			ColorHelper3 serializer;

			if (shape.VmlShape || shape.Parent is XlsHeaderFooterShapeCollection)
			{
				// A serializer wins when the shape has no raw data or has alternate content
				// enabled. For example, a shape with a data stream and EnableAlternateContent
				// false is copied verbatim even if a serializer exists for its id.
				if ((shape.XmlDataStream == null || shape.EnableAlternateContent) && serializers.TryGetValue(shapeId, out serializer))
				{
					serializer.Serialize(writer, shape, context, rels);
				}
				else if (shape.XmlDataStream != null)
				{
					Stream ms = shape.XmlDataStream;
					ms.Position = 0;
					XmlReader reader = UtilityMethods.ReadXmlReader(ms);
					writer.WriteNode(reader, false);
				}
			}
			idx++;
		}

		writer.WriteEndElement();
		// Flush pushes buffered output to the underlying stream before returning.
		writer.Flush();
	}

	public void SerializeXmlV95V97Shapes(XmlWriter writer, ShapeContainer shapes, WorksheetDataHolder context)
	{
		#region Parameter Validation

		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("Yd!!&('''\u0016#+-+*+\u001f/+z>043\u0003669,;9=", 9));

		if (shapes == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("\x000 !\"#\x0000\x0016#*./,2.p;?2\x0018@5 <)0:&\x0017&/#", 9));
		#endregion

		// Nothing is written when no shapes remain after excluding VML shapes and
		// ContainsSerializableShapes is false. For example, three shapes that are all VML give 3 -
		// 3 = 0.
		if (shapes.Count - shapes.WorksheetBase.VmlShapesCount <= 0 && !this.ContainsSerializableShapes(shapes))
			return;

		// The namespace prefix, uri and root prefix differ depending on whether the container has
		// a worksheet.
		bool isNullWorsheet = shapes.Worksheet == null;
		string prefix;
		string uri;
		string rootPrefix = null;
		string rootName;
		string rootUri = null;

		if (isNullWorsheet)
		{
			prefix = RecordTableEnumerator.b("ab`n~bcp}h}~SlLXidbdtx", 9);
			uri = RecordTableEnumerator.b("ab`n~bcp}h}~SlLXidbdt", 9);
			rootName = RecordTableEnumerator.b("Cn`bjj^rbmrop", 9);
			rootUri = RecordTableEnumerator.b("CiN_el|ts\u0001hjj", 9);
		}
		else
		{
			prefix = RecordTableEnumerator.b("ab`n~bcp}h}~Si", 9);
			uri = RecordTableEnumerator.b("ab`n~bcp}h}~SlLXidbdt{", 9);
			rootPrefix = RecordTableEnumerator.b("my}xs\u007f\u0006i", 9);
			rootName = RecordTableEnumerator.b("Cn`bjj^rbmrop", 9);
			rootUri = uri;
		}

		// Passing true writes the XML declaration with standalone="yes".
		writer.WriteStartDocument(true);
		writer.WriteStartElement(rootPrefix, rootName, rootUri);
		writer.WriteAttributeString(RecordTableEnumerator.b("em~h`cW", 9), prefix, null, uri);
		writer.WriteAttributeString(RecordTableEnumerator.b("em~h`cW", 9), RecordTableEnumerator.b("ab`n~bcp}h}~WfFWWadW", 9), null, RecordTableEnumerator.b(":\u000f/!5'&%/-/2;9\u001c?2}I65>>8D<!9", 9));

		// alternateIndex counts shapes that produced alternate content and is passed to
		// SerializeShapes for numbering.
		int alternateIndex = 0;
		XlsShape shape = null;
		int i = 0;

		for (int count = shapes.Count; i < count; ++i)
		{
			shape = (XlsShape)shapes[i];

			// VML shapes are skipped unless alternate content is enabled for them.
			if (shape.VmlShape && !shape.EnableAlternateContent)
				continue;

			ColorHelper3 serializer;

			// Preset-geometry shapes use the serializer registered for text boxes, not a lookup by
			// their own type.
			if (shape is XlsPrstGeomShape)
			{
				serializersByType.TryGetValue(typeof(XlsTextBoxShape), out serializer);
				serializer.Serialize(writer, shape, context, context.GetRelations());
				continue;
			}

			// The lookup uses the exact runtime type, so a subclass matches only if it is
			// registered itself.
			if (serializersByType.TryGetValue(shape.GetType(), out serializer))
			{
				serializer.Serialize(writer, shape, context, context.GetRelations());
				continue;
			}

			if (shape.XmlDataStream != null)
			{
				DrawingShapeSerializer drawingSerializer = new DrawingShapeSerializer();
				drawingSerializer.Serialize(writer, shape, context, context.GetRelations());
				continue;
			}

			if (this.GetWriterState().PendingAlternateContent != null || shape.FallbackStream != null || shape.AlternateContentStream != null || shape.ChoiceStream != null)
			{
				// Pending alternate content in the writer state also routes a shape here, even
				// when the shape has no streams of its own.
				this.SerializeShapes(writer, shape, context, context.GetRelations(), alternateIndex);

				// The index advances only for choice or alternate-content streams or child shapes.
				// A shape with only a fallback stream keeps the same index.
				if (shape.ChoiceStream != null || shape.AlternateContentStream != null || shape.ChildShapes.Count > 0)
				{
					alternateIndex++;
				}
			}
			else if (shape.ChildShapes != null && shape.ChildShapes.Count > 0)
			{
				// Group shapes with children reach this point only when no earlier branch handled
				// them.
				ChildShapeSerializer childSerializer = new ChildShapeSerializer();
				childSerializer.Serialize(writer, shape, context, context.GetRelations());
			}
		}

		// Only the root element is closed here, and unlike the first method there is no Flush.
		writer.WriteEndElement();
	}
	#endregion

}
