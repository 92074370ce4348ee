/*
 * Holds a text frame's ordered list of block items and its paragraphs, and produces the frame's
 * text from those paragraphs. PopulateItems first adds any missing MetricInfo, BinaryRecord and
 * SectionItem when a TextBreak is the only content-type item present. When the frame's text is
 * empty, it refreshes BinaryRecord and SectionItem and rebuilds paragraphs by splitting the
 * TextBreak text on '\r'. Type lookups compare exact runtime types, so subclasses never match.
 */
using System;
using System.Text;
using System.Collections;

internal class TextFrameBuilder
{
	private ShapeGroup parent;
	/// <summary>
	/// Order matters here: PopulateItems inserts items at positions relative to existing ones.
	/// </summary>
	internal ArrayList items = new ArrayList();
	internal SyncItemCollection paragraphCollection = new SyncItemCollection();

	internal ShapeGroup Parent
	{
		get
		{
			return this.parent;
		}
	}

	internal void SetParent(ShapeGroup value)
	{
		this.parent = value;
	}

	/// <summary>
	/// Joins each paragraph's Text() with a single '\r' between them and none at the end. No
	/// paragraphs yields "".
	/// </summary>
	internal string Text
	{
		get
		{
			string tempString = "";
			for (int i = 0; i < this.paragraphCollection.Count; i++)
			{
				if (i > 0)
				{
					tempString += '\r';
				}
				tempString += this.paragraphCollection[i].Text();
			}
			return tempString;
		}
	}

	/// <summary>
	/// Returns null, not an empty list, when nothing matches, so callers must check for null.
	/// </summary>
	internal ArrayList CollectMatches(RunFilter filter)
	{
		ArrayList arrayList = new ArrayList();
		foreach (BlockItem current in this.items)
		{
			if (filter.Matches(current))
			{
				arrayList.Add(current);
			}
		}
		if (arrayList.Count == 0)
		{
			return null;
		}
		return arrayList;
	}

	/// <summary>
	/// Returns the first item whose runtime type equals type exactly, or null.
	/// </summary>
	internal BlockItem FindByType(Type type)
	{
		foreach (BlockItem current in this.items)
		{
			if (current.GetType() == type)
			{
				return current;
			}
		}
		return null;
	}

	internal int IndexOfType(Type type)
	{
		for (int i = 0; i < this.items.Count; i++)
		{
			if (this.items[i].GetType() == type)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Like Text, but each styled run becomes one '*'. For example, an unstyled "ab" paragraph
	/// followed by a paragraph with one styled run gives "ab\r*".
	/// </summary>
	internal string BuildText()
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < this.paragraphCollection.Count; i++)
		{
			if (i > 0)
			{
				builder.Append('\r');
			}
			foreach (OwnedItem run in this.paragraphCollection[i].ParagraphTextRange)
			{
				if (run.GetStyle() == null)
				{
					builder.Append(run.Text());
				}
				else
				{
					builder.Append('*');
				}
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// A styled run yields "" here, whereas BuildText and RenderParagraph emit '*' for it.
	/// </summary>
	internal static string FormatRun(OwnedItem run)
	{
		if (run.GetStyle() == null)
		{
			return run.Text();
		}
		return "";
	}

	internal static string RenderParagraph(BulletFormat4 paragraph)
	{
		StringBuilder builder = new StringBuilder();
		foreach (OwnedItem run in paragraph.ParagraphTextRange)
		{
			if (run.GetStyle() == null)
			{
				builder.Append(run.Text());
			}
			else
			{
				builder.Append('*');
			}
		}
		return builder.ToString();
	}

	internal void PopulateItems()
	{
		if (this.FindByType(typeof(HeaderItem)) == null
			&& this.FindByType(typeof(ChartItem)) == null
			&& this.FindByType(typeof(NoteItem)) == null
			&& this.FindByType(typeof(LinkItem)) == null
			&& this.FindByType(typeof(HyperlinkItem)) == null
			&& this.FindByType(typeof(FooterItem)) == null
			&& this.FindByType(typeof(ImageItem)) == null
			&& this.FindByType(typeof(TextBreak)) != null)
		{
			// MetricInfo goes at index 1 when an ImageInfo exists, otherwise at the front.
			// Inserting it first means the TextBreak index used next already accounts for the
			// shift.
			if (this.FindByType(typeof(MetricInfo)) == null)
			{
				if (this.FindByType(typeof(ImageInfo)) != null)
				{
					this.items.Insert(1, new MetricInfo(this));
				}
				else
				{
					this.items.Insert(0, new MetricInfo(this));
				}
			}
			if (this.FindByType(typeof(BinaryRecord)) == null)
			{
				// Places BinaryRecord directly after the TextBreak.
				this.items.Insert(this.IndexOfType(typeof(TextBreak)) + 1, new BinaryRecord(this));
			}
			if (this.FindByType(typeof(SectionItem)) == null)
			{
				// SectionItem goes just before the first MediaItem, otherwise at the end.
				if (this.FindByType(typeof(MediaItem)) != null)
				{
					this.items.Insert(this.IndexOfType(typeof(MediaItem)), new SectionItem(this));
				}
				else
				{
					this.items.Add(new SectionItem(this));
				}
			}
		}
		// The rest runs only when the joined paragraph text is empty.
		if (this.Text.Length != 0)
		{
			return;
		}
		char[] charArray = new char[]
		{
			'\r'
		};
		TextBreak textBreak = (TextBreak)this.FindByType(typeof(TextBreak));
		// Adds a TextBreak after MetricInfo only if the parent's first text frame has no
		// ImageInfo.
		if (textBreak == null
			&& this.FindByType(typeof(HeaderItem)) == null
			&& this.FindByType(typeof(MetricInfo)) != null
			&& this.parent != null
			&& ((TextFrameBuilder)this.parent.textFrames[0]).FindByType(typeof(ImageInfo)) == null)
		{
			this.items.Insert(this.IndexOfType(typeof(MetricInfo)) + 1, new TextBreak(this));
			textBreak = (TextBreak)this.FindByType(typeof(TextBreak));
		}
		BinaryRecord record = (BinaryRecord)this.FindByType(typeof(BinaryRecord));
		if (record != null)
		{
			record.Refresh();
		}
		SectionItem section = (SectionItem)this.FindByType(typeof(SectionItem));
		if (section != null)
		{
			section.Refresh();
		}
		// Paragraphs that exist but hold empty text are kept as they are; paragraphs are built
		// only when there are none.
		if (this.paragraphCollection.Count != 0)
		{
			return;
		}
		if (textBreak == null || textBreak.Text() == null)
		{
			return;
		}
		string tempString = textBreak.Text();
		int index = 0;
		// Each '\r' closes one paragraph, and the remainder becomes the last one. "a\rb" gives "a"
		// and "b", "a\r" gives "a" and "", and "" gives a single empty paragraph.
		while ((index = tempString.IndexOfAny(charArray)) > -1)
		{
			BulletFormat4 paragraph = new BulletFormat4(0);
			paragraph.ParagraphTextRange.Add(new OwnedItem(tempString.Substring(0, index), 0));
			this.paragraphCollection.Add(paragraph);
			tempString = tempString.Substring(index + 1);
		}
		BulletFormat4 lastParagraph = new BulletFormat4(0);
		lastParagraph.ParagraphTextRange.Add(new OwnedItem(tempString, 0));
		this.paragraphCollection.Add(lastParagraph);
	}
}
