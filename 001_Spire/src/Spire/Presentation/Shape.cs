// Shape: written from its callers (this fragment holds no definition of it). The base of a slide's shapes (ShapeNode
// and the shape kinds the slide loaders create): the slide it stands on, its id, name and alternative text, its
// placeholder (nvPr/ph), its element in the slide part, and its frame in points (left, top, width, height, rotation,
// flips), which a shape read from its element takes from the element's xfrm (spPr/xfrm, grpSpPr/xfrm or a graphic
// frame's own xfrm; lengths in EMU, the rotation in 60000ths of a degree). The drawing steps (CreateTransform, ExtendFrameRect) map the frame into
// page space. Its fill, line and effect members wait on FillFormat, TextLineFormat and EffectDag, which the fragment
// lacks.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Drawing;

namespace Spire.Presentation
{
    public abstract class Shape
    {
        private const float PointsPerEmu = 1f / 12700f;

        private readonly ActiveSlide parent;
        internal ElementNode xmlElement;
        private GraphicFrame frame = new GraphicFrame(0, 0, 0, 0, false, false, 0f);

        internal Shape()
        {
        }

        internal Shape(ActiveSlide parent)
        {
            this.parent = parent;
        }

        /// <summary>A shape of <paramref name="parent"/> read from its element (p:sp, p:pic, p:grpSp, p:graphicFrame, ...).</summary>
        internal Shape(ActiveSlide parent, ElementNode node)
            : this(parent)
        {
            xmlElement = node;
            if (node != null)
                ReadFrom(node);
        }

        /// <summary>The slide the shape stands on.</summary>
        public ActiveSlide Parent
        {
            get { return parent; }
        }

        /// <summary>The shape's id in its slide (cNvPr id).</summary>
        public uint ShapeId { get; set; }

        public string Name { get; set; }

        public string AlternativeText { get; set; }

        /// <summary>What the shape stands for when it is a placeholder (its nvPr's ph); null otherwise.</summary>
        public Placeholder Placeholder { get; internal set; }

        /// <summary>The frame as read or set, in points.</summary>
        internal GraphicFrame RawFrame
        {
            get { return frame; }
            set { frame = value ?? new GraphicFrame(0, 0, 0, 0, false, false, 0f); }
        }

        public float Left
        {
            get { return frame.Left; }
            set { frame.Left = value; }
        }

        public float Top
        {
            get { return frame.Top; }
            set { frame.Top = value; }
        }

        public float Width
        {
            get { return frame.Width; }
            set { frame.Width = value; }
        }

        public float Height
        {
            get { return frame.Height; }
            set { frame.Height = value; }
        }

        private void ReadFrom(ElementNode node)
        {
            ElementNode properties = FindChild(node, "nvSpPr", "nvPicPr", "nvGrpSpPr", "nvGraphicFramePr", "nvCxnSpPr");
            ElementNode identity = properties == null ? null : FindChild(properties, "cNvPr");
            if (identity != null)
            {
                ShapeId = (uint)identity.GetIntAttribute("id", "", 0);
                Name = identity.GetAttribute("name", "", "");
                AlternativeText = identity.GetAttribute("descr", "", "");
            }
            ElementNode application = properties == null ? null : FindChild(properties, "nvPr");
            ElementNode ph = application == null ? null : FindChild(application, "ph");
            if (ph != null)
                Placeholder = Placeholder.Read(ph);
            ElementNode shapeProperties = FindChild(node, "spPr", "grpSpPr");
            ElementNode transform = FindChild(shapeProperties ?? node, "xfrm");
            if (transform == null)
                return;
            ElementNode offset = FindChild(transform, "off");
            ElementNode extent = FindChild(transform, "ext");
            frame = new GraphicFrame(
                offset == null ? 0 : offset.GetAttributeOrDefault("x", "", 0L) * PointsPerEmu,
                offset == null ? 0 : offset.GetAttributeOrDefault("y", "", 0L) * PointsPerEmu,
                extent == null ? 0 : extent.GetAttributeOrDefault("cx", "", 0L) * PointsPerEmu,
                extent == null ? 0 : extent.GetAttributeOrDefault("cy", "", 0L) * PointsPerEmu,
                transform.GetBoolAttribute("flipH", "", false),
                transform.GetBoolAttribute("flipV", "", false),
                transform.GetIntAttribute("rot", "", 0) / 60000f);
        }

        // A child by local name in any namespace (the shape elements are p:, the transforms a: elements).
        private static ElementNode FindChild(ElementNode node, params string[] names)
        {
            for (System.Xml.XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
            {
                if (child is ElementNode && Array.IndexOf(names, child.LocalName) >= 0)
                    return (ElementNode)child;
            }
            return null;
        }

        /// <summary>The transform that draws a shape's page-space outline turned by the frame's rotation and mirrored
        /// by its flips, both about the frame's centre.</summary>
        internal static TransformMatrix CreateTransform(GraphicFrame frame)
        {
            TransformMatrix matrix = new TransformMatrix();
            PointF centre = new PointF(frame.CenterX, frame.CenterY);
            if (frame.IsFlipX || frame.IsFlipY)
            {
                matrix.Translate(-centre.X, -centre.Y, MatrixOrder.Append);
                matrix.Scale(frame.IsFlipX ? -1f : 1f, frame.IsFlipY ? -1f : 1f, MatrixOrder.Append);
                matrix.Translate(centre.X, centre.Y, MatrixOrder.Append);
            }
            if (frame.Rotation != 0f)
                matrix.RotateAt(frame.Rotation, centre, MatrixOrder.Append);
            return matrix;
        }

        internal static TransformMatrix bkr(GraphicFrame frame)
        {
            return CreateTransform(frame);
        }

        /// <summary>The frame's rectangle extended outwards to whole units (a clip that keeps every pixel the frame
        /// touches), with a negative width or height taken as extending left or up.</summary>
        internal static Rectangle ExtendFrameRect(GraphicFrame frame)
        {
            float left = Math.Min(frame.Left, frame.Left + frame.Width);
            float top = Math.Min(frame.Top, frame.Top + frame.Height);
            float right = Math.Max(frame.Left, frame.Left + frame.Width);
            float bottom = Math.Max(frame.Top, frame.Top + frame.Height);
            int x = (int)Math.Floor(left);
            int y = (int)Math.Floor(top);
            return new Rectangle(x, y, (int)Math.Ceiling(right) - x, (int)Math.Ceiling(bottom) - y);
        }
    }
}
