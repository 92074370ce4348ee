/*
 * Follows a chain of property names from a starting object and returns the last value reached,
 * using TypeDescriptor when that object implements ICustomTypeDescriptor and reflection otherwise.
 */
using System;
using System.ComponentModel;
using System.Reflection;

internal class PropertyPathResolver
{
  internal static object GetPropertyPathValue(string[] path, object value)
  {
    // The branch is chosen once, from the starting object, and used for every later step.
    if (value is ICustomTypeDescriptor)
    {
      for (int index = 0; index < path.Length; ++index)
      {
        PropertyDescriptorCollection properties = value != null ? TypeDescriptor.GetProperties(value) : null;
        if (properties != null)
        {
          PropertyDescriptor descriptor = properties[path[index]];
          // A name with no matching property leaves value unchanged and moves on.
          if (descriptor != null)
            value = descriptor.GetValue(value);
        }
      }
    }
    else
    {
      for (int index = 0; index < path.Length; ++index)
      {
        // A null value reached mid-path throws here.
        Type type = value.GetType();
        PropertyInfo property = type.GetProperty(path[index]);
        if (property != null)
          value = property.GetValue(value, (object[]) null);
      }
    }
    return value;
  }
}
