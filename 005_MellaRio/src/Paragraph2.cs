/*
 * Represents a paragraph as a list of child items plus a text buffer whose offsets each item
 * records as its depth. Editing methods change the buffer and move the offsets of later items, and
 * they raise a flag that makes the cached list of active items rebuild on its next read. When the
 * paragraph has no items, a built-in run holding a single space stands in, so readers of active
 * items and of the primary run still get a run. Most of the other members are flag accessors or
 * scans over the children by node kind.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;

[DefaultMember("Item")]
internal partial class Paragraph2 : ElementBase, IItemBase, IIndexedCollection, INamedRowTable, IStyleHolder
{
	internal bool IsDirty()
	{
		return this.isDirty;
	}

	internal void IsDirty(bool value)
	{
		this.isDirty = value;
	}

	internal bool IsLocked()
	{
		return this.isLocked;
	}

	internal void IsLocked(bool value)
	{
		this.isLocked = value;
	}

	internal bool IsVisible()
	{
		return this.isVisible;
	}

	internal void IsVisible(bool value)
	{
		this.isVisible = value;
	}

	internal float MaxWidth()
	{
		return this.maxWidth;
	}

	/// <summary>
	/// The stored width only grows: with 120 stored, passing 80 keeps 120 and passing 150 stores
	/// 150.
	/// </summary>
	internal void MaxWidth(float width)
	{
		this.maxWidth = Math.Max(this.maxWidth, width);
	}

	/// <summary>
	/// The first call scans the items and caches the result in the field. Later calls return the
	/// cached run without scanning again.
	/// </summary>
	internal ElementRef FirstTextRun()
	{
		if (this.firstTextRun == null)
		{
			this.firstTextRun = this.FindFirstTextRun();
		}
		return this.firstTextRun;
	}

	/// <summary>
	/// Returns true only when every item is an HtmlShape run whose trimmed text is empty. A run
	/// whose text is exactly one non-breaking space counts as content. A paragraph with no items
	/// counts as blank.
	/// </summary>
	internal bool IsBlank()
	{
		bool result = true;
		foreach (ScopeNode node in this.items)
		{
			if (node.GetKind() != NodeKind2.HtmlShape || (node as ElementRef).GetText() == '\u00A0'.ToString() || !string.IsNullOrEmpty((node as ElementRef).GetText().Trim()))
			{
				result = false;
				break;
			}
		}
		return result;
	}

	public override NodeKind2 ElementKind()
	{
		return NodeKind2.Paragraph;
	}

	public override ItemCollectionBase Children()
	{
		return this.items;
	}

	string INamedRowTable.GetLabel()
	{
		return this.textBuilder.ToString();
	}

	/// <summary>
	/// The children are cleared first, so the new run becomes the only content. The run's parent
	/// style then takes on this paragraph's style.
	/// </summary>
	void INamedRowTable.SetLabel(string value)
	{
		base.ChildItems().Clear();
		this.AddTextRun(value).GetParentStyle().Apply(this.GetStyle());
	}

	public ScopeNode ItemAt(int index)
	{
		return this.items.GetItem(index);
	}

	ItemCollection4 INamedRowTable.GetItems()
	{
		return this.items;
	}

	internal bool IsNumbered()
	{
		return this.isNumbered;
	}

	internal void IsNumbered(bool value)
	{
		this.isNumbered = value;
	}

	CharacterFormat INamedRowTable.GetRows()
	{
		return this.characterFormat;
	}

	internal void CharacterFormat(CharacterFormat format)
	{
		this.characterFormat = format;
		this.characterFormat.SetOwner(this);
	}

	internal bool IsAutoSized()
	{
		return this.isAutoSized;
	}

	internal void IsAutoSized(bool value)
	{
		this.isAutoSized = value;
	}

	internal bool HasOnlyMarkers()
	{
		foreach (ScopeNode node in Children())
		{
			if (node.GetKind() != NodeKind2.Control && node.GetKind() != NodeKind2.Field && node.GetKind() != NodeKind2.OfficeMath)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Unlike HasOnlyMarkers, an empty paragraph returns false here, not true.
	/// </summary>
	internal bool HasNonEmptyMarkersOnly()
	{
		if (Children().GetSize() <= 0)
		{
			return false;
		}
		foreach (ScopeNode node in Children())
		{
			if (node.GetKind() != NodeKind2.Control && node.GetKind() != NodeKind2.Field && node.GetKind() != NodeKind2.OfficeMath)
			{
				return false;
			}
		}
		return true;
	}

	internal bool IsKeepWithNext()
	{
		return this.isKeepWithNext;
	}

	internal void IsKeepWithNext(bool value)
	{
		this.isKeepWithNext = value;
	}

	internal bool IsRoot()
	{
		return this.isRoot;
	}

	internal bool IsSplit()
	{
		return this.isSplit;
	}

	internal void IsSplit(bool value)
	{
		this.isSplit = value;
	}

	/// <summary>
	/// Counts the active items, so an empty paragraph reports 1 for its placeholder space run.
	/// </summary>
	int IIndexedCollection.GetLabel()
	{
		return this.ActiveItems().GetSize();
	}

	IItemBase IIndexedCollection.GetItemAt(int index)
	{
		return this.ActiveItems().GetEntry(index) as IItemBase;
	}

	/// <summary>
	/// With no items, the placeholder collection is returned. Otherwise the cached collection is
	/// rebuilt when it is missing or when ReplaceItemText has set itemsChanged.
	/// </summary>
	internal IIndexedCollection2 ActiveItems()
	{
		if (this.items.GetSize() == 0)
		{
			return this.defaultItems;
		}
		if (this.activeItems == null || this.itemsChanged)
		{
			this.activeItems = this.CloneTextRuns();
			this.itemsChanged = false;
		}
		return this.activeItems;
	}

	internal bool IsTracked()
	{
		return this.isTracked;
	}

	internal void IsTracked(bool value)
	{
		this.isTracked = value;
	}

	internal ScopeNode FirstItem()
	{
		return this.items.First() as ScopeNode;
	}

	/// <summary>
	/// The start, end and level indexes begin at int.MinValue, a value that no list position takes.
	/// The character format is created before InitializeDefaultItems runs, because that method
	/// applies the format to the placeholder run.
	/// </summary>
	public Paragraph2(IBindingHost host) : base(host, null)
	{
		this.textBuilder = new StringBuilder(1);
		this.startIndex = int.MinValue;
		this.endIndex = int.MinValue;
		this.levelIndex = int.MinValue;
		this.isAutoSized = true;
		this.styleName = string.Empty;
		this.listText = string.Empty;
		this.items = new ItemCollection4(this);
		this.characterFormat = new CharacterFormat(this.GetDocument());
		this.characterFormat.SetOwner(this);
		this.InitializeDefaultItems();
	}

	/// <summary>
	/// CreateItem has already appended the run to the children before its text is set.
	/// </summary>
	ElementRef INamedRowTable.AppendText(string value)
	{
		ElementRef run = this.CreateItem(ItemType.Inline) as ElementRef;
		run.SetText(value);
		return run;
	}

	/// <summary>
	/// Only HtmlShape runs among the children add to the text. Other ElementRef kinds are skipped.
	/// </summary>
	internal string GetText()
	{
		string text = string.Empty;
		for (int i = 0; i < this.ChildItems().GetSize(); i++)
		{
			Document item = this.ChildItems().GetItem(i);
			if (item is ElementRef && item.GetKind() == NodeKind2.HtmlShape)
			{
				text += (item as ElementRef).GetText();
			}
		}
		return text;
	}

	internal ElementRef FindTextRun()
	{
		return this.FindTextRun(false);
	}

	/// <summary>
	/// Scans the active items in order and returns the first HtmlShape run. When includeSpelling is
	/// true, an InlineSpell run that comes earlier wins instead. Returns null if neither kind is
	/// found.
	/// </summary>
	internal ElementRef FindTextRun(bool includeSpelling)
	{
		ElementRef result = null;
		foreach (ScopeNode node in this.ActiveItems())
		{
			if (node is ElementRef && (node as ElementRef).GetKind() == NodeKind2.HtmlShape)
			{
				result = (node as ElementRef);
				break;
			}
			if (includeSpelling && node is ElementRef && (node as ElementRef).GetKind() == NodeKind2.InlineSpell)
			{
				result = (node as ElementRef);
				break;
			}
		}
		return result;
	}

	internal ElementRef FindTextRunInItems()
	{
		ElementRef result = null;
		foreach (ScopeNode node in ((IEnumerable)this.items))
		{
			if (node is ElementRef && (node as ElementRef).GetKind() == NodeKind2.HtmlShape)
			{
				result = (node as ElementRef);
				break;
			}
		}
		return result;
	}

	internal bool AllItemsAreTextRuns()
	{
		foreach (ScopeNode node in this.ChildItems())
		{
			if (!(node is ElementRef))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns true when there is at most one ElementRef child, and false as soon as a second one
	/// is counted.
	/// </summary>
	internal bool HasMultipleTextRuns()
	{
		bool result = true;
		int count = 0;
		foreach (ScopeNode node in this.ChildItems())
		{
			if (node is ElementRef)
			{
				count++;
			}
			if (count > 1)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Each HtmlShape run in the items writes its own segments into the new collection, so the
	/// result holds those segments rather than the runs themselves.
	/// </summary>
	internal ItemCollection4 CloneTextRuns()
	{
		ItemCollection4 runs = new ItemCollection4(this.GetDocument());
		int count = 0;
		for (int i = 0; i < this.items.GetSize(); i++)
		{
			if (this.items.GetItem(i) is ElementRef && (this.items.GetItem(i) as ElementRef).GetKind() == NodeKind2.HtmlShape)
			{
				(this.items.GetItem(i) as ElementRef).RenderSegments(runs);
			}
		}
		if (count == this.items.GetSize())
		{
			runs.InnerList().Insert(0, this.defaultItems.GetItem(0));
		}
		return runs;
	}

	private ElementRef FindFirstTextRun()
	{
		if (this.items.GetSize() <= 0)
		{
			return null;
		}
		int index = 0;
		int count = this.items.GetSize();
		Document item;
		while (index < count)
		{
			item = this.items.GetItem(index);
			if (item is ElementRef && item.GetKind() == NodeKind2.HtmlShape)
			{
				return item as ElementRef;
			}
			index++;
		}
		return null;
	}

	internal ElementRef GetPrimaryTextRun()
	{
		if (this.FirstTextRun() != null)
		{
			return this.FirstTextRun();
		}
		return this.defaultItems.GetItem(0) as ElementRef;
	}

	/// <summary>
	/// Returns true only for a non-empty list in which every item is a Field. The loop keeps going
	/// after a mismatch, but the result stays false.
	/// </summary>
	internal bool AllItemsAreSeparators()
	{
		if (this.items.GetSize() <= 0)
		{
			return false;
		}
		bool result = true;
		foreach (Document item in this.items)
		{
			if (item.GetKind() != NodeKind2.Field)
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// The inner list is cleared directly, and the text buffer is replaced with a fresh empty one.
	/// </summary>
	internal void ClearContent()
	{
		this.ChildItems().InnerList().Clear();
		this.textBuilder = new StringBuilder(1);
	}

	/// <summary>
	/// Going forward, the item at index is removed again and again until the list ends. For
	/// example, 5 items and index 2 leave 2 items. Going backward, items index through 0 are
	/// removed, so index 2 removes three items.
	/// </summary>
	internal void RemoveItemsFrom(int index, bool forward)
	{
		if (forward)
		{
			while (index < this.ChildItems().GetSize())
			{
				this.ChildItems().RemoveAt(index);
			}
			return;
		}
		while (index > -1)
		{
			this.ChildItems().RemoveAt(index);
			index--;
		}
	}

	internal INamedStyle CreateItem(ItemType type)
	{
		INamedStyle item = this.GetDocument().CreateItem(type);
		this.ChildItems().Add(item);
		return item;
	}

	internal void ReplaceRunText(ElementRef run, string value)
	{
		this.ReplaceItemText(run, run.GetLength(), value);
	}

	/// <summary>
	/// Uses the node's depth as its offset into the text buffer. Example: a node at offset 10 with
	/// length 4, replaced by "abcdef", gives a delta of 2, so a later item at offset 20 moves to
	/// 22. The buffer is edited before the node is looked up, so when the exception is thrown the
	/// text has already changed.
	/// </summary>
	internal void ReplaceItemText(ScopeNode node, int length, string value)
	{
		this.itemsChanged = true;
		this.textBuilder.Remove(node.GetDepth(), length);
		this.textBuilder.Insert(node.GetDepth(), value);
		int delta = value.Length - length;
		int i = this.items.IndexOf(node);
		if (i < 0)
		{
			throw new InvalidOperationException("pItem haven't found in paragraph items");
		}
		i++;
		int j = this.items.GetSize();
		while (i < j)
		{
			ScopeNode next = this.items.GetItem(i);
			if (next != null)
			{
				if (next is ElementRef)
				{
					(next as ElementRef).ShiftChildKeys(next.GetDepth(), delta);
				}
				next.SetDepth(next.GetDepth() + delta);
			}
			i++;
		}
	}

	/// <summary>
	/// Changes only the text buffer. It neither moves item depths nor marks the active items for
	/// rebuilding.
	/// </summary>
	internal void ReplaceRange(int start, int length, string value)
	{
		this.textBuilder.Remove(start, length);
		this.textBuilder.Insert(start, value);
	}

	/// <summary>
	/// With no items, last is -1, the loop does not run, and the result is only the paragraph-end
	/// marker.
	/// </summary>
	internal string GetFullText()
	{
		return this.GetTextRange(0, this.items.GetSize() - 1) + Constants.ParagraphEnd;
	}

	/// <summary>
	/// The range is inclusive at both ends and adds every ElementRef whatever its kind, unlike
	/// GetText.
	/// </summary>
	internal string GetTextRange(int first, int last)
	{
		string text = string.Empty;
		for (int i = first; i <= last; i++)
		{
			ScopeNode node = this.items.GetItem(i);
			if (node is ElementRef)
			{
				text += (node as ElementRef).GetText();
			}
		}
		return text;
	}

	/// <summary>
	/// Each child is released before the list is cleared and the field is set to null. The
	/// character format is then released and cleared the same way.
	/// </summary>
	internal void Release()
	{
		if (this.items != null && this.items.GetSize() > 0)
		{
			for (int i = 0; i < this.items.GetSize(); i++)
			{
				this.items.GetItem(i).Release();
			}
			this.items.Clear();
			this.items = null;
		}
		if (this.characterFormat != null)
		{
			this.characterFormat.Release();
			this.characterFormat = null;
		}
	}

	/// <summary>
	/// The placeholder run gets this paragraph's character format and this paragraph as its parent,
	/// although it is never added to the real items.
	/// </summary>
	private void InitializeDefaultItems()
	{
		this.defaultItems = new ItemCollection4(this);
		ElementRef run = this.GetDocument().CreateItem(ItemType.Inline) as ElementRef;
		run.SetText(" ");
		run.ResolveEntries().ApplyFormat(this.characterFormat);
		this.defaultItems.Append(run);
		run.SetParentNode(this);
	}

	/// <summary>
	/// Turns line breaks into carriage returns and drops bell and backspace characters. For
	/// example, "a\nb\a" becomes "a\rb".
	/// </summary>
	private string NormalizeLineBreaks(string value)
	{
		char c = '\r';
		value = value.Replace(Constants.LineBreak, c.ToString());
		value = value.Replace('\n', c);
		value = value.Replace('\a'.ToString(), string.Empty);
		value = value.Replace('\b'.ToString(), string.Empty);
		return value;
	}

	protected override void WriteAttributes(IAttributeWriter writer)
	{
		base.WriteAttributes(writer);
		writer.WriteString("type", "Paragraph");
	}

	/// <summary>
	/// Exposes the format and the item list under fixed property names.
	/// </summary>
	protected override void RegisterProperties()
	{
		base.GetProperties().Register("character-format", this.characterFormat);
		base.GetProperties().Register("items", this.items);
	}

	internal override bool CanVisit(Visitor visitor)
	{
		return base.VisitChildren(visitor);
	}

	/// <summary>
	/// The visitor's start and end callbacks come from these two methods, and CanVisit walks the
	/// children between them.
	/// </summary>
	internal override RulerMode AcceptFirstVisitor(Visitor visitor)
	{
		return visitor.VisitStart(this);
	}

	internal override RulerMode AcceptSecondVisitor(Visitor visitor)
	{
		return visitor.VisitEnd(this);
	}
}
