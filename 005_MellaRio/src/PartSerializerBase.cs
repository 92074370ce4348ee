/*
 * Serializes one package part as a visitor: each node visit is handed to ElementSerializer along
 * with this object. The same object exposes the current writer and shared naming state through
 * IViewOptions. Writers sit on a stack so output can be redirected and then restored. ResetState
 * runs the derived WriteContent inside a new PartWriter, then drops the collected names, tags and
 * counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

internal abstract class PartSerializerBase : Visitor, IViewOptions
{
	internal bool isEnabled;

	internal bool isSuppressed;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override RulerMode VisitElement(EquationNode node)
	{
		ElementSerializer.Serialize(node, this);
		return RulerMode.Item0;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override RulerMode VisitPart(EquationNode node)
	{
		ElementSerializer.Complete(currentWriter);
		return RulerMode.Item0;
	}

	private List<string> names;

	private List<string> tags;

	private Dictionary<string, Dictionary<int, int>> nestedCounters;

	private Dictionary<string, int> counters;

	internal readonly string backslash;

	internal readonly string quote;

	/// <summary>
	/// Holds the writers displaced by PushWriter; the bottom entry is whatever currentWriter was
	/// before the first push, which may be null.
	/// </summary>
	private readonly Stack writerStack;

	private PartWriter currentWriter;

	private PackagePart owningPart;

	private int indexCounter;

	private bool isBusy;

	internal const char CarriageReturn = '\r';

	internal const char LineFeed = '\n';

	private int drawingIdCounter;

	private int pictureIdCounter;

	protected abstract void WriteContent();

	protected PartSerializerBase(Document2 ownerDocument)
	{
		counters = new Dictionary<string, int>();
		backslash = '\\'.ToString();
		quote = '"'.ToString();
		writerStack = new Stack();
		document = ownerDocument;
	}

	/// <summary>
	/// The push and pop bracket WriteContent so that it writes through a writer for the part
	/// itself. Afterwards the collections are cleared and set to null, and NestedCounters recreates
	/// its dictionary on next use.
	/// </summary>
	internal void ResetState()
	{
		PushWriter(new PartWriter(owningPart, prettyPrint: true, DockMode.Option0));
		WriteContent();
		PopWriter();
		if (tags != null)
		{
			tags.Clear();
			tags = null;
		}
		if (names != null)
		{
			names.Clear();
			names = null;
		}
		if (counters != null)
		{
			counters.Clear();
			counters = null;
		}
		if (nestedCounters != null)
		{
			nestedCounters.Clear();
			nestedCounters = null;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	bool IViewOptions.IsVisible()
	{
		return true;
	}

	public void SetVisible(bool visible)
	{
	}

	public bool CanWrite()
	{
		return true;
	}

	public void SetStreaming(bool streaming)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	ElementWriter IViewOptions.GetTheme()
	{
		return currentWriter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsAvailable()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	Document2 IViewOptions.GetDocument()
	{
		return document;
	}

	/// <summary>
	/// Returns the counter before incrementing it, so the first call gives 0, unlike NextDrawingId
	/// and NextPictureId, which start at 1.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public int NextIndex()
	{
		int result = indexCounter;
		indexCounter = result + 1;
		return result;
	}

	/// <summary>
	/// Each push must be matched by PopWriter; popping an empty stack makes Stack.Pop throw.
	/// </summary>
	internal void PushWriter(PartWriter writer)
	{
		writerStack.Push(currentWriter);
		currentWriter = writer;
	}

	internal void PopWriter()
	{
		currentWriter = (PartWriter)writerStack.Pop();
	}

	/// <summary>
	/// The key is the lower-cased font name plus a style suffix, so "Arial" bold and italic gives
	/// "arial_bolditalic". Duplicates are stored once, and the list is created on first use.
	/// </summary>
	internal void RegisterStyleName(string fontName, bool bold, bool italic)
	{
		string text = fontName.ToLower();
		if (bold && italic)
		{
			text += "_bolditalic";
		}
		else if (bold)
		{
			text += "_bold";
		}
		else if (italic)
		{
			text += "_italic";
		}
		if (names == null)
		{
			names = new List<string>();
		}
		if (!names.Contains(text))
		{
			names.Add(text);
		}
	}

	/// <summary>
	/// Writes an element whose only attribute is w:id and closes it by name.
	/// </summary>
	internal void WriteIdElement(string elementName, int id)
	{
		CurrentWriter().WriteStartElement(elementName);
		CurrentWriter().WriteIntAttribute("w:id", id);
		CurrentWriter().WriteEndElement(elementName);
	}

	internal int NextDrawingId()
	{
		return ++drawingIdCounter;
	}

	internal int NextPictureId()
	{
		return ++pictureIdCounter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PartWriter CurrentWriter()
	{
		return currentWriter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PackagePart OwningPart()
	{
		return owningPart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsBusy()
	{
		return isBusy;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsBusy(bool busy)
	{
		isBusy = busy;
	}

	[System.Runtime.CompilerServices.SpecialName]
	List<string> IViewOptions.GetNames()
	{
		return names;
	}

	[System.Runtime.CompilerServices.SpecialName]
	List<string> IViewOptions.GetTags()
	{
		return tags;
	}

	/// <summary>
	/// Created on first request, including after ResetState has set it to null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public Dictionary<string, Dictionary<int, int>> NestedCounters()
	{
		if (nestedCounters == null)
		{
			nestedCounters = new Dictionary<string, Dictionary<int, int>>();
		}
		return nestedCounters;
	}
}
