/*
 * Lays out and draws the text of a shape, and reads and writes its text-frame settings: margins,
 * anchor, wrap, lock, rotation and the flag named Visible. Each draw method first gets a
 * TextLayout. When the render settings carry a source and the text has segments, it builds a fresh
 * layout with the placeholders filled in; otherwise it uses the cached Layout, which UpdateLayout
 * rebuilds only when Version changes. ComputeTransform then rotates and places the text box, the
 * anchor shifts the text inside it, and the layout draws onto a Graphics or a Canvas. Frame
 * settings come from the shape's own property record, then the master shape's record, then a
 * built-in default.
 */
using Spire.Presentation.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text;

internal sealed class TextShape : ShapeBase4, IParagraphHost, IResourceHolder
{
	
	/// <summary>
	/// Cached result of UpdateLayout; it is valid only while LayoutVersion equals Version.
	/// </summary>
	internal TextLayout Layout;
	
	/// <summary>
	/// Text box as fractions of the shape's size and position; (0, 0, 1, 1) means the whole shape,
	/// and AbsoluteBounds scales it.
	/// </summary>
	internal RectangleF Bounds;
	
	internal bool IsDirty;
	
	/// <summary>
	/// Used by Version, Refresh and CheckChangeAllowed; when null, those treat the shape as
	/// standalone.
	/// </summary>
	internal ShapeBase4 ParentShape;
	
	internal TextBodyData BodyContent;
	
	/// <summary>
	/// Version at which Layout was last built; it is compared together with a null check, so the
	/// first UpdateLayout always builds.
	/// </summary>
	private uint LayoutVersion = uint.MaxValue;
	
	internal TextShape(ColorPalette palette) : base(palette)
	{
		this.Bounds = new RectangleF(0f, 0f, 1f, 1f);
		this.Paragraphs.Owner = this;
		this.BodyContent = new TextBodyData();
	}
	
	/// <summary>
	/// Takes the text-properties record from the context's node when the whole chain exists, else
	/// passes null to TextBodyData, then registers the paragraphs with the node's owner.
	/// </summary>
	internal TextShape(ColorPalette palette, RenderContext4 context) : base(palette, context)
	{
		this.Bounds = new RectangleF(0f, 0f, 1f, 1f);
		this.Paragraphs.Owner = this;
		TextPropsRecord record = null;
		if (context != null && context.Service() != null && context.Service().Node() != null)
		{
			DocumentNode node = context.Service().Node();
			record = node.Find(typeof(TextPropsRecord)) as TextPropsRecord;
		}
		this.BodyContent = new TextBodyData(record);
		this.AddToPresentation();
	}
	
	/// <summary>
	/// Returns without drawing for a placeholder whose text has no segments to fill in, or when
	/// BeginRender refuses the shape.
	/// </summary>
	internal override void DrawToImage(Image image, ClipState clip, ArrayList clips, ArrayList transforms, RenderSettings settings)
	{
		bool hasSegments = settings.Source != null && this.Segments != null && this.Segments.Count > 0;
		if (this.IsPlaceholder() && !hasSegments)
		{
			return;
		}
		bool prepared;
		if (!this.BeginRender(settings.State.Resolve(this, clips), ref settings.State, out prepared))
		{
			return;
		}
		Graphics graphics = Graphics.FromImage(image);
		// The shape transform is composed first and the outer clip matrix is appended after it, so
		// the clip applies in the parent's space.
		ClipState transform = this.BuildTransform(transforms);
		SizeF sizeF;
		ClipState clipState = this.ComputeTransform(transform, out sizeF);
		clipState.Multiply(clip, MatrixOrder.Append);
		graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		graphics.Transform = MatrixConverter.ToMatrix(clipState);
		TextLayout textLayout;
		if (hasSegments)
		{
			textLayout = this.CreateLayout(settings.Source, settings.SlideIndex);
		}
		else
		{
			this.UpdateLayout();
			textLayout = this.Layout;
		}
		if (textLayout == null)
		{
			return;
		}
		// Top anchors fall through the switch and keep the offset at (0, 0); for example Middle
		// with a box height of 200 and a layout height of 50 gives y = 75.
		float x = 0f;
		float y = 0f;
		TextAnchor anchor = this.Anchor;
		switch (anchor)
		{
		case TextAnchor.Middle:
			y = (sizeF.Height - textLayout.TotalHeight()) / 2f;
			break;
		case TextAnchor.Bottom:
		case TextAnchor.BottomBaseline:
			y = sizeF.Height - textLayout.TotalHeight();
			break;
		case TextAnchor.TopCentered:
		case TextAnchor.TopCenteredBaseline:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			break;
		case TextAnchor.MiddleCentered:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			y = (sizeF.Height - textLayout.TotalHeight()) / 2f;
			break;
		case TextAnchor.BottomCentered:
		case TextAnchor.BottomCenteredBaseline:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			y = sizeF.Height - textLayout.TotalHeight();
			break;
		}
		// Prepending applies the anchor offset in the text's own unrotated space, before the
		// rotation from ComputeTransform.
		clipState.Translate(x, y, MatrixOrder.Prepend);
		graphics.Transform = MatrixConverter.ToMatrix(clipState);
		textLayout.Draw(graphics, (SolidBrush)null);
		graphics.Dispose();
	}
	
