/*
 * Holds named ranges in insertion order inside a CollectionBase list. Name lookups scan the list
 * linearly using case-sensitive ordinal string equality. Add does not check for duplicate names,
 * so the name indexer and Remove(string) act only on the first match.
 */
namespace Spire.Spreadsheet.Forms.Collections
{
    using System;
    using System.Collections;

    [Serializable]
    public class NamedRangeCollection : CollectionBase
    {
        internal NamedRangeCollection()
        {
        }

        public INamedRange this[string name]
        {
            get
            {
                // Returns the first range whose name matches, or null when none does.
                foreach (NamedRange range in base.List)
                {
                    if (range.GetName() == name)
                    {
                        return range;
                    }
                }
                return null;
            }
        }

        public INamedRange this[int index]
        {
            get
            {
                // An out-of-range index throws from CollectionBase's list.
                return (NamedRange) base.List[index];
            }
        }

        public int Add(string name, string refersTo)
        {
            NamedRange range = new NamedRange(name, refersTo);
            return base.List.Add(range);
        }

        public void Remove(INamedRange name)
        {
            base.List.Remove(name);
        }

        public void Remove(string name)
        {
            foreach (NamedRange range in base.List)
            {
                if (range.GetName() == name)
                {
                    base.List.Remove(range);
                    // Returning right after the removal stops the enumeration, which would
                    // otherwise throw because the list was modified.
                    return;
                }
            }
        }
    }
}
