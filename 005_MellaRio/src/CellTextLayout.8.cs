/*
 * Walks the ShapeNode items of SourceList and yields each node whose kul list is null or holds at
 * most one entry as it is. For a node with two or more entries, it first calls kuq on every entry
 * with the parent's kuu/kut/kuv/kuw values added to the entry's own, then yields whatever
 * bbru.EnumerateCells returns for that list. MoveNext keeps its place in state between calls: 0
 * opens the source, 1 reads the next source item, 3 and 4 are inside a child sequence, 5 follows a
 * node yielded directly, and -1 means ended. Dispose closes the child enumerator, then the source,
 * according to state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

internal partial class CellTextLayout : DrawableBase
{
    private sealed partial class DescendantEnumerator : IEnumerable<ShapeNode>, IEnumerator<ShapeNode>
    {
        bool IEnumerator.MoveNext()
        {
            // Only the normal return paths set this, so an exception escaping the loop leaves it
            // false and the finally block disposes the enumerator.
            bool finished = false;
            try
            {
                bool resumeChildren = false;
                switch (state)
                {
                    case 0:
                        // State is -1 while GetEnumerator runs, so if it throws, Dispose has no
                        // enumerator to release.
                        state = -1;
                        SourceEnumerator = SourceList.GetEnumerator();
                        state = 1;
                        break;
                    // Resumes after a child item was yielded and continues draining the same child
                    // sequence.
                    case 4:
                        state = 3;
                        resumeChildren = true;
                        break;
                    case 5:
                        state = 1;
                        break;
                    // Covers -1 and any other unknown state, so a finished enumeration keeps
                    // returning false.
                    default:
                        finished = true;
                        return false;
                }

                while (true)
                {
                    if (resumeChildren)
                    {
                        if (childEnumerator.MoveNext())
                        {
                            bbry = childEnumerator.Current;
                            current = bbry;
                            // State 4 makes the next call continue with this child enumerator
                            // instead of reading the source.
                            state = 4;
                            finished = true;
                            return true;
                        }
                        ReleaseChildEnumerator();
                        resumeChildren = false;
                    }

                    if (!SourceEnumerator.MoveNext())
                    {
                        ReleaseSourceEnumerator();
                        finished = true;
                        return false;
                    }

                    Node = (ShapeNode)SourceEnumerator.Current;
                    // A node with kul holding 0 or 1 entries is yielded itself; with 2 or more it
                    // is replaced by the cells enumerated from its list.
                    if (Node.kul == null || Node.kul.Count <= 1)
                    {
                        current = Node;
                        state = 5;
                        finished = true;
                        return true;
                    }

                    // bbri is set before EnumerateCells is called for this node's list.
                    bbru.bbri = Node;
                    IEnumerator children = Node.kul.GetEnumerator();
                    try
                    {
                        while (children.MoveNext())
                        {
                            ShapeNode child = (ShapeNode)children.Current;
                            // Runs before the child enumerator is created, so EnumerateCells sees
                            // updated entries; a parent kuu of 10 and child kuu of 3 pass 13
                            // first.
                            child.kuq(Node.kuu() + child.kuu(), Node.kut() + child.kut(), Node.kuv() + child.kuv(), Node.kuw() + child.kuw());
                        }
                    }
                    finally
                    {
                        IDisposable disposable = children as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    childEnumerator = bbru.EnumerateCells(Node.kul).GetEnumerator();
                    // State 3 marks the child enumerator as open so Dispose closes it if an
                    // exception escapes.
                    state = 3;
                    resumeChildren = true;
                }
            }
            finally
            {
                if (!finished)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }

        ShapeNode IEnumerator<ShapeNode>.Current
        {
            [DebuggerHidden]
            get
            {
                return current;
            }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        void IDisposable.Dispose()
        {
            // States 0 and -1 hold no open enumerator, so nothing is released.
            switch (state)
            {
                case 1:
                case 3:
                case 4:
                case 5:
                    try
                    {
                        if (state == 3 || state == 4)
                        {
                            ReleaseChildEnumerator();
                        }
                    }
                    finally
                    {
                        // In finally so the source is still released when closing the child
                        // enumerator throws.
                        ReleaseSourceEnumerator();
                    }
                    break;
            }
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return current;
            }
        }

        [DebuggerHidden]
        public DescendantEnumerator(int initialState)
        {
            state = initialState;
            initialThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        private void ReleaseSourceEnumerator()
        {
            // Setting -1 first makes any later MoveNext return false and any later Dispose a
            // no-op.
            state = -1;
            bbsa = SourceEnumerator as IDisposable;
            if (bbsa != null)
            {
                bbsa.Dispose();
            }
        }

        private void ReleaseChildEnumerator()
        {
            // Back to state 1, where only the source enumerator remains open.
            state = 1;
            if (childEnumerator != null)
            {
                childEnumerator.Dispose();
            }
        }
    }
}
