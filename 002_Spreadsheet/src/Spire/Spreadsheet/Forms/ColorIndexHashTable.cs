/*
 * Add returns the key from ColorElement.GetKey, which callers later pass to the indexer and to
 * Remove.
 */
using System;
using System.Collections;

namespace Spire.Spreadsheet.Forms
{
	// Maps integer keys to shared elements and counts how often each element was added.
	internal class ColorIndexHashTable
	{
		public ColorElement this[int IndexKey]
		{
			get
			{
				// An unknown key gives null, because Hashtable returns null for a missing key.
				ElementWrapper wrapper = (ElementWrapper) _hashTable[IndexKey];
				if(wrapper != null)
				{
					return wrapper.Element;
				}
				return null;
			}
		}

		public int Add(ColorElement colorElement)
		{
			int colorKey = ColorElement.GetKey(colorElement);
			Object target  = _hashTable[colorKey];

			// For a key already present, the first-added element stays and the new one is only
			// counted.
			if(target != null)
			{
				ElementWrapper temp = (ElementWrapper) target;
				temp.ReferenceCount++;
			}
			else
			{
				ElementWrapper wrapper = new ElementWrapper(colorElement);
				_hashTable[colorKey] = wrapper;
			}

			return colorKey;
		}

		public void Remove(int removeIndexKey)
		{
			int count;

			ElementWrapper wrapper = (ElementWrapper ) _hashTable[removeIndexKey];

			if(wrapper != null)
			{
				// The entry is removed only when the decremented count reaches exactly 0; a
				// missing key is ignored.
				wrapper.ReferenceCount = count = wrapper.ReferenceCount - 1;
				if( count == 0)
				{
					_hashTable.Remove(removeIndexKey);
				}
			}
		}

		Hashtable _hashTable = new Hashtable();
	}
}