	/// <summary>
	/// Same flow as DrawToImage on a caller's Graphics; the caller's matrix is prepended, the state
	/// is saved and restored around the draw, and the given brush is passed to the layout.
	/// </summary>
	internal void DrawToGraphics(Graphics graphics, ClipState clip, ArrayList transforms, Matrix matrix, SolidBrush brush, RenderSettings settings)
	{
		bool hasSegments = settings.Source != null && this.Segments != null && this.Segments.Count > 0;
		if (this.IsPlaceholder() && !hasSegments)
		{
			return;
		}
		GraphicsState gstate = graphics.Save();
		ClipState transform = this.BuildTransform(transforms);
		SizeF sizeF;
		ClipState clipState = this.ComputeTransform(transform, out sizeF);
		clipState.Multiply(clip, MatrixOrder.Append);
		// Prepended, so the caller's matrix acts on text coordinates before the shape's rotation
		// and placement.
		clipState.Multiply(new ClipState(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.OffsetX, matrix.OffsetY), MatrixOrder.Prepend);
		graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		graphics.Transform = MatrixConverter.ToMatrix(clipState);
		TextLayout textLayout;
		if (hasSegments)
		{
			textLayout = this.CreateLayout(settings.Source, settings.SlideIndex);
		}
		else
		{
			this.UpdateLayout();
			textLayout = this.Layout;
		}
		if (textLayout == null)
		{
			return;
		}
		float x = 0f;
		float y = 0f;
		TextAnchor anchor = this.Anchor;
		switch (anchor)
		{
		case TextAnchor.Middle:
			y = (sizeF.Height - textLayout.TotalHeight()) / 2f;
			break;
		case TextAnchor.Bottom:
		case TextAnchor.BottomBaseline:
			y = sizeF.Height - textLayout.TotalHeight();
			break;
		case TextAnchor.TopCentered:
		case TextAnchor.TopCenteredBaseline:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			break;
		case TextAnchor.MiddleCentered:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			y = (sizeF.Height - textLayout.TotalHeight()) / 2f;
			break;
		case TextAnchor.BottomCentered:
		case TextAnchor.BottomCenteredBaseline:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			y = sizeF.Height - textLayout.TotalHeight();
			break;
		}
		clipState.Translate(x, y, MatrixOrder.Prepend);
		graphics.Transform = MatrixConverter.ToMatrix(clipState);
		textLayout.Draw(graphics, brush);
		graphics.Restore(gstate);
	}
	
	/// <summary>
	/// Canvas version of DrawToGraphics: the clip is not applied, and the canvas's transform is put
	/// back after drawing.
	/// </summary>
	internal void DrawToCanvas(Canvas canvas, ArrayList transforms, Matrix matrix, FillBrush brush, RenderSettings settings)
	{
		bool hasSegments = settings.Source != null && this.Segments != null && this.Segments.Count > 0;
		if (this.IsPlaceholder() && !hasSegments)
		{
			return;
		}
		ClipState previous = canvas.CurrentTransform();
		ClipState transform = this.BuildTransform(transforms);
		SizeF sizeF;
		ClipState clipState = this.ComputeTransform(transform, out sizeF);
		clipState.Multiply(new ClipState(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.OffsetX, matrix.OffsetY), MatrixOrder.Prepend);
		canvas.SetTransform(clipState);
		TextLayout textLayout;
		if (hasSegments)
		{
			textLayout = this.CreateLayout(settings.Source, settings.SlideIndex);
		}
		else
		{
			this.UpdateLayout();
			textLayout = this.Layout;
		}
		if (textLayout == null)
		{
			return;
		}
		float x = 0f;
		float y = 0f;
		TextAnchor anchor = this.Anchor;
		switch (anchor)
		{
		case TextAnchor.Middle:
			y = (sizeF.Height - textLayout.TotalHeight()) / 2f;
			break;
		case TextAnchor.Bottom:
		case TextAnchor.BottomBaseline:
			y = sizeF.Height - textLayout.TotalHeight();
			break;
		case TextAnchor.TopCentered:
		case TextAnchor.TopCenteredBaseline:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			break;
		case TextAnchor.MiddleCentered:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			y = (sizeF.Height - textLayout.TotalHeight()) / 2f;
			break;
		case TextAnchor.BottomCentered:
		case TextAnchor.BottomCenteredBaseline:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			y = sizeF.Height - textLayout.TotalHeight();
			break;
		}
		clipState.Translate(x, y, MatrixOrder.Prepend);
		canvas.SetTransform(clipState);
		textLayout.Draw(canvas, brush);
		canvas.SetTransform(previous);
	}
	
	/// <summary>
	/// Draws with the canvas's current transform replaced, and leaves the text transform set
	/// afterwards; no clip, caller matrix or brush is used.
	/// </summary>
	internal override void DrawContent(Canvas canvas, ArrayList transforms, RenderSettings settings)
	{
		bool hasSegments = settings.Source != null && this.Segments != null && this.Segments.Count > 0;
		if (this.IsPlaceholder() && !hasSegments)
		{
			return;
		}
		ClipState transform = this.BuildTransform(transforms);
		SizeF sizeF;
		ClipState clipState = this.ComputeTransform(transform, out sizeF);
		TextLayout textLayout;
		if (hasSegments)
		{
			textLayout = this.CreateLayout(settings.Source, settings.SlideIndex);
		}
		else
		{
			this.UpdateLayout();
			textLayout = this.Layout;
		}
		if (textLayout == null)
		{
			return;
		}
		float x = 0f;
		float y = 0f;
		TextAnchor anchor = this.Anchor;
		switch (anchor)
		{
		case TextAnchor.Middle:
			y = (sizeF.Height - textLayout.TotalHeight()) / 2f;
			break;
		case TextAnchor.Bottom:
		case TextAnchor.BottomBaseline:
			y = sizeF.Height - textLayout.TotalHeight();
			break;
		case TextAnchor.TopCentered:
		case TextAnchor.TopCenteredBaseline:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			break;
		case TextAnchor.MiddleCentered:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			y = (sizeF.Height - textLayout.TotalHeight()) / 2f;
			break;
		case TextAnchor.BottomCentered:
		case TextAnchor.BottomCenteredBaseline:
			x = (sizeF.Width - textLayout.TotalWidth()) / 2f;
			y = sizeF.Height - textLayout.TotalHeight();
			break;
		}
		clipState.Translate(x, y, MatrixOrder.Prepend);
		canvas.SetTransform(clipState);
		textLayout.Draw(canvas, (FillBrush)null);
	}
	
