/*
 * Searches the Record children of a container and returns either the largest Suffix among them or
 * the first one with a given Suffix. Other children are skipped.
 */
using System;

namespace Spire.Presentation
{
    internal class ValueRecordContainer : RecordBase
    {
        internal ValueRecordContainer() : base()
        {
            RecordType = 2005;
        }

        internal ValueRecordContainer(object owner, int recordType, int offset, int length, byte[] buffer) : base(owner, recordType, offset, length, buffer)
        {

        }

        internal override int __n5feceb66ffc86f38d952786c()
        {
            return 2005;
        }

        internal int MaxChildValue()
        {
            // Starting from 0 means an empty container, or one whose suffixes are all negative,
            // yields 0. Suffixes 3, 7 and 5 yield 7.
            int num = 0;
            for (int i = 0; i < this.bfk.Count; i++)
            {
                if (this.bfk[i] is Record)
                {
                    num = Math.Max(num, (int)((Record)this.bfk[i]).Suffix);
                }
            }
            return num;
        }

        internal Record FindRecord(int suffix)
        {
            for (int i = 0; i < this.bfk.Count; i++)
            {
                if (!(this.bfk[i] is Record))
                {
                    continue;
                }
                // With duplicate suffixes, the earliest child wins.
                if (((Record)this.bfk[i]).Suffix == suffix)
                {
                    return (Record)this.bfk[i];
                }
            }
            return null;
        }

        internal const int RecordTypeId = 2005;
    }
}
