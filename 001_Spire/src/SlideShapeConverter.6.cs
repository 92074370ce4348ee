/*
 * Converts a presentation held in this class into a second document model built by a CellLocator
 * writer, and saves that model to a stream. On its first call, WriteSlide builds a package of
 * parts and relationships. It then lets every slide object prepare for saving and writes size and
 * section data into the shared element akel. After that it sets the writer's page size and
 * document properties and converts each slide's background, comments, layout shapes and own shapes
 * through type-specific helpers. WriteBackgroundFill and GetPatternFillCode turn a fill
 * description into the writer's fill settings. The steps share one writer and per-slide state, so
 * their order matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml.Schema;
using EntityFillType = Spire.Presentation.Converter.Entity.FillType;
using FillFormatType = Spire.Presentation.Drawing.FillFormatType;
using PatternFillType = Spire.Presentation.Drawing.PatternFillType;
using PlaceholderType = Spire.Presentation.PlaceholderType;
using ShapeType = Spire.Presentation.ShapeType;
using TextLineFormatCollection = Spire.Presentation.Collections.TextLineFormatCollection;

internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// The fields akem, akel and aken carry package state between calls. Only the first call builds
    /// the package, but the prepare passes and the writer conversion run on every call. The stream
    /// is touched only by the final adaf call, so nothing reaches it if an earlier step throws.
    /// </summary>
    internal void WriteSlide(Stream stream, SaveContext context, ExportOptions options)
    {
        // Every TextLineFormatCollection.b call in this method passes this key, so changing it
        // changes the input of all name lookups here at once.
        const int stringKey = 9;

        // akem doubles as the "package built" marker: it is assigned inside this block, so later
        // calls skip the setup.
        if (akem == null)
        {
            PackagePart packagePart = new PackagePart(ChunkCollection.dgu(TextLineFormatCollection.b("", stringKey)));
            // One RelationshipSet is stored both on aken and on the new part, so relationships
            // added later through aken.dgk are held by this part.
            RelationshipSet relationships = new RelationshipSet();
            aken.dgk = relationships;
            packagePart.aeri = relationships;
            packagePart.aere = TextLineFormatCollection.b("", stringKey);
            aken.dgq(packagePart);
            // The main part is kept in akem and also in aken.dfe, so code reaching it through
            // either field sees the same object.
            MainPresentationPart mainPart = new MainPresentationPart(aken);
            akem = mainPart;
            aken.dfe = mainPart;
            aken.dgq((ISlideContent)akem, (XmlSchemaCollection)null, TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey), (string)null);
            // akel comes from the main part only after the part is registered. Later steps read
            // its namespace and write elements into it.
            akel = akem.bayw();
            // Each part registered through aken.dgq is followed by one relationship entry on
            // aken.dgk. The properties and app parts below repeat this pairing.
            aken.dgk.axyh(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey));
            aken.dfo = new PresentationPropertiesPart(aken);
            aken.dgq((ISlideContent)aken.dfo, (XmlSchemaCollection)null, TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey), (string)null);
            aken.dgk.axyh(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey));
            aken.dfp = new AppPropertiesPart(aken);
            aken.dgq((ISlideContent)aken.dfp, (XmlSchemaCollection)null, TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey), (string)null);
            aken.dgk.axyh(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey));
            // The SlideXmlDocument is stored through Ids.tlx rather than on this instance before
            // it is registered like the other parts.
            Ids.tlx = new SlideXmlDocument(aken);
            aken.dgq(Ids.tlx, (XmlSchemaCollection)null, TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey), (string)null);
            // From here on, relationships go to the main part's set akem.dac rather than to the
            // package-level aken.dgk. Three entries are added, interleaved with two aken.dgw
            // calls.
            akem.dac.axyh(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey));
            aken.dgw(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey), (string)null);
            akem.dac.axyh(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey));
            aken.dgw(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey), (string)null);
            akem.dac.axyh(TextLineFormatCollection.b("", stringKey), TextLineFormatCollection.b("", stringKey));
        }

        // The prepare pass runs in a fixed sequence: containers, active slides, each master
        // followed by its layouts, then akew and akex when present. All of this runs before any
        // element is written below.
        foreach (SlideContainer container in akes)
        {
            container.PresentationBeforeSave(context);
        }

        foreach (Spire.Presentation.ActiveSlide activeSlide in akev)
        {
            activeSlide.PresentationBeforeSave(context);
        }

        foreach (MasterSlide master in akeu)
        {
            master.PresentationBeforeSave(context);
            // The layouts held in master.pjo are prepared right after their own master, before the
            // next master.
            foreach (Spire.Presentation.ActiveSlide layout in master.pjo)
            {
                layout.PresentationBeforeSave(context);
            }
        }

        // akew and akex are optional; when either is null its prepare step is skipped.
        if (akew != null)
        {
            akew.PresentationBeforeSave(context);
        }

        if (akex != null)
        {
            akex.PresentationBeforeSave(context);
        }

        // Falls back to an empty namespace when akel is null; the size element and akfj and akfk
        // below receive this value.
        string namespaceUri = akel != null ? akel.NamespaceURI : "";
        // akfb is given the element here, and its Size is read later to set the writer's page
        // size.
        akfb.cra(akel);

        // A NaN width means no explicit size, and then no size element is written. The height is
        // not tested on its own.
        if (!float.IsNaN(akfc.Width))
        {
            XmlElementNode sizeElement = akel.dcl(TextLineFormatCollection.b("", stringKey), namespaceUri);
            sizeElement.dck(TextLineFormatCollection.b("", stringKey), "", (double)akfc.Width, double.NaN);
            sizeElement.dck(TextLineFormatCollection.b("", stringKey), "", (double)akfc.Height, double.NaN);
        }

        // Each of these fields writes into the same akel element. akfj and akfk also receive a
        // looked-up name and the element's namespace.
        akfd.rpg((XmlElementNode)akel);
        akfe.rpg((XmlElementNode)akel);
        akff.rpg((XmlElementNode)akel);
        akfg.rpg((XmlElementNode)akel);
        akfh.adgk(akel);
        akfi.rpg((XmlElementNode)akel);
        akfj.cql((XmlElementNode)akel, TextLineFormatCollection.b("", stringKey), namespaceUri);
        akfk.sdk((XmlElementNode)akel, TextLineFormatCollection.b("", stringKey), namespaceUri);
        akfl.benm((XmlElementNode)akel);

        // A new writer is created on every call, so a second save rebuilds the whole model rather
        // than extending the first one.
        CellLocator writer = new CellLocator();
        // Each dimension is rounded to an integer before scaling by 8. Convert.ToInt32 rounds to
        // nearest, so a width of 720.4 becomes 720 and then 5760.
        writer.Document().ajyd().agqv().akao(new Size(Convert.ToInt32(akfc.Width) * 8, Convert.ToInt32(akfc.Height) * 8));
        PageSetup pageSetup = writer.Document().ajyd().agqv();
        SizeF slideSize = akfb.Size;
        // The same page setup receives a second size, this one taken from akfb.Size and using the
        // same rounding and factor of 8.
        pageSetup.__n5feceb66ffc86f38d952786c(new Size(Convert.ToInt32(slideSize.Width) * 8, Convert.ToInt32(slideSize.Height) * 8));

        // The property values are copied one by one from akir() into the writer's property object.
        DocumentProperties properties = writer.Theme();
        properties.eba(akir().__n4a44dc15364204a80fe80e90());
        properties.eaw(akir().__nef2d127de37b942baad06145());
        properties.ebh(akir().__n4e07408562bedb8b60ce05c1());
        properties.ebc(akir().__nf5ca38f748a1d6eaf726b8a4());
        properties.eax(akir().akdb());

        // A default DateTime has Year 1, so an unset date is replaced by the current local time
        // instead of being written as year 1.
        DateTime date = akir().__n7902699be42c8a8e46fbbb45();
        properties.ebg(date.Year > 1 ? date : DateTime.Now);
        properties.ebb(akir().__n6b51d431df5d7f141cbececc());
        properties.ebn(akir().__n785f3ec7eb32f30b90cd0fcf());

        // Negative durations are clamped: -5 ms becomes TimeSpan.Zero, while 0 and positive values
        // pass through unchanged.
        TimeSpan duration = akir().__nd4735e3a265e16eee03f5971();
        properties.ebg(duration.TotalMilliseconds >= 0d ? duration : TimeSpan.Zero);
        properties.ebg(akir().__n6b86b273ff34fce19d6b804e());
        properties.ebj(akir().__n8527a891e224136950ff32ca());
        properties.eay(akir().__ne629fa6598d732768f7c726b());
        properties.ebd(akir().__n4b227777d4dd1fc61c6f884f());
        properties.ebl(akir().__n6f4b6612125fb3a0daecd279());

        // The same unset-date rule applies to the two remaining dates.
        date = akir().__n2c624232cdd221771294dfbb();
        properties.ebb(date.Year > 1 ? date : DateTime.Now);

        date = akir().__n19581e27de7ced00ff1ce50b();
        properties.ebd(date.Year > 1 ? date : DateTime.Now);
        properties.ebe(akir().__ne7f6c011776e8db7cd330b54());

        // Runs akes.Count - 1 times, for example twice for three containers, before the loop below
        // fetches writer slide nodes by indexes 0 to Count - 1.
        for (int i = 1; i < akes.Count; i++)
        {
            writer.ReadShapePreset();
        }

        // fonts maps a table index to a TextFont and takes only entries that are FontRecord, so
        // other entry types leave gaps in the keys. The loop bound comes from
        // FontSchemeAccess().Count, not from the table itself.
        FontTable fontTable = writer.Document().ajyd().agqw().ajzw();
        Dictionary<int, Spire.Presentation.TextFont> fonts = new Dictionary<int, Spire.Presentation.TextFont>();
        for (int i = 0; i < writer.FontSchemeAccess().Count; i++)
        {
            if (fontTable.dki[i] is FontRecord)
            {
                fonts.Add(i, new Spire.Presentation.TextFont((FontRecord)fontTable.dki[i]));
            }
        }

        for (int index = 0; index < akes.Count; index++)
        {
            // The slide's presentation is updated through cip before its writer node is filled.
            akes[index].Presentation.cip();
            GridNode slideNode = writer.adal().atlj(index);
            // Node numbers are one-based: the slide at index 0 gets 1.
            slideNode.fin(index + 1);
            Spire.Presentation.ShapeCollection shapes = akes[index].Shapes;
            SlideContainer slide = akes[index] as SlideContainer;
            // The background is written before the flags, comments and shapes are set on the node.
            WriteBackground(writer, index, slide.akbz(), fonts);

            // Both node flags become true only if the whole chain holds: the slide flag is set, a
            // layout akby exists, its arzm test is true and arzj is not null. The short-circuit
            // order means akby() is checked for null before its members are read.
            if (slide.__n3fdba35f04dc8c462986c992() && slide.akby() != null && slide.akby().arzm() && slide.akby().arzj() != null)
            {
                slideNode.__n5feceb66ffc86f38d952786c(true);
                slideNode.fin(true);
            }
            else
            {
                slideNode.__n5feceb66ffc86f38d952786c(false);
                slideNode.fin(false);
            }

            // A new dictionary is made for each slide, so styles from one slide's layout are never
            // reused for the next. It is passed to the text, group and table exporters.
            Dictionary<string, Spire.Presentation.TextStyle> styles = new Dictionary<string, Spire.Presentation.TextStyle>();
            if (!styles.ContainsKey(TextLineFormatCollection.b("", stringKey)))
            {
                styles[TextLineFormatCollection.b("", stringKey)] = slide.akby().arzj().pka();
            }
            if (!styles.ContainsKey(TextLineFormatCollection.b("", stringKey)))
            {
                styles[TextLineFormatCollection.b("", stringKey)] = slide.akby().arzj().__n6b86b273ff34fce19d6b804e();
            }
            if (!styles.ContainsKey(TextLineFormatCollection.b("", stringKey)))
            {
                styles[TextLineFormatCollection.b("", stringKey)] = slide.akby().arzj().__n19581e27de7ced00ff1ce50b();
            }

            // akca gives the comment count. For each comment, a CommentAuthor2 is built with this
            // instance, the result is discarded, and a CommentAuthor tied to the writer is passed
            // with the comment.
            for (int c = 0; c < slide.akca(); c++)
            {
                Spire.Presentation.Comment comment = slide.__n6f4b6612125fb3a0daecd279()[c];
                new CommentAuthor2(this, comment.Author.Id, comment.Author.Name, comment.Author.Initials);
                CommentAuthor author = new CommentAuthor(writer, comment.Author.Name);
                // The position is cast to int before scaling by 100, so fractions are dropped: X =
                // 2.7 becomes 2 and then 200.
                Point position = new Point((int)comment.Position.X * 100, (int)comment.Position.Y * 100);
                slideNode.fiy().thz(author, comment.AuthorInitials, comment.Text, comment.DateTime, position);
            }

            // The layout's background fill is written first. The slide's own fill, when defined,
            // is written after the layout shapes and so is applied last.
            WriteBackgroundFill(slideNode, writer, slide.akby().SlideBackground.Fill);

            // Layout shapes are drawn onto the slide's own node. Layout placeholders are skipped
            // here because the slide's placeholders are matched to them in the shape loop below.
            foreach (Spire.Presentation.Shape layoutShape in slide.akby().Shapes)
            {
                if (layoutShape.Placeholder != null)
                {
                    continue;
                }

                // The type tests are separate ifs, not else-ifs, so a shape matching several types
                // is handled by each matching helper.
                Spire.Presentation.SlidePicture layoutPicture = layoutShape as Spire.Presentation.SlidePicture;
                if (layoutPicture != null)
                {
                    WritePictureShape(layoutPicture, writer, slideNode.duz());
                }

                TextShape2 layoutText = layoutShape as TextShape2;
                if (layoutText != null && ShouldExport(layoutText))
                {
                    // The layout shape's text is cleared before export, so only its outline and
                    // fill are written. This changes the layout object itself, not a copy.
                    if (layoutText.__ne7f6c011776e8db7cd330b54() != null)
                    {
                        layoutText.__ne7f6c011776e8db7cd330b54().Text = "";
                    }
                    ExportSlideShapes((Spire.Presentation.ActiveSlide)slide, layoutText, slideNode.duz(), writer, fonts, slideNode.__n6b86b273ff34fce19d6b804e(), styles);
                }

                Spire.Presentation.GroupShape layoutGroup = layoutShape as Spire.Presentation.GroupShape;
                if (layoutGroup != null)
                {
                    RenderShapes(slide, layoutGroup, slideNode.duz(), writer, fonts, slideNode.__n6b86b273ff34fce19d6b804e(), styles);
                }

                AutoShape layoutAutoShape = layoutShape as AutoShape;
                if (layoutAutoShape != null)
                {
                    WriteShapeStyle(layoutAutoShape, slideNode.duz());
                }
            }

            // UnDefined means the slide has no fill of its own, and then the layout fill written
            // earlier remains the one written last.
            if (slide.SlideBackground.Fill.FillType != FillFormatType.UnDefined)
            {
                WriteBackgroundFill(slideNode, writer, slide.SlideBackground.Fill);
            }

            // Each slide shape goes through every type test below, and the writer content for each
            // shape is added in collection order.
            for (int i = 0; i < shapes.Count; i++)
            {
                TextShape2 textShape = shapes[i] as TextShape2;
                if (textShape != null)
                {
                    if (textShape.Placeholder != null)
                    {
                        // A slide placeholder is matched to layout shapes by Placeholder.Index.
                        // Layout shapes without a placeholder or with another index are skipped.
                        foreach (Spire.Presentation.Shape layoutShape in slide.akby().Shapes)
                        {
                            if (layoutShape.Placeholder == null || textShape.Placeholder.Index != layoutShape.Placeholder.Index)
                            {
                                continue;
                            }

                            PlaceholderType placeholderType = layoutShape.Placeholder.Type;
                            // For Body, CenteredTitle and Object placeholders, the slide's text is
                            // copied into the matching layout shape. This changes the layout for
                            // any slide converted after this one.
                            if (placeholderType == PlaceholderType.Body || placeholderType == PlaceholderType.CenteredTitle || placeholderType == PlaceholderType.Object)
                            {
                                TextShape2 layoutText = layoutShape as TextShape2;
                                layoutText.__ne7f6c011776e8db7cd330b54().Text = textShape.__ne7f6c011776e8db7cd330b54().Text;
                            }
                            else if (placeholderType == PlaceholderType.Picture)
                            {
                                // For a Picture placeholder, the layout's embedded image is used.
                                // It is placed at the slide shape's bounds, each value cast to int
                                // and then multiplied by 8, so X = 10.6 becomes 80.
                                Spire.Presentation.Drawing.IImageData image = layoutShape.Fill.PictureFill.Picture.EmbedImage;
                                if (image != null)
                                {
                                    Bitmap bitmap = new Bitmap(image.Image);
                                    // The ImagePart is registered with the writer through rtq
                                    // before its adfm value is used to place the picture.
                                    ImagePart imagePart = new ImagePart(writer, bitmap);
                                    writer.ColorSchemeAccess().rtq(imagePart);
                                    slideNode.duz().rml(imagePart.adfm(), (int)textShape.X * 8, (int)textShape.Y * 8, (int)textShape.Width * 8, (int)textShape.Height * 8);
                                }
                            }
                        }
                    }

                    // Placeholder shapes also pass through ShouldExport after their layout match,
                    // so their own outline and fill can still be written.
                    if (ShouldExport(textShape))
                    {
                        ExportSlideShapes((Spire.Presentation.ActiveSlide)slide, textShape, slideNode.duz(), writer, fonts, slideNode.__n6b86b273ff34fce19d6b804e(), styles);
                    }
                }

                Spire.Presentation.GroupShape group = shapes[i] as Spire.Presentation.GroupShape;
                if (group != null)
                {
                    RenderShapes(slide, group, slideNode.duz(), writer, fonts, slideNode.__n6b86b273ff34fce19d6b804e(), styles);
                }

                Spire.Presentation.SlidePicture picture = shapes[i] as Spire.Presentation.SlidePicture;
                if (picture != null)
                {
                    WritePictureShape(picture, writer, slideNode.duz());
                }

                AudioShape2 audio = shapes[i] as AudioShape2;
                if (audio != null)
                {
                    WriteSlideShape(audio, slideNode.duz());
                }

                MediaShape media = shapes[i] as MediaShape;
                if (media != null)
                {
                    WriteShape(media, slideNode.duz());
                }

                // Shapes of type CustomSlide go to ConvertTable together with the slide's fonts
                // and styles.
                CustomSlide table = shapes[i] as CustomSlide;
                if (table != null)
                {
                    ConvertTable(slide, table, slideNode.duz(), writer, fonts, styles);
                }

                AutoShape autoShape = shapes[i] as AutoShape;
                if (autoShape != null)
                {
                    WriteShapeStyle(autoShape, slideNode.duz());
                }

                ConnectorShape connector = shapes[i] as ConnectorShape;
                if (connector != null)
                {
                    // Connectors go to akhf, and charts below go to ConvertFill together with the
                    // writer.
                    akhf(connector, slideNode.duz());
                }

                ChartHelper chart = shapes[i] as ChartHelper;
                if (chart != null)
                {
                    ConvertFill(slide, chart, slideNode.duz(), writer);
                }
            }
        }

        // The finished model is written to the stream only here, after every slide has been added.
        writer.adaf(stream);
    }

    /// <summary>
    /// A shape is exported if it is a rectangle with non-empty text, if its line or fill type is
    /// set to something other than UnDefined or None, or if it is not a rectangle. A rectangle with
    /// no text, an UnDefined line and a None fill returns false, so only bare rectangles are
    /// dropped.
    /// </summary>
    private static bool ShouldExport(TextShape2 shape)
    {
        if (shape.ShapeType == ShapeType.Rectangle && shape.__ne7f6c011776e8db7cd330b54() != null && shape.__ne7f6c011776e8db7cd330b54().Text != "")
        {
            return true;
        }
        if (shape.Line.FillType != FillFormatType.UnDefined && shape.Line.FillType != FillFormatType.None)
        {
            return true;
        }
        if (shape.Fill.FillType != FillFormatType.None && shape.Fill.FillType != FillFormatType.UnDefined)
        {
            return true;
        }
        return shape.ShapeType != ShapeType.Rectangle;
    }

    /// <summary>
    /// First sets the writer's fill kind with one aipr call; any type not listed becomes
    /// NotSupported and gets no further settings. Then one of the blocks below adds the details for
    /// Gradient, Pattern, Solid or Picture.
    /// </summary>
    private static void WriteBackgroundFill(GridNode slideNode, CellLocator writer, Spire.Presentation.Drawing.FillFormat fill)
    {
        switch (fill.FillType)
        {
            case FillFormatType.None:
                slideNode.dvb().__n98010bd9270f9b100b6214a2().aipr(EntityFillType.NoFill);
                break;
            case FillFormatType.Solid:
                slideNode.dvb().__n98010bd9270f9b100b6214a2().aipr(EntityFillType.Solid);
                break;
            case FillFormatType.Gradient:
                slideNode.dvb().__n98010bd9270f9b100b6214a2().aipr(EntityFillType.Gradient);
                break;
            case FillFormatType.Pattern:
                slideNode.dvb().__n98010bd9270f9b100b6214a2().aipr(EntityFillType.Pattern);
                break;
            case FillFormatType.Picture:
                slideNode.dvb().__n98010bd9270f9b100b6214a2().aipr(EntityFillType.Picture);
                break;
            default:
                slideNode.dvb().__n98010bd9270f9b100b6214a2().aipr(EntityFillType.NotSupported);
                break;
        }

        // Each detailed fill type first calls fig.apyy().ayax(false) on the node.
        if (fill.FillType == FillFormatType.Gradient)
        {
            slideNode.fig.apyy().ayax(false);
            // The blend has one slot per stop. A stop whose color name equals Color.Empty's name
            // leaves its slot at the array default, while its position is always copied. With zero
            // stops, no blend is passed.
            ColorBlend blend = new ColorBlend(fill.Gradient.GradientStops.Count);
            if (fill.Gradient.GradientStops.Count > 0)
            {
                for (int i = 0; i < fill.Gradient.GradientStops.Count; i++)
                {
                    Spire.Presentation.Drawing.GradientStop stop = fill.Gradient.GradientStops[i];
                    if (stop.Color.Color.Name != Color.Empty.Name)
                    {
                        blend.Colors[i] = stop.Color.Color;
                    }
                    blend.Positions[i] = stop.Position;
                }
                slideNode.dvb().__n98010bd9270f9b100b6214a2().aipr(blend);
            }
        }

        if (fill.FillType == FillFormatType.Pattern)
        {
            slideNode.fig.apyy().ayax(false);
            // The background color goes through aipr and the foreground color and pattern code
            // through aipw, which are separate calls on the same fill object.
            slideNode.dvb().__n98010bd9270f9b100b6214a2().aipr(fill.Pattern.BackgroundColor.Color);
            slideNode.dvb().__n98010bd9270f9b100b6214a2().aipw(fill.Pattern.ForegroundColor.Color);
            slideNode.dvb().__n98010bd9270f9b100b6214a2().aipw(GetPatternFillCode(fill.Pattern.PatternType));
        }

        if (fill.FillType == FillFormatType.Solid)
        {
            slideNode.fig.apyy().ayax(false);
            slideNode.dvb().__n98010bd9270f9b100b6214a2().aipw(fill.SolidColor.Color);
        }

        if (fill.FillType == FillFormatType.Picture)
        {
            slideNode.fig.apyy().ayax(false);
            // When EmbedImage is null, only the ayax(false) call happens and no image or picture
            // flag is set.
            Spire.Presentation.Drawing.IImageData image = fill.PictureFill.Picture.EmbedImage;
            if (image != null)
            {
                // A new Bitmap copied from the image is wrapped in an ImagePart, registered with
                // the writer, and then referenced by its adfm value before the picture flag is
                // set.
                Bitmap bitmap = new Bitmap(image.Image);
                ImagePart imagePart = new ImagePart(writer, bitmap);
                writer.ColorSchemeAccess().rtq(imagePart);
                slideNode.dvb().__n98010bd9270f9b100b6214a2().aipw(imagePart.adfm());
                slideNode.dvb().__n98010bd9270f9b100b6214a2().aipr(true);
            }
        }
    }

    /// <summary>
    /// Maps each pattern name to the FillCode of the same name. Any value without a case, including
    /// ones added to PatternFillType later, returns FillCode.None.
    /// </summary>
    private static FillCode GetPatternFillCode(PatternFillType patternType)
    {
        switch (patternType)
        {
            case PatternFillType.Percent05: return FillCode.Percent05;
            case PatternFillType.Percent10: return FillCode.Percent10;
            case PatternFillType.Percent20: return FillCode.Percent20;
            case PatternFillType.Percent25: return FillCode.Percent25;
            case PatternFillType.Percent30: return FillCode.Percent30;
            case PatternFillType.Percent40: return FillCode.Percent40;
            case PatternFillType.Percent50: return FillCode.Percent50;
            case PatternFillType.Percent60: return FillCode.Percent60;
            case PatternFillType.Percent70: return FillCode.Percent70;
            case PatternFillType.Percent75: return FillCode.Percent75;
            case PatternFillType.Percent80: return FillCode.Percent80;
            case PatternFillType.Percent90: return FillCode.Percent90;
            case PatternFillType.DarkHorizontal: return FillCode.DarkHorizontal;
            case PatternFillType.DarkVertical: return FillCode.DarkVertical;
            case PatternFillType.DarkDownwardDiagonal: return FillCode.DarkDownwardDiagonal;
            case PatternFillType.DarkUpwardDiagonal: return FillCode.DarkUpwardDiagonal;
            case PatternFillType.SmallCheckerBoard: return FillCode.SmallCheckerBoard;
            case PatternFillType.Trellis: return FillCode.Trellis;
            case PatternFillType.LightHorizontal: return FillCode.LightHorizontal;
            case PatternFillType.LightVertical: return FillCode.LightVertical;
            case PatternFillType.LightDownwardDiagonal: return FillCode.LightDownwardDiagonal;
            case PatternFillType.LightUpwardDiagonal: return FillCode.LightUpwardDiagonal;
            case PatternFillType.SmallGrid: return FillCode.SmallGrid;
            case PatternFillType.DottedDiamond: return FillCode.DottedDiamond;
            case PatternFillType.WideDownwardDiagonal: return FillCode.WideDownwardDiagonal;
            case PatternFillType.WideUpwardDiagonal: return FillCode.WideUpwardDiagonal;
            case PatternFillType.DashedUpwardDiagonal: return FillCode.DashedUpwardDiagonal;
            case PatternFillType.DashedDownwardDiagonal: return FillCode.DashedDownwardDiagonal;
            case PatternFillType.NarrowVertical: return FillCode.NarrowVertical;
            case PatternFillType.NarrowHorizontal: return FillCode.NarrowHorizontal;
            case PatternFillType.DashedVertical: return FillCode.DashedVertical;
            case PatternFillType.DashedHorizontal: return FillCode.DashedHorizontal;
            case PatternFillType.LargeConfetti: return FillCode.LargeConfetti;
            case PatternFillType.LargeGrid: return FillCode.LargeGrid;
            case PatternFillType.HorizontalBrick: return FillCode.HorizontalBrick;
            case PatternFillType.LargeCheckerBoard: return FillCode.LargeCheckerBoard;
            case PatternFillType.SmallConfetti: return FillCode.SmallConfetti;
            case PatternFillType.Zigzag: return FillCode.Zigzag;
            case PatternFillType.SolidDiamond: return FillCode.SolidDiamond;
            case PatternFillType.DiagonalBrick: return FillCode.DiagonalBrick;
            case PatternFillType.OutlinedDiamond: return FillCode.OutlinedDiamond;
            case PatternFillType.Plaid: return FillCode.Plaid;
            case PatternFillType.Sphere: return FillCode.Sphere;
            case PatternFillType.Weave: return FillCode.Weave;
            case PatternFillType.DottedGrid: return FillCode.DottedGrid;
            case PatternFillType.Divot: return FillCode.Divot;
            case PatternFillType.Shingle: return FillCode.Shingle;
            case PatternFillType.Wave: return FillCode.Wave;
            default: return FillCode.None;
        }
    }
}
