/*
 * Base class for nodes that read and write themselves through IDocumentWriter. Each interface call
 * is handed to a protected virtual hook that subclasses override. A DocumentContext tracker is
 * created on first access, and value reads and writes go through it before the hooks run. Clones
 * get no tracker and no parent.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class SerializableNode : TextVisitor, IDocumentWriter
{
	private DocumentContext tracker;

	[SpecialName]
	DocumentContext IDocumentWriter.GetContext()
	{
		if (tracker == null)
		{
			tracker = new DocumentContext();
		}
		// When method_2 reports true, method_3(false) is called and then OnReset runs, all before
		// the tracker is returned.
		if (tracker.method_2())
		{
			tracker.method_3(flag: false);
			OnReset();
		}
		return tracker;
	}

	void IDocumentWriter.WriteAttributes(IAttributeWriter writer)
	{
		WriteCore(writer);
	}

	void IDocumentWriter.WriteValues(IXmlValueWriter writer)
	{
		// The tracker writes its values first, and the subclass values follow.
		EnsureTracker().method_10(writer);
		WriteChangesCore(writer);
	}

	void IDocumentWriter.ReadInto(IAttributeReader reader)
	{
		ReadCore(reader);
	}

	bool IDocumentWriter.ReadFrom(IXmlValueReader reader)
	{
		// If method_11 returns true, the read counts as handled and the subclass hook is skipped.
		if (!EnsureTracker().method_11(reader))
		{
			return TryReadChangesCore(reader);
		}
		return true;
	}

	void IDocumentWriter.WriteNamedInt(string name, int value)
	{
		OnOptionSet(name, value);
	}

	protected SerializableNode(Document2 context, Document document)
		: base(context, document)
	{
	}

	internal object Clone()
	{
		return CloneCore();
	}

	[SpecialName]
	protected DocumentContext EnsureTracker()
	{
		return ((IDocumentWriter)this).GetContext();
	}

	protected virtual object CloneCore()
	{
		SerializableNode obj = (SerializableNode)MemberwiseClone();
		// Without this, the clone would share the original's tracker; it builds its own on next
		// access. SetParent(null) keeps the copied context.
		obj.tracker = null;
		obj.SetParent(null);
		return obj;
	}

	protected virtual void WriteCore(IAttributeWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
	}

	protected virtual void WriteChangesCore(IXmlValueWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
	}

	protected virtual void ReadCore(IAttributeReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
	}

	/// <summary>
	/// Returning false tells ReadFrom that nothing was read.
	/// </summary>
	protected virtual bool TryReadChangesCore(IXmlValueReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		return false;
	}

	protected virtual void OnReset()
	{
	}

	protected virtual void OnOptionSet(string name, int value)
	{
	}
}
