/*
 * Turns a prepared SceneState into output in two parallel ways: the first method paints straight
 * onto a Graphics2, and the second appends matching ShapeElement2 entries to a list. Both choose
 * between two modes. When __n81b8a03f97e8787c53fe1a86().fmy() holds, each non-empty source path in
 * scene.ajvk is copied and run through scene.ajvm.tgc for an optional contour in fme(), then
 * through scene.ajvl.tgc for a layer in fma(). Otherwise, when __n7f2253d7e228b22a08bda1f0().tgm()
 * holds, the scene is first passed to this.__n5feceb66ffc86f38d952786c(scene). Then the polygons
 * in scene.ajvn, and in Center mode face paths built from scene.ajvo, are emitted in a style
 * chosen by tgq().
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Entity;


    internal partial class PathExtruder
    {
        /// <summary>
        /// 渲染几何路径
        /// </summary>
        internal void __n5feceb66ffc86f38d952786c(Graphics2 graphics, ArrayList shapes, SceneState scene,
            PaintOptions options, out bool rendered)
        {
            // rendered stays false on the fmy() branch and on both early exits; it becomes true
            // only once the tgm() branch has started.
            rendered = false;
            // The fmy() branch takes priority: when it applies, the tgm() branch below is never
            // reached, even if tgm() is also true.
            if (__n81b8a03f97e8787c53fe1a86().fmy() && scene != null)
            {
                // drawContour also decides, further down, whether ChildRenderer runs: it runs only
                // when no contour was drawn.
                bool drawContour = __n81b8a03f97e8787c53fe1a86().fml() == BorderKind.Single
                    || __n81b8a03f97e8787c53fe1a86().fml() == BorderKind.Double;
                if (drawContour)
                {
                    // Brush and pen are exclusive: any fill type other than None gives a brush in
                    // fme() and leaves the pen null; with FillType.None a pen is made only if
                    // atys() is true, so both can stay null.
                    Border contourBrush = null;
                    if (__n98010bd9270f9b100b6214a2().aipy() != FillType.None)
                        contourBrush = new Border(__n81b8a03f97e8787c53fe1a86().fme());
                    BrushOptions contourPen = null;
                    if (contourBrush == null && __n31489056e0916d59fe3add79().atys())
                    {
                        contourPen = new BrushOptions(__n31489056e0916d59fe3add79());
                        contourPen.askt(__n81b8a03f97e8787c53fe1a86().fme());
                    }
                    using (var enumerator = scene.ajvk.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            // PathPoints returns a new array, so the source path in scene.ajvk
                            // keeps its points; tgc gets the copy, and the rebuilt path keeps the
                            // source's point types and fill mode.
                            GraphicsPath graphicsPath = (GraphicsPath)enumerator.Current;
                            // Empty paths are skipped so no path without points reaches the
                            // graphics call.
                            if (graphicsPath.PointCount <= 0)
                                continue;
                            PointF[] pathPoints = graphicsPath.PathPoints;
                            scene.ajvm.tgc(pathPoints);
                            GraphicsPath contourPath = new GraphicsPath(pathPoints, graphicsPath.PathTypes, graphicsPath.FillMode);
                            graphics.__n5feceb66ffc86f38d952786c(contourPath, contourPen, contourBrush);
                        }
                    }
                }

                // Same brush-or-pen choice as for the contour but coloured with fma(); this layer
                // is drawn for every non-empty path whether or not a contour was drawn, and after
                // it.
                Border shadowBrush = null;
                if (__n98010bd9270f9b100b6214a2().aipy() != FillType.None)
                    shadowBrush = new Border(__n81b8a03f97e8787c53fe1a86().fma());
                BrushOptions shadowPen = null;
                if (shadowBrush == null && __n31489056e0916d59fe3add79().atys())
                {
                    shadowPen = new BrushOptions(__n31489056e0916d59fe3add79());
                    shadowPen.askt(__n81b8a03f97e8787c53fe1a86().fma());
                }
                using (var enumerator = scene.ajvk.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        GraphicsPath graphicsPath = (GraphicsPath)enumerator.Current;
                        if (graphicsPath.PointCount <= 0)
                            continue;
                        PointF[] pathPoints = graphicsPath.PathPoints;
                        // Here scene.ajvl.tgc is applied instead of scene.ajvm.tgc; apart from
                        // colour, this is what sets this pass apart from the contour loop.
                        scene.ajvl.tgc(pathPoints);
                        GraphicsPath shadowPath = new GraphicsPath(pathPoints, graphicsPath.PathTypes, graphicsPath.FillMode);
                        graphics.__n5feceb66ffc86f38d952786c(shadowPath, shadowPen, shadowBrush);
                    }
                }

                // ChildRenderer gets the result of scene.ajvl.tgh() and a brush of fma() forced to
                // alpha 255, so its colour is opaque even when fma() carries transparency.
                if (ChildRenderer != null && scene.ajvl.tgi() && !drawContour)
                    ChildRenderer.__n5feceb66ffc86f38d952786c(graphics, shapes, scene.ajvl.tgh(),
                        new Border(Color.FromArgb(255, __n81b8a03f97e8787c53fe1a86().fma())), options);
                // This return keeps the fmy() branch from falling into the tgm() drawing below.
                return;
            }

            if (!__n7f2253d7e228b22a08bda1f0().tgm() || scene == null)
                return;

            // This call runs before scene.ajvn, ajvo and ajvq are read below.
            this.__n5feceb66ffc86f38d952786c(scene);
            rendered = true;
            // One four-slot buffer is reused for every polygon; AddPolygon copies the points into
            // its path, so overwriting the buffer later does not change paths already built.
            PointF[] points = new PointF[4];
            PolygonData[] lines = scene.ajvn;

            // In Center mode each side polygon is filled and outlined in its own colour rxp, then
            // the face paths are filled on top without an outline.
            if (__n7f2253d7e228b22a08bda1f0().tgq() == MergeState.Center)
            {
                foreach (PolygonData line in lines)
                {
                    for (int index = 0; index < line.rxk.Length; index++)
                        points[index] = new PointF(line.rxk[index].afcj, line.rxk[index].afck);

                    Border lineBrush = new Border(line.rxp);
                    BrushOptions blurBorder = new BrushOptions(line.rxp, 0f);
                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(points);
                    graphics.__n5feceb66ffc86f38d952786c(path, blurBorder, lineBrush);
                }

                // Only one half of scene.ajvo is read, chosen by ajvr. For example, with 16
                // entries and two 4-point paths, ajvr true gives offset 8, so the first face reads
                // entries 8 to 11 and the second 12 to 15; ajvr false reads 0 to 7.
                int offset = 0;
                int num = scene.ajvo.Length / 2;
                if (scene.ajvr)
                    offset = num;

                // Solid and None fills use the single colour scene.ajvq; any other fill type
                // builds a Border from this with 0f and a null path instead.
                Border faceBrush;
                if (__n98010bd9270f9b100b6214a2().aipy() == FillType.Solid
                    || __n98010bd9270f9b100b6214a2().aipy() == FillType.None)
                    faceBrush = new Border(scene.ajvq);
                else
                    faceBrush = new Border(this, 0f, (GraphicsPath)null);

                // Each face takes as many consecutive ajvo entries as its source path has points,
                // starting at offset, and reuses the source path's point types and fill mode; the
                // source path's own coordinates are not used.
                for (int pathIndex = 0; pathIndex < scene.ajvk.Count; pathIndex++)
                {
                    GraphicsPath graphicsPath = (GraphicsPath)scene.ajvk[pathIndex];
                    PointF[] facePoints = new PointF[graphicsPath.PointCount];
                    for (int index = 0; index < facePoints.Length; index++)
                        facePoints[index] = new PointF(scene.ajvo[offset + index].afcj, scene.ajvo[offset + index].afck);

                    GraphicsPath facePath = new GraphicsPath(facePoints, graphicsPath.PathTypes, graphicsPath.FillMode);
                    // Faces are drawn with no pen, only faceBrush.
                    graphics.__n5feceb66ffc86f38d952786c(facePath, (BrushOptions)null, faceBrush);
                    offset += graphicsPath.PointCount;
                }
                return;
            }

            // The outline colour falls back to black when atyb() is empty; in Perspective mode
            // askt is then called on the pen with Color.White.
            Color outlineColor = __n31489056e0916d59fe3add79().atyb();
            BrushOptions outlinePen = new BrushOptions(outlineColor.IsEmpty ? Color.Black : __n31489056e0916d59fe3add79().atyb(), 0f);
            if (__n7f2253d7e228b22a08bda1f0().tgq() == MergeState.Perspective)
                outlinePen.askt(Color.White);

            // In every mode other than Center, only the polygons of scene.ajvn are stroked, with
            // no fill and no face paths.
            foreach (PolygonData line in lines)
            {
                for (int index = 0; index < line.rxk.Length; index++)
                    points[index] = new PointF(line.rxk[index].afcj, line.rxk[index].afck);

                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(points);
                graphics.__n5feceb66ffc86f38d952786c(path, outlinePen, (Border)null);
            }
        }

        /// <summary>
        /// Follows the drawing overload step by step but records each path as a ShapeElement2 in
        /// elements instead of painting it.
        /// </summary>
        internal void __n5feceb66ffc86f38d952786c(ArrayList elements, SceneState scene, out bool rendered)
        {
            rendered = false;
            if (__n81b8a03f97e8787c53fe1a86().fmy() && scene != null)
            {
                bool drawContour = __n81b8a03f97e8787c53fe1a86().fml() == BorderKind.Single
                    || __n81b8a03f97e8787c53fe1a86().fml() == BorderKind.Double;
                if (drawContour)
                {
                    ShapeType2 contourType = ShapeType2.None;
                    Color contourColor = Color.Empty;
                    // As in the drawing overload, fill and border are exclusive: a fill other than
                    // None yields ShapeType2.Popup in fme(); only without it, and with atys()
                    // true, is a BorderType.Outer border in fme() attached; otherwise the element
                    // carries ShapeType2.None and BorderType.None.
                    if (__n98010bd9270f9b100b6214a2().aipy() != FillType.None)
                    {
                        contourType = ShapeType2.Popup;
                        contourColor = __n81b8a03f97e8787c53fe1a86().fme();
                    }
                    BorderType contourBorderType = BorderType.None;
                    BorderStyle contourBorder = null;
                    if (contourType == ShapeType2.None && __n31489056e0916d59fe3add79().atys())
                    {
                        contourBorderType = BorderType.Outer;
                        contourBorder = new BorderStyle(__n31489056e0916d59fe3add79());
                        contourBorder.pee = __n81b8a03f97e8787c53fe1a86().fme();
                    }
                    using (var enumerator = scene.ajvk.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            GraphicsPath graphicsPath = (GraphicsPath)enumerator.Current;
                            if (graphicsPath.PointCount <= 0)
                                continue;
                            PointF[] pathPoints = graphicsPath.PathPoints;
                            scene.ajvm.tgc(pathPoints);
                            GraphicsPath contourPath = new GraphicsPath(pathPoints, graphicsPath.PathTypes, graphicsPath.FillMode);
                            elements.Add(new ShapeElement2(this, contourPath, ElementType.ContourPath, contourType, contourColor, contourBorderType, contourBorder));
                        }
                    }
                }

                ShapeType2 shadowType = ShapeType2.None;
                Color shadowColor = Color.Empty;
                if (__n98010bd9270f9b100b6214a2().aipy() != FillType.None)
                {
                    shadowType = ShapeType2.Popup;
                    shadowColor = __n81b8a03f97e8787c53fe1a86().fma();
                }
                BorderType shadowBorderType = BorderType.None;
                BorderStyle shadowBorder = null;
                if (shadowType == ShapeType2.None && __n31489056e0916d59fe3add79().atys())
                {
                    shadowBorderType = BorderType.Outer;
                    shadowBorder = new BorderStyle(__n31489056e0916d59fe3add79());
                    shadowBorder.pee = __n81b8a03f97e8787c53fe1a86().fma();
                }
                using (var enumerator = scene.ajvk.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        GraphicsPath graphicsPath = (GraphicsPath)enumerator.Current;
                        if (graphicsPath.PointCount <= 0)
                            continue;
                        PointF[] pathPoints = graphicsPath.PathPoints;
                        scene.ajvl.tgc(pathPoints);
                        GraphicsPath shadowPath = new GraphicsPath(pathPoints, graphicsPath.PathTypes, graphicsPath.FillMode);
                        // This layer is tagged ContourPath too, so in the list the two passes
                        // differ only by order and colour: contour elements first, then the fma()
                        // layer.
                        elements.Add(new ShapeElement2(this, shadowPath, ElementType.ContourPath, shadowType, shadowColor, shadowBorderType, shadowBorder));
                    }
                }
                // Unlike the drawing overload, nothing matching the ChildRenderer call is added
                // here.
                return;
            }

            if (!__n7f2253d7e228b22a08bda1f0().tgm() || scene == null)
                return;

            this.__n5feceb66ffc86f38d952786c(scene);
            rendered = true;
            PointF[] points = new PointF[4];
            PolygonData[] lines = scene.ajvn;

            if (__n7f2253d7e228b22a08bda1f0().tgq() == MergeState.Center)
            {
                foreach (PolygonData line in lines)
                {
                    for (int index = 0; index < line.rxk.Length; index++)
                        points[index] = new PointF(line.rxk[index].afcj, line.rxk[index].afck);

                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(points);
                    // Each side polygon becomes a FillPath element filled with rxp and given an
                    // outer border of rxp built with 0f.
                    elements.Add(new ShapeElement2(this, path, ElementType.FillPath, ShapeType2.Popup, line.rxp, BorderType.Outer, new BorderStyle(line.rxp, 0f)));
                }

                int offset = 0;
                int num = scene.ajvo.Length / 2;
                if (scene.ajvr)
                    offset = num;

                // Other fill types leave faceType at ShapeType2.Default with an empty colour,
                // where the drawing overload builds a Border from this instead.
                ShapeType2 faceType = ShapeType2.Default;
                Color faceColor = Color.Empty;
                if (__n98010bd9270f9b100b6214a2().aipy() == FillType.Solid
                    || __n98010bd9270f9b100b6214a2().aipy() == FillType.None)
                {
                    faceType = ShapeType2.Popup;
                    faceColor = scene.ajvq;
                }

                for (int pathIndex = 0; pathIndex < scene.ajvk.Count; pathIndex++)
                {
                    GraphicsPath graphicsPath = (GraphicsPath)scene.ajvk[pathIndex];
                    PointF[] facePoints = new PointF[graphicsPath.PointCount];
                    for (int index = 0; index < facePoints.Length; index++)
                        facePoints[index] = new PointF(scene.ajvo[offset + index].afcj, scene.ajvo[offset + index].afck);

                    GraphicsPath facePath = new GraphicsPath(facePoints, graphicsPath.PathTypes, graphicsPath.FillMode);
                    // Face elements carry no border.
                    elements.Add(new ShapeElement2(this, facePath, ElementType.FacePath, faceType, faceColor, BorderType.None, (BorderStyle)null));
                    offset += graphicsPath.PointCount;
                }
                return;
            }

            // Perspective decides the colour first, so atyb() is not read in that mode; otherwise
            // an empty atyb() falls back to black.
            Color outlineColor;
            if (__n7f2253d7e228b22a08bda1f0().tgq() == MergeState.Perspective)
                outlineColor = Color.White;
            else if (__n31489056e0916d59fe3add79().atyb().IsEmpty)
                outlineColor = Color.Black;
            else
                outlineColor = __n31489056e0916d59fe3add79().atyb();

            // One BorderStyle instance is shared by every outline element, so changing it through
            // one element changes it for all of them.
            BorderStyle outlineBorder = new BorderStyle(outlineColor, 0f);
            foreach (PolygonData line in lines)
            {
                for (int index = 0; index < line.rxk.Length; index++)
                    points[index] = new PointF(line.rxk[index].afcj, line.rxk[index].afck);

                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(points);
                // Outline elements have ShapeType2.None and an empty colour, so they carry only
                // the border.
                elements.Add(new ShapeElement2(this, path, ElementType.FillPath, ShapeType2.None, Color.Empty, BorderType.Outer, outlineBorder));
            }
        }
    }
