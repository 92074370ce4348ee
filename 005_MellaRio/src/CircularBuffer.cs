/*
 * Keeps a fixed-capacity ring of object references where appending to a full buffer overwrites the
 * oldest entry, and offers ways to move an entry to the newest end, drop one by logical position,
 * or squeeze out nulls. Every operation works on the shared head and tail indices: head marks the
 * oldest slot and tail the next slot to write. Head equal to the array length means empty, and
 * head equal to tail means full. Enumeration walks from the newest entry back to the oldest.
 */
using System;
using System.Collections;

internal class CircularBuffer
{
    private object[] items;
    /// <summary>
    /// Physical slot of the oldest entry, or items.Length when the buffer is empty.
    /// </summary>
    private int head;
    /// <summary>
    /// Physical slot of the next write; the newest entry sits just before it, in the last slot when
    /// tail is 0.
    /// </summary>
    private int tail;

    public CircularBuffer(int capacity)
    {
        items = new object[capacity];
        Clear();
    }

    public object this[int index]
    {
        get
        {
            // Index 0 is the oldest entry and the position is reduced modulo capacity, so an index
            // at or past Count is not rejected; with capacity 5 and head 3, index 2 maps to slot
            // 0.
            return items[(head + index) % items.Length];
        }
        set
        {
            items[(head + index) % items.Length] = value;
        }
    }

    public int Count
    {
        get
        {
            // A straight run gives tail - head; otherwise the run wraps, giving the capacity when
            // head equals tail and 0 in the empty state. For example, capacity 5, head 3, tail 2
            // gives 5 - 1 = 4.
            if (tail > head)
            {
                return tail - head;
            }
            return items.Length - (head - tail);
        }
    }

    public object Front
    {
        get
        {
            if (head >= items.Length)
            {
                return null;
            }
            return items[head];
        }
    }

    public object Back
    {
        get
        {
            if (tail > 0)
            {
                return items[tail - 1];
            }
            // Tail 0 means the newest entry wrapped to the last slot, unless the buffer is empty.
            if (head < items.Length)
            {
                return items[items.Length - 1];
            }
            return null;
        }
    }

    public bool IsEmpty
    {
        get
        {
            return head == items.Length;
        }
    }

    public void Clear()
    {
        // IsEmpty, Front, Back and the enumerator all recognise this empty state of head at the
        // array length and tail 0.
        head = items.Length;
        tail = 0;
    }

    public void Append(object value)
    {
        items[tail] = value;
        // The buffer was full, so the write replaced the oldest entry; head advances and tail
        // follows it to keep the buffer full.
        if (tail == head)
        {
            head++;
            if (head == items.Length)
            {
                head = 0;
                tail = 0;
            }
            else
            {
                tail = head;
            }
            return;
        }
        // First append after empty: the run starts at slot 0, where tail already points.
        if (head == items.Length)
        {
            head = 0;
        }
        tail++;
        if (tail == items.Length)
        {
            tail = 0;
        }
    }

    public void RemoveAt(int index)
    {
        // The entry is moved to the newest position rather than discarded: OpenGap takes it out
        // and frees one slot, so Append writes it at the back without overwriting anything. The
        // last entry is already there.
        if (index == Count - 1)
        {
            return;
        }
        object item = this[index];
        OpenGap(index);
        Append(item);
    }

    public void Remove(object value)
    {
        // Matching uses reference equality, and the match is moved to the back; a value not
        // present leaves the buffer unchanged.
        if (value == Back)
        {
            return;
        }
        // In a full buffer the back is the slot just before head, so the match is rotated into
        // that slot.
        if (head == tail)
        {
            for (int index = 0; index < items.Length; index++)
            {
                if (items[index] != value)
                {
                    continue;
                }
                // The oldest entry becomes the newest just by advancing head past it.
                if (index == head)
                {
                    head++;
                    if (head == items.Length)
                    {
                        head = 0;
                    }
                    tail = head;
                }
                else if (index > head)
                {
                    // Entries from head up to the match shift one slot higher, and the value goes
                    // into the old head slot, which becomes the back once head and tail advance.
                    Array.Copy(items, head, items, head + 1, index - head);
                    items[head] = value;
                    head++;
                    tail = head;
                }
                else if (index < head - 1)
                {
                    Array.Copy(items, index + 1, items, index, head - 1 - index);
                    items[head - 1] = value;
                }
                return;
            }
            return;
        }
        if (head < tail)
        {
            // Straight run: later entries shift down one and the value lands at tail - 1.
            for (int index = head; index < tail; index++)
            {
                if (items[index] == value)
                {
                    Array.Copy(items, index + 1, items, index, tail - 1 - index);
                    items[tail - 1] = value;
                    return;
                }
            }
            return;
        }
        // Wrapped or empty: slots 0 to tail - 1 hold the newest entries and are searched first.
        for (int index = 0; index < tail; index++)
        {
            if (items[index] == value)
            {
                Array.Copy(items, index + 1, items, index, tail - 1 - index);
                items[tail - 1] = value;
                return;
            }
        }
        if (head < items.Length && items[head] == value)
        {
            // The oldest entry goes into the free slot at tail and head advances; tail cannot pass
            // head because a wrapped, non-full buffer keeps tail below head.
            items[tail] = value;
            tail++;
            head++;
            if (head == items.Length)
            {
                head = 0;
            }
            return;
        }
        for (int index = head + 1; index < items.Length; index++)
        {
            if (items[index] == value)
            {
                // As above, but first the entries between head and the match shift up to cover the
                // match's slot.
                items[tail] = value;
                tail++;
                Array.Copy(items, head, items, head + 1, index - head);
                head++;
                return;
            }
        }
    }

