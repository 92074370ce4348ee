/*
 * Wraps a record of tag 4057 that keeps short-keyed text attributes as AttributeItem children,
 * with alias, caption and description under keys 0, 1 and 2. Reads and writes both scan the child
 * list for the first item with a matching key.
 */
using Spire.Presentation;
using System.Runtime.CompilerServices;

internal class ShapeEffectParameters : RecordBase
{
		internal const int SerialTag = 4057;

		internal ShapeEffectParameters()
		{
			RecordType = 4057;
		}

		/// <summary>
		/// Used when reading existing data; unlike the parameterless constructor, it does not set
		/// RecordType itself.
		/// </summary>
		internal ShapeEffectParameters(object parent, int tag, int offset, int length, byte[] data)
			: base(parent, tag, offset, length, data)
		{
		}

		internal override int __n5feceb66ffc86f38d952786c()
		{
			return 4057;
		}

		[SpecialName]
		internal StyleFlagsRecord Element()
		{
			// The direct cast throws if the child found for tag 4058 is of another type.
			return (StyleFlagsRecord)bfl(4058);
		}

		private string GetAttribute(short key)
		{
			for (int num = 0; num < bfk.Count; num++)
			{
				if (bfk[num] is AttributeItem && ((AttributeItem)bfk[num]).get_Suffix() == key)
				{
					return ((AttributeItem)bfk[num]).jcg();
				}
			}
			// A missing key yields an empty string, not null.
			return "";
		}

		private void SetAttribute(short key, string value)
		{
			for (int num = 0; num < bfk.Count; num++)
			{
				if (bfk[num] is AttributeItem && ((AttributeItem)bfk[num]).get_Suffix() == key)
				{
					((AttributeItem)bfk[num]).__n5feceb66ffc86f38d952786c(value);
					return;
				}
			}
			// With no match a new item is appended, so setting an absent key grows the list; later
			// duplicates of a key are never read or updated.
			AttributeItem item = new AttributeItem(value, key);
			bfk.Add(item);
		}

		[SpecialName]
		internal string GetCaption()
		{
			return GetAttribute((short)1);
		}

		[SpecialName]
		internal void SetCaption(string value)
		{
			SetAttribute((short)1, value);
		}

		[SpecialName]
		internal string GetDescription()
		{
			return GetAttribute((short)2);
		}

		[SpecialName]
		internal void SetDescription(string value)
		{
			SetAttribute((short)2, value);
		}

		[SpecialName]
		internal string GetAlias()
		{
			return GetAttribute((short)0);
		}

		[SpecialName]
		internal void SetAlias(string value)
		{
			SetAttribute((short)0, value);
		}
}
