/*
 * Turns a shape's shadow or reflection into paths. One overload draws them straight through a
 * ShapeRenderer3; the other appends them as ShapeRenderer2 entries to a list. Both read one
 * RenderState3: its Items paths are re-projected through OverlayStyle for the inner or preset
 * shadow pass and through BaseStyle for the main shadow pass, while Segments, Outlines and Tint
 * supply the reflection geometry. When the shadow is enabled it takes precedence: the method
 * returns before any reflection work and leaves rendered false. The reflection branch first calls
 * the single-argument Render(state), and only then reads Segments and Outlines and sets rendered
 * to true.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial class ShapeRenderer {
 /// <summary>
 /// Draws immediately. In both shadow passes, a fill in the shadow color is built unless the
 /// geometry has no fill. Only when there is no fill does an outline in that color stand in, and
 /// only if the style has an outline; otherwise the paths are drawn with neither.
 /// </summary>
 internal   void Render(ShapeRenderer3 renderer,  System.Collections.ArrayList elements,  RenderState3 state, RenderContext2 context, out bool rendered)
        {
            rendered = false;
            if (GetShadow().IsEnabled() && state != null)
            {
                // Inner and Preset shadows get an extra pass in the inner color, drawn before the
                // main shadow pass. The same flag later blocks the bus pass.
                bool inner = GetShadow().GetKind() == ShapeKind2.Inner || GetShadow().GetKind() == ShapeKind2.Preset;
                if (inner)
                {
                    ShapeFill spp;
                    if (GetGeometry().GetFillType() == Spire.Presentation.Converter.Entity.FillType.None)
                        spp = null;
                    else
                        spp = new ShapeFill(GetShadow().GetInnerColor());
                    LineFormat2 tgf = null;
                    if (spp == null && GetStyle().HasOutline())
                    {
                        tgf = new LineFormat2(GetStyle());
                        tgf.Color(GetShadow().GetInnerColor());
                    }
                    // Empty paths are skipped. Each rebuilt path keeps the original PathTypes and
                    // FillMode, so curves and subpath structure survive the point transform.
                    foreach (GraphicsPath tmp in state.Items)
                    {
                        if (tmp.PointCount <= 0)
                            continue;
                        PointF[] pfs = tmp.PathPoints;
                        // OverlayStyle places the inner pass; the main pass below uses BaseStyle
                        // instead.
                        state.OverlayStyle.TransformPoints(pfs);
                        GraphicsPath ltr = new GraphicsPath(pfs, tmp.PathTypes, tmp.FillMode);
                        renderer.Render(ltr, tgf, spp);
                    }
                }
                ShapeFill shadowFill;
                if (GetGeometry().GetFillType() == Spire.Presentation.Converter.Entity.FillType.None)
                    shadowFill = null;
                else
                    shadowFill = new ShapeFill(GetShadow().GetColor());
                LineFormat2 puu = null;
                if (shadowFill == null && GetStyle().HasOutline())
                {
                    puu = new LineFormat2(GetStyle());
                    puu.Color(GetShadow().GetColor());
                }
                foreach (GraphicsPath tmp in state.Items)
                {
                    if (tmp.PointCount <= 0)
                        continue;
                    PointF[] pfs =
                        tmp.PathPoints;
                    state.BaseStyle.TransformPoints(pfs);
                    GraphicsPath ltr = new GraphicsPath(pfs, tmp.PathTypes, tmp.FillMode);
                    renderer.Render(ltr, puu, shadowFill);
                }
                // The bus pass runs only for outer shadows whose BaseStyle has a transform. It
                // forces alpha 255 on the shadow color, so a color with alpha 128 is passed fully
                // opaque.
                if (bus != null && state.BaseStyle.HasTransform() && !inner)
                    bus.Render(renderer, elements, state.BaseStyle.GetTransform(), new ShapeFill(Color.FromArgb(255, GetShadow().GetColor())), context);
                // Returning here leaves rendered false even though shadow paths were drawn, and
                // skips the reflection entirely.
                return;
            }
            if (!GetReflection().IsVisible() || state == null)
                return;
            // Called before Segments, Outlines and Tint are read below.
            this.Render(state);
            rendered = true;
            // Four-point buffer reused for every segment; each segment polygon is built from
            // exactly these four slots.
            PointF[] pfv = new PointF[4];
            PointSetBounds[] pee = state.Segments;
            // stretch fills each segment quad in its own color, then redraws the item paths at
            // reflected coordinates. Any other alignment only outlines the quads.
            if (GetReflection().GetAlignment() == PenAlignment.stretch)
            {
                PointSetBounds[] tgb = pee;
                for (int tvn = 0; tvn < tgb.Length; tvn++)
                {
                    PointSetBounds tvc = tgb[tvn];
                    for (int tju = 0; tju < tvc.Points.Length; tju++)
                        pfv[tju] = new PointF(tvc.Points[tju].X, tvc.Points[tju].Y);
                    ShapeFill spp = new ShapeFill(tvc.OutlineColor);
                    // A zero-width line in the segment color, so edge and fill share one color.
                    LineFormat2 tgf = new LineFormat2(tvc.OutlineColor, 0f);
                    GraphicsPath tjj = new GraphicsPath();
                    tjj.AddPolygon(pfv);
                    renderer.Render(tjj, tgf, spp);
                }
                int offset = 0;
                // When IsActive, the first half of Outlines is skipped; for example, 20 outline
                // points give a starting offset of 10.
                if (state.IsActive)
                    offset = state.Outlines.Length / 2;
                ShapeFill tint;
                // Solid or absent fills use the flat state.Tint; any other fill type builds a fill
                // from this shape with a 0 argument.
                if (GetGeometry().GetFillType() == Spire.Presentation.Converter.Entity.FillType.Solid
                    || GetGeometry().GetFillType() == Spire.Presentation.Converter.Entity.FillType.None)
                    tint = new ShapeFill(state.Tint);
                else
                    tint = new ShapeFill(this, 0.0f, null);
                for (int dmh = 0; dmh < state.Items.Count; dmh ++)
                {
                    GraphicsPath crv = (GraphicsPath)state.Items[dmh];
                    PointF[] img = new PointF[crv.PointCount];
                    for (int vpo = 0;vpo<crv.PointCount;vpo++)
                        img[vpo] = new PointF(state.Outlines[offset + vpo].X, state.Outlines[offset + vpo].Y);
                    GraphicsPath vgu = new GraphicsPath(img, crv.PathTypes, crv.FillMode);
                    // No outline is passed, so reflected item paths are fill-only.
                    renderer.Render(vgu, null , tint);
                    offset += crv.PointCount;
                }
                return;
            }
            Color mor = GetStyle().GetOutlineColor();
            // An empty outline color falls back to black; tile then overrides either choice with
            // white.
            LineFormat2 outline = new LineFormat2(mor.IsEmpty ? Color.Black : GetStyle().GetOutlineColor(), 0f);
            if (GetReflection().GetAlignment() == PenAlignment.tile)
                outline.Color(Color.White);
            PointSetBounds[] vyt = pee;
            for (int vyl = 0;vyl<vyt.Length;vyl++)
            {
                PointSetBounds etq = vyt[vyl];
                for (int gag = 0;gag<etq.Points.Length;gag++)
                    pfv[gag] = new PointF(etq.Points[gag].X, etq.Points[gag].Y);
                GraphicsPath lte = new GraphicsPath();
                lte.AddPolygon(pfv);
                // Non-stretch reflections draw only the quad edges, with no fill.
                renderer.Render(lte, outline, null);
            }
        }
 /// <summary>
 /// Makes the same decisions as the drawing overload, but each path becomes a ShapeRenderer2
 /// appended to elements. Entries are tagged Shadow, Reflection or Base, and TripleMode and
 /// OutlineLevel record the fill and outline. No bus pass is made here.
 /// </summary>
 internal   void Render(System.Collections.ArrayList elements,  RenderState3 state, out bool rendered)
        {
            rendered = false;
            if (GetShadow().IsEnabled() && state != null)
            {
                bool inner = GetShadow().GetKind() == ShapeKind2.Inner || GetShadow().GetKind() == ShapeKind2.Preset;
                if (inner)
                {
                    // None and Empty remain when the geometry has no fill. An outline entry in the
                    // inner color is then built only if the style has an outline; otherwise the
                    // entry carries neither.
                    TripleMode bcu = TripleMode.None;
                    Color ckh = Color.Empty;
                    if (GetGeometry().GetFillType() != Spire.Presentation.Converter.Entity.FillType.None)
                    {
                        bcu = TripleMode.Solid;
                        ckh = GetShadow().GetInnerColor();
                    }
                    OutlineLevel clf = OutlineLevel.None;
                    ElementOptions cmb = null;
                    if (bcu == TripleMode.None && GetStyle().HasOutline())
                    {
                        clf = OutlineLevel.Solid;
                        cmb = new ElementOptions(GetStyle());
                        cmb.FillColor = GetShadow().GetInnerColor();
                    }
                    foreach (GraphicsPath tmp in state.Items)
                    {
                        if (tmp.PointCount <= 0)
                            continue;
                        PointF[] pfs =tmp.PathPoints;
                        state.OverlayStyle.TransformPoints(pfs);
                        GraphicsPath ltr = new GraphicsPath(pfs, tmp.PathTypes, tmp.FillMode);
                        // Inner-pass entries are tagged Shadow, like the main pass, and differ
                        // only in OverlayStyle placement and the inner color.
                        elements.Add (  new  ShapeRenderer2 ( this , ltr , 
                              TransitionKind.Shadow ,
                              bcu ,
                               ckh ,
                               clf ,
                              cmb ));
                    }
                }
                TripleMode tkb = TripleMode.None;
                Color tls = Color.Empty;
                if (GetGeometry().GetFillType() != Spire.Presentation.Converter.Entity.FillType.None)
                {
                    tkb = TripleMode.Solid;
                    tls = GetShadow().GetColor();
                }
                OutlineLevel tky = OutlineLevel.None;
                ElementOptions tsc = null;
                if (tkb == TripleMode.None && GetStyle().HasOutline())
                {
                    tky = OutlineLevel.Solid;
                    tsc = new ElementOptions(GetStyle());
                    tsc.FillColor = GetShadow().GetColor();
                }
                foreach (GraphicsPath tmp in state.Items)
                {
                    if (tmp.PointCount <= 0)
                        continue;
                    PointF[] pfs = tmp.PathPoints;
                    // The main shadow pass is placed with BaseStyle, as in the drawing overload.
                    state.BaseStyle.TransformPoints(pfs);
                    GraphicsPath ltr = new GraphicsPath(pfs, tmp.PathTypes, tmp.FillMode);
                    elements.Add(new ShapeRenderer2(this, ltr, TransitionKind.Shadow, tkb, tls, tky, tsc));
                }
                // The shadow branch returns with rendered false and queues no reflection entries.
                return;
            }
            if (!GetReflection().IsVisible() || state == null)
                return;
            this.Render(state);
            rendered = true;
            PointF[] pfv = new  PointF[4];
            PointSetBounds[] pee = state.Segments;
            if (GetReflection().GetAlignment() == PenAlignment.stretch)
            {
                foreach (PointSetBounds tvc in pee)
                {
                    for (int tju = 0; tju < tvc.Points.Length; tju++)
                        pfv[tju] = new PointF(tvc.Points[tju].X, tvc.Points[tju].Y);
                    GraphicsPath suv = new GraphicsPath();
                    suv.AddPolygon(pfv);
                    // Each quad is queued as a Reflection entry with a solid fill and a solid
                    // outline, both in its own OutlineColor, at width 0.
                    elements.Add(
                        new ShapeRenderer2(this,
                        suv, TransitionKind.Reflection, TripleMode.Solid, tvc.OutlineColor, OutlineLevel.Solid
                        , new ElementOptions(tvc.OutlineColor, 0.0f))
                        );
                }
                int offset = 0;
                if (state.IsActive)
                    offset = state.Outlines.Length / 2;
                // Non-solid fills are queued as Custom with an empty color; Solid or absent fills
                // carry state.Tint.
                TripleMode mode = TripleMode.Custom;
                Color tint = Color.Empty;
                if (GetGeometry().GetFillType() == Spire.Presentation.Converter.Entity.FillType.Solid
                    || GetGeometry().GetFillType() == Spire.Presentation.Converter.Entity.FillType.None)
                {
                    mode = TripleMode.Solid;
                    tint = state.Tint;
                }
                for (int dmh = 0; dmh < state.Items.Count; dmh++)
                {
                    GraphicsPath crv = (GraphicsPath)state.Items[dmh];
                    PointF[] img = new PointF[crv.PointCount];
                    for (int vpo = 0; vpo < crv.PointCount; vpo++)
                        img[vpo] = new PointF(state.Outlines[offset + vpo].X, state.Outlines[offset + vpo].Y);
                    GraphicsPath vgu = new GraphicsPath(img, crv.PathTypes, crv.FillMode);
                    // Reflected item paths are tagged Base rather than Reflection and carry no
                    // outline options.
                    elements.Add(new ShapeRenderer2(this, vgu, TransitionKind.Base, mode, tint, OutlineLevel.None, null));
                    // Advancing by the item's point count keeps the next item aligned with its own
                    // slice of Outlines.
                    offset += crv.PointCount;
                }
                return;
            }
            Color smt;
            // Tile is tested first, so it wins over the black fallback for an empty outline color.
            // The resulting colors match the drawing overload.
            if (GetReflection().GetAlignment() == PenAlignment.tile)
                smt = Color.White;
            else if (GetStyle().GetOutlineColor().IsEmpty)
                smt = Color.Black;
            else
                smt = GetStyle().GetOutlineColor();
            ElementOptions options = new ElementOptions(smt, 0f);
            foreach (PointSetBounds tvc in pee)
            {
                for (int tju = 0; tju < tvc.Points.Length; tju++)
                    pfv[tju] = new PointF(tvc.Points[tju].X, tvc.Points[tju].Y);
                GraphicsPath lvd = new GraphicsPath();
                lvd.AddPolygon(pfv);
                // Non-stretch quads are queued outline-only: TripleMode.None with Color.Empty, and
                // a zero-width outline in the chosen color.
                elements.Add(
                    new ShapeRenderer2(this, lvd , TransitionKind.Reflection , TripleMode.None , Color.Empty , OutlineLevel.Solid ,
                    options ));
            }
        }
    }
