/*
 * Holds five slots that each pair a left and a right index, plus a change list and a cursor. State
 * can be copied in from a ShapeRecord2 and written back with SaveState, and LoadState fills in
 * slot sides still marked -1. Edits made through SetCursor or the slot setters bump Version, since
 * each slot calls back into its owning tracker. GetStamp adds Version to the change list's own
 * Version. HasPending reports whether any state differs from empty.
 */
using System;
using System.Collections;

internal class UndoTracker
{
    internal UndoTracker.SlotCollection Slots;

    internal ValueCollection Changes;

    /// <summary>
    /// Starts at 1 and is raised only by IncrementVersion. It is a uint, so by default it wraps on
    /// overflow rather than throwing.
    /// </summary>
    internal uint Version = 1u;

    /// <summary>
    /// A cursor of -1 means no cursor; SetCursor turns any lower value into -1.
    /// </summary>
    internal short Cursor = -1;

    /// <summary>
    /// Every slot starts at -1 on both sides, which marks it unset until LoadState or a setter
    /// gives it a value.
    /// </summary>
    internal UndoTracker()
    {
        UndoTracker tracker = this;
        UndoTracker.Slot[] slots = new UndoTracker.Slot[5];
        slots[0] = new UndoTracker.Slot(this, -1, -1);
        slots[1] = new UndoTracker.Slot(this, -1, -1);
        slots[2] = new UndoTracker.Slot(this, -1, -1);
        slots[3] = new UndoTracker.Slot(this, -1, -1);
        slots[4] = new UndoTracker.Slot(this, -1, -1);
        tracker.Slots = new UndoTracker.SlotCollection(slots);
        this.Changes = new ValueCollection();
    }

    /// <summary>
    /// Slot i takes Offsets[i] as its left side and Indices[i] as its right side. Entries becomes
    /// the change list and Anchor becomes the cursor. A null record gives the same empty state as
    /// the parameterless constructor.
    /// </summary>
    internal UndoTracker(ShapeRecord2 record)
    {
        this.Version = 1u;
        this.Cursor = -1;
        if (record != null)
        {
            UndoTracker tracker = this;
            UndoTracker.Slot[] array = new UndoTracker.Slot[5];
            array[0] = new UndoTracker.Slot(this, record.Offsets[0], record.Indices[0]);
            array[1] = new UndoTracker.Slot(this, record.Offsets[1], record.Indices[1]);
            array[2] = new UndoTracker.Slot(this, record.Offsets[2], record.Indices[2]);
            array[3] = new UndoTracker.Slot(this, record.Offsets[3], record.Indices[3]);
            array[4] = new UndoTracker.Slot(this, record.Offsets[4], record.Indices[4]);
            tracker.Slots = new UndoTracker.SlotCollection(array);
            this.Changes = record.Entries;
            this.Cursor = record.Anchor;
        }
        else
        {
            UndoTracker.Slot[] array2 = new UndoTracker.Slot[5];
            array2[0] = new UndoTracker.Slot(this, -1, -1);
            array2[1] = new UndoTracker.Slot(this, -1, -1);
            array2[2] = new UndoTracker.Slot(this, -1, -1);
            array2[3] = new UndoTracker.Slot(this, -1, -1);
            array2[4] = new UndoTracker.Slot(this, -1, -1);
            this.Slots = new UndoTracker.SlotCollection(array2);
            this.Changes = new ValueCollection();
        }
    }

    public UndoTracker.SlotCollection GetSlots()
    {
        return this.Slots;
    }

    public ValueCollection GetChanges()
    {
        return this.Changes;
    }

    public short GetCursor()
    {
        return this.Cursor;
    }

    /// <summary>
    /// Version is bumped only when the stored value actually changes. For example, with a cursor of
    /// 3, SetCursor(-5) stores -1 and bumps Version; calling SetCursor(-1) again does nothing.
    /// </summary>
    public void SetCursor(short value)
    {
        if (value < -1)
        {
            value = -1;
        }

        if (value != this.Cursor)
        {
            this.Cursor = value;
            this.IncrementVersion();
        }
    }

