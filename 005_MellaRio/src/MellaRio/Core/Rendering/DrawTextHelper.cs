/*
 * Draws a string inside a rectangle, using the given font, colour and horizontal and vertical
 * alignment, rotated about the rectangle's centre. An angle of 0 draws directly. An angle of ±90
 * swaps the box's width and height. Any other angle draws a single unwrapped line sized by
 * measurement. The render context's text hint may be changed during the call and is put back at
 * the end.
 */
using MellaRio.Core.Rendering.Animations;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using ValueType = MellaRio.Core.Rendering.Animations.ValueType;

namespace MellaRio.Core.Rendering
{
    internal struct DrawTextHelper
    {
        private static float MarginRatio = 0.05f;
        private static float ScaleRatio = 0.6f;

        public static void DrawText(RenderContext renderContext, IShape shape, System.Drawing.Rectangle textBounds, string text, int rotationAngle, Font font, Color fontColor, Alignment alignment, Alignment verticalAlignment)
        {
            bool isChangeTextRenderingHint = false;
            TextRenderingHint textRenderingHint = renderContext.TextRenderingHint;
            // Anti-aliasing is switched on only when the parent background fill is visible and the
            // shape has a visible solid fill; the earlier hint is saved so it can be restored.
            if (shape.Format.Parent.Background.Fill.IsVisible && shape.Format.Fill.IsVisible && shape.FillType == FillKind.Solid)
            {
                isChangeTextRenderingHint = true;
                renderContext.TextRenderingHint = TextRenderingHint.AntiAlias;
            }

            StringFormat sf = new StringFormat();
            sf.Alignment = AlignmentConverter.ToStringAlignment(alignment);
            sf.LineAlignment = AlignmentConverter.ToStringAlignment(verticalAlignment);
            Brush fontBrush = new SolidBrush(fontColor);
            int absoluteAngle = Math.Abs(rotationAngle);

            if (absoluteAngle == 0)
            {
                renderContext.DrawText(text, font, fontBrush, textBounds, sf);
            }
            else if (absoluteAngle == 90)
            {
                // Moving the origin to the centre of the bounds makes the rotation pivot there.
                renderContext.TranslateTransform(textBounds.Left + textBounds.Width / 2, textBounds.Top + textBounds.Height / 2);
                renderContext.RotateTransform(-rotationAngle);
                // Width and height are swapped so the rotated box covers the bounds: 200x50 bounds
                // give (-25,-100,50,200).
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(-textBounds.Height / 2, -textBounds.Width / 2, textBounds.Height, textBounds.Width);
                renderContext.DrawText(text, font, fontBrush, rect, sf);
                renderContext.ResetTransform();
            }
            else
            {
                // The diagonal is the widest line that fits the bounds, so it caps the
                // measurement: 30x40 bounds give 50.
                var hyp = Math.Sqrt(Math.Pow(textBounds.Width, 2) + Math.Pow(textBounds.Height, 2));
                sf.FormatFlags = StringFormatFlags.NoWrap;
                var size = renderContext.MeasureString(text, font, (int)hyp, sf);
                renderContext.TranslateTransform(textBounds.Left + textBounds.Width / 2, textBounds.Top + textBounds.Height / 2);
                renderContext.RotateTransform(-rotationAngle);
                // Centres the measured text on the rotated origin.
                RectangleF rect = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
                renderContext.DrawText(text, font, fontBrush, rect, sf);
                renderContext.ResetTransform();
            }

            fontBrush.Dispose();

            if (isChangeTextRenderingHint)
            {
                renderContext.TextRenderingHint = textRenderingHint;
            }
        }
    }
}
