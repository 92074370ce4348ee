/*
 * Creates new shapes for this collection. CreateShape, CreateShapeOfType and CreatePicture each
 * hand a shape type and two strings to CreateShapeCore; the last two first check the type against
 * a set and throw DocumentEditException, with the type appended to the message, when it is absent.
 * PasteGroupSlide instead builds a shape from a new XML element and adds it through AddShape.
 */
using System;
using Spire.Presentation.Layouts;
using Spire.Presentation.Utilities;
using Spire.Presentation.Drawing.Charts;
using Spire.Presentation.Drawing;
using Spire.Presentation.Tables;

namespace Spire.Presentation.Collections
{
    /// <summary>
    /// Represents the collection for shapes in the slide.
    /// </summary>
    public partial class ShapeList
    {
        internal Shape CreateShape(ShapeType A_0)
        {
            string vmlExtensionUri = TextLineFormatCollection.b(string.Empty, 7);
            string shapeName;
            // The shape name depends on whether the requested type appears in ShapeRegistry.
            if (ShapeRegistry.Contains(A_0))
                shapeName = TextLineFormatCollection.b(string.Empty, 7);
            else
                shapeName = TextLineFormatCollection.b(string.Empty, 7);
            return CreateShapeCore(vmlExtensionUri, shapeName, A_0);
        }
        internal int PasteGroupSlide()
        {
            Shape vmlShape;
            string requiredNamespace;
            string p14NamespaceURI;
            ElementNode oxXmlElement;

            // The new element is created in the owner group's own namespace.
            requiredNamespace = OwnerGroup.box.NamespaceURI;
            p14NamespaceURI = TextLineFormatCollection.b(string.Empty, 18);
            oxXmlElement = OwnerGroup.box.dch(TextLineFormatCollection.b(string.Empty, 18), requiredNamespace);

            // Prefixes are read from the owner element, so the formatted inner XML uses the
            // prefixes already declared there.
            oxXmlElement.InnerXml = string.Format(TextLineFormatCollection.b(string.Empty, 18),
                OwnerGroup.box.GetPrefixOfNamespace(requiredNamespace),
                OwnerGroup.box.GetPrefixOfNamespace(p14NamespaceURI));

            oxXmlElement.__n4b227777d4dd1fc61c6f884f();
            oxXmlElement.__n7902699be42c8a8e46fbbb45();

            // The slide shape is built from the prepared element with no load context.
            vmlShape = CreateShape(OwnerGroup.Slide, oxXmlElement, (LoadContext)null);
            vmlShape.bqb(OwnerGroup.Slide.btv());
            // Returns AddShape's value for the new shape.
            return AddShape(vmlShape);
        }
        internal Shape CreateShapeOfType(ShapeType A_0)
        {
            if (!GraphicFrameEntry.pkj.Contains(A_0))
                throw new DocumentEditException(TextLineFormatCollection.b(string.Empty, 2) + A_0);
            else return CreateShapeCore(TextLineFormatCollection.b(string.Empty, 2), TextLineFormatCollection.b(string.Empty, 2), A_0);
        }
        internal SlidePicture CreatePicture(ShapeType A_0, EmbeddedImage A_1)
        {
            SlidePicture plotArea;

            // The check runs before CreateShapeCore, so an unsupported type creates nothing.
            if (!SlidePicture.bya.Contains(A_0))
                throw new DocumentEditException(TextLineFormatCollection.b(string.Empty, 1) + A_0);
            plotArea = (SlidePicture)CreateShapeCore(TextLineFormatCollection.b(string.Empty, 1), TextLineFormatCollection.b(string.Empty, 1), A_0);
            plotArea.bpp = (ShapeCollection)this;
            // The image is attached only after the picture shape exists.
            plotArea.PictureFill.Picture.EmbedImage = A_1;
            return plotArea;
        }
    }
}
