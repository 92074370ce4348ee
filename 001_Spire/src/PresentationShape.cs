/*
 * Lays out, measures and draws the text of a slide shape, and exposes its text-box settings:
 * margins, anchor, wrapping, fit-to-text, vertical flow and font rotation. Each setting is read
 * from a numbered property record on the slide reached through GetTiming. If that record is
 * absent, the getter walks a chain of master shapes and then falls back to a fixed default.
 * Setters write only the local record and call MarkChanged. The change counter plus the undo
 * tracker's stamp tell EnsureLayout when to rebuild the cached TextLayout. Position and size
 * getters run UpdateAutoSize first, which can resize and move the shape to fit its text before the
 * value is returned.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using Spire.Presentation.Collections;

internal sealed class PresentationShape : ChangeHandler, IRenderable, IElement2
{
	/// <summary>
	/// Source of GetText and of the collection returned by GetParagraphs; the second constructor
	/// looks it up by type in A_1.
	/// </summary>
	internal BindingAttribute Owner;
	/// <summary>
	/// Cached layout, rebuilt by EnsureLayout when the layout stamp moves and cleared by
	/// UpdateAutoSize after a resize.
	/// </summary>
	private TextLayout textLayout;
	/// <summary>
	/// GetLayoutStamp value at the moment textLayout was built; EnsureLayout compares against it.
	/// </summary>
	private uint layoutStamp;
	/// <summary>
	/// Paragraph version plus changeCount at the last auto-resize, so UpdateAutoSize skips work
	/// when neither has moved.
	/// </summary>
	private uint sizeStamp;
	/// <summary>
	/// Re-entry guard: UpdateAutoSize calls GetTextSize, which can call GetWidth, which calls
	/// UpdateAutoSize again.
	/// </summary>
	private bool isResizing;
	/// <summary>
	/// Bumped by MarkChanged on every setter; unsigned, so it wraps instead of throwing.
	/// </summary>
	private uint changeCount;
	private readonly UndoTracker undoTracker;

	internal PresentationShape(ItemContainer3 A_0)
		: base(A_0)
	{
		// Starting at uint.MaxValue keeps the first stamp comparisons from matching a freshly
		// zeroed counter.
		layoutStamp = uint.MaxValue;
		sizeStamp = uint.MaxValue;
		undoTracker = new UndoTracker();
		this.GetParagraphs().OwnerShape = this;
	}

	internal PresentationShape(ItemContainer3 A_0, ItemContainer2 A_1, SlideTiming A_2)
		: base(A_0, A_1, A_2)
	{
		layoutStamp = uint.MaxValue;
		sizeStamp = uint.MaxValue;
		// The `as` cast yields null when A_1 holds no BindingAttribute.
		Owner = A_1.FindItemOfType(typeof(BindingAttribute)) as BindingAttribute;
		ShapeRecord2 a = null;
		// The undo tracker is seeded with the ShapeRecord2 in the renderer's payload, or with null
		// when the renderer, payload or record is missing.
		EmbeddedDataRecord dgo = A_2.GetRenderer();
		if (dgo != null && dgo.Payload() != null)
		{
			a = dgo.Payload().FindRecord(typeof(ShapeRecord2)) as ShapeRecord2;
		}
		undoTracker = new UndoTracker(a);
		this.GetParagraphs().OwnerShape = this;
		// Paragraphs are loaded only after OwnerShape is set, so they can reach this shape while
		// loading.
		this.GetParagraphs().Load(A_1);
	}

	/// <summary>Render the text to image.</summary>
	internal override void Render(Image image, TransformMatrix slideTransform, ArrayList elements, ArrayList shapeTiming, ShapeRenderer shapeDynamicsCollection, RenderContext2 renderer)
	{
		// Auto-size runs first so the bounds used by BuildTextTransform already reflect the fitted
		// size.
		this.UpdateAutoSize();
		// Only parts classified as Visible or Unknown are drawn; any other class returns before a
		// Graphics is created.
		PartType partType = renderer.Filter.Classify(this, elements);
		if (partType != PartType.Visible && partType != PartType.Unknown)
		{
			return;
		}
		Graphics gfx = Graphics.FromImage(image);
		this.EnsureLayout();
		TransformMatrix shapeTransform = shapeDynamicsCollection.GetTransform(shapeTiming);
		SizeF actualSize;
		// The matrix maps text-box space to shape space. Appending the slide transform then
		// carries the result on to image space.
		TransformMatrix matrix = this.BuildTextTransform(shapeTransform, out actualSize);
		matrix.Multiply(slideTransform, MatrixOrder.Append);
		gfx.Transform = TransformConverter.ToMatrix(matrix);
		gfx.TextRenderingHint = TextRenderingHint.AntiAlias;
		float num = 0f;
		float num2 = 0f;
		// The anchor picks offsets from the box size in actualSize. Height uses LastLineEnd and
		// width uses LineHeight. For example, Middle with a 200-unit box and LastLineEnd 120 gives
		// a vertical offset of 40. Top and unlisted anchors keep zero offsets.
		switch (this.GetAnchor())
		{
		case ErrorCode.Middle:
			num2 = (actualSize.Height - this.textLayout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.Bottom:
		case ErrorCode.BottomBaseline:
			num2 = actualSize.Height - this.textLayout.LastLineEnd();
			break;
		case ErrorCode.TopCentered:
		case ErrorCode.TopCenteredBaseline:
			num = (actualSize.Width - this.textLayout.LineHeight()) / 2f;
			break;
		case ErrorCode.MiddleCentered:
			num = (actualSize.Width - this.textLayout.LineHeight()) / 2f;
			num2 = (actualSize.Height - this.textLayout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.BottomCentered:
		case ErrorCode.BottomCenteredBaseline:
			num = (actualSize.Width - this.textLayout.LineHeight()) / 2f;
			num2 = actualSize.Height - this.textLayout.LastLineEnd();
			break;
		}
		// Prepending applies the offset in text space, before the rotation and translation already
		// in the matrix.
		matrix.Translate(num, num2, MatrixOrder.Prepend);
		gfx.Transform = TransformConverter.ToMatrix(matrix);
		this.textLayout.PaintLines(gfx, null);
		// Only the Graphics wrapper is disposed; the caller keeps the image.
		gfx.Dispose();
	}

	/// <summary>Render the text to meta file recorder.</summary>
	internal override void Render(ShapeRenderer3 recorder, ArrayList elements, ShapeRenderer shapeDynamicsCollection, RenderContext2 renderer)
	{
		this.UpdateAutoSize();
		this.EnsureLayout();
		// The shape transform is taken from elements here, where the bitmap path passes
		// shapeTiming.
		TransformMatrix shapeTransform = shapeDynamicsCollection.GetTransform(elements);
		SizeF sizeF;
		TransformMatrix matrix = this.BuildTextTransform(shapeTransform, out sizeF);
		recorder.SetTransform(matrix);
		float num = 0f;
		float num2 = 0f;
		switch (this.GetAnchor())
		{
		case ErrorCode.Middle:
			num2 = (sizeF.Height - this.textLayout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.Bottom:
		case ErrorCode.BottomBaseline:
			num2 = sizeF.Height - this.textLayout.LastLineEnd();
			break;
		case ErrorCode.TopCentered:
		case ErrorCode.TopCenteredBaseline:
			num = (sizeF.Width - this.textLayout.LineHeight()) / 2f;
			break;
		case ErrorCode.MiddleCentered:
			num = (sizeF.Width - this.textLayout.LineHeight()) / 2f;
			num2 = (sizeF.Height - this.textLayout.LastLineEnd()) / 2f;
			break;
		case ErrorCode.BottomCentered:
		case ErrorCode.BottomCenteredBaseline:
			num = (sizeF.Width - this.textLayout.LineHeight()) / 2f;
			num2 = sizeF.Height - this.textLayout.LastLineEnd();
			break;
		}
		matrix.Translate(num, num2, MatrixOrder.Prepend);
		recorder.SetTransform(matrix);
		this.textLayout.PaintLines(recorder, null);
	}

	[SpecialName]
	public string GetText()
	{
		// Reading goes through Owner, while SetText writes through the paragraph collection.
		return this.Owner.GetText();
	}

	[SpecialName]
	public void SetText(string value)
	{
		this.GetParagraphs().SetText(value);
	}

	[SpecialName]
	public PartCollection GetParagraphs()
	{
		return this.Owner.Target.Lines;
	}

	[SpecialName]
	public ViewContext CreateViewContext()
	{
		return new ViewContext(this.GetContainer().Layout, this.SourceRecord);
	}

	public AnimationFrame GetFrame(int index)
	{
		// Valid indexes run from 0 to Count - 1; anything else throws ArgumentOutOfRangeException.
		if (index < 0 || index >= this.GetParagraphs().Count)
		{
			throw new ArgumentOutOfRangeException("index", index, AnimationEffectCollection.DecodeString("顲ͥѳ՝ٯݱㅯჭᑫᕩᙧ", 12));
		}
		// The frame pairs the tracker's current changes with the requested paragraph.
		return new AnimationFrame(this.GetUndoTracker().GetChanges(), this.GetParagraphs().GetItem(index));
	}

	[SpecialName]
	public override int GetLeft()
	{
		// Reading position or size can first resize and move the shape when fit-to-text is on.
		this.UpdateAutoSize();
		return this.GetRawLeft();
	}

	[SpecialName]
	public override void SetLeft(int value)
	{
		// Raw setters skip auto-size; MarkChanged makes the next layout and auto-size pass
		// recompute.
		this.SetRawLeft(value);
		this.MarkChanged();
	}

	[SpecialName]
	public override int GetTop()
	{
		this.UpdateAutoSize();
		return this.GetRawTop();
	}

	[SpecialName]
	public override void SetTop(int value)
	{
		this.SetRawTop(value);
		this.MarkChanged();
	}

	[SpecialName]
	public override int GetWidth()
	{
		this.UpdateAutoSize();
		return this.GetRawWidth();
	}

	[SpecialName]
	public override void SetWidth(int value)
	{
		this.SetRawWidth(value);
		this.MarkChanged();
	}

	[SpecialName]
	public override int GetHeight()
	{
		this.UpdateAutoSize();
		return this.GetRawHeight();
	}

	[SpecialName]
	public override void SetHeight(int value)
	{
		this.SetRawHeight(value);
		this.MarkChanged();
	}

	/// <summary>Gets the left text margin in millimetres.</summary>
	[SpecialName]
	public double GetLeftMargin()
	{
		// Property 129 holds the margin in EMU, 36000 per millimetre, so a stored 90000 reads as
		// 2.5.
		FlagRecord record = ((this.GetTiming() == null || this.GetTiming().GetSlide() == null) ? null : (this.GetTiming().GetSlide().GetProperties()[(object)129] as FlagRecord));
		if (record != null)
		{
			return (double)record.Flags() / 36000.0;
		}
		// Master chain: each id is looked up across slides, and its parent group's slide
		// properties are checked. The value from GetBorderWidth becomes the next id, and the walk
		// stops at id 0.
		int id = this.GetMasterShapeId();
		while (id != 0)
		{
			ShapeRenderer master = ShapeSearch.FindShapeByIdAcrossSlides(this.GetContainer().GetContext(), id);
			if (master == null)
			{
				// A master id that resolves to no shape ends the search with the default.
				return 2.5;
			}
			record = ((master.GetParentGroup() == null || master.GetParentGroup().GetSlide() == null) ? null : (master.GetParentGroup().GetSlide().GetProperties()[(object)129] as FlagRecord));
			if (record != null)
			{
				return (double)record.Flags() / 36000.0;
			}
			id = master.GetBorderWidth();
		}
		return 2.5;
	}

	/// <summary>Sets the left text margin in millimetres.</summary>
	[SpecialName]
	public void SetLeftMargin(double value)
	{
		// Negative margins throw; zero is accepted.
		if (value < 0.0)
		{
			throw new ProcessingException(AnimationEffectCollection.DecodeString("顿ͦѲզ٦ݰㅮჼᑺᕤᙪ", 10));
		}
		if (this.GetTiming() != null && this.GetTiming().GetSlide() != null)
		{
			// The record is written only when a slide is reachable, and the millimetres are
			// truncated to whole EMU, for example 2.5 to 90000. MarkChanged runs either way.
			this.GetTiming().GetSlide().GetProperties()[(object)129] = new FlagRecord(129, false, (uint)(value * 36000.0));
		}
		this.MarkChanged();
	}

	/// <summary>Gets the right text margin in millimetres.</summary>
	[SpecialName]
	public double GetRightMargin()
	{
		// Same lookup as the left margin, using property 131 and the same 2.5 default.
		FlagRecord record = ((this.GetTiming() == null || this.GetTiming().GetSlide() == null) ? null : (this.GetTiming().GetSlide().GetProperties()[(object)131] as FlagRecord));
		if (record != null)
		{
			return (double)record.Flags() / 36000.0;
		}
		int id = this.GetMasterShapeId();
		while (id != 0)
		{
			ShapeRenderer master = ShapeSearch.FindShapeByIdAcrossSlides(this.GetContainer().GetContext(), id);
			if (master == null)
			{
				return 2.5;
			}
			record = ((master.GetParentGroup() == null || master.GetParentGroup().GetSlide() == null) ? null : (master.GetParentGroup().GetSlide().GetProperties()[(object)131] as FlagRecord));
			if (record != null)
			{
				return (double)record.Flags() / 36000.0;
			}
			id = master.GetBorderWidth();
		}
		return 2.5;
	}

	/// <summary>Sets the right text margin in millimetres.</summary>
	[SpecialName]
	public void SetRightMargin(double value)
	{
		if (value < 0.0)
		{
			throw new ProcessingException(AnimationEffectCollection.DecodeString("顿ͦѲզ٦ݰㅮჼᑺᕤᙪ", 19));
		}
		if (this.GetTiming() != null && this.GetTiming().GetSlide() != null)
		{
			this.GetTiming().GetSlide().GetProperties()[(object)131] = new FlagRecord(131, false, (uint)(value * 36000.0));
		}
		this.MarkChanged();
	}

	/// <summary>Gets the top text margin in millimetres.</summary>
	[SpecialName]
	public double GetTopMargin()
	{
		// Property 130, with a 1.3 default when neither the slide nor any master has a record.
		FlagRecord record = ((this.GetTiming() == null || this.GetTiming().GetSlide() == null) ? null : (this.GetTiming().GetSlide().GetProperties()[(object)130] as FlagRecord));
		if (record != null)
		{
			return (double)record.Flags() / 36000.0;
		}
		int id = this.GetMasterShapeId();
		while (id != 0)
		{
			ShapeRenderer master = ShapeSearch.FindShapeByIdAcrossSlides(this.GetContainer().GetContext(), id);
			if (master == null)
			{
				return 1.3;
			}
			record = ((master.GetParentGroup() == null || master.GetParentGroup().GetSlide() == null) ? null : (master.GetParentGroup().GetSlide().GetProperties()[(object)130] as FlagRecord));
			if (record != null)
			{
				return (double)record.Flags() / 36000.0;
			}
			id = master.GetBorderWidth();
		}
		return 1.3;
	}

	/// <summary>Sets the top text margin in millimetres.</summary>
	[SpecialName]
	public void SetTopMargin(double value)
	{
		if (value < 0.0)
		{
			throw new ProcessingException(AnimationEffectCollection.DecodeString("顶ͶѶջٶݲㅶფᑺᕪᙰѰӮճج۲ߢप᥮;", 1));
		}
		if (this.GetTiming() != null && this.GetTiming().GetSlide() != null)
		{
			this.GetTiming().GetSlide().GetProperties()[(object)130] = new FlagRecord(130, false, (uint)(value * 36000.0));
		}
		this.MarkChanged();
	}

	/// <summary>Gets the bottom text margin in millimetres.</summary>
	[SpecialName]
	public double GetBottomMargin()
	{
		// Property 132, with the same 1.3 default as the top margin.
		FlagRecord record = ((this.GetTiming() == null || this.GetTiming().GetSlide() == null) ? null : (this.GetTiming().GetSlide().GetProperties()[(object)132] as FlagRecord));
		if (record != null)
		{
			return (double)record.Flags() / 36000.0;
		}
		int id = this.GetMasterShapeId();
		while (id != 0)
		{
			ShapeRenderer master = ShapeSearch.FindShapeByIdAcrossSlides(this.GetContainer().GetContext(), id);
			if (master == null)
			{
				return 1.3;
			}
			record = ((master.GetParentGroup() == null || master.GetParentGroup().GetSlide() == null) ? null : (master.GetParentGroup().GetSlide().GetProperties()[(object)132] as FlagRecord));
			if (record != null)
			{
				return (double)record.Flags() / 36000.0;
			}
			id = master.GetBorderWidth();
		}
		return 1.3;
	}

	/// <summary>Sets the bottom text margin in millimetres.</summary>
	[SpecialName]
	public void SetBottomMargin(double value)
	{
		if (value < 0.0)
		{
			throw new ProcessingException(AnimationEffectCollection.DecodeString("顶ͶѶջٶݲㅶფᑺᕪᙰѰӮճج۲ߢप᥮;", 10));
		}
		if (this.GetTiming() != null && this.GetTiming().GetSlide() != null)
		{
			this.GetTiming().GetSlide().GetProperties()[(object)132] = new FlagRecord(132, false, (uint)(value * 36000.0));
		}
		this.MarkChanged();
	}

	/// <summary>Gets a value indicates the text anchoring.</summary>
	[SpecialName]
	public ErrorCode GetAnchor()
	{
		// The stored number is cast straight to the enum, so any value round-trips even if no
		// member matches it. The default is Top.
		FlagRecord record = ((this.GetTiming() == null || this.GetTiming().GetSlide() == null) ? null : (this.GetTiming().GetSlide().GetProperties()[(object)135] as FlagRecord));
		if (record != null)
		{
			return (ErrorCode)record.Flags();
		}
		int id = this.GetMasterShapeId();
		while (id != 0)
		{
			ShapeRenderer master = ShapeSearch.FindShapeByIdAcrossSlides(this.GetContainer().GetContext(), id);
			if (master == null)
			{
				return ErrorCode.Top;
			}
			record = ((master.GetParentGroup() == null || master.GetParentGroup().GetSlide() == null) ? null : (master.GetParentGroup().GetSlide().GetProperties()[(object)135] as FlagRecord));
			if (record != null)
			{
				return (ErrorCode)record.Flags();
			}
			id = master.GetBorderWidth();
		}
		return ErrorCode.Top;
	}

	/// <summary>Sets a value indicates the text anchoring.</summary>
	[SpecialName]
	public void SetAnchor(ErrorCode value)
	{
		if (this.GetTiming() != null && this.GetTiming().GetSlide() != null)
		{
			this.GetTiming().GetSlide().GetProperties()[(object)135] = new FlagRecord(135, false, (uint)value);
		}
		this.MarkChanged();
	}

	/// <summary>Gets a value indicates whether the text is wrapped.</summary>
	[SpecialName]
	public bool IsWrapped()
	{
		FlagRecord record = ((this.GetTiming() == null || this.GetTiming().GetSlide() == null) ? null : (this.GetTiming().GetSlide().GetProperties()[(object)133] as FlagRecord));
		if (record != null)
		{
			// Only a stored 2 means not wrapped; every other value counts as wrapped.
			return record.Flags() != 2;
		}
		int id = this.GetMasterShapeId();
		while (id != 0)
		{
			ShapeRenderer master = ShapeSearch.FindShapeByIdAcrossSlides(this.GetContainer().GetContext(), id);
			if (master == null)
			{
				return true;
			}
			record = ((master.GetParentGroup() == null || master.GetParentGroup().GetSlide() == null) ? null : (master.GetParentGroup().GetSlide().GetProperties()[(object)133] as FlagRecord));
			if (record != null)
			{
				return record.Flags() != 2;
			}
			id = master.GetBorderWidth();
		}
		return true;
	}

	/// <summary>Sets a value indicates whether the text is wrapped.</summary>
	[SpecialName]
	public void SetWrapped(bool value)
	{
		if (this.GetTiming() != null && this.GetTiming().GetSlide() != null)
		{
			// Writes 0 for wrapped and 2 for not wrapped, matching the getter's test.
			this.GetTiming().GetSlide().GetProperties()[(object)133] = new FlagRecord(133, false, (uint)(value ? 0 : 2));
		}
		this.MarkChanged();
	}

	/// <summary>Gets a value indicates whether the shape is resized to fit its text.</summary>
	[SpecialName]
	public bool IsFitShapeToText()
	{
		FlagRecord record = ((this.GetTiming() == null || this.GetTiming().GetSlide() == null) ? null : (this.GetTiming().GetSlide().GetProperties()[(object)191] as FlagRecord));
		if (record != null)
		{
			// Only bit 2 of property 191 is tested.
			return (record.Flags() & 2u) != 0;
		}
		int id = this.GetMasterShapeId();
		while (id != 0)
		{
			ShapeRenderer master = ShapeSearch.FindShapeByIdAcrossSlides(this.GetContainer().GetContext(), id);
			if (master == null)
			{
				return false;
			}
			record = ((master.GetParentGroup() == null || master.GetParentGroup().GetSlide() == null) ? null : (master.GetParentGroup().GetSlide().GetProperties()[(object)191] as FlagRecord));
			if (record != null)
			{
				return (record.Flags() & 2u) != 0;
			}
			id = master.GetBorderWidth();
		}
		return false;
	}

	/// <summary>Sets a value indicates whether the shape is resized to fit its text.</summary>
	[SpecialName]
	public void SetFitShapeToText(bool value)
	{
		if (this.GetTiming() != null && this.GetTiming().GetSlide() != null)
		{
			// Both written values share the 131072 bit and differ only in bit 2, which the getter
			// reads.
			this.GetTiming().GetSlide().GetProperties()[(object)191] = new FlagRecord(191, false, (uint)(value ? 131074 : 131072));
		}
		this.MarkChanged();
	}

	/// <summary>Gets a value indicates whether the text flows vertically.</summary>
	[SpecialName]
	public bool IsVertical()
	{
		FlagRecord record = ((this.GetTiming() == null || this.GetTiming().GetSlide() == null) ? null : (this.GetTiming().GetSlide().GetProperties()[(object)136] as FlagRecord));
		if (record != null)
		{
			// Only a stored 1 counts as vertical.
			return record.Flags() == 1;
		}
		int id = this.GetMasterShapeId();
		while (id != 0)
		{
			ShapeRenderer master = ShapeSearch.FindShapeByIdAcrossSlides(this.GetContainer().GetContext(), id);
			if (master == null)
			{
				return false;
			}
			record = ((master.GetParentGroup() == null || master.GetParentGroup().GetSlide() == null) ? null : (master.GetParentGroup().GetSlide().GetProperties()[(object)136] as FlagRecord));
			if (record != null)
			{
				return record.Flags() == 1;
			}
			id = master.GetBorderWidth();
		}
		return false;
	}

	/// <summary>Sets a value indicates whether the text flows vertically.</summary>
	[SpecialName]
	public void SetVertical(bool value)
	{
		if (this.GetTiming() != null && this.GetTiming().GetSlide() != null)
		{
			this.GetTiming().GetSlide().GetProperties()[(object)136] = new FlagRecord(136, false, (uint)(value ? 1 : 0));
		}
		this.MarkChanged();
	}

	internal void MarkChanged()
	{
		this.changeCount++;
	}

	[SpecialName]
	internal uint GetLayoutStamp()
	{
		// Either a local setting change or an undo-tracker stamp change moves this sum and forces
		// a relayout.
		return this.changeCount + this.GetUndoTracker().GetStamp();
	}

	internal void EnsureLayout()
	{
		if (this.textLayout != null && this.layoutStamp == this.GetLayoutStamp())
		{
			return;
		}
		this.textLayout = null;
		LayoutOptions options = this.OwnerContainer.Layout.GetOptions();
		ValueRecordContainer values = null;
		// Scales millimetre margins into raw shape units; for example, 2.5 + 2.5 mm becomes about
		// 113.4.
		float num = 22.677166f;
		float size;
		// The wrap extent is the box length along the flow minus both margins. A raw width of 1000
		// at scale 1 with 5 mm of margins leaves about 886.6.
		if (this.IsVertical())
		{
			size = (float)(this.GetRawHeight() * this.Scale.Height - (this.GetTopMargin() + this.GetBottomMargin()) * num);
		}
		else
		{
			size = (float)(this.GetRawWidth() * this.Scale.Width - (this.GetLeftMargin() + this.GetRightMargin()) * num);
		}
		if (options != null)
		{
			values = options.GetValues();
		}
		if (this.GetParagraphs() != null)
		{
			PartCollection paragraphs = this.GetParagraphs();
			// On a Slide2 the paragraphs are renumbered with CountImages + FirstSlideNumber - 1.
			// For example, 3 and 1 give 3.
			if (this.OwnerContainer is Slide2)
			{
				Slide2 slide = (Slide2)this.OwnerContainer;
				ListSyncer syncer = slide.Context2();
				paragraphs = this.GetParagraphs().Renumber(syncer, slide.CountImages() + this.GetContainer().GetContext().FirstSlideNumber() - 1);
			}
			// If GetParagraphs returns null, textLayout stays null but the stamp is still
			// recorded.
			this.textLayout = new TextLayout(null, this.GetContainer().GetContext(), paragraphs, values, size, this.IsWrapped(), this.GetAnchor(), this.GetUndoTracker().GetChanges(), this.CreateViewContext(), this.GetTextProperties().GetFonts(), null);
		}
		this.layoutStamp = this.GetLayoutStamp();
	}

	[SpecialName]
	internal SizeF GetTextSize()
	{
		this.EnsureLayout();
		double num = 22.677165354330709;
		// Starts from the margins in shape units, then adds the laid-out text extents, swapping
		// axes for vertical flow.
		SizeF result = new SizeF((float)((this.GetLeftMargin() + this.GetRightMargin()) * num), (float)((this.GetTopMargin() + this.GetBottomMargin()) * num));
		if (this.IsVertical())
		{
			result.Width += this.textLayout.LastLineEnd();
			result.Height += this.textLayout.LineHeight();
		}
		else
		{
			result.Width += this.textLayout.LineHeight();
			result.Height += this.textLayout.LastLineEnd();
		}
		// The height is rounded up: 313.2 becomes 314.
		result.Height = (float)Math.Ceiling(result.Height);
		// Wrapped text keeps the current width, through GetWidth and its auto-size guard;
		// unwrapped text uses the measured width rounded up.
		result.Width = (this.IsWrapped() ? this.GetWidth() : ((float)Math.Ceiling(result.Width)));
		return result;
	}

	internal void UpdateAutoSize()
	{
		// Skips when fit-to-text is off, a resize is already running, or the paragraph version and
		// changeCount match the last resize.
		if (!this.IsFitShapeToText() || this.isResizing || this.GetParagraphs().GetVersion() + this.changeCount == this.sizeStamp)
		{
			return;
		}
		this.isResizing = true;
		float num = 0f;
		float num2 = 0f;
		// The horizontal fraction starts from the first paragraph's TextDirection, so at least one
		// paragraph must exist: Center gives 0.5, Right gives 1, and anything else gives 0.
		switch (this.GetParagraphs().GetItem(0).TextDirection())
		{
		case Alignment5.Center:
			num = 0.5f;
			break;
		case Alignment5.Right:
			num = 1f;
			break;
		}
		// The anchor sets the vertical fraction, and its centered forms also force the horizontal
		// fraction to 0.5. Middle and unlisted values give a vertical fraction of 0.5.
		switch (this.GetAnchor())
		{
		case ErrorCode.Top:
		case ErrorCode.TopBaseline:
			break;
		case ErrorCode.Bottom:
		case ErrorCode.BottomBaseline:
			num2 = 1f;
			break;
		case ErrorCode.TopCentered:
		case ErrorCode.TopCenteredBaseline:
			num = 0.5f;
			break;
		case ErrorCode.MiddleCentered:
			num = 0.5f;
			num2 = 0.5f;
			break;
		case ErrorCode.BottomCentered:
		case ErrorCode.BottomCenteredBaseline:
			num = 0.5f;
			num2 = 1f;
			break;
		case ErrorCode.Middle:
		default:
			num2 = 0.5f;
			break;
		}
		// For vertical flow the fractions are turned: the new x is 1 minus the old y, and the new
		// y is the old x.
		if (this.IsVertical())
		{
			float swap = num;
			num = 1f - num2;
			num2 = swap;
		}
		// Locates the point that must stay fixed, at those fractions of the current raw size.
		PointF pointF = new PointF((float)this.GetRawWidth() * num, (float)this.GetRawHeight() * num2);
		SizeF sizeF = this.GetTextSize();
		this.SetRawWidth((int)(sizeF.Width + 0.5f));
		this.SetRawHeight((int)(sizeF.Height + 0.5f));
		// Shifts the origin so that point keeps its position. For example, width 1000 at fraction
		// 0.5 gives point 500. A new width of 600 then moves left by 500 - 300 = 200. The +0.5
		// rounds to the nearest unit.
		this.SetRawLeft(this.GetRawLeft() + (int)(pointF.X - sizeF.Width * num + 0.5f));
		this.SetRawTop(this.GetRawTop() + (int)(pointF.Y - sizeF.Height * num2 + 0.5f));
		// The layout was built for the old size, so it is dropped and rebuilt on the next
		// EnsureLayout.
		this.textLayout = null;
		this.isResizing = false;
		this.sizeStamp = this.changeCount + this.GetParagraphs().GetVersion();
	}

	/// <summary>Shrinks line spacing and font sizes until the text fits the shape.</summary>
	public void ShrinkTextToFit()
	{
		bool fontsUnchanged = false;
		// GetTextSize runs EnsureLayout, so textLayout is current for the line loop below.
		SizeF sizeF = this.GetTextSize();
		// Nothing is done when the text already fits or when the shape itself grows to fit.
		if (sizeF.Height <= (float)this.GetRawHeight() || this.IsFitShapeToText())
		{
			return;
		}
		int count = this.GetParagraphs().Count;
		int[] array = new int[count];
		int adjustable = 0;
		for (int index = 0; index < count; index++)
		{
			// Headroom is line spacing above 80 percent; for example, 100 gives 20. Paragraphs
			// below 80 get zero headroom and are not counted as adjustable.
			array[index] = this.GetParagraphs().GetItem(index).LineSpacingPercent() - 80;
			if (array[index] >= 0)
			{
				adjustable++;
			}
			else
			{
				array[index] = 0;
			}
		}
		while (true)
		{
			if (adjustable > 0)
			{
				float reducible = 0f;
				int paragraphIndex = 0;
				// Sums the height that removing all headroom would save. Each line adds its
				// Spacing times its paragraph's headroom percent. The paragraph index only moves
				// forward, matching lines to paragraphs in order.
				for (int num5 = 0; num5 < this.textLayout.Lines.Count; num5++)
				{
					TextSegment segment = (TextSegment)this.textLayout.Lines[num5];
					Paragraph lineParagraph = segment.StartCursor.GetParagraph();
					while (!object.ReferenceEquals(this.GetParagraphs().GetItem(paragraphIndex), lineParagraph))
					{
						paragraphIndex++;
					}
					reducible += segment.Spacing / 100f * array[paragraphIndex];
				}
				// Spacing is trimmed once the full headroom would be enough, or once fonts can no
				// longer shrink.
				if (sizeF.Height - reducible <= (float)this.GetRawHeight() || fontsUnchanged)
				{
					// Spreads the overflow over the headroom. For example, overflow 30, reducible
					// 60 and 2 adjustable paragraphs give factor 0.25. A headroom of 20 then loses
					// (short)(5 + 0.9) = 5 points of spacing.
					float factor = (sizeF.Height - (float)this.GetRawHeight()) / reducible / adjustable;
					for (int index = 0; index < count; index++)
					{
						Paragraph item = this.GetParagraphs().GetItem(index);
						item.LineSpacingPercent((short)(item.LineSpacingPercent() - (short)(array[index] * factor + 0.9f)));
					}
					return;
				}
			}
			// A second pass in which no run changed ends the loop without further edits.
			if (fontsUnchanged)
			{
				return;
			}
			fontsUnchanged = true;
			// Each run's Rotation value is stepped down. Values of 106 or more lose a tenth, 80 to
			// 105 lose 8, 54 to 79 lose 6, 24 to 53 lose 4, 12 to 23 lose 2, and 2 to 11 lose 1.
			// For example, 120 becomes 108, and values of 1 or less stay unchanged.
			foreach (Paragraph paragraph in this.GetParagraphs())
			{
				foreach (ShapeStyle4 run in paragraph.Runs())
				{
					int size = run.Rotation();
					if (size >= 54)
					{
						if (size >= 80)
						{
							if (size >= 106)
							{
								size -= size / 10;
							}
							else
							{
								size -= 8;
							}
						}
						else
						{
							size -= 6;
						}
					}
					else if (size >= 24)
					{
						size -= 4;
					}
					else if (size >= 12)
					{
						size -= 2;
					}
					else if (size > 1)
					{
						size--;
					}
					if (run.Rotation() != size)
					{
						// Any run that changed keeps the loop going for another spacing check and
						// font pass.
						fontsUnchanged = false;
					}
					run.Rotation((short)size);
				}
			}
			// Re-measures after shrinking and stops as soon as the height fits.
			sizeF = this.GetTextSize();
			if (sizeF.Height <= (float)this.GetRawHeight())
			{
				return;
			}
		}
	}

	[SpecialName]
	public UndoTracker GetUndoTracker()
	{
		return this.undoTracker;
	}

	internal void SaveUndoState()
	{
		// Pending undo changes are the only case in which a missing ShapeRecord2 is created.
		bool pending = this.undoTracker.HasPending();
		ShapeRecord2 item = null;
		EmbeddedDataRecord record = ((SlideTiming)this.TimingRecord).GetRenderer();
		if (record != null && record.Payload() != null)
		{
			item = record.Payload().FindRecord(typeof(ShapeRecord2)) as ShapeRecord2;
		}
		// The new record, type 4006 with default data, is built under the payload's first child
		// container.
		if (item == null && pending && record != null && record.Payload() != null && record.Payload().Children != null && record.Payload().Children.Count > 0)
		{
			ItemContainer2 container = (ItemContainer2)record.Payload().Children[0];
			item = new ShapeRecord2(this.OwnerContainer.GetDocument(), 4006, 0, ShapeRecord2.DefaultData.Length, ShapeRecord2.DefaultData, container);
			// It is appended to the container unless the first entry is a CounterRecord2, and it
			// is handed to SaveState either way.
			if (container.Entries.Count <= 0 || !(container.Entries[0] is CounterRecord2))
			{
				container.Entries.Add(item);
			}
		}
		if (item != null)
		{
			this.undoTracker.SaveState(item);
		}
	}

	internal TransformMatrix BuildTextTransform(TransformMatrix shapeTransform, out SizeF size)
	{
		float num = 22.677166f;
		RectangleF rectangleF = this.GetBounds();
		// Insets the shape bounds by the four margins, converted to shape units.
		rectangleF = new RectangleF(rectangleF.X + (float)this.GetLeftMargin() * num, rectangleF.Y + (float)this.GetTopMargin() * num, rectangleF.Width - (float)(this.GetLeftMargin() + this.GetRightMargin()) * num, rectangleF.Height - (float)(this.GetTopMargin() + this.GetBottomMargin()) * num);
		float num2 = (rectangleF.Left + rectangleF.Right) / 2f;
		float num3 = (rectangleF.Top + rectangleF.Bottom) / 2f;
		// The box centre and a point one unit below it are pushed through the shape transform.
		// Their difference gives the direction of the shape's downward axis.
		PointF[] array = new PointF[2];
		array[0] = new PointF(num2, num3);
		array[1] = new PointF(num2, num3 + 1f);
		PointF[] array2 = array;
		shapeTransform.TransformPoints(array2);
		float num4 = array2[1].X - array2[0].X;
		float num5 = array2[1].Y - array2[0].Y;
		// atan2 gives that direction in degrees; the identity transform yields 90, which the next
		// line turns into 0.
		float num6 = (float)(Math.Atan2(num5, num4) * 180.0 / Math.PI);
		num6 -= 90f;
		// Vertical flow adds a quarter turn and swaps width and height about the same centre.
		if (this.IsVertical())
		{
			num6 += 90f;
			rectangleF = new RectangleF(num2 - rectangleF.Height / 2f, num3 - rectangleF.Width / 2f, rectangleF.Height, rectangleF.Width);
			num2 = (rectangleF.Left + rectangleF.Right) / 2f;
			num3 = (rectangleF.Top + rectangleF.Bottom) / 2f;
		}
		// Quarter-turn font rotations swap the box dimensions again, so text laid out along the
		// rotated axis gets the right extent.
		if (this.GetFontRotation() == RotationAngle.Rotate90 || this.GetFontRotation() == RotationAngle.Rotate270)
		{
			rectangleF = new RectangleF(num2 - rectangleF.Height / 2f, num3 - rectangleF.Width / 2f, rectangleF.Height, rectangleF.Width);
		}
		// The font rotation's enum value is added as degrees.
		num6 += (float)this.GetFontRotation();
		shapeTransform = new TransformMatrix();
		// Rotates about the box's own centre, then translates so that centre lands on the
		// transformed shape centre. The out size is the final, possibly swapped, box used for
		// anchor offsets.
		shapeTransform.RotateAt(num6, new PointF(rectangleF.Width / 2f, rectangleF.Height / 2f), MatrixOrder.Append);
		shapeTransform.Translate(array2[0].X - rectangleF.Width / 2f, array2[0].Y - rectangleF.Height / 2f, MatrixOrder.Append);
		size = rectangleF.Size;
		return shapeTransform;
	}

	[SpecialName]
	internal RotationAngle GetFontRotation()
	{
		FlagRecord record = ((this.GetTiming() == null || this.GetTiming().GetSlide() == null) ? null : (this.GetTiming().GetSlide().GetProperties()[(object)137] as FlagRecord));
		if (record != null)
		{
			// The stored value counts quarter turns modulo 4; for example, 5 gives 90. Unlike the
			// other settings, there is no master-chain fallback here.
			return (RotationAngle)((int)record.Flags() % 4 * 90);
		}
		return RotationAngle.None;
	}

	[SpecialName]
	internal void SetFontRotation(RotationAngle value)
	{
		int num;
		// Converts degrees to the nearest quarter turn and normalises it into 0 to 3. For example,
		// -90 gives -1, becomes 3 after adding 4, and stays 3 after the modulo.
		num = (int)Math.Round((int)value / 90f);
		if (num < 0)
		{
			num += (Math.Abs(num) / 4 + 1) * 4;
		}
		num %= 4;
		if (this.GetTiming() != null && this.GetTiming().GetSlide() != null)
		{
			this.GetTiming().GetSlide().GetProperties()[(object)137] = new FlagRecord(137, false, (uint)num);
		}
		this.MarkChanged();
	}

	[SpecialName]
	UndoTracker IElement2.GetUndoTracker()
	{
		return this.undoTracker;
	}

	[SpecialName]
	ItemContainer3 IElement2.GetContainer()
	{
		return this.GetContainer();
	}

	AttributeValue IElement2.GetTextStyle(short level)
	{
		// The text kind comes from an ExtraData item in SourceRecord, or Other when there is none.
		// The style is then looked up by ColorCount, kind and level.
		ItemKind3 kind;
		if (this.SourceRecord.FindItemOfType(typeof(ExtraData)) is ExtraData extraData)
		{
			kind = (ItemKind3)extraData.GetTextType();
		}
		else
		{
			kind = ItemKind3.Other;
		}
		return this.GetContainer().GetContext().GetTextStyle(this.GetContainer().ColorCount(), kind, level);
	}

	ItemKind3 IElement2.GetTextKind()
	{
		ItemKind3 kind;
		if (this.SourceRecord.FindItemOfType(typeof(ExtraData)) is ExtraData extraData)
		{
			kind = (ItemKind3)extraData.GetTextType();
		}
		else
		{
			kind = ItemKind3.Other;
		}
		return kind;
	}

	void IElement2.NotifyChanged()
	{
		// Lets paragraph edits bump changeCount, so layout and auto-size recompute.
		this.MarkChanged();
	}

	internal void SaveParagraphs()
	{
		// Writes the current paragraphs back into SourceRecord.
		this.GetParagraphs().Save(this.SourceRecord);
	}
}
