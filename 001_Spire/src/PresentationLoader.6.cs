/*
 * Saves the loaded presentation through a second object model, an EntryResolver, and writes that
 * model to the given stream. SaveToPpt first makes sure the package has a main entry and root XML
 * element, then runs the before-save hook on every slide, notes slide, master, layout and special
 * master. Next it writes presentation-level settings into the root element. It then copies page
 * sizes, document properties and fonts into the resolver. Each slide follows, in order: layout
 * reference, master-follow flags, comments, background (the layout's first, then the slide's own),
 * the layout's non-placeholder shapes, and finally the slide's shapes dispatched by type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml.Schema;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using EntityFillType = Spire.Presentation.Converter.Entity.FillType;

internal sealed partial class PresentationLoader
{
	/// <summary>
	/// The stream is touched only by the final resolver.Save call, so all conversion work happens
	/// in memory first. The priority argument is not read in this body.
	/// </summary>
	internal void SaveToPpt(Stream stream, SaveContext context, RenderPriority priority)
	{
		// Locals are declared up front and reused on every slide iteration; the layout-prefixed
		// ones serve the layout background and layout shape pass, the slide-prefixed ones the
		// slide's own background override, and the rest are shared.
		string namespaceUri;
		EntryResolver resolver;
		int slideCounter;
		ObjectRecord fontRecord;
		Dictionary<int, TextFont> fonts;
		int fontIndex, slideIndex;
		ContextSource slideSource;
		ShapeCollection shapes;
		SlideContext slide;
		Dictionary<string, TextStyle> textStyles;
		int commentIndex;
		ColorBlend layoutBlend;
		int layoutStopIndex;
		GradientStop layoutStop;
		IImageData layoutImage;
		TextShape2 layoutTextShape;
		ColorBlend slideBlend;
		int slideStopIndex;
		GradientStop slideStop;
		IImageData slideImage;
		int shapeIndex;
		TextShape2 textShape;
		IImageData placeholderImage;

		// Runs only when MainEntry is null: it builds the root part, the main entry and its
		// companion parts, so RootElement is set before the WriteTo calls further down use it.
		if (MainEntry == null)
		{
			PartEntry rootPart = new PartEntry(AllowedFormatType.CreatePartUri(TextLineFormatCollection.Decode("", 11)));
			// One ChildCollection instance is assigned to both Package.Relationships and
			// rootPart.Relationships, so relationships added through Package later in this block
			// also appear on the root part.
			ChildCollection relationships = new ChildCollection();
			Package.Relationships = relationships;
			rootPart.Relationships = relationships;
			rootPart.ContentType = TextLineFormatCollection.Decode("", 11);
			Package.AddPart(rootPart);
			// The new main entry is stored both on this loader and as Package.MainPart, so the
			// loader and the package refer to the same object.
			TextBodyEntry mainEntry = new TextBodyEntry(Package);
			MainEntry = mainEntry;
			Package.MainPart = mainEntry;
			Package.AddPart((IXmlContainer)MainEntry, (XmlSchemaCollection)null, TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11), (string)null);
			// RootElement comes from the freshly created main entry; every presentation-level
			// WriteTo below writes into this element.
			RootElement = MainEntry.GetRootElement();
			Package.Relationships.Add(TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11));
			// Each companion part is first assigned to its Package property and then added as a
			// part, followed by a package-level relationship; the bullet and registry parts follow
			// the same three-step pattern.
			Package.BulletPart = new BulletEntry(Package);
			Package.AddPart((IXmlContainer)Package.BulletPart, (XmlSchemaCollection)null, TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11), (string)null);
			Package.Relationships.Add(TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11));
			Package.RegistryPart = new ElementRegistry(Package);
			Package.AddPart((IXmlContainer)Package.RegistryPart, (XmlSchemaCollection)null, TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11), (string)null);
			Package.Relationships.Add(TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11));
			// From here on the relationships are added to MainEntry rather than to Package, tying
			// these parts to the main entry instead of to the package root.
			GuidMap.Content = new PartContent(Package);
			Package.AddPart(GuidMap.Content, (XmlSchemaCollection)null, TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11), (string)null);
			MainEntry.Relationships.Add(TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11));
			Package.AddRelatedPart(TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11), (string)null);
			MainEntry.Relationships.Add(TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11));
			Package.AddRelatedPart(TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11), (string)null);
			MainEntry.Relationships.Add(TextLineFormatCollection.Decode("", 11), TextLineFormatCollection.Decode("", 11));
		}

		// Before-save hooks run for every slide, notes slide, master and each of its layouts, then
		// the notes and handout masters, all before anything is serialized, so the state they
		// prepare is in place for the XML writes and the resolver copy.
		foreach (SlideContext slideEntry in SlideList)
		{
			slideEntry.PresentationBeforeSave(context);
		}
		foreach (ActiveSlide notesSlide in NotesSlides)
		{
			notesSlide.PresentationBeforeSave(context);
		}
		foreach (MasterSlide master in Masters)
		{
			master.PresentationBeforeSave(context);
			foreach (ActiveSlide layout in master.Layouts)
			{
				layout.PresentationBeforeSave(context);
			}
		}
		if (NotesMaster != null)
		{
			NotesMaster.PresentationBeforeSave(context);
		}
		if (HandoutMaster != null)
		{
			HandoutMaster.PresentationBeforeSave(context);
		}

		// An empty namespace is used when RootElement is null; the element-adding calls below pass
		// this value along.
		namespaceUri = RootElement != null ? RootElement.NamespaceURI : "";
		SlideSize.WriteTo(RootElement);
		// The notes size element is written only when the width is not NaN; the height is not
		// checked separately.
		if (!float.IsNaN(NotesSize.Width))
		{
			ElementNode notesSizeElement = RootElement.AddElement(TextLineFormatCollection.Decode("", 11), namespaceUri);
			notesSizeElement.SetDoubleAttribute(TextLineFormatCollection.Decode("", 11), "", (double)NotesSize.Width, double.NaN);
			notesSizeElement.SetDoubleAttribute(TextLineFormatCollection.Decode("", 11), "", (double)NotesSize.Height, double.NaN);
		}
		// Child elements are appended in the order of these calls, so reordering them changes the
		// order of elements under the root.
		MasterIdList.WriteTo((ElementNode)RootElement);
		NotesMasterIdList.WriteTo((ElementNode)RootElement);
		HandoutMasterIdList.WriteTo((ElementNode)RootElement);
		NotesStyles.WriteTo((ElementNode)RootElement);
		ExternalLinks.WriteTo(RootElement);
		HandoutStyles.WriteTo((ElementNode)RootElement);
		DefaultTextStyle.WriteTo((ElementNode)RootElement, TextLineFormatCollection.Decode("", 11), namespaceUri);
		CustomShows.WriteTo((ElementNode)RootElement, TextLineFormatCollection.Decode("", 11), namespaceUri);
		Extensions.WriteTo((ElementNode)RootElement);

		// A fresh resolver is built on every save; nothing from an earlier save carries over.
		resolver = new EntryResolver();
		// Sizes are rounded to int by Convert.ToInt32 (nearest, ties to even) and then multiplied
		// by 8, so a 720 by 540 slide becomes 5760 by 4320 in the resolver.
		resolver.GetDocument().GetContainer().GetPageSetup().SetNotesSize(new Size(Convert.ToInt32(NotesSize.Width) * 8, Convert.ToInt32(NotesSize.Height) * 8));
		PageSetupEntry pageSetup = resolver.GetDocument().GetContainer().GetPageSetup();
		int slideWidth = Convert.ToInt32(SlideSize.Size.Width) * 8;
		pageSetup.SetSlideSize(new Size(slideWidth, Convert.ToInt32(SlideSize.Size.Height) * 8));

		// Document properties are copied one at a time from GetDocumentProperty into the
		// resolver's core properties; text values are passed through unchanged.
		resolver.GetCoreProperties().SetTitle(GetDocumentProperty().GetTitle());
		resolver.GetCoreProperties().SetSubject(GetDocumentProperty().GetSubject());
		resolver.GetCoreProperties().SetAuthor(GetDocumentProperty().GetAuthor());
		resolver.GetCoreProperties().SetKeywords(GetDocumentProperty().GetKeywords());
		resolver.GetCoreProperties().SetComments(GetDocumentProperty().GetComments());
		// A year of 1 is what an unset DateTime (DateTime.MinValue or default) carries, so such a
		// value is replaced by the current time; the created and last-saved times below use the
		// same rule.
		DateTime lastPrinted = GetDocumentProperty().GetLastPrinted();
		resolver.GetCoreProperties().SetLastPrinted(lastPrinted.Year > 1 ? GetDocumentProperty().GetLastPrinted() : DateTime.Now);
		resolver.GetCoreProperties().SetLastSavedBy(GetDocumentProperty().GetLastSavedBy());
		resolver.GetCoreProperties().SetRevisionNumber(GetDocumentProperty().GetRevisionNumber());
		TimeSpan editingTime = GetDocumentProperty().GetTotalEditingTime();
		// A negative total editing time is replaced by TimeSpan.Zero; zero and positive values are
		// kept.
		resolver.GetCoreProperties().SetTotalEditingTime(editingTime.TotalMilliseconds >= 0d ? GetDocumentProperty().GetTotalEditingTime() : TimeSpan.Zero);
		resolver.GetCoreProperties().SetCategory(GetDocumentProperty().GetCategory());
		resolver.GetCoreProperties().SetCompany(GetDocumentProperty().GetCompany());
		resolver.GetCoreProperties().SetManager(GetDocumentProperty().GetManager());
		resolver.GetCoreProperties().SetTemplate(GetDocumentProperty().GetTemplate());
		resolver.GetCoreProperties().SetContentStatus(GetDocumentProperty().GetContentStatus());
		DateTime createdTime = GetDocumentProperty().GetCreatedTime();
		resolver.GetCoreProperties().SetCreatedTime(createdTime.Year > 1 ? GetDocumentProperty().GetCreatedTime() : DateTime.Now);
		DateTime lastSavedTime = GetDocumentProperty().GetLastSavedTime();
		resolver.GetCoreProperties().SetLastSavedTime(lastSavedTime.Year > 1 ? GetDocumentProperty().GetLastSavedTime() : DateTime.Now);
		resolver.GetCoreProperties().SetHyperlinkBase(GetDocumentProperty().GetHyperlinkBase());

		// The counter starts at 1, so for three slides AddSlide runs twice. GetSlide(slideIndex)
		// below reaches index Count - 1, so the resolver must hold Count slides in total by then.
		// With zero or one slide no call is made.
		for (slideCounter = 1; slideCounter < SlideList.Count; slideCounter++)
		{
			resolver.AddSlide();
		}

		// The map is keyed by position in the resolver's font list. Only items that are
		// FontBuilder get a TextFont, so other items leave gaps: items [FontBuilder, other,
		// FontBuilder] give keys 0 and 2. The loop bound comes from GetFonts().Count while the
		// index goes into fontRecord.Items, so both lists must line up.
		fontRecord = resolver.GetDocument().GetContainer().GetFontTable().GetRecord();
		fonts = new Dictionary<int, TextFont>();
		for (fontIndex = 0; fontIndex < resolver.GetFonts().Count; fontIndex++)
		{
			if (fontRecord.Items[fontIndex] is FontBuilder)
			{
				fonts.Add(fontIndex, new TextFont((FontBuilder)fontRecord.Items[fontIndex]));
			}
		}

		for (slideIndex = 0; slideIndex < SlideList.Count; slideIndex++)
		{
			// UpdateState runs before the slide's shapes are read, so the shape collection below
			// reflects the refreshed state.
			SlideList[slideIndex].Presentation.UpdateState();
			slideSource = resolver.GetSlides().GetSlide(slideIndex);
			// Slide ids are one-based: the slide at index 0 gets id 1, the one at index 4 gets id
			// 5.
			slideSource.SetSlideId(slideIndex + 1);
			shapes = SlideList[slideIndex].Shapes;
			slide = SlideList[slideIndex] as SlideContext;
			WriteLayoutReference(resolver, slideIndex, slide.GetLayoutReference(), fonts);

			// Both master-follow flags are set to true only when the slide follows its layout, the
			// layout exists and shows master shapes, and that layout has a master; any failed
			// condition sets both to false.
			if (slide.FollowsLayout() && slide.GetLayout() != null && slide.GetLayout().ShowsMasterShapes() && slide.GetLayout().GetMaster() != null)
			{
				slideSource.SetFollowMasterScheme(true);
				slideSource.SetFollowMasterObjects(true);
			}
			else
			{
				slideSource.SetFollowMasterScheme(false);
				slideSource.SetFollowMasterObjects(false);
			}

			// A new style map is made per slide and filled from the title, body and other styles
			// of the slide's layout's master. It reaches every WriteShape, ConvertShapeTree and
			// ConvertCell call for this slide, and these lines need GetLayout() and GetMaster() to
			// be non-null.
			textStyles = new Dictionary<string, TextStyle>();
			if (!textStyles.ContainsKey(TextLineFormatCollection.Decode("", 11)))
			{
				textStyles[TextLineFormatCollection.Decode("", 11)] = slide.GetLayout().GetMaster().GetTitleStyle();
			}
			if (!textStyles.ContainsKey(TextLineFormatCollection.Decode("", 11)))
			{
				textStyles[TextLineFormatCollection.Decode("", 11)] = slide.GetLayout().GetMaster().GetBodyStyle();
			}
			if (!textStyles.ContainsKey(TextLineFormatCollection.Decode("", 11)))
			{
				textStyles[TextLineFormatCollection.Decode("", 11)] = slide.GetLayout().GetMaster().GetOtherStyle();
			}

			// Each comment is added with its author's name, initials, text and time. The
			// AuthorEntry constructor receives this loader together with the author's id, name and
			// initials.
			if (slide.GetCommentCount() > 0)
			{
				for (commentIndex = 0; commentIndex < slide.GetCommentCount(); commentIndex++)
				{
					Comment comment = slide.GetComments()[commentIndex];
					new AuthorEntry(this, comment.Author.Id, comment.Author.Name, comment.Author.Initials);
					CommentEntry commentEntry = new CommentEntry(resolver, comment.Author.Name);
					Point position = default(Point);
					// The cast binds before the multiplication, so the fraction is dropped first:
					// an X of 12.7 becomes 12 and then 1200.
					position.X = (int)comment.Position.X * 100;
					position.Y = (int)comment.Position.Y * 100;
					slideSource.GetComments().Add(commentEntry, comment.AuthorInitials, comment.Text, comment.DateTime, position);
				}
			}

			// The layout's background fill type is mapped first; any type outside the five listed
			// becomes NotSupported. The slide's own background further down may overwrite this.
			switch (slide.GetLayout().SlideBackground.Fill.FillType)
			{
				case FillFormatType.None:
					slideSource.GetBackground().GetFill().SetFillType(EntityFillType.NoFill);
					break;
				case FillFormatType.Solid:
					slideSource.GetBackground().GetFill().SetFillType(EntityFillType.Solid);
					break;
				case FillFormatType.Gradient:
					slideSource.GetBackground().GetFill().SetFillType(EntityFillType.Gradient);
					break;
				case FillFormatType.Pattern:
					slideSource.GetBackground().GetFill().SetFillType(EntityFillType.Pattern);
					break;
				case FillFormatType.Picture:
					slideSource.GetBackground().GetFill().SetFillType(EntityFillType.Picture);
					break;
				default:
					slideSource.GetBackground().GetFill().SetFillType(EntityFillType.NotSupported);
					break;
			}

			// For a gradient the follow-master-background flag is cleared and the ColorBlend gets
			// one slot per stop. A stop whose colour name equals Color.Empty's name leaves its
			// slot at the default; positions are always copied. With zero stops SetGradient is
			// never called, though the fill type is already Gradient.
			if (slide.GetLayout().SlideBackground.Fill.FillType == FillFormatType.Gradient)
			{
				slideSource.Atom.GetFlags().SetFollowMasterBackground(false);
				layoutBlend = new ColorBlend(slide.GetLayout().SlideBackground.Fill.Gradient.GradientStops.Count);
				if (slide.GetLayout().SlideBackground.Fill.Gradient.GradientStops.Count > 0)
				{
					for (layoutStopIndex = 0; layoutStopIndex < slide.GetLayout().SlideBackground.Fill.Gradient.GradientStops.Count; layoutStopIndex++)
					{
						layoutStop = slide.GetLayout().SlideBackground.Fill.Gradient.GradientStops[layoutStopIndex];
						Color stopColor = layoutStop.Color.Color;
						if (stopColor.Name != Color.Empty.Name)
						{
							layoutBlend.Colors[layoutStopIndex] = layoutStop.Color.Color;
						}
						layoutBlend.Positions[layoutStopIndex] = layoutStop.Position;
					}
					slideSource.GetBackground().GetFill().SetGradient(layoutBlend);
				}
			}

			// For a pattern the back and fore colours are copied, then PatternFillType is mapped
			// to the PictureEffect of the same name; any pattern not listed becomes
			// PictureEffect.None.
			if (slide.GetLayout().SlideBackground.Fill.FillType == FillFormatType.Pattern)
			{
				slideSource.Atom.GetFlags().SetFollowMasterBackground(false);
				slideSource.GetBackground().GetFill().SetBackColor(slide.GetLayout().SlideBackground.Fill.Pattern.BackgroundColor.Color);
				slideSource.GetBackground().GetFill().SetForeColor(slide.GetLayout().SlideBackground.Fill.Pattern.ForegroundColor.Color);
				switch (slide.GetLayout().SlideBackground.Fill.Pattern.PatternType)
				{
					case PatternFillType.Percent05: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent05); break;
					case PatternFillType.Percent10: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent10); break;
					case PatternFillType.Percent20: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent20); break;
					case PatternFillType.Percent25: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent25); break;
					case PatternFillType.Percent30: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent30); break;
					case PatternFillType.Percent40: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent40); break;
					case PatternFillType.Percent50: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent50); break;
					case PatternFillType.Percent60: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent60); break;
					case PatternFillType.Percent70: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent70); break;
					case PatternFillType.Percent75: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent75); break;
					case PatternFillType.Percent80: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent80); break;
					case PatternFillType.Percent90: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent90); break;
					case PatternFillType.DarkHorizontal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DarkHorizontal); break;
					case PatternFillType.DarkVertical: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DarkVertical); break;
					case PatternFillType.DarkDownwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DarkDownwardDiagonal); break;
					case PatternFillType.DarkUpwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DarkUpwardDiagonal); break;
					case PatternFillType.SmallCheckerBoard: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.SmallCheckerBoard); break;
					case PatternFillType.Trellis: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Trellis); break;
					case PatternFillType.LightHorizontal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LightHorizontal); break;
					case PatternFillType.LightVertical: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LightVertical); break;
					case PatternFillType.LightDownwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LightDownwardDiagonal); break;
					case PatternFillType.LightUpwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LightUpwardDiagonal); break;
					case PatternFillType.SmallGrid: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.SmallGrid); break;
					case PatternFillType.DottedDiamond: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DottedDiamond); break;
					case PatternFillType.WideDownwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.WideDownwardDiagonal); break;
					case PatternFillType.WideUpwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.WideUpwardDiagonal); break;
					case PatternFillType.DashedUpwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DashedUpwardDiagonal); break;
					case PatternFillType.DashedDownwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DashedDownwardDiagonal); break;
					case PatternFillType.NarrowVertical: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.NarrowVertical); break;
					case PatternFillType.NarrowHorizontal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.NarrowHorizontal); break;
					case PatternFillType.DashedVertical: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DashedVertical); break;
					case PatternFillType.DashedHorizontal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DashedHorizontal); break;
					case PatternFillType.LargeConfetti: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LargeConfetti); break;
					case PatternFillType.LargeGrid: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LargeGrid); break;
					case PatternFillType.HorizontalBrick: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.HorizontalBrick); break;
					case PatternFillType.LargeCheckerBoard: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LargeCheckerBoard); break;
					case PatternFillType.SmallConfetti: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.SmallConfetti); break;
					case PatternFillType.Zigzag: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Zigzag); break;
					case PatternFillType.SolidDiamond: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.SolidDiamond); break;
					case PatternFillType.DiagonalBrick: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DiagonalBrick); break;
					case PatternFillType.OutlinedDiamond: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.OutlinedDiamond); break;
					case PatternFillType.Plaid: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Plaid); break;
					case PatternFillType.Sphere: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Sphere); break;
					case PatternFillType.Weave: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Weave); break;
					case PatternFillType.DottedGrid: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DottedGrid); break;
					case PatternFillType.Divot: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Divot); break;
					case PatternFillType.Shingle: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Shingle); break;
					case PatternFillType.Wave: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Wave); break;
					default: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.None); break;
				}
			}

			// A solid background stores its colour through SetForeColor; no back colour is set.
			if (slide.GetLayout().SlideBackground.Fill.FillType == FillFormatType.Solid)
			{
				slideSource.Atom.GetFlags().SetFollowMasterBackground(false);
				slideSource.GetBackground().GetFill().SetForeColor(slide.GetLayout().SlideBackground.Fill.SolidColor.Color);
			}

			// Only an embedded image is used. It is copied into a new Bitmap, registered in the
			// resolver's image list, and referenced by id as a stretched fill. A null image leaves
			// the fill type as Picture with no picture id.
			if (slide.GetLayout().SlideBackground.Fill.FillType == FillFormatType.Picture)
			{
				slideSource.Atom.GetFlags().SetFollowMasterBackground(false);
				layoutImage = slide.GetLayout().SlideBackground.Fill.PictureFill.Picture.EmbedImage;
				if (layoutImage != null)
				{
					Bitmap layoutBitmap = new Bitmap(layoutImage.Image);
					ImagePart layoutImagePart = new ImagePart(resolver, layoutBitmap);
					resolver.GetImages().Add(layoutImagePart);
					slideSource.GetBackground().GetFill().SetPictureId(layoutImagePart.GetId());
					slideSource.GetBackground().GetFill().SetStretched(true);
				}
			}

			// Layout shapes are drawn into the slide's own drawing, so every slide receives its
			// own copy of the layout decoration ahead of the slide's shapes.
			foreach (Shape layoutShape in slide.GetLayout().Shapes)
			{
				// Shapes that carry a placeholder with an index of zero or more are skipped here;
				// what placeholders hold reaches the output through the slide-shape pass below.
				if (layoutShape.Placeholder != null && layoutShape.Placeholder.Index >= 0u)
				{
					continue;
				}
				// These type checks are independent ifs, not else-if, so a shape that matches
				// several types is handled by each matching branch.
				if (layoutShape is SlidePicture)
				{
					SlidePicture layoutPicture = layoutShape as SlidePicture;
					CopyPictureShape(layoutPicture, resolver, slideSource.GetDrawing());
				}
				if (layoutShape is TextShape2)
				{
					layoutTextShape = layoutShape as TextShape2;
					if (layoutTextShape != null)
					{
						// A text shape is written when it is a rectangle with non-empty text, has
						// a line or fill that is neither None nor UnDefined, or is not a rectangle
						// at all; a plain rectangle with no text, line or fill is dropped.
						if ((layoutTextShape.GetTextFrame() != null && layoutTextShape.ShapeType == ShapeType.Rectangle && layoutTextShape.GetTextFrame().Text != "")
							|| (layoutTextShape.Line.FillType != FillFormatType.UnDefined && layoutTextShape.Line.FillType != FillFormatType.None)
							|| (layoutTextShape.Fill.FillType != FillFormatType.None && layoutTextShape.Fill.FillType != FillFormatType.UnDefined)
							|| layoutTextShape.ShapeType != ShapeType.Rectangle)
						{
							if (layoutTextShape.GetTextFrame() != null)
							{
								// This clears the text on the layout's own shape object, not on a
								// copy, so the layout stays without that text after the save; only
								// its geometry and formatting are drawn here.
								layoutTextShape.GetTextFrame().Text = "";
							}
							// Each written shape asks the slide for its next shape id at call
							// time, so ids follow the order in which shapes are written.
							WriteShape(slide, layoutTextShape, slideSource.GetDrawing(), resolver, fonts, slideSource.GetNextShapeId(), textStyles);
						}
					}
				}
				if (layoutShape is GroupShape)
				{
					GroupShape layoutGroup = layoutShape as GroupShape;
					ConvertShapeTree(slide, layoutGroup, slideSource.GetDrawing(), resolver, fonts, slideSource.GetNextShapeId(), textStyles);
				}
				if (layoutShape is GraphicFrameEntry)
				{
					GraphicFrameEntry layoutFrame = layoutShape as GraphicFrameEntry;
					// Graphic frames from the layout are passed only with the drawing; no
					// resolver, fonts or styles are needed for them.
					ExportShapeStyle(layoutFrame, slideSource.GetDrawing());
				}
			}

			// The slide's own background applies only when its fill type is not UnDefined, and it
			// writes over the layout values set above. The switch has no default, so other fill
			// types keep the layout's fill type.
			if (slide.SlideBackground.Fill.FillType != FillFormatType.UnDefined)
			{
				switch (slide.SlideBackground.Fill.FillType)
				{
					case FillFormatType.None:
						slideSource.GetBackground().GetFill().SetFillType(EntityFillType.NoFill);
						break;
					case FillFormatType.Solid:
						slideSource.GetBackground().GetFill().SetFillType(EntityFillType.Solid);
						break;
					case FillFormatType.Gradient:
						slideSource.GetBackground().GetFill().SetFillType(EntityFillType.Gradient);
						break;
					case FillFormatType.Pattern:
						slideSource.GetBackground().GetFill().SetFillType(EntityFillType.Pattern);
						break;
					case FillFormatType.Picture:
						slideSource.GetBackground().GetFill().SetFillType(EntityFillType.Picture);
						break;
				}

				// Same gradient copy as for the layout: one blend slot per stop, colours equal by
				// name to Color.Empty left at default, and no SetGradient call when there are no
				// stops.
				if (slide.SlideBackground.Fill.FillType == FillFormatType.Gradient)
				{
					slideSource.Atom.GetFlags().SetFollowMasterBackground(false);
					slideBlend = new ColorBlend(slide.SlideBackground.Fill.Gradient.GradientStops.Count);
					if (slide.SlideBackground.Fill.Gradient.GradientStops.Count > 0)
					{
						for (slideStopIndex = 0; slideStopIndex < slide.SlideBackground.Fill.Gradient.GradientStops.Count; slideStopIndex++)
						{
							slideStop = slide.SlideBackground.Fill.Gradient.GradientStops[slideStopIndex];
							Color stopColor = slideStop.Color.Color;
							if (stopColor.Name != Color.Empty.Name)
							{
								slideBlend.Colors[slideStopIndex] = slideStop.Color.Color;
							}
							slideBlend.Positions[slideStopIndex] = slideStop.Position;
						}
						slideSource.GetBackground().GetFill().SetGradient(slideBlend);
					}
				}

				// Same pattern mapping as for the layout; the slide's colours and pattern replace
				// whatever the layout set.
				if (slide.SlideBackground.Fill.FillType == FillFormatType.Pattern)
				{
					slideSource.Atom.GetFlags().SetFollowMasterBackground(false);
					slideSource.GetBackground().GetFill().SetBackColor(slide.SlideBackground.Fill.Pattern.BackgroundColor.Color);
					slideSource.GetBackground().GetFill().SetForeColor(slide.SlideBackground.Fill.Pattern.ForegroundColor.Color);
					switch (slide.SlideBackground.Fill.Pattern.PatternType)
					{
						case PatternFillType.Percent05: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent05); break;
						case PatternFillType.Percent10: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent10); break;
						case PatternFillType.Percent20: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent20); break;
						case PatternFillType.Percent25: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent25); break;
						case PatternFillType.Percent30: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent30); break;
						case PatternFillType.Percent40: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent40); break;
						case PatternFillType.Percent50: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent50); break;
						case PatternFillType.Percent60: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent60); break;
						case PatternFillType.Percent70: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent70); break;
						case PatternFillType.Percent75: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent75); break;
						case PatternFillType.Percent80: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent80); break;
						case PatternFillType.Percent90: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Percent90); break;
						case PatternFillType.DarkHorizontal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DarkHorizontal); break;
						case PatternFillType.DarkVertical: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DarkVertical); break;
						case PatternFillType.DarkDownwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DarkDownwardDiagonal); break;
						case PatternFillType.DarkUpwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DarkUpwardDiagonal); break;
						case PatternFillType.SmallCheckerBoard: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.SmallCheckerBoard); break;
						case PatternFillType.Trellis: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Trellis); break;
						case PatternFillType.LightHorizontal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LightHorizontal); break;
						case PatternFillType.LightVertical: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LightVertical); break;
						case PatternFillType.LightDownwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LightDownwardDiagonal); break;
						case PatternFillType.LightUpwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LightUpwardDiagonal); break;
						case PatternFillType.SmallGrid: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.SmallGrid); break;
						case PatternFillType.DottedDiamond: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DottedDiamond); break;
						case PatternFillType.WideDownwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.WideDownwardDiagonal); break;
						case PatternFillType.WideUpwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.WideUpwardDiagonal); break;
						case PatternFillType.DashedUpwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DashedUpwardDiagonal); break;
						case PatternFillType.DashedDownwardDiagonal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DashedDownwardDiagonal); break;
						case PatternFillType.NarrowVertical: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.NarrowVertical); break;
						case PatternFillType.NarrowHorizontal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.NarrowHorizontal); break;
						case PatternFillType.DashedVertical: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DashedVertical); break;
						case PatternFillType.DashedHorizontal: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DashedHorizontal); break;
						case PatternFillType.LargeConfetti: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LargeConfetti); break;
						case PatternFillType.LargeGrid: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LargeGrid); break;
						case PatternFillType.HorizontalBrick: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.HorizontalBrick); break;
						case PatternFillType.LargeCheckerBoard: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.LargeCheckerBoard); break;
						case PatternFillType.SmallConfetti: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.SmallConfetti); break;
						case PatternFillType.Zigzag: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Zigzag); break;
						case PatternFillType.SolidDiamond: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.SolidDiamond); break;
						case PatternFillType.DiagonalBrick: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DiagonalBrick); break;
						case PatternFillType.OutlinedDiamond: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.OutlinedDiamond); break;
						case PatternFillType.Plaid: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Plaid); break;
						case PatternFillType.Sphere: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Sphere); break;
						case PatternFillType.Weave: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Weave); break;
						case PatternFillType.DottedGrid: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.DottedGrid); break;
						case PatternFillType.Divot: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Divot); break;
						case PatternFillType.Shingle: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Shingle); break;
						case PatternFillType.Wave: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.Wave); break;
						default: slideSource.GetBackground().GetFill().SetPattern(PictureEffect.None); break;
					}
				}

				if (slide.SlideBackground.Fill.FillType == FillFormatType.Solid)
				{
					slideSource.Atom.GetFlags().SetFollowMasterBackground(false);
					slideSource.GetBackground().GetFill().SetForeColor(slide.SlideBackground.Fill.SolidColor.Color);
				}

				// Same picture handling as the layout branch; a null embedded image leaves the
				// fill type as Picture with no picture id.
				if (slide.SlideBackground.Fill.FillType == FillFormatType.Picture)
				{
					slideSource.Atom.GetFlags().SetFollowMasterBackground(false);
					slideImage = slide.SlideBackground.Fill.PictureFill.Picture.EmbedImage;
					if (slideImage != null)
					{
						Bitmap slideBitmap = new Bitmap(slideImage.Image);
						ImagePart slideImagePart = new ImagePart(resolver, slideBitmap);
						resolver.GetImages().Add(slideImagePart);
						slideSource.GetBackground().GetFill().SetPictureId(slideImagePart.GetId());
						slideSource.GetBackground().GetFill().SetStretched(true);
					}
				}
			}

			// Slide shapes are converted in collection order after the layout shapes, so they end
			// up after the layout shapes in the drawing.
			if (shapes.Count > 0)
			{
				for (shapeIndex = 0; shapeIndex < shapes.Count; shapeIndex++)
				{
					if (shapes[shapeIndex] is TextShape2)
					{
						textShape = shapes[shapeIndex] as TextShape2;
						if (textShape != null)
						{
							// For a placeholder shape, every layout shape with the same
							// placeholder index is looked up; layout shapes without a placeholder
							// are skipped.
							if (textShape.Placeholder != null && textShape.Placeholder.Index >= 0u)
							{
								foreach (Shape layoutPlaceholder in slide.GetLayout().Shapes)
								{
									if (layoutPlaceholder.Placeholder == null || textShape.Placeholder.Index != layoutPlaceholder.Placeholder.Index)
									{
										continue;
									}
									PlaceholderType placeholderType = layoutPlaceholder.Placeholder.Type;
									// For body, centred-title and object placeholders the slide's
									// text is written into the layout's placeholder shape,
									// changing the layout object; the cast assumes such layout
									// placeholders are TextShape2.
									if (placeholderType == PlaceholderType.Body || placeholderType == PlaceholderType.CenteredTitle || placeholderType == PlaceholderType.Object)
									{
										TextShape2 layoutPlaceholderText = layoutPlaceholder as TextShape2;
										layoutPlaceholderText.GetTextFrame().Text = textShape.GetTextFrame().Text;
									}
									else if (placeholderType == PlaceholderType.Picture)
									{
										// For a picture placeholder the layout's embedded image is
										// drawn at the slide shape's bounds times 8, casting
										// before multiplying: an X of 100.6 gives 800.
										placeholderImage = layoutPlaceholder.Fill.PictureFill.Picture.EmbedImage;
										if (placeholderImage != null)
										{
											Bitmap placeholderBitmap = new Bitmap(placeholderImage.Image);
											ImagePart placeholderPart = new ImagePart(resolver, placeholderBitmap);
											resolver.GetImages().Add(placeholderPart);
											slideSource.GetDrawing().AddPicture(placeholderPart.GetId(), (int)textShape.X * 8, (int)textShape.Y * 8, (int)textShape.Width * 8, (int)textShape.Height * 8);
										}
									}
								}
							}

							// The same visibility rule as for layout shapes decides whether the
							// slide's text shape is written, whether or not it is a placeholder.
							if ((textShape.ShapeType == ShapeType.Rectangle && textShape.GetTextFrame() != null && textShape.GetTextFrame().Text != "")
								|| (textShape.Line.FillType != FillFormatType.UnDefined && textShape.Line.FillType != FillFormatType.None)
								|| (textShape.Fill.FillType != FillFormatType.None && textShape.Fill.FillType != FillFormatType.UnDefined)
								|| textShape.ShapeType != ShapeType.Rectangle)
							{
								WriteShape(slide, textShape, slideSource.GetDrawing(), resolver, fonts, slideSource.GetNextShapeId(), textStyles);
							}
						}
					}
					// Groups are converted recursively with the same fonts and style map as single
					// shapes and take a fresh shape id.
					if (shapes[shapeIndex] is GroupShape)
					{
						GroupShape group = shapes[shapeIndex] as GroupShape;
						ConvertShapeTree(slide, group, slideSource.GetDrawing(), resolver, fonts, slideSource.GetNextShapeId(), textStyles);
					}
					if (shapes[shapeIndex] is SlidePicture)
					{
						SlidePicture picture = shapes[shapeIndex] as SlidePicture;
						CopyPictureShape(picture, resolver, slideSource.GetDrawing());
					}
					// Each remaining type goes to its own converter; only tables and groups also
					// receive the fonts and the style map.
					if (shapes[shapeIndex] is PictureShape3)
					{
						PictureShape3 pictureShape = shapes[shapeIndex] as PictureShape3;
						ConvertPictureShape(pictureShape, slideSource.GetDrawing());
					}
					if (shapes[shapeIndex] is ConnectorShape2)
					{
						ConnectorShape2 connector = shapes[shapeIndex] as ConnectorShape2;
						ConvertAutoShape(connector, slideSource.GetDrawing());
					}
					if (shapes[shapeIndex] is DefaultTable)
					{
						DefaultTable table = shapes[shapeIndex] as DefaultTable;
						ConvertCell(slide, table, slideSource.GetDrawing(), resolver, fonts, textStyles);
					}
					if (shapes[shapeIndex] is GraphicFrameEntry)
					{
						GraphicFrameEntry frame = shapes[shapeIndex] as GraphicFrameEntry;
						ExportShapeStyle(frame, slideSource.GetDrawing());
					}
					if (shapes[shapeIndex] is EmbeddedObjectShape)
					{
						EmbeddedObjectShape embeddedObject = shapes[shapeIndex] as EmbeddedObjectShape;
						ApplyShapeFormat(embeddedObject, slideSource.GetDrawing());
					}
					if (shapes[shapeIndex] is PresentationChart)
					{
						PresentationChart chart = shapes[shapeIndex] as PresentationChart;
						// Charts are converted with the slide, the drawing and the resolver, but
						// without the font or style map.
						ConvertShapeFill(slide, chart, slideSource.GetDrawing(), resolver);
					}
				}
			}
		}

		// Everything gathered in the resolver is written to the stream in one call, after all
		// slides have been converted.
		resolver.Save(stream);
	}
}
