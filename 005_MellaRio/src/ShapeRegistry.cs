/*
 * Records which shape types have been registered under each shape instance number, then lists
 * every recorded pair. RegisterShape fills a two-level dictionary keyed first by instance and then
 * by runtime type. EnumerateEntries walks that dictionary and yields each pair as a
 * KeyValuePair<int, Type>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class ShapeRegistry
{
  private Dictionary<int, Dictionary<Type, object>> shapesByInstance = new Dictionary<int, Dictionary<Type, object>>();
    
    public void RegisterShape(XlsShape shape)
    {
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\uef53\uef43\uef65\uef75\uef4e\uef44\uef55\uef57\uef6d\uef42\uef58\uef17\uef3f\uef50\uef47\uef40\uef4d\uef5f\uef5b\uef62\uef1d\uef3b\uef5d\uef19\uef1e\uef0a\uef03\uef0c", 7));
        }
        int instance = shape.Instance;
        Dictionary<Type, object> value;
        if (!shapesByInstance.TryGetValue(instance, out value))
        {
            value = new Dictionary<Type, object>();
            shapesByInstance[instance] = value;
        }
        // The inner dictionary acts as a set because its values stay null, so registering a second
        // shape of the same type under the same instance still leaves one entry.
        value[shape.GetType()] = null;
    }
    
    public IEnumerable EnumerateEntries()
    {
        foreach (int key in shapesByInstance.Keys)
        {
            Dictionary<Type, object> inner = shapesByInstance[key];
            foreach (Type type in inner.Keys)
            {
                yield return new KeyValuePair<int, Type>(key, type);
            }
        }
    }
}
