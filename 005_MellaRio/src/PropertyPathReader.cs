/*
 * Follows a chain of property names from a starting object, replacing the current value with each
 * found property's value in turn. Names that match nothing leave the value as it is.
 */
using System;
using System.ComponentModel;
using System.Reflection;
internal class PropertyPathReader
{
    /// <summary>
    /// Reads the value found by following the given property names from the object.
    /// Names that are not found are skipped.
    /// </summary>
    internal static object GetPropertyValue(string[] propertyNames, object value)
    {
        // The branch is chosen once from the starting object, so every later value in the chain is
        // read the same way, even if its type differs.
        if (value is ICustomTypeDescriptor)
        {
            for (int i = 0; i < propertyNames.Length; i++)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value);
                if (properties == null)
                {
                    continue;
                }
                PropertyDescriptor property = properties[propertyNames[i]];
                if (property == null)
                {
                    continue;
                }
                value = property.GetValue(value);
            }
        }
        else
        {
            for (int i = 0; i < propertyNames.Length; i++)
            {
                // The type is read again on each step because the value changes as the chain is
                // followed.
                Type type = value.GetType();
                PropertyInfo info = type.GetProperty(propertyNames[i]);
                if (info != null)
                {
                    value = info.GetValue(value, null);
                }
            }
        }
        return value;
    }
}