	/// <summary>
	/// Returns null when the text-node service is missing or inactive, so callers that dereference
	/// it need an active node.
	/// </summary>
	public ParagraphCollection2 Paragraphs
	{
		get
		{
			ParagraphCollection2 result = null;
			DocumentNode node = this.GetDocumentNode();
			if (node != null)
			{
				result = node.ParagraphList();
			}
			return result;
		}
	}
	
	ParagraphCollection2 IParagraphHost.GetParagraphs()
	{
		return this.Paragraphs;
	}
	
	/// <summary>
	/// Clears this shape's paragraphs and adds one new ShapeOwner per source paragraph, in order;
	/// it does nothing without an active node.
	/// </summary>
	internal void LoadParagraphs(ParagraphCollection2 source)
	{
		DocumentNode node = this.GetDocumentNode();
		if (node == null)
		{
			return;
		}
		ParagraphCollection2 paragraphs = node.ParagraphList();
		paragraphs.Clear();
		for (int i = 0; i < source.Count; i++)
		{
			paragraphs.Add(new ShapeOwner(source.GetAt(i)));
		}
	}
	
	/// <summary>
	/// Wraps the node's first content source; it throws when there is no active node or no source.
	/// </summary>
	public TextRange2 Range
	{
		get
		{
			DocumentNode node = this.GetDocumentNode();
			if (node == null || node.Sources.Count < 1)
			{
				throw new MissingElementException(TextLineFormatCollection.GetString("", 11));
			}
			return new TextRange2(this.GetPalette().Document, (ContentSource)node.Sources[0]);
		}
	}
	
	/// <summary>
	/// Builds a new Paragraph wrapper on each call, pairing the body format with the stored
	/// paragraph; the valid range is 0 to Count - 1.
	/// </summary>
	public Paragraph GetParagraphAt(int index)
	{
		if (index < 0 || index >= this.Paragraphs.Count)
		{
			throw new ArgumentOutOfRangeException(TextLineFormatCollection.GetString("", 3), index, TextLineFormatCollection.GetString("", 3));
		}
		return new Paragraph(this.Body.Format(), this.Paragraphs.GetAt(index));
	}
	
	/// <summary>
	/// Throws when there are no paragraphs, because index 0 is then out of range.
	/// </summary>
	internal Paragraph FirstParagraph
	{
		get
		{
			return this.GetParagraphAt(0);
		}
	}
	
	internal string RawText
	{
		get
		{
			DocumentNode node = this.GetDocumentNode();
			if (node != null)
			{
				return node.Text();
			}
			return null;
		}
		set
		{
			// Writes through Paragraphs, which is null without an active node.
			this.Paragraphs.SetText(value);
		}
	}
	
	public string Text
	{
		get
		{
			return this.RawText;
		}
		set
		{
			this.RawText = value;
		}
	}
	
	internal DocumentNode GetDocumentNode()
	{
		TextNodeService service = ((ServiceProvider)this.SourceRecord()).GetService(ServiceKey.TextNode) as TextNodeService;
		if (service != null && service.State().IsActive())
		{
			return service.Node();
		}
		return null;
	}
	
	/// <summary>
	/// Maps character offsets to field values, counting one extra offset after each paragraph as
	/// its break; with paragraphs "ab" and "cd", the first character of the second sits at offset
	/// 3. Returns null rather than an empty map, and builds a new map on each read.
	/// </summary>
	public TextSegments Segments
	{
		get
		{
			TextSegments segments = new TextSegments();
			int offset = 0;
			for (int i = 0; i < this.Paragraphs.Count; i++)
			{
				ShapeOwner paragraph = this.Paragraphs.GetAt(i);
				for (int j = 0; j < paragraph.Runs().Count; j++)
				{
					if (Equality.Test(paragraph.Runs().Get(j).Field(), null))
					{
						segments.Map[offset] = paragraph.Runs().Get(j).Field().Value();
					}
					offset += paragraph.Runs().Get(j).Text().Length;
				}
				offset++;
			}
			if (segments.Count > 0)
			{
				return segments;
			}
			return null;
		}
	}
	
	internal void AddToPresentation()
	{
		DocumentNode node = this.GetDocumentNode();
		if (node != null)
		{
			this.Paragraphs.Register(node.Owner());
		}
	}
	
	internal void RemoveFromPresentation()
	{
		DocumentNode node = this.GetDocumentNode();
		if (node != null)
		{
			this.Paragraphs.Unregister(node.Owner());
		}
	}
	
