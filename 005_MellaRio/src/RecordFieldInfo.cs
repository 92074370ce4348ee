/*
 * Pairs an array of BIFF field attributes with an array of reflection FieldInfo objects and raises
 * a change event when either array is replaced. Setting Attributes raises ValueChanged and setting
 * Fields raises FieldsChanged. The public constructor assigns both arrays without raising either
 * event. Handlers receive this object as sender and EventArgs.Empty.
 */
using System;
using System.Reflection;

internal class RecordFieldInfo
{
	public event global::System.EventHandler ValueChanged
	{
		add
		{
			global::System.EventHandler original;
			global::System.EventHandler eventHandler = this.valueChanged;
			// Lock-free subscribe: it builds the combined delegate from a snapshot and retries if
			// another thread changed the field in between, so concurrent adds are not lost.
			do
			{
				original = eventHandler;
				global::System.EventHandler value2 = (global::System.EventHandler)global::System.Delegate.Combine(original, value);
				eventHandler = global::System.Threading.Interlocked.CompareExchange<global::System.EventHandler>(ref this.valueChanged, value2, original);
			}
			while (eventHandler != original);
		}
		remove
		{
			global::System.EventHandler original;
			global::System.EventHandler eventHandler = this.valueChanged;
			do
			{
				original = eventHandler;
				// Removing a handler that was never added leaves the field unchanged, since
				// Delegate.Remove then returns the source list.
				global::System.EventHandler value2 = (global::System.EventHandler)global::System.Delegate.Remove(original, value);
				eventHandler = global::System.Threading.Interlocked.CompareExchange<global::System.EventHandler>(ref this.valueChanged, value2, original);
			}
			while (eventHandler != original);
		}
	}

	public event global::System.EventHandler FieldsChanged
	{
		add
		{
			global::System.EventHandler original;
			global::System.EventHandler eventHandler = this.fieldsChanged;
			do
			{
				original = eventHandler;
				global::System.EventHandler value2 = (global::System.EventHandler)global::System.Delegate.Combine(original, value);
				eventHandler = global::System.Threading.Interlocked.CompareExchange<global::System.EventHandler>(ref this.fieldsChanged, value2, original);
			}
			while (eventHandler != original);
		}
		remove
		{
			global::System.EventHandler original;
			global::System.EventHandler eventHandler = this.fieldsChanged;
			do
			{
				original = eventHandler;
				global::System.EventHandler value2 = (global::System.EventHandler)global::System.Delegate.Remove(original, value);
				eventHandler = global::System.Threading.Interlocked.CompareExchange<global::System.EventHandler>(ref this.fieldsChanged, value2, original);
			}
			while (eventHandler != original);
		}
	}

	public BiffFieldAttribute[] Attributes
	{
		get
		{
			return this.attributes;
		}
		set
		{
			// The comparison is by reference, so assigning a different array with equal contents
			// still raises ValueChanged, and reassigning the same array raises nothing.
			bool flag = value != this.attributes;
			if (flag)
			{
				this.attributes = value;
				this.OnValueChanged();
			}
		}
	}

	public FieldInfo[] Fields
	{
		get
		{
			return this.fields;
		}
		set
		{
			// Same reference rule as Attributes, but this setter raises FieldsChanged.
			bool flag = value != this.fields;
			if (flag)
			{
				this.fields = value;
				this.OnFieldsChanged();
			}
		}
	}

	private void OnValueChanged()
	{
		bool flag = this.valueChanged != null;
		if (flag)
		{
			// Handlers run synchronously on the setting thread before the setter returns.
			this.valueChanged(this, EventArgs.Empty);
		}
	}

	private void OnFieldsChanged()
	{
		bool flag = this.fieldsChanged != null;
		if (flag)
		{
			this.fieldsChanged(this, EventArgs.Empty);
		}
	}

	private RecordFieldInfo()
	{
	}

	public RecordFieldInfo(BiffFieldAttribute[] attributes, FieldInfo[] fields)
	{
		this.attributes = attributes;
		this.fields = fields;
	}

	private BiffFieldAttribute[] attributes;

	private FieldInfo[] fields;

	private EventHandler valueChanged;

	private EventHandler fieldsChanged;
}
