/*
 * Keeps a fixed-capacity circular queue of object references, oldest at head and newest just
 * before tail, where pushing onto a full buffer overwrites the oldest entry. Two states are
 * encoded in head: head equal to the array length means empty, and head equal to tail means full.
 * Removal and reordering address items by logical position from head and shift array slices with
 * Array.Copy to keep order. The nested enumerator walks newest to oldest.
 */
using System;
using System.Collections;
using System.Reflection;

internal class RingBuffer
{
  private object[] items;
  /// <summary>
  /// Physical slot of the oldest item, or items.Length while empty.
  /// </summary>
  private int head;
  /// <summary>
  /// Slot the next push writes; equals head when full.
  /// </summary>
  private int tail;

  public RingBuffer(int capacity)
  {
    this.items = new object[capacity];
    this.Reset2();
  }

  public object this[int index]
  {
    get
    {
      // Logical index 0 is the oldest item; the modulo wraps positions past the array end.
      return this.items[(this.head + index) % this.items.Length];
    }
    set
    {
      this.items[(this.head + index) % this.items.Length] = value;
    }
  }

  public int CountItems
  {
    get
    {
      // Capacity 5, head 3, tail 1 gives 5-(3-1)=3; empty gives 5-(5-0)=0; full gives 5.
      if (this.tail <= this.head)
        return this.items.Length - (this.head - this.tail);
      return this.tail - this.head;
    }
  }

  public object PeekFront
  {
    get
    {
      if (this.head >= this.items.Length)
        return (object) null;
      return this.items[this.head];
    }
  }

  public object PeekBack
  {
    get
    {
      // tail 0 on a non-empty buffer means the newest item is in the last slot.
      if (this.tail > 0)
        return this.items[this.tail - 1];
      if (this.head < this.items.Length)
        return this.items[this.items.Length - 1];
      return (object) null;
    }
  }

  public bool IsEmpty
  {
    get
    {
      return this.head == this.items.Length;
    }
  }

  public void Reset2()
  {
    this.head = this.items.Length;
    this.tail = 0;
  }

  public void PushBack(object value)
  {
    this.items[this.tail] = value;
    // Full: the write replaced the oldest item, so head advances and tail follows. Capacity 3
    // holding A,B,C at head 0: pushing D writes slot 0, head and tail become 1, order B,C,D.
    if (this.tail == this.head)
    {
      ++this.head;
      if (this.head == this.items.Length)
      {
        this.head = 0;
        this.tail = 0;
      }
      else
        this.tail = this.head;
      return;
    }
    // The first push after empty starts the run at slot 0.
    if (this.head == this.items.Length)
      this.head = 0;
    ++this.tail;
    if (this.tail == this.items.Length)
      this.tail = 0;
  }

  public void MoveToBack(int index)
  {
    // RemoveAt frees a slot first, so PushBack appends without overwriting.
    if (index == this.CountItems - 1)
      return;
    object obj = this[index];
    this.RemoveAt(index);
    this.PushBack(obj);
  }

  /// <summary>
  /// Moves the first item reference-equal to value to the newest position, keeping the count; an
  /// absent value changes nothing.
  /// </summary>
  public void Remove(object value)
  {
    if (value == this.PeekBack)
      return;
    // Full: rotate by advancing head past the item, or shift neighbours so it lands in the slot
    // before head, which is the back.
    if (this.head == this.tail)
    {
      for (int index = 0; index < this.items.Length; ++index)
      {
        if (this.items[index] != value)
          continue;
        if (index == this.head)
        {
          ++this.head;
          if (this.head == this.items.Length)
            this.head = 0;
          this.tail = this.head;
          return;
        }
        if (index > this.head)
        {
          Array.Copy((Array) this.items, this.head, (Array) this.items, this.head + 1, index - this.head);
          this.items[this.head] = value;
          ++this.head;
          this.tail = this.head;
          return;
        }
        if (index < this.head - 1)
        {
          Array.Copy((Array) this.items, index + 1, (Array) this.items, index, this.head - 1 - index);
          this.items[this.head - 1] = value;
        }
        return;
      }
      return;
    }
    if (this.head < this.tail)
    {
      for (int index = this.head; index < this.tail; ++index)
      {
        if (this.items[index] == value)
        {
          Array.Copy((Array) this.items, index + 1, (Array) this.items, index, this.tail - 1 - index);
          this.items[this.tail - 1] = value;
          return;
        }
      }
      return;
    }
    for (int index = 0; index < this.tail; ++index)
    {
      if (this.items[index] == value)
      {
        Array.Copy((Array) this.items, index + 1, (Array) this.items, index, this.tail - 1 - index);
        this.items[this.tail - 1] = value;
        return;
      }
    }
    // Wrapped with value in the upper run: tail is below head, so value is appended at tail and
    // the items before it shift up as head advances.
    if (this.head < this.items.Length && this.items[this.head] == value)
    {
      this.items[this.tail] = value;
      ++this.tail;
      ++this.head;
      if (this.head == this.items.Length)
        this.head = 0;
      return;
    }
    for (int index = this.head + 1; index < this.items.Length; ++index)
    {
      if (this.items[index] == value)
      {
        this.items[this.tail] = value;
        ++this.tail;
        Array.Copy((Array) this.items, this.head, (Array) this.items, this.head + 1, index - this.head);
        ++this.head;
        return;
      }
    }
  }

