/*
 * Builds preset string lists for new ck instances and walks the values of the outer object's ewt
 * dictionary. cl is a hand-written iterator state machine. On the first MoveNext it gets the
 * dictionary's value enumerator and copies each value into Current. It releases that enumerator
 * when the values run out, when Dispose is called mid-walk, or when MoveNext throws. The fda field
 * must be set before the first MoveNext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class spr᷊ : IEnumerable<sprᢈ>, IDisposable
{
    private partial class ck
    {
        /// <summary>
        /// Adds thirteen results of RecordTableEnumerator.b to the first list, which grows past its
        /// starting capacity of 3. The other two lists are passed on with no entries.
        /// </summary>
        private static spr᷊.ck ᜁ()
        {
            int num = 16;
            List<string> list = new List<string>(3);
            List<string> list2 = new List<string>(3);
            List<string> list3 = new List<string>(7);
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            list.Add(RecordTableEnumerator.b("", num));
            return new spr᷊.ck(sprᬉ.ᜁ, list, list2, list3);
        }

        /// <summary>
        /// Puts one result of b in the first list and one in the last, and passes null where ᜁ
        /// passes an empty list.
        /// </summary>
        private static spr᷊.ck ᜀ()
        {
            int num = 2;
            List<string> list = new List<string>(1);
            List<string> list2 = new List<string>(1);
            list.Add(RecordTableEnumerator.b("", num));
            list2.Add(RecordTableEnumerator.b("", num));
            return new spr᷊.ck(sprᬉ.ᜀ, list, null, list2);
        }
    }

    private sealed class cl : IEnumerator<sprᢈ>, IEnumerator, IDisposable
    {
        private sprᢈ current;

        /// <summary>
        /// 0 means not started, 1 means inside the walk, 2 means a value was just yielded, and -1
        /// means finished or disposed.
        /// </summary>
        private int state;

        public spr᷊ fda;

        private sprᢈ value;

        private Dictionary<string, sprᢈ>.ValueCollection.Enumerator valuesEnumerator;

        [DebuggerHidden]
        public cl(int A_0)
        {
            this.state = A_0;
        }

        bool IEnumerator.MoveNext()
        {
            bool flag = false;
            bool flag2;
            try
            {
                switch (this.state)
                {
                case 0:
                    // State is -1 while the enumerator is fetched, so if fda is null and this
                    // throws, the Dispose in the finally block does nothing.
                    this.state = -1;
                    this.valuesEnumerator = this.fda.ewt.Values.GetEnumerator();
                    this.state = 1;
                    break;
                case 2:
                    this.state = 1;
                    break;
                default:
                    flag = true;
                    return false;
                }
                // A dictionary enumerator throws if ewt changes during the walk, and the finally
                // block then disposes it.
                if (this.valuesEnumerator.MoveNext())
                {
                    this.value = this.valuesEnumerator.Current;
                    this.current = this.value;
                    this.state = 2;
                    flag2 = true;
                }
                else
                {
                    this.DisposeValues();
                    flag2 = false;
                }
                flag = true;
            }
            finally
            {
                // flag stays false only when an exception escapes the try.
                if (!flag)
                {
                    ((IDisposable)this).Dispose();
                }
            }
            return flag2;
        }

        sprᢈ IEnumerator<sprᢈ>.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        void IDisposable.Dispose()
        {
            // Only states 1 and 2 hold a live values enumerator.
            switch (this.state)
            {
            case 1:
            case 2:
                try
                {
                }
                finally
                {
                    this.DisposeValues();
                }
                break;
            }
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        private void DisposeValues()
        {
            // Setting -1 first makes later MoveNext calls return false and later Dispose calls do
            // nothing.
            this.state = -1;
            this.valuesEnumerator.Dispose();
        }
    }
}