    public void OpenGap(int index)
    {
        // The entry at the logical index is removed and its neighbours close the gap, leaving one
        // free slot.
        if (index == 0)
        {
            if (Count == 1)
            {
                Clear();
                return;
            }
            head++;
            if (head == items.Length)
            {
                head = 0;
            }
            return;
        }
        // The slot lies in the run starting at head, so the older entries shift up one and head
        // advances.
        if (head + index < items.Length)
        {
            Array.Copy(items, head, items, head + 1, index);
            head++;
            return;
        }
        // Otherwise the slot wrapped to head + index - Length, and index becomes that slot plus
        // one, the first entry to shift down. With capacity 5, head 3 and index 2, slot 0 is
        // removed, slots 1 to tail - 1 move down, and tail drops by one.
        index += head - items.Length + 1;
        if (tail > index)
        {
            Array.Copy(items, index, items, index - 1, tail - index);
        }
        tail--;
    }

    public void CompactNulls()
    {
        if (tail > head)
        {
            // Straight run: non-null entries are packed toward head in order, and if none remain
            // the buffer is cleared.
            int write = head;
            for (int read = head; read < tail; read++)
            {
                if (items[read] == null)
                {
                    continue;
                }
                if (write < read)
                {
                    items[write] = items[read];
                }
                write++;
            }
            if (write == head)
            {
                Clear();
                return;
            }
            tail = write;
            return;
        }

        // Wrapped, full or empty: the upper segment is packed toward the array end so head can
        // rise, and the lower segment toward slot 0 so tail can fall, keeping the free gap between
        // them.
        int upper = items.Length - 1;
        for (int read = upper; read >= head; read--)
        {
            if (items[read] == null)
            {
                continue;
            }
            if (upper > read)
            {
                items[upper] = items[read];
            }
            upper--;
        }
        head = upper + 1;

        int lower = 0;
        for (int read = 0; read < tail; read++)
        {
            if (items[read] == null)
            {
                continue;
            }
            if (lower < read)
            {
                items[lower] = items[read];
            }
            lower++;
        }
        tail = lower;

        // Equal indices here mean every slot held a non-null entry, so the buffer stays full.
        if (head == tail)
        {
            return;
        }
        // The upper segment emptied, so the lower run now starts at 0, or nothing remains at all.
        if (head == items.Length)
        {
            head = 0;
            if (head == tail)
            {
                Clear();
            }
        }
    }

    public IEnumerator GetEnumerator()
    {
        return new Enumerator2(this);
    }

    /// <summary>
    /// Positions count down from tail, so the newest entry comes first; negative positions stand
    /// for slots counted back from the array end.
    /// </summary>
    private class Enumerator2 : IEnumerator
    {
        private CircularBuffer buffer;
        private int position;
        private bool isContiguous;

        internal Enumerator2(CircularBuffer buffer)
        {
            this.buffer = buffer;
            Reset();
        }

        public bool MoveNext()
        {
            position--;
            if (isContiguous)
            {
                return position >= buffer.head;
            }
            if (position >= 0)
            {
                return true;
            }
            // With capacity 5, head 3 and tail 2 this yields slots 1, 0, 4 and 3, then stops at -3
            // because 5 - 3 is below head.
            return buffer.items.Length + position >= buffer.head;
        }

        object IEnumerator.Current
        {
            get
            {
                if (position >= 0)
                {
                    return buffer.items[position];
                }
                return buffer.items[buffer.items.Length + position];
            }
        }

        public void Reset()
        {
            position = buffer.tail;
            // The layout is fixed at Reset; an empty buffer counts as contiguous, so the first
            // MoveNext fails because -1 is below head.
            if (buffer.head == buffer.items.Length)
            {
                isContiguous = true;
            }
            else
            {
                isContiguous = buffer.tail > buffer.head;
            }
        }
    }
}
