/*
 * Follows a path of property names from target, replacing it with each named property's value. A
 * name that is not found is skipped, and the current value is kept.
 */
using System.ComponentModel;
using System.Reflection;
internal class ReflectionPathReader
{
internal static object ReadPropertyPath(string[] path, object target)

{

// Checked once on the starting object; this decides which lookup every step uses.
if (target is ICustomTypeDescriptor)

{

int index;

for (index = 0; index < path.Length; index++)

{

PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(target);

if (descriptors != null)

{

PropertyDescriptor descriptor = descriptors[path[index]];

if (descriptor != null)

{

target = descriptor.GetValue(target);

}

}

}

return target;

}

int position;

for (position = 0; position < path.Length; position++)

{

PropertyInfo property = target.GetType().GetProperty(path[position]);

if (property != null)

{

target = property.GetValue(target, null);

}

}

return target;

}
}
