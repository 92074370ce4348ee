/*
 * Routes shape writing to a writer chosen by type. A static table maps three shape types to their
 * writers. Both overrides look a writer up there and pass their arguments on unchanged, and they
 * create a new FallbackShapeWriter for any type not in the table.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ShapeWriterDispatcher : ColorHelper3
{
    /// <summary>
    /// Filled once by the static constructor and only read afterwards.
    /// </summary>
    private static Dictionary<System.Type, ColorHelper3> shapeWriters = null;

    static ShapeWriterDispatcher()
    {
        shapeWriters = new Dictionary<System.Type, ColorHelper3>();

        shapeWriters.Add(typeof(CheckBoxShape), new DefaultShapeWriter());
        shapeWriters.Add(typeof(XlsComboBoxShape), new ComboBoxShapeWriter());
        shapeWriters.Add(typeof(MellaRio.RadioButton), new ShapeWriter());
    }

    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetDataHolder dataHolder, RelationsCollection relations)
    {
        ColorHelper3 shapeWriter;

        // The lookup uses the exact runtime type, so a subclass of a registered type gets the
        // fallback; shape must be non-null.
        if (!shapeWriters.TryGetValue(shape.GetType(), out shapeWriter))
        {
            shapeWriter = new FallbackShapeWriter(null);
        }

        shapeWriter.__n5feceb66ffc86f38d952786c(writer, shape, dataHolder, relations);
    }

    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, System.Type shapeType)
    {
        ColorHelper3 shapeWriter;

        // Here the key is the passed type itself rather than a shape's type.
        if (!shapeWriters.TryGetValue(shapeType, out shapeWriter))
        {
            shapeWriter = new FallbackShapeWriter(null);
        }

        shapeWriter.__n5feceb66ffc86f38d952786c(writer, shapeType);
    }
}
