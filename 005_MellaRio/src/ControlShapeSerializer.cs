/*
 * Routes each shape to a serializer chosen by its exact runtime type, using one static table
 * filled once in the static constructor. A type with no entry gets a new DefaultShapeSerializer
 * for that call.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ControlShapeSerializer : ShapeSerializer
{
	private static Dictionary<Type, ShapeSerializer> s_serializers;

	static ControlShapeSerializer()
	{
		s_serializers = new Dictionary<Type, ShapeSerializer>();
		s_serializers.Add(typeof(WorksheetShapeBase), new ShapeBaseSerializer());
		s_serializers.Add(typeof(XlsComboBoxShape), new ComboBoxShapeWriter());
		s_serializers.Add(typeof(MellaRio.RadioButton), new RadioButtonSerializer());
	}

	public override void WriteShape(XmlWriter writer, XlsShape shape, WorksheetPartSerializer serializer, RelationsCollection relations)
	{
		ShapeSerializer shapeSerializer;
		// TryGetValue matches only the exact type, so a subclass of a registered type misses its
		// entry and uses the default serializer.
		if (!s_serializers.TryGetValue(shape.GetType(), out shapeSerializer))
		{
			shapeSerializer = new DefaultShapeSerializer(null);
		}
		shapeSerializer.WriteShape(writer, shape, serializer, relations);
	}

	public override void WriteType(XmlWriter writer, Type shape)
	{
		ShapeSerializer shapeSerializer;
		// WriteType looks up the passed Type itself, with the same exact-match rule and fallback.
		if (!s_serializers.TryGetValue(shape, out shapeSerializer))
		{
			shapeSerializer = new DefaultShapeSerializer(null);
		}
		shapeSerializer.WriteType(writer, shape);
	}
}
