/// <summary>
/// Picks a serializer for a shape from a static table keyed by exact runtime type. The table is
/// filled once in the static constructor and shared by every instance. Both overloads look the type
/// up, fall back to a new DefaultShapeSerializer when it is missing, and forward the same
/// arguments.
/// </summary>
internal class ShapeSerializerDispatcher : ShapeSerializerBase
{
	private static System.Collections.Generic.Dictionary<System.Type, ShapeSerializerBase> serializers;
	static ShapeSerializerDispatcher()
	{
		serializers = new System.Collections.Generic.Dictionary<System.Type, ShapeSerializerBase>();
		serializers.Add(typeof(ShapeTypeKey), new ShapeTypeSerializer());
		serializers.Add(typeof(MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape), new XlsComboBoxShapeSerializer());
		serializers.Add(typeof(MellaRio.RadioButton), new RadioButtonSerializer());
	}
	public override void __n5feceb66ffc86f38d952786c(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetDataHolder dataHolder, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		ShapeSerializerBase serializer;
		// The key is the exact type, so a subclass of a registered shape gets the default
		// serializer.
		if (!serializers.TryGetValue(shape.GetType(), out serializer))
		{
			serializer = new DefaultShapeSerializer(null);
		}
		serializer.__n5feceb66ffc86f38d952786c(writer, shape, dataHolder, relations);
	}
	public override void __n5feceb66ffc86f38d952786c(System.Xml.XmlWriter writer, System.Type shapeType)
	{
		ShapeSerializerBase serializer;
		if (!serializers.TryGetValue(shapeType, out serializer))
		{
			serializer = new DefaultShapeSerializer(null);
		}
		serializer.__n5feceb66ffc86f38d952786c(writer, shapeType);
	}
}
