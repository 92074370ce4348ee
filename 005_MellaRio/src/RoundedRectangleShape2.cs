/*
 * Builds a shape outline as a GDI+ GraphicsPath made of two elliptical arcs, and draws the outline
 * while the shape's metrics are not active. The public GetPath override turns the bounds into a
 * signed offset. It takes that offset from the first shape adjustment when a canvas is attached,
 * or from half the longer side otherwise, and flips its sign for some mixes of orientation and the
 * locked and selected flags. The private overload then chooses arc rectangles and angles from the
 * orientation, the four locked/selected combinations and three offset ranges. GetInsets supplies
 * the shifts that move the arcs in from the border, based on port sizes, label and zoom mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Holds no state of its own; origin, canvas, shape and drawing helpers all come from the base
/// renderer.
/// </summary>
internal class RoundedRectangleShape2: ShapeRenderer3
{
    internal RoundedRectangleShape2(RenderContext2 context, float left, float top, ShapeStyle shape)
        : base(context, left, top, shape)
    {
    }

    /// <summary>
    /// Only the width and height of bounds are used; the arcs are positioned from OriginLeft and
    /// OriginTop instead.
    /// </summary>
    internal override GraphicsPath GetPath(RectangleF bounds)
    {
        // Signed offset for the overload; its sign and its size relative to half a side choose
        // which arc layout is built there.
        float val = 0;
        // With a canvas the offset follows the first adjustment; without one it is half the longer
        // side, e.g. 100 for 200 by 100 bounds, which sits exactly on the offset <= width / 2 edge
        // of the overload's middle range.
        if ( this.Shape.canvas != null )
        {
            float size;
            if ( bounds.Width > bounds.Height )
                size = bounds.Width;
            else
                size = bounds.Height;
            // The adjustment is centred by subtracting 10800 and scaled by the longer side over
            // 21600: for 200 by 100 bounds and a value of 16200, val = 200 * 5400 / 21600 = 50,
            // while a value of 10800 gives 0.
            val = size * ( Convert.ToSingle( ( ( ShapeAdjustment ) this.Shape.canvas.ShapeAdjustments[0] ).GetValue() ) - 10800 ) / 21600;
        }
        else if ( bounds.Width > bounds.Height )
            val = ( bounds.Width * 10800 / 21600 );
        else
            val = ( bounds.Height * 10800 / 21600 );

        // The offset is mirrored for a selected shape that is tall or square, or a locked shape
        // that is wide; a square shape is therefore flipped by its selected flag alone.
        if ( ( this.Shape.IsSelected && bounds.Width <= bounds.Height )
            || ( this.Shape.IsLocked && bounds.Width > bounds.Height ) )
            val = -val;

        // Thickness goes through so the overload can shift arc rectangles by half of it.
        return GetPath(this.OriginLeft, this.OriginTop, val,
                     bounds.Width, bounds.Height,
                     this.Shape.Metrics.Thickness);

    }
    /// <summary>
    /// Every path through this method adds exactly two arcs to a fresh path; AddArc joins the
    /// second arc to the end of the first with a line, and no CloseFigure is called here.
    /// </summary>
    private GraphicsPath GetPath(float x, float y,
                float offset, float width, float height, float thickness)
    {
        GraphicsPath shapePath = new GraphicsPath();
        // Shifts from GetInsets: the primary port may set addYCenter and the secondary port
        // addXCenter, and each stays 0 unless GetInsets assigns it.
        float addXCenter = 0, addYCenter = 0;
        // Shared by both GetInsets calls, so when both ports are set the secondary call's value
        // replaces the primary's wherever it assigns one.
        float coordB = 0;
        // arc is not changed after this line, so -(90 + arc) is -90 and -(-90 + arc) is 90.
        float arc = 0;
        if ( this.Shape.Metrics.PrimaryPort != BorderState.none )
        {
            GetInsets( this.Shape.Metrics.PrimaryPort, this.Shape.Metrics.Content,
                this.Shape.Metrics.Header, this.Shape.Metrics, ref coordB, ref addYCenter );
        }
        if ( this.Shape.Metrics.SecondaryPort != BorderState.none )
        {
            GetInsets( this.Shape.Metrics.SecondaryPort, this.Shape.Metrics.Label,
                 this.Shape.Metrics.Footer, this.Shape.Metrics, ref coordB, ref addXCenter );
        }

        // Wide shapes split the width between two arcs of full height; tall or square shapes split
        // the height between two arcs of full width.
        if ( width > height )
        {
            if ( !this.Shape.IsLocked && !this.Shape.IsSelected )
            {
                // Each block's three range tests keep every computed arc width positive, or zero
                // at a range edge. Here width 200 and offset -150 give -width - 2 * offset = 100
                // and width - 2 * offset = 500, both starting at x plus half the thickness.
                if ( offset < -width / 2 )
                {
                    shapePath.AddArc( x + thickness / 2, y + addYCenter + thickness / 2, -width - 2 * offset, height,
                        -( 90 + arc ), -( 90 - arc ) );
                    shapePath.AddArc( x + thickness / 2, y + addYCenter + thickness / 2, width - ( 2 * offset ), height,
                        -180, -( 90 - arc ) );
                }
                else if ( offset <= width / 2 )
                {
                    // In the middle range the first rectangle ends where the second begins, at x +
                    // width / 2 + offset: width 200 and offset 50 give a first rectangle at x -
                    // 150, 300 wide, and a second at x + 150, 100 wide.
                    shapePath.AddArc( x - width / 2 - offset, y + addYCenter + thickness / 2,
                        width + ( 2 * offset ), height, -( 90 - arc ), -( -90 + arc ) );
                    shapePath.AddArc( x + width / 2 + offset, y + addYCenter + thickness / 2,
                        width - ( 2 * offset ), height, -180, -( 90 - arc ) );
                }
                else
                {
                    // Above width / 2, width 200 and offset 150 give a first rectangle at x - 250,
                    // 500 wide, and a second at x + 150, 100 wide, so both end at x + 250.
                    shapePath.AddArc( x - width / 2 - offset, y + addYCenter + thickness / 2,
                        width + ( 2 * offset ), height, -( 90 - arc ), -( -90 + arc ) );
                    shapePath.AddArc( x + 3 * width / 2 - offset, y + addYCenter + thickness / 2,
                        ( 2 * offset ) - width, height, 0, -( -90 + arc ) );
                }
            }
            else if ( !this.Shape.IsLocked && this.Shape.IsSelected )
            {
                // A selected, unlocked, wide shape reaches here with its offset unflipped and
                // shifts vertically by addXCenter instead of addYCenter.
                if ( offset < -width / 2 )
                {
                    shapePath.AddArc( x + thickness / 2, y + addXCenter + thickness / 2, -width - 2 * offset, height, -270, 90 );
                    shapePath.AddArc( x + thickness / 2, y + addXCenter + thickness / 2, width - ( 2 * offset ), height, -180, 90 );
                }
                else if ( offset <= width / 2 )
                {
                    shapePath.AddArc( x - width / 2 - offset, y + addXCenter + thickness / 2, width + 2 * offset, height, -270, -90 );
                    shapePath.AddArc( x + width / 2 + offset, y + addXCenter + thickness / 2, width - ( 2 * offset ), height, -180, 90 );
                }
                else
                {
                    shapePath.AddArc( x - width / 2 - offset, y + addXCenter + thickness / 2, width + 2 * offset, height, -270, -90 );
                    shapePath.AddArc( x + 3 * width / 2 - offset, y + addXCenter + thickness / 2, ( 2 * offset ) - width, height,
                        0, -90 );
                }
            }
            else if ( this.Shape.IsLocked && !this.Shape.IsSelected )
            {
                // A locked, wide shape arrives with its offset negated, and this block adds the
                // two rectangles in the reverse order of the unlocked block, with different
                // angles.
                if ( offset < -width / 2 )
                {
                    shapePath.AddArc( x + thickness / 2, y + addYCenter + thickness / 2, width - ( 2 * offset ), height, -90, -90 );
                    shapePath.AddArc( x + thickness / 2, y + addYCenter + thickness / 2, -width - 2 * offset, height, -180, -90 );
                }
                else if ( offset <= width / 2 )
                {
                    shapePath.AddArc( x + width / 2 + offset, y + addYCenter + thickness / 2, width - ( 2 * offset ), height,
                        -90, -90 );
                    shapePath.AddArc( x - width / 2 - offset, y + addYCenter + thickness / 2, width + 2 * offset, height, 0, 90 );
                }
                else
                {
                    shapePath.AddArc( x + 3 * width / 2 - offset, y + addYCenter + thickness / 2, ( 2 * offset ) - width, height,
                        -90, 90 );
                    shapePath.AddArc( x - width / 2 - offset, y + addYCenter + thickness / 2, width + 2 * offset, height, 0, 90 );
                }
            }
            else
            {
                // Locked and selected: the offset is negated because the shape is wide, the
                // vertical shift is addXCenter as in the selected block, and the rectangle order
                // matches the locked block.
                if ( offset < -width / 2 )
                {
                    shapePath.AddArc( x + thickness / 2, y + addXCenter + thickness / 2, width - ( 2 * offset ), height, -270, 90 );
                    shapePath.AddArc( x + thickness / 2, y + addXCenter + thickness / 2, -width - 2 * offset, height, -180, 90 );
                }
                else if ( offset <= width / 2 )
                {
                    shapePath.AddArc( x + width / 2 + offset, y + addXCenter + thickness / 2, width - ( 2 * offset ), height,
                        -270, 90 );
                    shapePath.AddArc( x - width / 2 - offset, y + addXCenter + thickness / 2, width + 2 * offset, height, 0, -90 );
                }
                else
                {
                    shapePath.AddArc( x + 3 * width / 2 - offset, y + addXCenter + thickness / 2, ( 2 * offset ) - width, height,
                        -270, -90 );
                    shapePath.AddArc( x - width / 2 - offset, y + addXCenter + thickness / 2, width + 2 * offset, height, 0, -90 );
                }
            }
        }
        else
        {
            // Tall or square shapes repeat the same scheme along the y axis; unlocked blocks shift
            // x by addYCenter and locked blocks by addXCenter.
            if ( !this.Shape.IsLocked && !this.Shape.IsSelected )
            {
                // Ranges here compare offset with half the height: height 100 and offset -80 give
                // heights 60 and 260, both starting at y plus half the thickness.
                if ( offset < -height / 2 )
                {
                    shapePath.AddArc( x + addYCenter + thickness / 2, y + thickness / 2, width, ( -2 * offset ) - height, -180, 90 );
                    shapePath.AddArc( x + addYCenter + thickness / 2, y + thickness / 2, width, height - 2 * offset, -90, 90 );
                }
                else if ( offset <= height / 2 )
                {
                    shapePath.AddArc( x + addYCenter + thickness / 2, y - height / 2 - offset, width, height + 2 * offset, -180, -90 );
                    shapePath.AddArc( x + addYCenter + thickness / 2, y + height / 2 + offset, width, height - 2 * offset, -90, 90 );
                }
                else
                {
                    shapePath.AddArc( x + addYCenter + thickness / 2, y - height / 2 - offset, width, height + 2 * offset, -180, -90 );
                    shapePath.AddArc( x + addYCenter + thickness / 2, y + 3 * height / 2 - offset, width, ( 2 * offset ) - height,
                        -270, -90 );
                }
            }
            else if ( !this.Shape.IsLocked && this.Shape.IsSelected )
            {
                // A selected, tall shape arrives with its offset negated; in the first range the
                // first height is -2 * offset + height, so height 100 and offset -80 give heights
                // 260 and 60.
                if ( offset < -height / 2 )
                {
                    shapePath.AddArc( x + addYCenter + thickness / 2, y + thickness / 2, width, ( -2 * offset ) + height, -180, 90 );
                    shapePath.AddArc( x + addYCenter + thickness / 2, y + thickness / 2, width, ( -height ) - ( 2 * offset ), -90, 90 );
                }
                else if ( offset <= height / 2 )
                {
                    shapePath.AddArc( x + addYCenter + thickness / 2, y + height / 2 + offset, width, height - 2 * offset, -180, 90 );
                    shapePath.AddArc( x + addYCenter + thickness / 2, y - height / 2 - offset, width, height + 2 * offset, -270, -90 );
                }
                else
                {
                    shapePath.AddArc( x + addYCenter + thickness / 2, y + 3 * height / 2 - offset, width, -height + 2 * offset,
                        -180, -90 );
                    shapePath.AddArc( x + addYCenter + thickness / 2, y - height / 2 - offset, width, ( 2 * offset ) + height,
                        -270, -90 );
                }
            }
            else if ( this.Shape.IsLocked && !this.Shape.IsSelected )
            {
                // Locked without selection keeps the offset unflipped when tall, and each first
                // arc starts at 0 degrees, the right side of its rectangle, instead of -180.
                if ( offset < -height / 2 )
                {
                    shapePath.AddArc( x + addXCenter + thickness / 2, y + thickness / 2, width, ( -2 * offset ) - height, 0, -90 );
                    shapePath.AddArc( x + addXCenter + thickness / 2, y + thickness / 2, width, height - 2 * offset, -90, -90 );
                }
                else if ( offset <= height / 2 )
                {
                    shapePath.AddArc( x + addXCenter + thickness / 2, y - height / 2 - offset, width, height + 2 * offset, 0, 90 );
                    shapePath.AddArc( x + addXCenter + thickness / 2, y + height / 2 + offset, width, height - 2 * offset, -90, -90 );
                }
                else
                {
                    shapePath.AddArc( x + addXCenter + thickness / 2, y - height / 2 - offset, width, height + 2 * offset, 0, 90 );
                    shapePath.AddArc( x + addXCenter + thickness / 2, y + 3 * height / 2 - offset, width, ( 2 * offset ) - height,
                        -270, 90 );
                }
            }
            else
            {
                // Locked and selected tall shapes get the negated offset from the selected rule,
                // follow the selected block's rectangle order, and start each first arc at 0
                // degrees like the locked block.
                if ( offset < -height / 2 )
                {
                    shapePath.AddArc( x + addXCenter + thickness / 2, y + thickness / 2, width, ( -2 * offset ) + height, 0, -90 );
                    shapePath.AddArc( x + addXCenter + thickness / 2, y + thickness / 2, width, ( -height ) - ( 2 * offset ), -90, -90 );
                }
                else if ( offset <= height / 2 )
                {
                    shapePath.AddArc( x + addXCenter + thickness / 2, y + height / 2 + offset, width, height - 2 * offset, 0, -90 );
                    shapePath.AddArc( x + addXCenter + thickness / 2, y - height / 2 - offset, width, height + 2 * offset, -270, 90 );
                }
                else
                {
                    shapePath.AddArc( x + addXCenter + thickness / 2, y + 3 * height / 2 - offset, width, -height + 2 * offset,
                        0, 90 );
                    shapePath.AddArc( x + addXCenter + thickness / 2, y - height / 2 - offset, width, ( 2 * offset ) + height,
                        -270, 90 );
                }
            }
        }

        // The caller receives a new GraphicsPath, which is IDisposable and is not disposed here.
        return shapePath;
    }
    /// <summary>
    /// Results go out only through the ref parameters, and either one is left untouched when no
    /// branch assigns it, so the caller's earlier value survives.
    /// </summary>
    private static void GetInsets(BorderState port, LabelBlock label, ZoomMode zoomMode, NodeStyle style, ref float coordB, ref float center)
    {
        if ( style.Thickness <= 1 )
        {
            // For a none or single label the port size sets coordB; for any other label it sets
            // center, which the zoom switch below sets again for the same five port values.
            if ( label == LabelBlock.none || label == LabelBlock.single )
            {
                switch ( port )
                {
                    case BorderState.small:
                    case BorderState.medium:
                    case BorderState.large:
                    case BorderState.extraLarge:
                        coordB = 4;
                        break;
                    case BorderState.max:
                        coordB = 8;
                        break;
                }
            }
            else
            {
                switch ( port )
                {
                    case BorderState.small:
                    case BorderState.medium:
                    case BorderState.large:
                    case BorderState.extraLarge:
                        center = 4;
                        break;
                    case BorderState.max:
                        center = 8;
                        break;
                }
            }

            // Runs after the label switch and covers the same port values, so for those ports
            // center ends up with this zoom-based value: small gives 4 under antialiasTypeNone and
            // 6 under any other mode, max gives 8 or 10.
            if ( zoomMode == ZoomMode.antialiasTypeNone )
            {
                switch ( port )
                {
                    case BorderState.small:
                    case BorderState.medium:
                    case BorderState.large:
                    case BorderState.extraLarge:
                        center = 4;
                        break;
                    case BorderState.max:
                        center = 8;
                        break;
                }
            }
            else if ( zoomMode == ZoomMode.antialiasTypeSides )
            {
                // Sides differs from the other modes only for small and the middle sizes: small
                // gives 6 while medium to extraLarge give 4.
                switch ( port )
                {
                    case BorderState.small:
                        center = 6;
                        break;
                    case BorderState.medium:
                    case BorderState.large:
                    case BorderState.extraLarge:
                        center = 4;
                        break;
                    case BorderState.max:
                        center = 10;
                        break;
                }
            }
            else
            {
                switch ( port )
                {
                    case BorderState.small:
                    case BorderState.medium:
                    case BorderState.large:
                    case BorderState.extraLarge:
                        center = 6;
                        break;
                    case BorderState.max:
                        center = 10;
                        break;
                }
            }
        }
        else
        {
            // Lines thicker than 1 use fixed values and ignore the port: any label other than none
            // or single raises coordB to 5, and any zoom mode other than antialiasTypeNone or
            // antialiasTypeSides raises center to 5.
            if ( label == LabelBlock.none )
                coordB = 3;
            else if ( label == LabelBlock.single )
                coordB = 3;
            else
                coordB = 5;

            if ( zoomMode == ZoomMode.antialiasTypeNone )
                center = 3;
            else if ( zoomMode == ZoomMode.antialiasTypeSides )
                center = 3;
            else
                center = 5;
        }
    }

    /// <summary>
    /// Draws only while Metrics.Active is false, using the shape's own rectangle size rather than
    /// any bounds passed to GetPath; Rectangle() is called once for each dimension.
    /// </summary>
    internal override void Draw()
    {
        if ( !this.Shape.Metrics.Active )
            this.DrawOutline( this.Canvas,
                this.Left, this.Top, this.Shape.Rectangle().Width, this.Shape.Rectangle().Height );
    }
}