	/// <summary>
	/// Reads the record at slot id of the context's property table, or null when the context, the
	/// table or a record of that type is absent.
	/// </summary>
	private static FlagsRecord2 GetFlagsRecord(RenderContext4 record, int id)
	{
		if (record != null)
		{
			PropertyTable table = record.Properties();
			if (table != null)
			{
				return table.Items()[id] as FlagsRecord2;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Lookup order is own record, then the master shape's record, then defaultValue.
	/// </summary>
	private uint GetProperty(int id, uint defaultValue)
	{
		FlagsRecord2 record = TextShape.GetFlagsRecord(this.SourceRecord(), id);
		if (record != null)
		{
			return record.Flags;
		}
		ShapeBase4 master = this.GetMasterShape();
		if (master != null)
		{
			FlagsRecord2 masterRecord = TextShape.GetFlagsRecord(master.SourceRecord(), id);
			if (masterRecord != null)
			{
				return masterRecord.Flags;
			}
		}
		return defaultValue;
	}
	
	/// <summary>
	/// Writes only to this shape's own table, never the master's; nothing happens without a source
	/// record or table.
	/// </summary>
	private void SetProperty(int id, uint value)
	{
		if (this.SourceRecord() != null)
		{
			PropertyTable table = this.SourceRecord().Properties();
			if (table != null)
			{
				table.Items()[id] = new FlagsRecord2(id, false, value);
			}
		}
	}
	
	/// <summary>
	/// Stored as an integer scaled by 36000; the default 91440 reads back as 2.54, and the setter
	/// truncates, so 1.5 is stored as 54000.
	/// </summary>
	public double MarginLeft
	{
		get
		{
			return (double)this.GetProperty(129, 91440u) / 36000.0;
		}
		set
		{
			// Values outside 0 to 558 are rejected before anything is stored.
			if (value > 558.0 || value < 0.0)
			{
				throw new ArgumentOutOfRangeException(TextLineFormatCollection.GetString("", 17), TextLineFormatCollection.GetString("", 17));
			}
			this.SetProperty(129, (uint)(value * 36000.0));
			this.MarkChanged();
		}
	}
	
	public double MarginRight
	{
		get
		{
			return (double)this.GetProperty(131, 91440u) / 36000.0;
		}
		set
		{
			if (value > 558.0 || value < 0.0)
			{
				throw new ArgumentOutOfRangeException(TextLineFormatCollection.GetString("", 13), TextLineFormatCollection.GetString("", 13));
			}
			this.SetProperty(131, (uint)(value * 36000.0));
			this.MarkChanged();
		}
	}
	
	public double MarginTop
	{
		get
		{
			// The top and bottom default of 45720 reads back as 1.27, half the left and right
			// default.
			return (double)this.GetProperty(130, 45720u) / 36000.0;
		}
		set
		{
			if (value > 558.0 || value < 0.0)
			{
				throw new ArgumentOutOfRangeException(TextLineFormatCollection.GetString("", 1), TextLineFormatCollection.GetString("", 1));
			}
			this.SetProperty(130, (uint)(value * 36000.0));
			this.MarkChanged();
		}
	}
	
	public double MarginBottom
	{
		get
		{
			return (double)this.GetProperty(132, 45720u) / 36000.0;
		}
		set
		{
			if (value > 558.0 || value < 0.0)
			{
				throw new ArgumentOutOfRangeException(TextLineFormatCollection.GetString("", 8), TextLineFormatCollection.GetString("", 8));
			}
			this.SetProperty(132, (uint)(value * 36000.0));
			this.MarkChanged();
		}
	}
	
	public TextAnchor Anchor
	{
		get
		{
			// A missing property gives 0, the first TextAnchor value, which the draw methods treat
			// as top with no offset.
			return (TextAnchor)this.GetProperty(135, 0u);
		}
		set
		{
			this.SetProperty(135, (uint)value);
			this.MarkChanged();
		}
	}
	
	public bool WordWrap
	{
		get
		{
			// Any stored value other than 2 means wrapping is on, so the default 0 reads as true.
			return this.GetProperty(133, 0u) != 2u;
		}
		set
		{
			this.SetProperty(133, value ? 0u : 2u);
			this.MarkChanged();
		}
	}
	
	public bool Locked
	{
		// Bit 131072 marks the value as explicitly set, and only then is bit 2 read; an own record
		// without that bit falls through to the master's record.
		get
		{
			FlagsRecord2 record = TextShape.GetFlagsRecord(this.SourceRecord(), 191);
			if (record != null && (record.Flags & 131072u) != 0u)
			{
				return (record.Flags & 2u) != 0u;
			}
			ShapeBase4 master = this.GetMasterShape();
			if (master != null)
			{
				FlagsRecord2 masterRecord = TextShape.GetFlagsRecord(master.SourceRecord(), 191);
				if (masterRecord != null && (masterRecord.Flags & 131072u) != 0u)
				{
					return (masterRecord.Flags & 2u) != 0u;
				}
			}
			return false;
		}
		set
		{
			// Always sets the marker bit, so 131074 is locked and 131072 is explicitly unlocked.
			this.SetProperty(191, value ? 131074u : 131072u);
			this.MarkChanged();
		}
	}
	
	public bool Visible
	{
		get
		{
			// Only a stored 1 is true; this flag also swaps the text box's width and height in
			// layout and in ComputeTransform.
			return this.GetProperty(136, 0u) == 1u;
		}
		set
		{
			this.SetProperty(136, value ? 1u : 0u);
			this.MarkChanged();
		}
	}
	
	public Orientation Rotation
	{
		get
		{
			// Quarter turns are stored 0 to 3 and read back as degrees, for example a stored 3
			// reads as 270.
			return (Orientation)((int)this.GetProperty(137, 0u) % 4 * 90);
		}
		set
		{
			// Converts degrees to quarter turns and wraps negatives into 0 to 3; -90 gives r = -1,
			// then r += (1 / 4 + 1) * 4 = 4 to make 3, stored as 3 and read as 270.
			int r = (int)Math.Round((double)((int)value / 90f));
			if (r < 0)
			{
				r += (Math.Abs(r) / 4 + 1) * 4;
			}
			r %= 4;
			this.SetProperty(137, (uint)r);
			this.MarkChanged();
		}
	}
	
	internal RectangleF AbsoluteBounds
	{
		get
		{
			// Scales the fractional Bounds onto the shape; with Left 100, Width 200 and Bounds.X
			// 0.25, X is 150.
			return new RectangleF(this.Left + this.Bounds.X * this.Width, this.Top + this.Bounds.Y * this.Height, this.Bounds.Width * this.Width, this.Bounds.Height * this.Height);
		}
		set
		{
			try
			{
				// A zero width or height is replaced by 1 so the division stays finite.
				int width = this.Width;
				if (width == 0)
				{
					width = 1;
				}
				int height = this.Height;
				if (height == 0)
				{
					height = 1;
				}
				// The numerators are floats, so this divides in floating point even though width
				// and height are int.
				this.Bounds = new RectangleF((value.X - this.Left) / width, (value.Y - this.Top) / height, value.Width / width, value.Height / height);
			}
			catch (Exception ex)
			{
				// On any failure the box is reset to cover the whole shape.
				ErrorLogger.Log(ex);
				this.Bounds = new RectangleF(0f, 0f, 1f, 1f);
			}
		}
	}
	
	internal override PointF[] ConnectionPoints
	{
		get
		{
			return null;
		}
	}
	
	public override TextShape Duplicate(string name)
	{
		// Always throws; this shape type cannot be duplicated.
		throw new MissingElementException(TextLineFormatCollection.GetString("", 15));
	}
	
	/// <summary>
	/// Increments ChangeCount, which feeds Version and so makes the next UpdateLayout rebuild.
	/// </summary>
	internal void MarkChanged()
	{
		this.ChangeCount++;
	}
	
	/// <summary>
	/// Rebuilds Layout only when it is null or Version has moved since the last build; otherwise it
	/// returns at once.
	/// </summary>
	internal void UpdateLayout()
	{
		if (this.Layout != null && this.LayoutVersion == this.Version)
		{
			return;
		}
		this.Layout = null;
		LayoutContext context = this.Host.Document.GetLayoutContext();
		TextStyle style = null;
		float scale = 22.677166f;
		float available;
		// The available width depends on whether the quarter-turn rotation matches the Visible
		// flag: when they match, width is used, otherwise height. With default margins, a box 720
		// wide leaves 720 - 5.08 * 22.677166 = 604.8.
		bool rotated = this.Rotation == Orientation.Rotate90 || this.Rotation == Orientation.Rotate270;
		if (rotated == this.Visible)
		{
			RectangleF bounds = this.AbsoluteBounds;
			available = (float)(bounds.Width - (this.MarginLeft + this.MarginRight) * scale);
		}
		else
		{
			RectangleF bounds = this.AbsoluteBounds;
			available = (float)(bounds.Height - (this.MarginTop + this.MarginBottom) * scale);
		}
		if (context != null)
		{
			style = context.DefaultStyle();
		}
		TextSource3 source = null;
		int index = 0;
		// Only a ShapeGroup host supplies a text source; the slide index becomes the group index
		// shifted by the document's first slide number, minus one.
		if (this.Host is ShapeGroup)
		{
			ShapeGroup group = (ShapeGroup)this.Host;
			source = group.TextSource();
			index = group.Index() + this.GetDocument().Settings().FirstSlideNumber() - 1;
		}
		// When there are no paragraphs, Layout stays null, but LayoutVersion is still updated, so
		// later calls do not retry until Version changes.
		if (this.Paragraphs != null)
		{
			ParagraphCollection2 paragraphs = this.ParagraphsFor(source, index);
			this.Layout = new TextLayout(null, this.GetPalette().Settings(), paragraphs, style, available, this.WordWrap, this.Anchor, this.Body.Format(), this.Range, this.GetTheme().Fonts(), this);
		}
		this.LayoutVersion = this.Version;
	}
	
	/// <summary>
	/// Same width rule as UpdateLayout, but it returns an uncached layout for the given source and
	/// slide, with no range and no host, or null when nothing resolves.
	/// </summary>
	internal TextLayout CreateLayout(TextSource3 source, int slideIndex)
	{
		float a = 0f;
		LayoutContext context = this.Host.Document.GetLayoutContext();
		TextStyle style = null;
		float scale = 22.677166f;
		bool rotated = this.Rotation == Orientation.Rotate90 || this.Rotation == Orientation.Rotate270;
		if (rotated == this.Visible)
		{
			RectangleF rectangleF = this.AbsoluteBounds;
			a = (float)(rectangleF.Width - (this.MarginLeft + this.MarginRight) * scale);
		}
		else
		{
			RectangleF rectangleF = this.AbsoluteBounds;
			a = (float)(rectangleF.Height - (this.MarginTop + this.MarginBottom) * scale);
		}
		if (context != null)
		{
			style = context.DefaultStyle();
		}
		ParagraphCollection2 paragraphs = this.ParagraphsFor(source, slideIndex);
		if (paragraphs != null)
		{
			// Resolved paragraphs are given this shape as owner before layout.
			paragraphs.Owner = this;
			return new TextLayout(null, this.GetPalette().Settings(), paragraphs, style, a, this.WordWrap, this.Anchor, this.Body.Format(), null, this.GetTheme().Fonts(), null);
		}
		return null;
	}
	
	internal float LayoutWidth
	{
		get
		{
			this.UpdateLayout();
			return this.Layout.TotalWidth();
		}
	}
	
	internal float LayoutHeight
	{
		get
		{
			this.UpdateLayout();
			return this.Layout.TotalHeight();
		}
	}
	
	/// <summary>
	/// Margins plus the laid-out text, with the text's width and height swapped by the same rule as
	/// UpdateLayout; height is rounded up, and width is the frame width when wrapping, else the
	/// text width rounded up.
	/// </summary>
	internal SizeF PreferredSize
	{
		get
		{
			this.UpdateLayout();
			double num = 22.67716535433071;
			SizeF result = new SizeF((float)((this.MarginLeft + this.MarginRight) * num), (float)((this.MarginTop + this.MarginBottom) * num));
			bool rotated = this.Rotation == Orientation.Rotate90 || this.Rotation == Orientation.Rotate270;
			if (rotated == this.Visible)
			{
				result.Width += this.Layout.TotalWidth();
				result.Height += this.Layout.TotalHeight();
			}
			else
			{
				result.Width += this.Layout.TotalHeight();
				result.Height += this.Layout.TotalWidth();
			}
			result.Height = (float)Math.Ceiling((double)result.Height);
			float num2 = this.WordWrap ? this.FrameWidth() : ((float)Math.Ceiling((double)result.Width));
			result.Width = num2;
			return result;
		}
	}
	
	public ShapeBase4 Parent
	{
		get
		{
			return this.ParentShape;
		}
	}
	
	/// <summary>
	/// Does nothing for a standalone shape; otherwise the refresh goes to the parent.
	/// </summary>
	internal override void Refresh()
	{
		if (this.ParentShape != null)
		{
			this.ParentShape.Refresh();
		}
	}
	
	/// <summary>
	/// Insets the box by the margins and maps its center, and a point one unit below it, through
	/// the transform. The direction between the two mapped points gives the rotation angle. It
	/// returns a fresh matrix that rotates the box about its own center and moves that center onto
	/// the mapped center, and it outputs the final box size that the anchor offsets are computed
	/// from.
	/// </summary>
	internal ClipState ComputeTransform(ClipState transform, out SizeF size)
	{
		float scale = 22.677166f;
		RectangleF rectangleF = this.AbsoluteBounds;
		rectangleF = new RectangleF(rectangleF.X + (float)this.MarginLeft * scale, rectangleF.Y + (float)this.MarginTop * scale, rectangleF.Width - (float)(this.MarginLeft + this.MarginRight) * scale, rectangleF.Height - (float)(this.MarginTop + this.MarginBottom) * scale);
		float num = (rectangleF.Left + rectangleF.Right) / 2f;
		float num2 = (rectangleF.Top + rectangleF.Bottom) / 2f;
		PointF[] array = new PointF[]
		{
			new PointF(num, num2),
			new PointF(num, num2 + 1f)
		};
		transform.TransformPoints(array);
		float num3 = array[1].X - array[0].X;
		float num4 = array[1].Y - array[0].Y;
		// atan2 of the mapped down vector, in degrees; an untransformed down vector (0, 1) gives
		// 90, and subtracting 90 makes that 0.
		float num5 = (float)(Math.Atan2((double)num4, (double)num3) * 180.0 / 3.1415926535897931);
		num5 -= 90f;
		// With Visible set, the angle gains a quarter turn and the box's width and height swap
		// around its center.
		if (this.Visible)
		{
			num5 += 90f;
			rectangleF = new RectangleF(num - rectangleF.Height / 2f, num2 - rectangleF.Width / 2f, rectangleF.Height, rectangleF.Width);
			num = (rectangleF.Left + rectangleF.Right) / 2f;
			num2 = (rectangleF.Top + rectangleF.Bottom) / 2f;
		}
		// A quarter-turn rotation of 90 or 270 swaps the box again, so with Visible also set the
		// two swaps cancel.
		if (this.Rotation == Orientation.Rotate90 || this.Rotation == Orientation.Rotate270)
		{
			rectangleF = new RectangleF(num - rectangleF.Height / 2f, num2 - rectangleF.Width / 2f, rectangleF.Height, rectangleF.Width);
		}
		num5 += (int)this.Rotation;
		transform = new ClipState();
		transform.RotateAt(num5, new PointF(rectangleF.Width / 2f, rectangleF.Height / 2f), MatrixOrder.Append);
		transform.Translate(array[0].X - rectangleF.Width / 2f, array[0].Y - rectangleF.Height / 2f, MatrixOrder.Append);
		size = rectangleF.Size;
		return transform;
	}
	
	/// <summary>
	/// Sums this shape's change count, the parent's and the body's stamp, so a change to any of
	/// them invalidates the cached Layout; uint addition wraps on overflow.
	/// </summary>
	internal uint Version
	{
		get
		{
			uint parentCount = (this.ParentShape != null) ? this.ParentShape.ChangeCount : 0u;
			return this.ChangeCount + parentCount + this.Body.ChangeStamp();
		}
	}
	
	internal ParagraphCollection2 ParagraphsFor(TextSource3 source, int slideIndex)
	{
		return this.Paragraphs.Resolve(source, slideIndex);
	}
	
	/// <summary>
	/// Returns the live collection when there is nothing to replace; otherwise it copies each
	/// paragraph and substitutes field and segment text at their character offsets.
	/// </summary>
	internal ParagraphCollection2 BuildParagraphs(TextSource3 source, int slideIndex)
	{
		ParagraphCollection2 paragraphs = this.Paragraphs;
		TextSegments segments = this.Segments;
		ArrayList fields = this.GetDocumentNode().Fields();
		if (segments == null && (fields == null || fields.Count <= 0))
		{
			return this.Paragraphs;
		}
		ParagraphCollection2 result = new ParagraphCollection2();
		result.Owner = this.Paragraphs.Owner;
		for (int i = 0; i < paragraphs.Count; i++)
		{
			result.Add(new ShapeOwner(paragraphs.GetAt(i)));
		}
		// SortedList.Add throws on a duplicate key, so a segment and a field at the same offset
		// cannot both be added.
		SortedList sortedList = new SortedList();
		if (segments != null)
		{
			IDictionaryEnumerator enumerator = (IDictionaryEnumerator)segments.GetEnumerator();
			while (enumerator.MoveNext())
			{
				sortedList.Add(enumerator.Key, enumerator.Value);
			}
		}
		if (fields != null && fields.Count > 0)
		{
			foreach (BulletInfo field in fields)
			{
				sortedList.Add(field.Position(), field);
			}
		}
		// Replaces from the highest offset down, so text longer or shorter than one character does
		// not shift offsets that are still to be replaced.
		for (int k = sortedList.Count - 1; k >= 0; k--)
		{
			int position = (int)sortedList.GetKey(k);
			string value = "";
			if (sortedList.GetByIndex(k) is BulletInfo)
			{
				value = ((BulletInfo)sortedList.GetByIndex(k)).Text;
			}
			else
			{
				Spire.Presentation.MetaCharacterType metaCharacterType = (Spire.Presentation.MetaCharacterType)sortedList.GetByIndex(k);
				if (metaCharacterType == Spire.Presentation.MetaCharacterType.SlideNumber)
				{
					StringBuilder stringBuilder = new StringBuilder();
					// Slide number is slideIndex + FirstSlideNumber - 1; slideIndex 1 with a first
					// number of 1 gives "1".
					stringBuilder.Append(slideIndex + this.GetPalette().Settings().FirstSlideNumber() - 1);
					value = stringBuilder.ToString();
				}
				else if (source != null)
				{
					if (metaCharacterType == Spire.Presentation.MetaCharacterType.Header)
					{
						value = source.HeaderText();
					}
					else if (metaCharacterType == Spire.Presentation.MetaCharacterType.Footer)
					{
						value = source.FooterText();
					}
					else if (metaCharacterType == Spire.Presentation.MetaCharacterType.DateTime || metaCharacterType == Spire.Presentation.MetaCharacterType.GenericDateTime)
					{
						value = source.DateText();
					}
				}
			}
			this.ReplaceCharacter(result, position, value);
		}
		return result;
	}
	
	/// <summary>
	/// Walks the runs with the same offset counting as Segments, one extra per paragraph break, and
	/// replaces the single character at position with value in place. Nothing changes if position
	/// lands on a break or past the end.
	/// </summary>
	internal void ReplaceCharacter(ParagraphCollection2 paragraphs, int position, string value)
	{
		int num = 0;
		for (int i = 0; i < paragraphs.Count; i++)
		{
			ShapeOwner paragraph = paragraphs.GetAt(i);
			for (int j = 0; j < paragraph.Runs().Count; j++)
			{
				OwnedElement run = paragraph.Runs().Get(j);
				for (int k = 0; k < run.Text().Length; k++)
				{
					if (num == position)
					{
						StringBuilder stringBuilder = new StringBuilder();
						stringBuilder.Append(run.Text().Substring(0, k));
						stringBuilder.Append(value);
						stringBuilder.Append(run.Text().Substring(k + 1));
						run.SetText(stringBuilder.ToString());
						return;
					}
					num++;
				}
			}
			num++;
		}
	}
	
	/// <summary>
	/// Shrinks the text until PreferredSize fits the shape's height: first by lowering the line
	/// spacing of each paragraph toward 80, then by stepping font sizes down and measuring again.
	/// It returns at once when the text already fits or the shape is locked.
	/// </summary>
	public void ArrangeLines()
	{
		bool unchanged = false;
		SizeF sizeF = this.PreferredSize;
		if (sizeF.Height <= this.Height || this.Locked)
		{
			return;
		}
		int count = this.Paragraphs.Count;
		int[] reducible = new int[count];
		int adjustable = 0;
		for (int p = 0; p < count; p++)
		{
			// Spacing room above 80 per paragraph; spacing below 80 gives 0, and exactly 80 still
			// counts as adjustable with 0 room.
			reducible[p] = this.Paragraphs.GetAt(p).LineSpacing() - 80;
			if (reducible[p] >= 0)
			{
				adjustable++;
			}
			else
			{
				reducible[p] = 0;
			}
		}
		while (true)
		{
			if (adjustable > 0)
			{
				float total = 0f;
				int paragraphIndex = 0;
				// Sums the height each line would lose at full reduction; a line of height 30 in a
				// paragraph with spacing 100 (room 20) loses 6. This relies on layout lines
				// following paragraph order, since paragraphIndex only moves forward.
				for (int lineIndex = 0; lineIndex < this.Layout.Lines.Count; lineIndex++)
				{
					LayoutItem line = (LayoutItem)this.Layout.Lines[lineIndex];
					ShapeOwner owner = line.Source.Paragraph();
					while (!object.ReferenceEquals(this.Paragraphs.GetAt(paragraphIndex), owner))
					{
						paragraphIndex++;
					}
					total += line.Height / 100f * reducible[paragraphIndex];
				}
				// Cuts spacing when full reduction would fit, or when fonts can no longer shrink;
				// each paragraph loses room * excess / total, rounded up by the 0.9 offset.
				if (sizeF.Height - total <= this.Height || unchanged)
				{
					float excess = sizeF.Height - this.Height;
					float factor = excess / total;
					for (int p = 0; p < count; p++)
					{
						ShapeOwner paragraph = this.Paragraphs.GetAt(p);
						paragraph.SetLineSpacing((short)(paragraph.LineSpacing() - (short)(reducible[p] * factor + 0.9f)));
					}
					return;
				}
			}
			else if (unchanged)
			{
				return;
			}
			// Assumed unchanged until some run's size actually moves; a pass where nothing shrinks
			// ends the loop next time.
			unchanged = true;
			foreach (ShapeOwner paragraph in this.Paragraphs)
			{
				foreach (OwnedElement run in paragraph.Runs())
				{
					// Steps down by size band: 106 and up lose a tenth, 80 to 105 lose 8, 54 to 79
					// lose 6, 24 to 53 lose 4, 12 to 23 lose 2, 2 to 11 lose 1, and size 1 stays.
					int fontSize = run.Size();
					if (fontSize >= 54)
					{
						if (fontSize >= 80)
						{
							if (fontSize >= 106)
							{
								fontSize -= fontSize / 10;
							}
							else
							{
								fontSize -= 8;
							}
						}
						else
						{
							fontSize -= 6;
						}
					}
					else if (fontSize >= 24)
					{
						fontSize -= 4;
					}
					else if (fontSize >= 12)
					{
						fontSize -= 2;
					}
					else if (fontSize > 1)
					{
						fontSize--;
					}
					if (run.Size() != fontSize)
					{
						unchanged = false;
					}
					run.SetSize((short)fontSize);
				}
			}
			// Measured again after the font step; the loop stops as soon as the text fits.
			sizeF = this.PreferredSize;
			if (sizeF.Height <= this.Height)
			{
				return;
			}
		}
	}
	
	public TextBodyData Body
	{
		get
		{
			return this.BodyContent;
		}
	}
	
	/// <summary>
	/// Takes the text-properties record from the node. If the node has none but the body already
	/// has one, it makes a new record bound to the node's first source and adds it to that source
	/// unless its first record is an IntegerBox. Whichever record results is attached to the body.
	/// </summary>
	internal void QueueUpdate()
	{
		bool hasRecord = this.BodyContent.HasRecord();
		TextPropsRecord record = null;
		TextNodeService service = ((RenderContext4)this.RawRecord).Service();
		if (service != null && service.Node() != null)
		{
			record = service.Node().Find(typeof(TextPropsRecord)) as TextPropsRecord;
		}
		if (record == null && hasRecord && service != null && service.Node() != null && service.Node().Sources != null && service.Node().Sources.Count > 0)
		{
			ContentSource content = (ContentSource)service.Node().Sources[0];
			record = new TextPropsRecord(this.Host.GetKey(), 4006, 0, TextPropsRecord.ScratchBytes.Length, TextPropsRecord.ScratchBytes, content);
			if (content.Records.Count <= 0 || !(content.Records[0] is IntegerBox))
			{
				content.Records.Add(record);
			}
		}
		if (record != null)
		{
			this.BodyContent.SetRecord(record);
		}
	}
	
	/// <summary>
	/// Resets the Marker of every run in every paragraph to 0.
	/// </summary>
	internal void ClearMarkers()
	{
		ParagraphCollection2 paragraphs = this.Paragraphs;
		for (int i = 0; i < paragraphs.Count; i++)
		{
			ShapeOwner paragraph = paragraphs.GetAt(i);
			for (int j = 0; j < paragraph.Runs().Count; j++)
			{
				OwnedElement run = paragraph.Runs().Get(j);
				run.Marker = 0;
			}
		}
	}
	
	internal override int Left
	{
		get
		{
			return base.Left;
		}
		set
		{
			// Each geometry and font setter goes through CheckChangeAllowed before changing the
			// base value.
			this.CheckChangeAllowed(TextLineFormatCollection.GetString("", 1));
			base.Left = value;
		}
	}
	
	internal override int Top
	{
		get
		{
			return base.Top;
		}
		set
		{
			this.CheckChangeAllowed(TextLineFormatCollection.GetString("", 2));
			base.Top = value;
		}
	}
	
	internal override int Width
	{
		get
		{
			return base.Width;
		}
		set
		{
			this.CheckChangeAllowed(TextLineFormatCollection.GetString("", 4));
			base.Width = value;
		}
	}
	
	internal override int Height
	{
		get
		{
			return base.Height;
		}
		set
		{
			this.CheckChangeAllowed(TextLineFormatCollection.GetString("", 16));
			base.Height = value;
		}
	}
	
	public override bool Bold
	{
		get
		{
			return base.Bold;
		}
		set
		{
			this.CheckChangeAllowed(TextLineFormatCollection.GetString("", 13));
			base.Bold = value;
		}
	}
	
	public override bool Italic
	{
		get
		{
			return base.Italic;
		}
		set
		{
			this.CheckChangeAllowed(TextLineFormatCollection.GetString("", 14));
			base.Italic = value;
		}
	}
	
	public override int FontSize
	{
		get
		{
			return base.FontSize;
		}
		set
		{
			this.CheckChangeAllowed(TextLineFormatCollection.GetString("", 10));
			base.FontSize = value;
		}
	}
	
	/// <summary>
	/// Throws only when the parent's container is owned by a TableGrid that is not editable; in
	/// every other case the change goes ahead.
	/// </summary>
	private void CheckChangeAllowed(string propertyName)
	{
		if (this.ParentShape == null || this.ParentShape.Container == null)
		{
			return;
		}
		if (!(this.ParentShape.Container.Owner is TableGrid))
		{
			return;
		}
		if (!((TableGrid)this.ParentShape.Container.Owner).IsEditable())
		{
			throw new OwnedElementException(string.Format(TextLineFormatCollection.GetString("", 18), propertyName, base.GetType().Name));
		}
	}
	
	TextBodyData IResourceHolder.Body
	{
		get
		{
			return this.BodyContent;
		}
	}
	
	/// <summary>
	/// Looks up the slot in the palette using the node's kind as the defaults when the text service
	/// exists, else DefaultSettings.Standard.
	/// </summary>
	ResourceSlot IResourceHolder.GetResource(short id)
	{
		ColorPalette palette = this.GetPalette();
		DefaultSettings settings = DefaultSettings.Standard;
		TextNodeService service = ((ServiceProvider)this.SourceRecord()).GetService(ServiceKey.TextNode) as TextNodeService;
		if (service != null)
		{
			settings = (DefaultSettings)service.Node().Kind();
		}
		return palette.GetSlot(settings, id);
	}
	
	DefaultSettings IResourceHolder.GetDefaults()
	{
		DefaultSettings settings = DefaultSettings.Standard;
		TextNodeService service = ((ServiceProvider)this.SourceRecord()).GetService(ServiceKey.TextNode) as TextNodeService;
		if (service != null)
		{
			settings = (DefaultSettings)service.Node().Kind();
		}
		return settings;
	}
	
	ColorPalette IResourceHolder.Palette
	{
		get
		{
			return this.GetPalette();
		}
	}
	
	/// <summary>
	/// Routes resource changes into ChangeCount so the cached layout is rebuilt.
	/// </summary>
	void IResourceHolder.NotifyChanged()
	{
		this.MarkChanged();
	}
}
