/*
 * Keeps a flat child list in which each IndexedPairRecord key is followed by the EffectNode3 it
 * indexes. Entries can be found, removed, replaced or fetched-or-added by a key and an instance
 * number. A match needs FirstValue to be equal and only bits 4 to 15 of the instance to agree, so
 * instances that differ in their low four bits select the same pair.
 */
namespace Spire.Presentation
{
    internal class EntryLookupTable : RecordBase
    {
        internal EntryLookupTable() : base()
        {
            RecordType = 4014;
        }

        internal EntryLookupTable(object owner, int recordType, int offset, int length, byte[] buffer) : base(owner, recordType, offset, length, buffer)
        {

        }

        internal override int __n5feceb66ffc86f38d952786c()
        {
            return 4014;
        }

        public EffectNode3 FindEntry(uint key, short instance)
        {
            instance &= unchecked((short)(-16));
            int i;
            // Steps over the list in pairs. A matching key breaks with i on it, and a non-matching
            // key also skips its value slot through the extra i++. For example, with [key 5, A,
            // key 7, B], looking up 7 checks index 0, jumps to 2, matches and returns B at 3.
            for (i = 0; i < this.bfk.Count; i++)
            {
                IndexedPairRecord entry = this.bfk[i] as IndexedPairRecord;
                if (entry != null)
                {
                    if (entry.FirstValue == key && (entry.Packed & 65520) == instance)
                    {
                        break;
                    }
                    i++;
                }
            }
            // Both a failed search and a match on the last child, which has no value after it,
            // return null.
            if (i < this.bfk.Count - 1)
            {
                return this.bfk[i + 1] as EffectNode3;
            }
            return null;
        }

        public void RemoveEntry(uint key, short instance)
        {
            instance &= unchecked((short)(-16));
            for (int i = 0; i < this.bfk.Count; i++)
            {
                IndexedPairRecord entry = this.bfk[i] as IndexedPairRecord;
                if (entry != null)
                {
                    if (entry.FirstValue == key && (entry.Packed & 65520) == instance)
                    {
                        // The value is removed before its key because removing the key first would
                        // shift the value down into index i.
                        if (i < this.bfk.Count - 1)
                        {
                            this.bfk.RemoveAt(i + 1);
                        }
                        this.bfk.RemoveAt(i);
                        break;
                    }
                    i++;
                }
            }
        }

        public EffectNode3 GetOrAddEntry(uint key, short instance, ItemKind3 kind)
        {
            instance &= unchecked((short)(-16));
            EffectNode3 node = this.FindEntry(key, instance);
            if (node != null)
            {
                return node;
            }
            node = new EffectNode3();
            this.SetEntry(key, instance, kind, node);
            return node;
        }

        public void SetEntry(uint key, short instance, ItemKind3 kind, EffectNode3 node)
        {
            EffectNode3 existing = this.FindEntry(key, instance);
            if (existing != null)
            {
                this.RemoveEntry(key, instance);
            }
            // A replaced pair is re-added at the end of the list with the table's owner. The
            // instance is stored unmasked, but its low four bits never take part in matching.
            IndexedPairRecord entry = new IndexedPairRecord();
            entry.Owner = base.Owner;
            entry.Packed = instance;
            entry.FirstValue = key;
            entry.SecondKind = kind;
            this.bfk.Add(entry);
            node.Owner = base.Owner;
            this.bfk.Add(node);
        }

        internal const int RecordTypeId = 4014;
    }
}
