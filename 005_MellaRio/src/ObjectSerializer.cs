/*
 * Hashes an object graph by walking its readable public properties with reflection, appending
 * primitives, strings and ToString text to one string, then hashing that string. Collections add
 * each element in enumeration order, and excluded property names are skipped at every depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal sealed class ObjectSerializer
{
	private static int depth;

	private ObjectSerializer()
	{
	}

	public static int ComputeHash(object value, string[] excludedProperties)
	{
		depth = 0;
		StringBuilder builder = new StringBuilder(8192);
		// Sorted so BinarySearch below, which uses the same default comparer, can find names.
		List<string> excluded = new List<string>((IEnumerable<string>)excludedProperties);
		excluded.Sort();
		Serialize(builder, value, excluded);
		return builder.ToString().GetHashCode();
	}

	private static void Serialize(StringBuilder builder, object value, List<string> excluded)
	{
		depth++;
		Type type = value.GetType();
		if (type.IsPrimitive)
		{
			builder.Append(value.ToString());
		}
		else
		{
			PropertyInfo[] properties = type.GetProperties();
			if (properties.Length <= 0)
			{
				builder.Append(value.ToString());
			}
			else
			{
				for (int i = 0; i < properties.Length; i++)
				{
					if (!properties[i].CanRead)
					{
						continue;
					}
					if (excluded.BinarySearch(properties[i].Name) >= 0)
					{
						continue;
					}
					// Any exception from a getter or a nested call ends this property's output;
					// the loop goes on with the next property.
					try
					{
						// Indexed properties throw here because no index is given. A string
						// element therefore contributes only its Length, so "abc" adds 3.
						object propertyValue = properties[i].GetValue(value, new object[0]);
						if (propertyValue == null)
						{
							builder.Append(RecordTableEnumerator.b("ℵጧ猫鹭ꑯ蹱굳᱐ὒ౔蕖鱘䩚킜᭞㼠䷢ℤ綦㪨", 13));
							continue;
						}
						Type propertyType = propertyValue.GetType();
						if (propertyValue is string)
						{
							builder.Append(propertyValue.ToString());
						}
						else if (propertyValue is ICollection)
						{
							IEnumerator enumerator = ((ICollection)propertyValue).GetEnumerator();
							enumerator.Reset();
							while (enumerator.MoveNext())
							{
								Serialize(builder, enumerator.Current, excluded);
							}
						}
						else if (propertyType.IsPrimitive)
						{
							builder.Append(propertyValue.ToString());
						}
						else
						{
							Serialize(builder, propertyValue, excluded);
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}
		depth--;
	}
}
