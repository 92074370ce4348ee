/*
 * Builds two preset RecordFactory instances, and walks the values of the owner's Arguments
 * dictionary one at a time through a hand-written enumerator. The enumerator is a state machine:
 * state 0 means not started, 1 means running, 2 means positioned on a value, and -1 means
 * finished. Owner must be set before the first MoveNext. Disposing in state 1 or 2 releases the
 * underlying dictionary enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal partial class CacheStoreFactory
{
    private partial class RecordFactory
    {
        /// <summary>
        /// Passes thirteen name entries and empty alias and option lists to the constructor; the
        /// lists grow past their initial capacities as needed.
        /// </summary>
        private static RecordFactory CreateStandardRecord()
        {
            List<string> names = new List<string>(3);
            List<string> aliases = new List<string>(3);
            List<string> options = new List<string>(7);
            names.Add("");
            names.Add("");
            names.Add("");
            names.Add("");
            names.Add("");
            names.Add("");
            names.Add("");
            names.Add("");
            names.Add("");
            names.Add("");
            names.Add("");
            names.Add("");
            names.Add("");
            return new RecordFactory(RecordType.Standard, names, aliases, options);
        }

        /// <summary>
        /// Passes null instead of an alias list, with one name and one option.
        /// </summary>
        private static RecordFactory CreateDefaultRecord()
        {
            List<string> names = new List<string>(1);
            List<string> options = new List<string>(1);
            names.Add("");
            options.Add("");
            return new RecordFactory(RecordType.Default, names, null, options);
        }
    }

    private sealed class PageEnumerator : IEnumerator<Argument>
    {
        private Argument m_oCurrent;
        private int m_nState;
        /// <summary>
        /// Read in state 0, so a null Owner makes the first MoveNext throw.
        /// </summary>
        public CacheStoreFactory Owner;
        public Argument CurrentPage;
        public Dictionary<string, Argument>.ValueCollection.Enumerator ValueEnumerator;

        [DebuggerHidden]
        public PageEnumerator(int state)
        {
            m_nState = state;
        }

        #region // IEnumerator<Argument> Members
        Argument IEnumerator<Argument>.Current
        {
            [DebuggerHidden]
            get { return m_oCurrent; }
        }

        void IDisposable.Dispose()
        {
            switch (m_nState)
            {
                case 1:
                case 2:
                    ReleaseValues();
                    break;
            }
        }
        #endregion

        #region // IEnumerator Members
        bool IEnumerator.MoveNext()
        {
            bool bCompleted = false;
            try
            {
                switch (m_nState)
                {
                    case 0:
                        // Set to -1 first so that if GetEnumerator throws, the finally block's
                        // Dispose skips releasing an enumerator never obtained.
                        m_nState = -1;
                        ValueEnumerator = Owner.Arguments.Values.GetEnumerator();
                        m_nState = 1;
                        break;
                    case 2:
                        m_nState = 1;
                        break;
                    // Covers -1, so once the values are exhausted every further call returns
                    // false.
                    default:
                        bCompleted = true;
                        return false;
                }

                if (ValueEnumerator.MoveNext())
                {
                    CurrentPage = ValueEnumerator.Current;
                    m_oCurrent = CurrentPage;
                    m_nState = 2;
                    bCompleted = true;
                    return true;
                }

                // Going to state -1 here makes later MoveNext calls fall into the default case.
                ReleaseValues();
                bCompleted = true;
                return false;
            }
            finally
            {
                // bCompleted stays false only when an exception escaped, so the inner enumerator
                // is released before the exception propagates.
                if (!bCompleted)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get { return m_oCurrent; }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            // Restarting requires a new enumerator.
            throw new NotSupportedException();
        }
        #endregion

        private void ReleaseValues()
        {
            // Setting -1 before disposing means a later Dispose call matches no case and does not
            // release again.
            m_nState = -1;
            ValueEnumerator.Dispose();
        }
    }
}