  public void RemoveAt(int index)
  {
    if (index == 0)
    {
      if (this.CountItems == 1)
        this.Reset2();
      else
        this.head = (this.head + 1) % this.items.Length;
      return;
    }
    if (this.head + index < this.items.Length)
    {
      Array.Copy((Array) this.items, this.head, (Array) this.items, this.head + 1, index);
      ++this.head;
      return;
    }
    // Convert to the physical slot after the removed one: capacity 5, head 3, index 2 gives 1, so
    // slots 1..tail-1 shift down.
    index += this.head - this.items.Length + 1;
    if (this.tail > index)
      Array.Copy((Array) this.items, index, (Array) this.items, index - 1, this.tail - index);
    --this.tail;
  }

  public void RemoveNulls()
  {
    // Contiguous: compact toward head in order; an all-null run empties the buffer.
    if (this.tail > this.head)
    {
      int write = this.head;
      for (int read = this.head; read < this.tail; ++read)
      {
        if (this.items[read] == null)
          continue;
        if (write < read)
          this.items[write] = this.items[read];
        ++write;
      }
      if (write == this.head)
        this.Reset2();
      else
        this.tail = write;
      return;
    }
    // Wrapped, full or empty: compact the upper run toward the array end and the lower run toward
    // slot 0.
    int back = this.items.Length - 1;
    for (int read = back; read >= this.head; --read)
    {
      if (this.items[read] == null)
        continue;
      if (back > read)
        this.items[back] = this.items[read];
      --back;
    }
    this.head = back + 1;
    int front = 0;
    for (int read = 0; read < this.tail; ++read)
    {
      if (this.items[read] == null)
        continue;
      if (front < read)
        this.items[front] = this.items[read];
      ++front;
    }
    this.tail = front;
    // Only a full buffer with no nulls still has head equal to tail.
    if (this.head == this.tail)
      return;
    // An emptied upper run restarts head at 0, where equality with tail means nothing survived.
    if (this.head == this.items.Length)
      this.head = 0;
    if (this.head == this.tail)
      this.Reset2();
  }

  public IEnumerator GetEnumerator()
  {
    return (IEnumerator) new RingBuffer.RingEnumerator(this);
  }

  private class RingEnumerator : IEnumerator
  {
    private RingBuffer buffer;
    private int position;
    /// <summary>
    /// Set by Reset: true for one run from head to tail or an empty buffer.
    /// </summary>
    private bool contiguous;

    internal RingEnumerator(RingBuffer owner)
    {
      this.buffer = owner;
      this.Reset();
    }

    public bool MoveNext()
    {
      // Negative positions stand for items.Length plus position, so the upper run is read after
      // slot 0.
      --this.position;
      if (this.contiguous)
        return this.position >= this.buffer.head;
      if (this.position >= 0)
        return true;
      return this.buffer.items.Length + this.position >= this.buffer.head;
    }

    object IEnumerator.Current
    {
      get
      {
        if (this.position >= 0)
          return this.buffer.items[this.position];
        return this.buffer.items[this.buffer.items.Length + this.position];
      }
    }

    public void Reset()
    {
      this.position = this.buffer.tail;
      this.contiguous = this.buffer.head != this.buffer.items.Length ? this.buffer.tail > this.buffer.head : true;
    }
  }
}
