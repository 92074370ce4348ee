/*
 * Reads a package part by part, keeping the part being read as the current reader and saving outer
 * parts on a stack. OpenPart or PushPart makes a new part current and saves the old one, and
 * ClosePart restores it, so the calls must pair up. Only the package constructor records a package
 * and a source part to look related parts up in. Lookup tables for picture and diagram keys are
 * created on first use.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

internal abstract partial class PartParserBase : ReaderBase
{
	protected PartParserBase(IPackage package, IEntry part, Document2 document) : base(document)
	{
		this.partStack = new Stack();
		this.partTable = new Hashtable();
		this.pendingItems = new ArrayList();
		this.packageSource = package;
		this.partSource = part;
		this.currentPart = new PropertiesPartReader(this.partSource, document);
		this.paragraphs = new List<Paragraph2>();
	}

	internal PartParserBase(XmlTextReader reader, Document2 document) : base(document)
	{
		this.partStack = new Stack();
		this.partTable = new Hashtable();
		this.pendingItems = new ArrayList();
		this.currentPart = new PropertiesPartReader(reader, document);
		this.paragraphs = new List<Paragraph2>();
	}

	internal void Run()
	{
		this.ReadRoot();
	}

	/// <summary>
	/// Lists the element types this parser accepts. Every other type returns false.
	/// </summary>
	internal bool IsSupportedElement(ElementType type)
	{
		bool flag = false;
		switch (type)
		{
		case ElementType.w:
		case ElementType.pict:
		case ElementType.drawing:
		case ElementType.diagram:
		case ElementType.shape:
		case ElementType.shapetype:
		case ElementType.group:
		case ElementType.background:
		case ElementType.rect:
		case ElementType.roundrect:
		case ElementType.line:
		case ElementType.oval:
		case ElementType.arc:
		case ElementType.curve:
		case ElementType.polyline:
		case ElementType.shapelayout:
		case ElementType.AlternateContent:
			flag = true;
			break;
		}
		return flag;
	}

	public override PartReaderBase CurrentPart()
	{
		return this.currentPart;
	}

	/// <summary>
	/// Looks for the name among the relations of the current part, not of the source part.
	/// </summary>
	internal bool HasPart(string name)
	{
		return this.currentPart.Part().GetRelations().Find(name).Exists();
	}

	/// <summary>
	/// Returns null without pushing anything when the part is not found, so ClosePart must be
	/// called only after a successful open.
	/// </summary>
	internal PropertiesPartReader OpenPart(string name)
	{
		IEntry entry = this.FindPart(this.partSource, name);
		if (entry == null)
		{
			return null;
		}
		return this.PushPart(new PropertiesPartReader(entry, this.GetDocument()));
	}

	/// <summary>
	/// Stack.Pop throws InvalidOperationException when no part has been pushed.
	/// </summary>
	internal PropertiesPartReader ClosePart()
	{
		this.currentPart = (PropertiesPartReader)this.partStack.Pop();
		return this.currentPart;
	}

	internal PropertiesPartReader PushPart(PropertiesPartReader part)
	{
		this.partStack.Push(this.currentPart);
		this.currentPart = part;
		return this.currentPart;
	}

	internal bool CanRead()
	{
		return true;
	}

	internal IEntry FindPart(IEntry entry, string name)
	{
		return this.packageSource.FindEntry(entry, name);
	}

	internal IEntry GetPartByName(string name)
	{
		return this.packageSource.GetEntry(name);
	}

	protected IPackage PackageSource()
	{
		return this.packageSource;
	}

	internal IEntry PartSource()
	{
		return this.partSource;
	}

	/// <summary>
	/// Created on the first call and then shared by all later callers.
	/// </summary>
	internal Dictionary<string, string> PictureKeys()
	{
		if (this.pictureKeys == null)
		{
			this.pictureKeys = new Dictionary<string, string>();
		}
		return this.pictureKeys;
	}

	internal Dictionary<string, string> DiagramKeys()
	{
		if (this.diagramKeys == null)
		{
			this.diagramKeys = new Dictionary<string, string>();
		}
		return this.diagramKeys;
	}
}