    /// <summary>
    /// A slot side counts as pending only when it is strictly positive. Sides of 0 and -1 are both
    /// treated as empty, so slots that LoadState defaulted to 0 do not count.
    /// </summary>
    internal bool HasPending()
    {
        if (this.Changes.Count > 0)
        {
            return true;
        }

        if (this.Cursor != -1)
        {
            return true;
        }

        for (int i = 0; i < 5; i++)
        {
            if (this.Slots.GetSlot(i).LeftIndex > 0)
            {
                return true;
            }

            if (this.Slots.GetSlot(i).RightIndex > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The record's Offsets and Indices must each hold at least five elements. Left sides go to
    /// Offsets and right sides to Indices, mirroring the record constructor.
    /// </summary>
    internal void SaveState(ShapeRecord2 record)
    {
        record.Entries = this.Changes;
        record.Anchor = this.Cursor;
        for (int i = 0; i < 5; i++)
        {
            record.Offsets[i] = this.Slots.GetSlot(i).GetLeft();
            record.Indices[i] = this.Slots.GetSlot(i).GetRight();
        }
    }

    private void IncrementVersion()
    {
        this.Version++;
    }

    /// <summary>
    /// For example, a Version of 3 and a change-list Version of 5 give a stamp of 8.
    /// </summary>
    internal uint GetStamp()
    {
        return this.Version + this.Changes.Version;
    }

    /// <summary>
    /// Only sides still below zero are filled, and Version is not bumped on either path. With an
    /// element, slot i reads item i's format: the left side takes BottomIndex and the right side
    /// takes TopIndex. Without an element, missing sides become 0.
    /// </summary>
    internal void LoadState(IElement2 element)
    {
        if (element != null)
        {
            for (short index = 0; index < this.Slots.Count; index++)
            {
                UndoTracker.Slot slot = this.Slots.GetSlot(index);
                if (slot.LeftIndex < 0 || slot.RightIndex < 0)
                {
                    // The format is fetched only when at least one side of the slot is missing.
                    ShapeFormat3 format = element.GetItem(index).Format;
                    if (slot.LeftIndex < 0)
                    {
                        slot.LeftIndex = format.BottomIndex;
                    }

                    if (slot.RightIndex < 0)
                    {
                        slot.RightIndex = format.TopIndex;
                    }
                }
            }
        }
        else
        {
            UndoTracker.Slot[] items = this.Slots.Items;
            for (int i = 0; i < items.Length; i++)
            {
                UndoTracker.Slot slot = items[i];
                if (slot.LeftIndex < 0)
                {
                    slot.LeftIndex = 0;
                }

                if (slot.RightIndex < 0)
                {
                    slot.RightIndex = 0;
                }
            }
        }
    }

    internal class Slot
    {
        internal UndoTracker Owner;

        internal short LeftIndex;

        internal short RightIndex;

        internal Slot(UndoTracker owner, short leftIndex, short rightIndex)
        {
            this.Owner = owner;
            this.LeftIndex = leftIndex;
            this.RightIndex = rightIndex;
        }

        public short GetLeft()
        {
            return this.LeftIndex;
        }

        /// <summary>
        /// Negative input is stored as -1. Unlike SetCursor, the owner is notified even when the
        /// value is unchanged.
        /// </summary>
        public void SetLeft(short value)
        {
            if (value >= 0)
            {
                this.LeftIndex = value;
            }
            else
            {
                this.LeftIndex = -1;
            }

            this.NotifyOwner();
        }

        public short GetRight()
        {
            return this.RightIndex;
        }

        public void SetRight(short value)
        {
            if (value >= 0)
            {
                this.RightIndex = value;
            }
            else
            {
                this.RightIndex = -1;
            }

            this.NotifyOwner();
        }

        /// <summary>
        /// A slot with no owner can still be edited; no version is bumped.
        /// </summary>
        private void NotifyOwner()
        {
            if (this.Owner != null)
            {
                this.Owner.IncrementVersion();
            }
        }
    }

    internal class SlotList
    {
        internal UndoTracker.Slot[] Items;

        internal SlotList(UndoTracker.Slot[] items)
        {
            this.Items = items;
        }

        public int Count
        {
            get
            {
                return this.Items.Length;
            }
        }

        /// <summary>
        /// An index at or past Count is clamped to the last slot, so GetSlot(7) returns Items[4]
        /// when there are five slots. Negative indices are not clamped.
        /// </summary>
        public UndoTracker.Slot GetSlot(int index)
        {
            if (index >= this.Count)
            {
                index = this.Count - 1;
            }

            return this.Items[index];
        }

        internal IEnumerator Enumerate()
        {
            return this.Items.GetEnumerator();
        }
    }

    /// <summary>
    /// Exposes the slots as a non-generic ICollection. CopyTo and enumeration go straight to the
    /// underlying array, and SyncRoot is the collection itself.
    /// </summary>
    public sealed class SlotCollection : UndoTracker.SlotList, ICollection
    {
        internal SlotCollection(UndoTracker.Slot[] items) : base(items)
        {
        }

        void ICollection.CopyTo(Array array, int index)
        {
            this.Items.CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }
    }
}
