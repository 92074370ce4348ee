/*
 * Holds a field layout array and a reflected field array, and raises a change event when either is
 * replaced. Replacement counts only when a different array reference is set. Handlers are attached
 * and detached through lock-free compare-and-swap loops, so concurrent subscribers do not lose
 * each other's updates. Both events pass this table as sender with empty event data.
 */
using System;
using System.Reflection;
using System.Threading;

internal partial class RecordTable2
{
   private FieldLayoutAttribute[] records;
   private FieldInfo[] fields;
   private EventHandler recordsChanged;
   private EventHandler fieldsChanged;

   /// <summary>
   /// Builds a new combined delegate from the value just read and stores it only if the field still
   /// holds that value. If another thread changed the field in between, CompareExchange returns the
   /// newer value and the loop retries with it.
   /// </summary>
   public void AddRecordsChanged(EventHandler handler)
   {
      EventHandler previous;
      EventHandler current = this.recordsChanged;
      do
      {
         previous = current;
         EventHandler combined = (EventHandler) Delegate.Combine(previous, handler);
         current = Interlocked.CompareExchange<EventHandler>(ref this.recordsChanged, combined, previous);
      }
      while (current != previous);
   }

   public void RemoveRecordsChanged(EventHandler handler)
   {
      EventHandler previous;
      EventHandler current = this.recordsChanged;
      do
      {
         previous = current;
         // Delegate.Remove drops the last matching occurrence. When the handler is not subscribed,
         // the list comes back unchanged and the swap still succeeds.
         EventHandler remaining = (EventHandler) Delegate.Remove(previous, handler);
         current = Interlocked.CompareExchange<EventHandler>(ref this.recordsChanged, remaining, previous);
      }
      while (current != previous);
   }

   public void AddFieldsChanged(EventHandler handler)
   {
      EventHandler previous;
      EventHandler current = this.fieldsChanged;
      do
      {
         previous = current;
         EventHandler combined = (EventHandler) Delegate.Combine(previous, handler);
         current = Interlocked.CompareExchange<EventHandler>(ref this.fieldsChanged, combined, previous);
      }
      while (current != previous);
   }

   public void RemoveFieldsChanged(EventHandler handler)
   {
      EventHandler previous;
      EventHandler current = this.fieldsChanged;
      do
      {
         previous = current;
         EventHandler remaining = (EventHandler) Delegate.Remove(previous, handler);
         current = Interlocked.CompareExchange<EventHandler>(ref this.fieldsChanged, remaining, previous);
      }
      while (current != previous);
   }

   public FieldLayoutAttribute[] GetRecords()
   {
      return this.records;
   }

   public void SetRecords(FieldLayoutAttribute[] value)
   {
      // Comparison is by reference. Setting the same array again, or changing its elements in
      // place, raises no event.
      if (value != this.records)
      {
         this.records = value;
         this.OnRecordsChanged();
      }
   }

   public FieldInfo[] GetFields()
   {
      return this.fields;
   }

   public void SetFields(FieldInfo[] value)
   {
      if (value != this.fields)
      {
         this.fields = value;
         this.OnFieldsChanged();
      }
   }

   private void OnRecordsChanged()
   {
      if (this.recordsChanged != null)
      {
         this.recordsChanged(this, EventArgs.Empty);
      }
   }

   private void OnFieldsChanged()
   {
      if (this.fieldsChanged != null)
      {
         this.fieldsChanged(this, EventArgs.Empty);
      }
   }

   private RecordTable2()
   {
   }

   public RecordTable2(FieldLayoutAttribute[] records, FieldInfo[] fields)
   {
      // Assigns directly without raising events, since no handler can be attached before
      // construction finishes.
      this.records = records;
      this.fields = fields;
   }
}
