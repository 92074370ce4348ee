/*
 * Lays out and paints the text of a shape whose paragraphs sit in a client-textbox container
 * record, and exposes its insets, anchor, wrapping, vertical mode, rotation and border bits, which
 * are stored as numbered flag records. The four Render overloads share one path: skip empty text
 * unless meta characters need values, build a text transform from the shape bounds and insets, get
 * a layout (cached by EnsureLayout, or built fresh by CreateLayout when header/footer values
 * apply), shift it by the anchor and paint the lines. Setters write a flag and call NotifyChanged,
 * which raises BaseVersion. GetVersion2 adds that to the parent's version and the undo stamp, and
 * EnsureLayout rebuilds only when the sum moves. Flag getters fall back to the template from
 * CloneWithBorderWidth, then to a default. LayoutLines tightens line spacing and font sizes until
 * the text fits the shape height.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed class TextBoxShape : ShapeRenderer, IRenderable, IElement2
{
	/// <summary>
	/// Cached layout, valid only while layoutVersion equals GetVersion2(); it stays null when the
	/// shape has no text frame.
	/// </summary>
	internal TextLayout Layout;

	/// <summary>
	/// Starts at uint.MaxValue, and Layout starts null, so the first EnsureLayout call always
	/// builds.
	/// </summary>
	private uint layoutVersion = uint.MaxValue;

	/// <summary>
	/// Text rectangle relative to the point from ComputeCenterX/ComputeCenterY, in units of the
	/// rotated width and height; the default maps to a rectangle of exactly that width and height
	/// starting at that point.
	/// </summary>
	internal RectangleF Bounds = new RectangleF(0f, 0f, 1f, 1f);

	internal bool IsDirty;

	/// <summary>
	/// Its BaseVersion is part of GetVersion2, so a change on the parent also invalidates the
	/// cached layout; Invalidate and CheckEditable both go through it.
	/// </summary>
	internal ShapeRenderer Parent;

	/// <summary>
	/// Its stamp feeds GetVersion2 and its changes feed every layout and item this shape creates.
	/// </summary>
	internal UndoTracker Properties;

	internal TextBoxShape(ItemContainer3 container) : base(container)
	{
		// The text frame is told its owner before anything else reads it.
		TextFrame().Owner = this;
		Properties = new UndoTracker();
	}

	internal TextBoxShape(ItemContainer3 container, SlideTiming timing) : base(container, timing)
	{
		TextFrame().Owner = this;
		// Stays null unless every link of the timing → renderer → payload chain exists and holds a
		// ShapeRecord2; the tracker is then built without a record.
		ShapeRecord2 record = null;
		if (timing != null && timing.GetRenderer() != null && timing.GetRenderer().Payload() != null)
		{
			ContainerNode payload = timing.GetRenderer().Payload();
			record = payload.FindChild(typeof(ShapeRecord2)) as ShapeRecord2;
		}
		Properties = new UndoTracker(record);
		// Paragraphs are loaded only after the tracker exists.
		LoadParagraphs();
	}

	internal override void Render(Image image, TransformMatrix transform, ArrayList items, ArrayList transforms, RenderContext2 context)
	{
		// Header/footer context plus at least one meta-character position means the text must be
		// rebuilt with real values, even when IsEmptySequence reports empty.
		bool hasMetaCharacters = context.HeaderFooter != null && GetLines() != null && GetLines().Count > 0;
		if (IsEmptySequence() && !hasMetaCharacters)
		{
			return;
		}
		bool handled;
		// BeginRender can refuse the shape for the current render state, and then nothing is
		// drawn.
		if (!BeginRender(context.State.Resolve(this, items), ref context.State, out handled))
		{
			return;
		}
		Graphics graphics = Graphics.FromImage(image);
		TransformMatrix shapeTransform = GetShapeTransform(transforms);
		SizeF size;
		TransformMatrix textTransform = GetTextTransform(shapeTransform, out size);
		// Appended, so the caller's transform acts after the text's own placement.
		textTransform.Multiply(transform, MatrixOrder.Append);
		graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		graphics.Transform = TransformConverter.ToMatrix(textTransform);
		TextLayout layout;
		if (hasMetaCharacters)
		{
			// Built per call and not cached, because the substituted text depends on the slide
			// index.
			layout = CreateLayout(context.HeaderFooter, context.SlideIndex);
		}
		else
		{
			EnsureLayout();
			layout = Layout;
		}
		if (layout == null)
		{
			return;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		// LineHeight() serves as the layout's width and LastLineEnd() as its height. Example:
		// size.Height 100 and LastLineEnd 40 give offsetY 30 for Middle and 60 for Bottom. Any
		// anchor without a case keeps both offsets at 0.
		switch (TextAnchor())
		{
		case ErrorCode.Middle:
			offsetY = (size.Height - layout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.Bottom:
		case ErrorCode.BottomBaseline:
			offsetY = size.Height - layout.LastLineEnd();
			break;
		case ErrorCode.TopCentered:
		case ErrorCode.TopCenteredBaseline:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			break;
		case ErrorCode.MiddleCentered:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			offsetY = (size.Height - layout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.BottomCentered:
		case ErrorCode.BottomCenteredBaseline:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			offsetY = size.Height - layout.LastLineEnd();
			break;
		}
		// Prepended, so the offset is applied in text-local space before the rotation.
		textTransform.Translate(offsetX, offsetY, MatrixOrder.Prepend);
		graphics.Transform = TransformConverter.ToMatrix(textTransform);
		layout.PaintLines(graphics, null);
		graphics.Dispose();
	}

	/// <summary>
	/// Draws into a caller's Graphics; its state is saved here and restored at the end, so the
	/// caller's transform survives.
	/// </summary>
	internal void Render(Graphics graphics, TransformMatrix transform, ArrayList transforms, Matrix matrix, SolidBrush brush, RenderContext2 context)
	{
		bool hasMetaCharacters = context.HeaderFooter != null && GetLines() != null && GetLines().Count > 0;
		if (IsEmptySequence() && !hasMetaCharacters)
		{
			return;
		}
		GraphicsState state = graphics.Save();
		TransformMatrix shapeTransform = GetShapeTransform(transforms);
		SizeF size;
		TransformMatrix textTransform = GetTextTransform(shapeTransform, out size);
		textTransform.Multiply(transform, MatrixOrder.Append);
		// The supplied matrix is prepended, so points pass through it before the text transform.
		textTransform.Multiply(new TransformMatrix(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.OffsetX, matrix.OffsetY), MatrixOrder.Prepend);
		graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		graphics.Transform = TransformConverter.ToMatrix(textTransform);
		TextLayout layout;
		if (hasMetaCharacters)
		{
			layout = CreateLayout(context.HeaderFooter, context.SlideIndex);
		}
		else
		{
			EnsureLayout();
			layout = Layout;
		}
		if (layout == null)
		{
			return;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		switch (TextAnchor())
		{
		case ErrorCode.Middle:
			offsetY = (size.Height - layout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.Bottom:
		case ErrorCode.BottomBaseline:
			offsetY = size.Height - layout.LastLineEnd();
			break;
		case ErrorCode.TopCentered:
		case ErrorCode.TopCenteredBaseline:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			break;
		case ErrorCode.MiddleCentered:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			offsetY = (size.Height - layout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.BottomCentered:
		case ErrorCode.BottomCenteredBaseline:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			offsetY = size.Height - layout.LastLineEnd();
			break;
		}
		textTransform.Translate(offsetX, offsetY, MatrixOrder.Prepend);
		graphics.Transform = TransformConverter.ToMatrix(textTransform);
		layout.PaintLines(graphics, brush);
		graphics.Restore(state);
	}

	/// <summary>
	/// Draws through a ShapeRenderer3. The renderer's transform is captured first and put back
	/// after painting; no caller transform is multiplied in here.
	/// </summary>
	internal void Render(ShapeRenderer3 renderer, ArrayList transforms, Matrix matrix, ShapeFill fill, RenderContext2 context)
	{
		bool hasMetaCharacters = context.HeaderFooter != null && GetLines() != null && GetLines().Count > 0;
		if (IsEmptySequence() && !hasMetaCharacters)
		{
			return;
		}
		TransformMatrix previousTransform = renderer.GetTransform();
		TransformMatrix shapeTransform = GetShapeTransform(transforms);
		SizeF size;
		TransformMatrix textTransform = GetTextTransform(shapeTransform, out size);
		// Same prepend rule as the Graphics overload: the supplied matrix acts first.
		textTransform.Multiply(new TransformMatrix(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.OffsetX, matrix.OffsetY), MatrixOrder.Prepend);
		renderer.SetTransform(textTransform);
		TextLayout layout;
		if (hasMetaCharacters)
		{
			layout = CreateLayout(context.HeaderFooter, context.SlideIndex);
		}
		else
		{
			EnsureLayout();
			layout = Layout;
		}
		if (layout == null)
		{
			return;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		switch (TextAnchor())
		{
		case ErrorCode.Middle:
			offsetY = (size.Height - layout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.Bottom:
		case ErrorCode.BottomBaseline:
			offsetY = size.Height - layout.LastLineEnd();
			break;
		case ErrorCode.TopCentered:
		case ErrorCode.TopCenteredBaseline:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			break;
		case ErrorCode.MiddleCentered:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			offsetY = (size.Height - layout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.BottomCentered:
		case ErrorCode.BottomCenteredBaseline:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			offsetY = size.Height - layout.LastLineEnd();
			break;
		}
		textTransform.Translate(offsetX, offsetY, MatrixOrder.Prepend);
		renderer.SetTransform(textTransform);
		layout.PaintLines(renderer, fill);
		renderer.SetTransform(previousTransform);
	}

	/// <summary>
	/// Override without an extra matrix, caller transform or fill: only the shape transforms and
	/// the anchor offset place the text.
	/// </summary>
	internal override void Render(ShapeRenderer3 renderer, ArrayList transforms, RenderContext2 context)
	{
		bool hasMetaCharacters = context.HeaderFooter != null && GetLines() != null && GetLines().Count > 0;
		if (IsEmptySequence() && !hasMetaCharacters)
		{
			return;
		}
		TransformMatrix shapeTransform = GetShapeTransform(transforms);
		SizeF size;
		TransformMatrix textTransform = GetTextTransform(shapeTransform, out size);
		TextLayout layout;
		if (hasMetaCharacters)
		{
			layout = CreateLayout(context.HeaderFooter, context.SlideIndex);
		}
		else
		{
			EnsureLayout();
			layout = Layout;
		}
		if (layout == null)
		{
			return;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		switch (TextAnchor())
		{
		case ErrorCode.Middle:
			offsetY = (size.Height - layout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.Bottom:
		case ErrorCode.BottomBaseline:
			offsetY = size.Height - layout.LastLineEnd();
			break;
		case ErrorCode.TopCentered:
		case ErrorCode.TopCenteredBaseline:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			break;
		case ErrorCode.MiddleCentered:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			offsetY = (size.Height - layout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.BottomCentered:
		case ErrorCode.BottomCenteredBaseline:
			offsetX = (size.Width - layout.LineHeight()) / 2f;
			offsetY = size.Height - layout.LastLineEnd();
			break;
		}
		textTransform.Translate(offsetX, offsetY, MatrixOrder.Prepend);
		renderer.SetTransform(textTransform);
		layout.PaintLines(renderer, null);
	}

	/// <summary>
	/// Returns null when the shape has no client-textbox container record.
	/// </summary>
	public PartCollection TextFrame()
	{
		ContainerNode node = GetParagraph();
		if (node == null)
		{
			return null;
		}
		return node.GetTextFrame();
	}

	/// <summary>
	/// Replaces the frame's content by clearing it and appending a new Paragraph built from each
	/// item of value; does nothing when there is no record.
	/// </summary>
	internal void SetTextFrame(PartCollection value)
	{
		ContainerNode node = GetParagraph();
		if (node == null)
		{
			return;
		}
		PartCollection frame = node.GetTextFrame();
		frame.Clear();
		for (int i = 0; i < value.Count; i++)
		{
			frame.Append(new Paragraph(value.ItemAt(i)));
		}
	}

	/// <summary>
	/// Throws ProcessingException when there is no textbox record or it has no children; otherwise
	/// wraps the first child as the view context.
	/// </summary>
	public ViewContext FirstRun()
	{
		ContainerNode node = GetParagraph();
		if (node == null || node.Children.Count < 1)
		{
			throw new ProcessingException(AnimationEffectCollection.b("", 0));
		}
		return new ViewContext(Container().Layout, (ItemContainer2)node.Children[0]);
	}

	/// <summary>
	/// The bound is the current paragraph count, so index 0 on an empty frame throws.
	/// </summary>
	public AnimationFrame GetItem(int index)
	{
		if (index < 0 || index >= TextFrame().Count)
		{
			throw new ArgumentOutOfRangeException(AnimationEffectCollection.b("", 16), index, AnimationEffectCollection.b("", 16));
		}
		return new AnimationFrame(GetProperties().GetChanges(), TextFrame().ItemAt(index));
	}

	internal AnimationFrame FirstItem()
	{
		return GetItem(0);
	}

	internal string GetTextValue()
	{
		ContainerNode node = GetParagraph();
		if (node == null)
		{
			return null;
		}
		return node.GetText();
	}

	internal void SetTextValue(string value)
	{
		TextFrame().Apply(value);
	}

	public string Text3()
	{
		return GetTextValue();
	}

	public void Text2(string value)
	{
		SetTextValue(value);
	}

	/// <summary>
	/// Every text member depends on this lookup; it yields null when the ClientTextbox record is
	/// missing or its header is not a container.
	/// </summary>
	internal ContainerNode GetParagraph()
	{
		EmbeddedDataRecord record = GetParentGroup().FindRecord(ElementCode.ClientTextbox) as EmbeddedDataRecord;
		if (record == null || !record.GetHeader().IsContainer())
		{
			return null;
		}
		return record.Payload();
	}

	/// <summary>
	/// Maps character offsets to meta-character types, keyed at the start of each run that has
	/// effects. Offsets add each run's text length plus one per paragraph. Example: paragraphs "ab"
	/// and "c", with effects on "c": the first paragraph moves the offset to 2, the separator makes
	/// it 3, so key 3 is stored. Returns null when nothing was found.
	/// </summary>
	public WrappedCollection GetLines()
	{
		WrappedCollection lines = new WrappedCollection();
		int offset = 0;
		for (int i = 0; i < TextFrame().Count; i++)
		{
			Paragraph paragraph = TextFrame().ItemAt(i);
			for (int j = 0; j < paragraph.Runs().Count; j++)
			{
				if (paragraph.Runs().ItemAt(j).Effects() != null)
				{
					lines.entries[offset] = paragraph.Runs().ItemAt(j).Effects().CharacterType();
				}
				offset += paragraph.Runs().ItemAt(j).Name().Length;
			}
			offset++;
		}
		if (lines.Count <= 0)
		{
			return null;
		}
		return lines;
	}

	/// <summary>
	/// Applies the record's stored text data to the frame; SaveParagraphs appends it instead.
	/// </summary>
	internal void LoadParagraphs()
	{
		ContainerNode node = GetParagraph();
		if (node != null)
		{
			TextFrame().Apply(node.GetTextData());
		}
	}

	internal void SaveParagraphs()
	{
		ContainerNode node = GetParagraph();
		if (node != null)
		{
			TextFrame().Append(node.GetTextData());
		}
	}

	/// <summary>
	/// Looks up the entry with number id in the slide record list of the given timing; null when
	/// the timing or list is missing or the entry is not a FlagRecord.
	/// </summary>
	private static FlagRecord GetFlagRecord(SlideTiming timing, int id)
	{
		if (timing == null)
		{
			return null;
		}
		RecordList records = timing.GetSlide();
		if (records == null)
		{
			return null;
		}
		return records.GetRecords()[id] as FlagRecord;
	}

	/// <summary>
	/// Lookup order: this shape's own group, then the template from CloneWithBorderWidth, then
	/// defaultValue.
	/// </summary>
	private uint GetFlag(int id, uint defaultValue)
	{
		FlagRecord record = GetFlagRecord(GetParentGroup(), id);
		if (record != null)
		{
			return record.Flags();
		}
		ShapeRenderer template = CloneWithBorderWidth();
		if (template == null)
		{
			return defaultValue;
		}
		record = GetFlagRecord(template.GetParentGroup(), id);
		if (record == null)
		{
			return defaultValue;
		}
		return record.Flags();
	}

	/// <summary>
	/// Writes only to this shape's own group and replaces any entry with the same id; does nothing
	/// when the group or list is missing.
	/// </summary>
	private void SetFlag(int id, uint value)
	{
		if (GetParentGroup() == null)
		{
			return;
		}
		RecordList records = GetParentGroup().GetSlide();
		if (records == null)
		{
			return;
		}
		records.GetRecords()[id] = new FlagRecord(id, false, value);
	}

	/// <summary>
	/// Stored flags are divided by 36000; the defaults give 91440 / 36000 = 2.54 for left/right and
	/// 45720 / 36000 = 1.27 for top/bottom.
	/// </summary>
	public double LeftInset()
	{
		return (double)GetFlag(129, 91440u) / 36000.0;
	}

	/// <summary>
	/// Accepts 0 to 558. The stored value is value * 36000, truncated by the cast: 1.5 becomes
	/// 54000. The version is raised even when SetFlag had nowhere to write.
	/// </summary>
	public void LeftInset(double value)
	{
		if (value < 0.0 || value > 558.0)
		{
			throw new ArgumentOutOfRangeException(AnimationEffectCollection.b("", 7), AnimationEffectCollection.b("", 7));
		}
		SetFlag(129, (uint)(value * 36000.0));
		NotifyChanged();
	}

	public double RightInset()
	{
		return (double)GetFlag(131, 91440u) / 36000.0;
	}

	public void RightInset(double value)
	{
		if (value < 0.0 || value > 558.0)
		{
			throw new ArgumentOutOfRangeException(AnimationEffectCollection.b("", 14), AnimationEffectCollection.b("", 14));
		}
		SetFlag(131, (uint)(value * 36000.0));
		NotifyChanged();
	}

	public double TopInset()
	{
		return (double)GetFlag(130, 45720u) / 36000.0;
	}

	public void TopInset(double value)
	{
		if (value < 0.0 || value > 558.0)
		{
			throw new ArgumentOutOfRangeException(AnimationEffectCollection.b("", 3), AnimationEffectCollection.b("", 3));
		}
		SetFlag(130, (uint)(value * 36000.0));
		NotifyChanged();
	}

	public double BottomInset()
	{
		return (double)GetFlag(132, 45720u) / 36000.0;
	}

	public void BottomInset(double value)
	{
		if (value < 0.0 || value > 558.0)
		{
			throw new ArgumentOutOfRangeException(AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19));
		}
		SetFlag(132, (uint)(value * 36000.0));
		NotifyChanged();
	}

	/// <summary>
	/// A missing flag gives the enum value 0.
	/// </summary>
	public ErrorCode TextAnchor()
	{
		return (ErrorCode)GetFlag(135, 0u);
	}

	public void TextAnchor(ErrorCode value)
	{
		SetFlag(135, (uint)value);
		NotifyChanged();
	}

	/// <summary>
	/// Only a stored 2 turns wrapping off; any other value, including a missing flag, means on.
	/// </summary>
	public bool WordWrap()
	{
		return GetFlag(133, 0u) != 2;
	}

	public void WordWrap(bool value)
	{
		SetFlag(133, (value ? 0u : 2u));
		NotifyChanged();
	}

	/// <summary>
	/// Bit 0x20000 marks bit 2 as meaningful. When the own record lacks the marker, the template's
	/// record decides, and without a marked record anywhere the result is false.
	/// </summary>
	public bool HasFill()
	{
		FlagRecord record = GetFlagRecord(GetParentGroup(), 191);
		if (record != null && (record.Flags() & 0x20000) != 0)
		{
			return (record.Flags() & 2) != 0;
		}
		ShapeRenderer template = CloneWithBorderWidth();
		if (template == null)
		{
			return false;
		}
		record = GetFlagRecord(template.GetParentGroup(), 191);
		if (record == null || (record.Flags() & 0x20000) == 0)
		{
			return false;
		}
		return (record.Flags() & 2) != 0;
	}

	public void ShowBorder(bool value)
	{
		// 131074 is 0x20002 and 131072 is 0x20000: both set the marker bit that HasFill checks,
		// and only bit 2 differs.
		SetFlag(191, (uint)(value ? 131074 : 131072));
		NotifyChanged();
	}

	/// <summary>
	/// True only for a stored 1.
	/// </summary>
	public bool IsVertical()
	{
		return GetFlag(136, 0u) == 1;
	}

	public void IsVertical(bool value)
	{
		SetFlag(136, (uint)(value ? 1 : 0));
		NotifyChanged();
	}

	/// <summary>
	/// Stored as quarter turns: a stored 5 gives 5 % 4 = 1, so 90 degrees.
	/// </summary>
	public RotationAngle Rotation()
	{
		return (RotationAngle)((int)GetFlag(137, 0u) % 4 * 90);
	}

	public void Rotation(RotationAngle value)
	{
		// Rounds to the nearest quarter turn with Math.Round's to-even rule, so 45 degrees (0.5)
		// becomes 0.
		int quarter = (int)Math.Round((int)value / 90f);
		if (quarter < 0)
		{
			// Lifts negatives into range: -450 gives -5, adds (5 / 4 + 1) * 4 = 8, giving 3, which
			// is 270 degrees.
			quarter += (Math.Abs(quarter) / 4 + 1) * 4;
		}
		quarter %= 4;
		SetFlag(137, (uint)quarter);
		NotifyChanged();
	}

	/// <summary>
	/// Turns the relative Bounds into absolute coordinates with the current centre and rotated
	/// size.
	/// </summary>
	internal RectangleF ShapeBounds()
	{
		return new RectangleF(ComputeCenterX() + Bounds.X * (float)ComputeRotatedWidth(), ComputeCenterY() + Bounds.Y * (float)ComputeRotatedHeight(), Bounds.Width * (float)ComputeRotatedWidth(), Bounds.Height * (float)ComputeRotatedHeight());
	}

	/// <summary>
	/// Inverse of ShapeBounds(). A zero width or height counts as 1 so the division cannot fail. On
	/// any exception it logs and falls back to the default rectangle.
	/// </summary>
	internal void ShapeBounds(RectangleF rect)
	{
		try
		{
			int width = ComputeRotatedWidth();
			if (width == 0)
			{
				width = 1;
			}
			int height = ComputeRotatedHeight();
			if (height == 0)
			{
				height = 1;
			}
			Bounds = new RectangleF((rect.X - (float)ComputeCenterX()) / (float)width, (rect.Y - (float)ComputeCenterY()) / (float)height, rect.Width / (float)width, rect.Height / (float)height);
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
			Bounds = new RectangleF(0f, 0f, 1f, 1f);
		}
	}

	/// <summary>
	/// A text box reports no corner points of its own.
	/// </summary>
	internal override PointF[] CornerPoints()
	{
		return null;
	}

	/// <summary>
	/// Always throws: text cannot be loaded into this shape this way.
	/// </summary>
	public override TextBoxShape LoadTextContent(string text)
	{
		throw new ProcessingException(AnimationEffectCollection.b("", 1));
	}

	/// <summary>
	/// Raising BaseVersion changes GetVersion2, which makes the next EnsureLayout rebuild.
	/// </summary>
	internal void NotifyChanged()
	{
		BaseVersion++;
	}

	/// <summary>
	/// Rebuilds only when there is no layout or the version has moved.
	/// </summary>
	internal void EnsureLayout()
	{
		if (Layout != null && layoutVersion == GetVersion2())
		{
			return;
		}
		Layout = null;
		LayoutOptions options = Document.Layout.GetLayoutOptions();
		ValueRecordContainer values = null;
		float scale = 22.677166f;
		// When sideways equals IsVertical(), the text runs along the shape width; otherwise it
		// runs along the height and the top/bottom insets apply. Example: width 1000 with both
		// side insets at 2.54 gives 1000 - 5.08 * 22.677166, about 884.8.
		bool sideways = Rotation() == RotationAngle.Angle90 || Rotation() == RotationAngle.Angle270;
		float width;
		if (sideways == IsVertical())
		{
			RectangleF rectangle = ShapeBounds();
			width = (float)(rectangle.Width - (LeftInset() + RightInset()) * scale);
		}
		else
		{
			RectangleF rectangle = ShapeBounds();
			width = (float)(rectangle.Height - (TopInset() + BottomInset()) * scale);
		}
		if (options != null)
		{
			values = options.GetValueRecords();
		}
		ListSyncer headerFooter = null;
		int slideNumber = 0;
		if (Document is Slide2)
		{
			Slide2 slide = (Slide2)Document;
			headerFooter = slide.Context2();
			// The slide number passed on is CountImages() plus the first slide number, minus 1.
			slideNumber = slide.CountImages() + OwnerContainer().GetContext().FirstSlideNumber() - 1;
		}
		// With no text frame, Layout stays null but the version is still recorded, so no rebuild
		// happens until something changes.
		if (TextFrame() != null)
		{
			PartCollection frame = BuildFrame(headerFooter, slideNumber);
			Layout = new TextLayout(null, Container().GetContext(), frame, values, width, WordWrap(), TextAnchor(), GetProperties().GetChanges(), FirstRun(), GetGeometry().GetOutline(), this);
		}
		layoutVersion = GetVersion2();
	}

	/// <summary>
	/// Same width rule as EnsureLayout, but the result is neither cached nor tied to FirstRun or
	/// this shape as owner. Returns null when the frame cannot be built.
	/// </summary>
	internal TextLayout CreateLayout(ListSyncer headerFooter, int slideNumber)
	{
		LayoutOptions options = Document.Layout.GetLayoutOptions();
		ValueRecordContainer values = null;
		float scale = 22.677166f;
		bool sideways = Rotation() == RotationAngle.Angle90 || Rotation() == RotationAngle.Angle270;
		float width;
		if (sideways == IsVertical())
		{
			RectangleF rectangle = ShapeBounds();
			width = (float)(rectangle.Width - (LeftInset() + RightInset()) * scale);
		}
		else
		{
			RectangleF rectangle = ShapeBounds();
			width = (float)(rectangle.Height - (TopInset() + BottomInset()) * scale);
		}
		if (options != null)
		{
			values = options.GetValueRecords();
		}
		PartCollection frame = BuildFrame(headerFooter, slideNumber);
		if (frame == null)
		{
			return null;
		}
		frame.Owner = this;
		return new TextLayout(null, Container().GetContext(), frame, values, width, WordWrap(), TextAnchor(), GetProperties().GetChanges(), null, GetGeometry().GetOutline(), null);
	}

	/// <summary>
	/// Reports the layout's LineHeight(), which the anchor code also uses as the text width.
	/// </summary>
	internal float LayoutWidth()
	{
		EnsureLayout();
		return Layout.LineHeight();
	}

	internal float LayoutHeight()
	{
		EnsureLayout();
		return Layout.LastLineEnd();
	}

	/// <summary>
	/// Insets (scaled by the same factor as the layout width) plus the text extent. The extents
	/// swap axes in the same case where EnsureLayout measures along the height.
	/// </summary>
	internal SizeF GetLayoutSize()
	{
		EnsureLayout();
		double num = 22.67716535433071;
		SizeF result = new SizeF((float)((LeftInset() + RightInset()) * num), (float)((TopInset() + BottomInset()) * num));
		bool sideways = Rotation() == RotationAngle.Angle90 || Rotation() == RotationAngle.Angle270;
		if (sideways == IsVertical())
		{
			result.Width += Layout.LineHeight();
			result.Height += Layout.LastLineEnd();
		}
		else
		{
			result.Width += Layout.LastLineEnd();
			result.Height += Layout.LineHeight();
		}
		// Height is rounded up to a whole unit.
		result.Height = (float)Math.Ceiling(result.Height);
		float width;
		// When wrapping, the width is the shape's rotated width; otherwise it is the rounded-up
		// content width.
		if (WordWrap())
		{
			width = GetRotatedWidth();
		}
		else
		{
			width = (float)Math.Ceiling(result.Width);
		}
		result.Width = width;
		return result;
	}

	public ShapeRenderer GetParent()
	{
		return Parent;
	}

	/// <summary>
	/// A text box has no display state of its own here; invalidation goes to the parent, if any.
	/// </summary>
	internal override void Invalidate()
	{
		if (Parent != null)
		{
			Parent.Invalidate();
		}
	}

	/// <summary>
	/// Places the inset text rectangle on the page, using the transform only for its rotation and
	/// where the centre lands. Two points, the centre and one unit below it, are transformed; under
	/// the identity the vector is (0, 1), atan2 gives 90 degrees, and subtracting 90 gives 0.
	/// </summary>
	internal TransformMatrix GetTextTransform(TransformMatrix transform, out SizeF size)
	{
		float scale = 22.677166f;
		RectangleF rectangleF = ShapeBounds();
		rectangleF = new RectangleF(rectangleF.X + (float)LeftInset() * scale, rectangleF.Y + (float)TopInset() * scale, rectangleF.Width - (float)(LeftInset() + RightInset()) * scale, rectangleF.Height - (float)(TopInset() + BottomInset()) * scale);
		float centerX = (rectangleF.Left + rectangleF.Right) / 2f;
		float centerY = (rectangleF.Top + rectangleF.Bottom) / 2f;
		PointF[] points = new PointF[2]
		{
			new PointF(centerX, centerY),
			new PointF(centerX, centerY + 1f)
		};
		transform.TransformPoints(points);
		float dx = points[1].X - points[0].X;
		float dy = points[1].Y - points[0].Y;
		float angle = (float)(Math.Atan2(dy, dx) * 180.0 / Math.PI);
		angle -= 90f;
		// Vertical text adds a quarter turn and swaps width and height around the centre.
		if (IsVertical())
		{
			angle += 90f;
			rectangleF = new RectangleF(centerX - rectangleF.Height / 2f, centerY - rectangleF.Width / 2f, rectangleF.Height, rectangleF.Width);
			centerX = (rectangleF.Left + rectangleF.Right) / 2f;
			centerY = (rectangleF.Top + rectangleF.Bottom) / 2f;
		}
		// A 90 or 270 rotation swaps the axes again, so vertical text rotated 90 ends with its
		// original dimensions.
		if (Rotation() == RotationAngle.Angle90 || Rotation() == RotationAngle.Angle270)
		{
			rectangleF = new RectangleF(centerX - rectangleF.Height / 2f, centerY - rectangleF.Width / 2f, rectangleF.Height, rectangleF.Width);
		}
		angle += (int)Rotation();
		transform = new TransformMatrix();
		// Rotates about the rectangle's own centre in local space, then moves that centre onto the
		// transformed centre; size returns the final rectangle for the anchor offsets.
		transform.RotateAt(angle, new PointF(rectangleF.Width / 2f, rectangleF.Height / 2f), MatrixOrder.Append);
		transform.Translate(points[0].X - rectangleF.Width / 2f, points[0].Y - rectangleF.Height / 2f, MatrixOrder.Append);
		size = rectangleF.Size;
		return transform;
	}

	/// <summary>
	/// Sum of this shape's version, the parent's version (0 without a parent) and the undo stamp; a
	/// rise in any one changes it.
	/// </summary>
	internal uint GetVersion2()
	{
		return BaseVersion + ((Parent != null) ? Parent.BaseVersion : 0u) + GetProperties().GetStamp();
	}

	/// <summary>
	/// Delegates building to the text frame, passing the header/footer source and slide number.
	/// </summary>
	internal PartCollection BuildFrame(ListSyncer headerFooter, int slideNumber)
	{
		TextFrame();
		return TextFrame().Apply(headerFooter, slideNumber);
	}

	/// <summary>
	/// Returns the original frame when there are neither meta characters nor fields; otherwise
	/// works on a copy of its paragraphs.
	/// </summary>
	internal PartCollection BuildParagraphs(ListSyncer headerFooter, int slideNumber)
	{
		PartCollection source = TextFrame();
		WrappedCollection lines = GetLines();
		ArrayList fields = GetParagraph().GetMetaCharacters();
		if (lines == null && (fields == null || fields.Count <= 0))
		{
			return TextFrame();
		}
		PartCollection result = new PartCollection();
		result.Owner = TextFrame().Owner;
		for (int i = 0; i < source.Count; i++)
		{
			result.Append(new Paragraph(source.ItemAt(i)));
		}
		// SortedList.Add throws when a field shares an offset with a meta character or another
		// field.
		SortedList positions = new SortedList();
		if (lines != null)
		{
			IDictionaryEnumerator enumerator = (IDictionaryEnumerator)lines.GetEnumerator();
			while (enumerator.MoveNext())
			{
				positions.Add(enumerator.Key, enumerator.Value);
			}
		}
		if (fields != null && fields.Count > 0)
		{
			foreach (PrefixedString field in fields)
			{
				positions.Add(field.PayloadLength(), field);
			}
		}
		// Replaces from the highest offset down, so a longer value cannot shift offsets still to
		// be handled: with keys 3 and 10, handling 3 first with "12" would move 10 to 11.
		for (int index = positions.Count - 1; index >= 0; index--)
		{
			int position = (int)positions.GetKey(index);
			string text = "";
			if (positions.GetByIndex(index) is PrefixedString)
			{
				text = ((PrefixedString)positions.GetByIndex(index)).CleanText;
			}
			else
			{
				MetaCharacterType metaCharacterType = (MetaCharacterType)positions.GetByIndex(index);
				if (metaCharacterType == MetaCharacterType.SlideNumber)
				{
					StringBuilder stringBuilder = new StringBuilder();
					// Example: slideNumber 3 with first slide number 1 gives "3".
					stringBuilder.Append(slideNumber + Container().GetContext().FirstSlideNumber() - 1);
					text = stringBuilder.ToString();
				}
				else if (headerFooter != null)
				{
					if (metaCharacterType == MetaCharacterType.Header)
					{
						text = headerFooter.Title();
					}
					else if (metaCharacterType == MetaCharacterType.Footer)
					{
						text = headerFooter.Caption();
					}
					else if (metaCharacterType == MetaCharacterType.DateTime || metaCharacterType == MetaCharacterType.GenericDateTime)
					{
						text = headerFooter.DateText();
					}
				}
			}
			// Header, footer and date types without a headerFooter source are replaced by an empty
			// string, which deletes the character.
			ReplaceMetaCharacter(result, position, text);
		}
		return result;
	}

	/// <summary>
	/// Walks characters with the same offset scheme as GetLines, one extra per paragraph. It
	/// replaces the single character at index with text and stops. An index beyond the text changes
	/// nothing.
	/// </summary>
	internal void ReplaceMetaCharacter(PartCollection frame, int index, string text)
	{
		int position = 0;
		for (int i = 0; i < frame.Count; i++)
		{
			Paragraph paragraph = frame.ItemAt(i);
			for (int j = 0; j < paragraph.Runs().Count; j++)
			{
				ShapeStyle4 run = paragraph.Runs().ItemAt(j);
				for (int k = 0; k < run.Name().Length; k++)
				{
					if (position == index)
					{
						StringBuilder stringBuilder = new StringBuilder();
						stringBuilder.Append(run.Name().Substring(0, k));
						stringBuilder.Append(text);
						stringBuilder.Append(run.Name().Substring(k + 1));
						run.Name(stringBuilder.ToString());
						return;
					}
					position++;
				}
			}
			position++;
		}
	}

	/// <summary>
	/// Fits overflowing text into the shape height. It returns at once when the text already fits
	/// or HasFill() is set.
	/// </summary>
	public void LayoutLines()
	{
		bool unchanged = false;
		SizeF sizeF = GetLayoutSize();
		if (sizeF.Height <= ComputeRotatedHeight())
		{
			return;
		}
		if (HasFill())
		{
			return;
		}
		int count = TextFrame().Count;
		int[] extraSpacing = new int[count];
		int reducible = 0;
		for (int i = 0; i < count; i++)
		{
			// The spacing above 80 percent can be removed. Paragraphs below 80 get 0 and are not
			// counted as reducible; paragraphs at exactly 80 are counted.
			extraSpacing[i] = TextFrame().ItemAt(i).LineSpacingPercent() - 80;
			if (extraSpacing[i] >= 0)
			{
				reducible++;
			}
			else
			{
				extraSpacing[i] = 0;
			}
		}
		while (true)
		{
			if (reducible > 0)
			{
				float total = 0f;
				int paragraphIndex = 0;
				int lineIndex = 0;
				// Layout lines are expected in paragraph order: paragraphIndex moves forward until
				// it matches the paragraph of the current line.
				while (lineIndex < Layout.Lines.Count)
				{
					TextSegment line = (TextSegment)Layout.Lines[lineIndex];
					Paragraph paragraph = line.StartCursor.CurrentParagraph();
					if (!ReferenceEquals(TextFrame().ItemAt(paragraphIndex), paragraph))
					{
						paragraphIndex++;
						continue;
					}
					// Each line's spacing, scaled by its paragraph's removable share, adds to the
					// height that cutting spacing could save.
					total += line.Spacing / 100f * extraSpacing[paragraphIndex];
					lineIndex++;
				}
				// Spacing is cut when that is enough, or when the last font pass changed nothing.
				if (sizeF.Height - total <= ComputeRotatedHeight() || unchanged)
				{
					float overflow = sizeF.Height - ComputeRotatedHeight();
					// Each paragraph loses its share scaled by overflow / total. Example: overflow
					// 30 and total 60 give 0.5; at 100 percent, extra 20 gives (short)(10 + 0.9) =
					// 10, so spacing becomes 90.
					float ratio = overflow / total;
					for (int i = 0; i < count; i++)
					{
						Paragraph paragraph = TextFrame().ItemAt(i);
						paragraph.LineSpacingPercent((short)(paragraph.LineSpacingPercent() - (short)(extraSpacing[i] * ratio + 0.9f)));
					}
					return;
				}
			}
			else if (unchanged)
			{
				// No reducible spacing and fonts can shrink no further: stop.
				return;
			}
			unchanged = true;
			foreach (Paragraph paragraph in TextFrame())
			{
				foreach (ShapeStyle4 run in paragraph.Runs())
				{
					// The value from Rotation() is stepped down. From 106 up it loses a tenth, 80
					// to 105 lose 8, 54 to 79 lose 6, 24 to 53 lose 4, 12 to 23 lose 2, 2 to 11
					// lose 1, and 1 or less is kept.
					int fontSize = run.Rotation();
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
					if (run.Rotation() != fontSize)
					{
						// One changed run is enough for the loop to try another pass.
						unchanged = false;
					}
					run.Rotation((short)fontSize);
				}
			}
			// Measures again after shrinking; a fit ends the loop.
			sizeF = GetLayoutSize();
			if (sizeF.Height <= ComputeRotatedHeight())
			{
				return;
			}
		}
	}

	public UndoTracker GetProperties()
	{
		return Properties;
	}

	/// <summary>
	/// Makes sure the undo tracker has a ShapeRecord2 to save into. One is created from the default
	/// data only when none exists, changes are pending and the payload has a first child.
	/// </summary>
	internal void EnsureDefaults()
	{
		bool pending = Properties.HasPending();
		ShapeRecord2 record = null;
		EmbeddedDataRecord data = ((SlideTiming)Source).GetRenderer();
		if (data != null && data.Payload() != null)
		{
			record = data.Payload().FindChild(typeof(ShapeRecord2)) as ShapeRecord2;
		}
		if (record == null && pending && data != null && data.Payload() != null && data.Payload().Children != null && data.Payload().Children.Count > 0)
		{
			ItemContainer2 container = (ItemContainer2)data.Payload().Children[0];
			record = new ShapeRecord2(Document.GetOwner(), 4006, 0, ShapeRecord2.DefaultData.Length, ShapeRecord2.DefaultData, container);
			// The new record is not added when the first entry is a CounterRecord2, but it is
			// still passed to SaveState below.
			if (container.Entries.Count <= 0 || !(container.Entries[0] is CounterRecord2))
			{
				container.Entries.Add(record);
			}
		}
		if (record != null)
		{
			Properties.SaveState(record);
		}
	}

	/// <summary>
	/// Clears pendingFlags on every run of every paragraph.
	/// </summary>
	internal void ClearRuns()
	{
		PartCollection frame = TextFrame();
		for (int i = 0; i < frame.Count; i++)
		{
			Paragraph paragraph = frame.ItemAt(i);
			for (int j = 0; j < paragraph.Runs().Count; j++)
			{
				ShapeStyle4 run = paragraph.Runs().ItemAt(j);
				run.pendingFlags = 0;
			}
		}
	}

	/// <summary>
	/// The getters below delegate unchanged; each setter override runs CheckEditable first, so it
	/// throws before any base state changes.
	/// </summary>
	internal override int ComputeCenterX()
	{
		return base.ComputeCenterX();
	}

	internal override void ApplyCenterX(int value)
	{
		CheckEditable(AnimationEffectCollection.b("", 9));
		base.ApplyCenterX(value);
	}

	internal override int ComputeCenterY()
	{
		return base.ComputeCenterY();
	}

	internal override void SetRightPadding(int value)
	{
		CheckEditable(AnimationEffectCollection.b("", 13));
		base.SetRightPadding(value);
	}

	internal override int ComputeRotatedWidth()
	{
		return base.ComputeRotatedWidth();
	}

	internal override void ApplyRotatedWidth(int value)
	{
		CheckEditable(AnimationEffectCollection.b("", 5));
		base.ApplyRotatedWidth(value);
	}

	internal override int ComputeRotatedHeight()
	{
		return base.ComputeRotatedHeight();
	}

	internal override void ApplyRotatedHeight(int value)
	{
		CheckEditable(AnimationEffectCollection.b("", 9));
		base.ApplyRotatedHeight(value);
	}

	public override bool IsLoaded()
	{
		return base.IsLoaded();
	}

	public override void SetLoaded(bool value)
	{
		CheckEditable(AnimationEffectCollection.b("", 11));
		base.SetLoaded(value);
	}

	public override bool IsVisible()
	{
		return base.IsVisible();
	}

	public override void SetSelected(bool value)
	{
		CheckEditable(AnimationEffectCollection.b("", 11));
		base.SetSelected(value);
	}

	public override int GetColumnCount()
	{
		return base.GetColumnCount();
	}

	public override void SetColumnCount(int value)
	{
		CheckEditable(AnimationEffectCollection.b("", 8));
		base.SetColumnCount(value);
	}

	/// <summary>
	/// Throws ReadException when the parent's fill holds a PictureFill2 that is not editable; the
	/// message names the property label and the runtime type. Parent must be set.
	/// </summary>
	private void CheckEditable(string propertyName)
	{
		if (Parent.Fill != null && Parent.Fill.FillData is PictureFill2 && !((PictureFill2)Parent.Fill.FillData).IsEditable())
		{
			throw new ReadException(string.Format(AnimationEffectCollection.b("", 8), propertyName, GetType().Name));
		}
	}

	UndoTracker IElement2.GetUndoTracker()
	{
		return Properties;
	}

	/// <summary>
	/// The kind comes from the client-textbox payload and defaults to Other; the container then
	/// resolves the attribute for that kind.
	/// </summary>
	AttributeValue IElement2.GetAttribute(short id)
	{
		ItemContainer3 container = Container();
		ItemKind3 kind = ItemKind3.Other;
		EmbeddedDataRecord record = GetParentGroup().FindRecord(ElementCode.ClientTextbox) as EmbeddedDataRecord;
		if (record != null)
		{
			kind = (ItemKind3)record.Payload().GetKind();
		}
		return container.GetAttribute(kind, id);
	}

	ItemKind3 IElement2.GetKind()
	{
		ItemKind3 result = ItemKind3.Other;
		EmbeddedDataRecord record = GetParentGroup().FindRecord(ElementCode.ClientTextbox) as EmbeddedDataRecord;
		if (record != null)
		{
			result = (ItemKind3)record.Payload().GetKind();
		}
		return result;
	}

	ItemContainer3 IElement2.GetContainer()
	{
		return Container();
	}

	/// <summary>
	/// Goes through NotifyChanged, so the cached layout is rebuilt on the next use.
	/// </summary>
	void IElement2.MarkChanged()
	{
		NotifyChanged();
	}
}
