/*
 * Turns text into Spire.Presentation paragraphs. The constructors bind a paragraph list or shape
 * list, parse options and a base path. The text handler then adds the text as TextRange objects to
 * the last paragraph of that list, starting a new paragraph at each line break. Per-paragraph
 * parse state lives in ConverterState. When collectRanges is set, each range created is also kept
 * in collectedRanges.
 */
using System.Collections;
using System;
using Spire;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class HtmlParagraphConverter : ConverterBase
{
	private class ConverterState
	{
		public string name;

		public Spire.Presentation.TextParagraph paragraph;

		public Spire.Presentation.Collections.TextLineFormatCollection lineFormats;

		public ParseOptions options;

		public bool ignorePendingRuns;

		public bool isListItem;

		public bool collectRanges;

		public ConverterState()
		{
		}
	}

	private ArrayList pendingRuns = new ArrayList();

	private ArrayList contextFrames = new ArrayList();

	private ArrayList frameOwners = new ArrayList();

	private ParagraphCollection paragraphCollection = new ParagraphCollection();

	private int paragraphCount;

	private ParseOptions options;

	private ConverterState currentState = new ConverterState();

	private ParagraphList paragraphs;

	private ShapeList shapes;

	private string basePath;

	private static readonly char[] lineBreakChars = new char[] { '\n', '\r' };

	private ArrayList collectedRanges = new ArrayList();

	private AttributeParser attributeParser = new AttributeParser();

	public HtmlParagraphConverter(ParagraphList A_0, ParseOptions A_1, string A_2)
	{
		ParseOptions parseOptions;
		// A null options argument falls back to the shared FallbackStreamProvider instance.
		if (A_1 != null)
		{
			parseOptions = A_1;
		}
		else
		{
			parseOptions = FallbackStreamProvider.Instance;
		}
		options = parseOptions;
		basePath = A_2;
		paragraphs = A_0;
		// paragraphCount keeps the count from before conversion. An empty TextParagraph is then
		// appended so the handler always has a last paragraph to write into.
		paragraphCount = A_0.Count;
		paragraphs.Append(new TextParagraph());
	}

	public HtmlParagraphConverter(ShapeList A_0, ParseOptions A_1, string A_2)
	{
		ParseOptions parseOptions;
		if (A_1 != null)
		{
			parseOptions = A_1;
		}
		else
		{
			parseOptions = FallbackStreamProvider.Instance;
		}
		options = parseOptions;
		basePath = A_2;
		shapes = A_0;
		// This records the number of shapes present before conversion, and no paragraph is
		// appended.
		paragraphCount = A_0.Count;
	}

	internal override void __n5feceb66ffc86f38d952786c(string A_0)
	{
		// For list items, the first character above space becomes the bullet of the last
		// paragraph, so "  • x" gives '•'. Whitespace-only text leaves the bullet as it was.
		if (currentState.isListItem)
		{
			int num = 0;
			while (num < A_0.Length && A_0[num] <= ' ')
			{
				num++;
			}
			if (num < A_0.Length)
			{
				paragraphs[paragraphs.Count - 1].ParagraphProperties.BulletChar = A_0[num];
			}
		}
		// When gfm is set, the text is dropped if pending runs are ignored or none are queued.
		if ((currentState.ignorePendingRuns || pendingRuns.Count == 0) && gfm)
		{
			return;
		}
		if (A_0.IndexOfAny(lineBreakChars) < 0)
		{
			TextRange textRange = new TextRange(currentState.paragraph);
			textRange.TextInternal = A_0;
			// When gfm is false and the text is non-empty, the range gets font height 18. A new
			// paragraph using the current line formats is appended, so the range goes into that
			// paragraph.
			if (!gfm && !textRange.Text.Equals(""))
			{
				textRange.FontHeight = 18f;
				paragraphs.Append(new TextParagraph(currentState.lineFormats));
			}
			if (currentState.collectRanges)
			{
				collectedRanges.Add(textRange);
			}
			paragraphs[paragraphs.Count - 1].TextRanges.Append(textRange);
			while (paragraphs[paragraphs.Count - 1].TextRanges.bffu.Text.StartsWith(TextLineFormatCollection.b("ᤸ", 6)))
			{
				paragraphs[paragraphs.Count - 1].TextRanges.bffu.Text = paragraphs[paragraphs.Count - 1].TextRanges.bffu.Text.TrimStart(new char[] { ' ' });
			}
			return;
		}
		// Each piece between breaks becomes its own range. For example, "a\r\nb" gives range "a",
		// then a new paragraph, then range "b".
		int num2 = 0;
		while (num2 < A_0.Length)
		{
			int num3 = A_0.IndexOfAny(lineBreakChars, num2);
			if (num3 < 0)
			{
				num3 = A_0.Length;
			}
			TextRange textRange2 = new TextRange(currentState.paragraph);
			string text;
			if (num2 < num3)
			{
				text = A_0.Substring(num2, num3 - num2);
			}
			else
			{
				text = "";
			}
			textRange2.TextInternal = text;
			paragraphs[paragraphs.Count - 1].TextRanges.Append(textRange2);
			if (currentState.collectRanges)
			{
				collectedRanges.Add(textRange2);
			}
			if (num3 >= A_0.Length)
			{
				break;
			}
			// Each break starts a paragraph that reuses the previous paragraph's properties.
			paragraphs.Append(new TextParagraph(paragraphs[paragraphs.Count - 1].ParagraphProperties));
			num2 = num3 + 1;
			if (num2 < A_0.Length)
			{
				// A CR LF or LF CR pair counts as one break. "\n\n" still yields an empty range
				// between the two breaks.
				if ((A_0[num2 - 1] == '\r' && A_0[num2] == '\n') || (A_0[num2 - 1] == '\n' && A_0[num2] == '\r'))
				{
					num2++;
				}
			}
		}
	}
}
