/*
 * Builds a shaded 3D extrusion from a shape's 2D outline paths and stores the result back on the
 * passed render state. It composes one transform from several steps: center the shape, apply the
 * camera rotations, apply a perspective or oblique projection, then move it back; the palette
 * matrix goes in front of these steps and its converted copy goes after them. Each path is widened
 * if needed and flattened, then copied into front and back point sets, and each edge becomes a
 * side quad. When the shading mode is the default, it drops faces that point away, lights each
 * remaining face and the front face, and orders the faces by depth. The method also replaces the
 * state's Items with the flattened paths.
 */
#pragma warning disable 1591

internal partial class ShapeRenderer
{
    internal void BuildExtrusion(RenderState3 A_0)
    {
        TransformMatrix palette = A_0.Palette;
        TransformMatrix converted = palette.Clone();
        converted = TransformConverter.Convert(converted);
        Transform3D transform = new Transform3D();
        // The center is the left or top edge plus half the rotated size, for example 100 + 40 / 2
        // = 120. Moving by minus the center makes the rotations and projection turn about the
        // shape's middle.
        float centerX = this.ComputeCenterX() + this.ComputeRotatedWidth() / 2f;
        float centerY = this.ComputeCenterY() + this.ComputeRotatedHeight() / 2f;
        float centerZ = 0f;
        // Because each step uses Append, they apply in call order: translate, rotate Y, rotate Z
        // (by the negated camera angle), project, translate back.
        transform.Multiply(Transform3D.Translation(-centerX, -centerY, -centerZ), System.Drawing.Drawing2D.MatrixOrder.Append);
        transform.Multiply(Transform3D.RotationY(this.GetReflection().GetCameraRotationY()), System.Drawing.Drawing2D.MatrixOrder.Append);
        transform.Multiply(Transform3D.RotationZ(-this.GetReflection().GetCameraRotationZ()), System.Drawing.Drawing2D.MatrixOrder.Append);
        if (this.GetReflection().IsPerspective())
        {
            float width = this.ComputeRotatedWidth();
            float height = this.ComputeRotatedHeight();
            // The vanishing point is measured from the shape's center: 0.5 maps to 0, and the
            // offset is scaled by 8. Example: point 0.75, width 200, offset 10 gives 0.25 * 200 +
            // 80 = 130.
            float originX = (this.GetReflection().GetVanishingPointX() - 0.5f) * width + this.GetReflection().GetVanishingOffsetX() * 8f;
            float originY = (this.GetReflection().GetVanishingPointY() - 0.5f) * height + this.GetReflection().GetVanishingOffsetY() * 8f;
            float distance = 5632f;
            Transform3D perspective = Transform3D.TranslationZ(1f / distance);
            // Putting the translation to minus the origin before the TranslationZ matrix, and the
            // translation back after it, makes the perspective act about the vanishing origin
            // rather than the shape's center.
            perspective.Multiply(Transform3D.Translation(-originX, -originY, 0f), System.Drawing.Drawing2D.MatrixOrder.Prepend);
            perspective.Multiply(Transform3D.Translation(originX, originY, 0f), System.Drawing.Drawing2D.MatrixOrder.Append);
            transform.Multiply(perspective, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        else
        {
            float angle = this.GetReflection().GetObliqueAngle();
            // The angle is in degrees and is turned into radians, and the length is a percentage.
            // Example: angle 45 with length 50 gives shearX ≈ -0.354 and shearY ≈ 0.354.
            float shearX = -(float)System.Math.Cos(angle / 180.0 * 3.1415926535897931) * this.GetReflection().GetObliqueLength() / 100f;
            float shearY = (float)System.Math.Sin(angle / 180.0 * 3.1415926535897931) * this.GetReflection().GetObliqueLength() / 100f;
            // The shear values are the first two entries of the third row, so depth shifts the
            // projected x and y.
            Transform3D oblique = new Transform3D(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, shearX, shearY, 1f, 0f, 0f, 0f, 0f, 1f);
            transform.Multiply(oblique, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        transform.Multiply(Transform3D.Translation(centerX, centerY, centerZ), System.Drawing.Drawing2D.MatrixOrder.Append);
        // Prepend puts the palette matrix ahead of every step added above.
        transform.Multiply(new Transform3D(palette), System.Drawing.Drawing2D.MatrixOrder.Prepend);
        Transform3D convertedTransform = new Transform3D(converted);
        transform.Multiply(convertedTransform, System.Drawing.Drawing2D.MatrixOrder.Append);

        int pointTotal = 0;
        System.Collections.ArrayList flattened = new System.Collections.ArrayList();
        // This pen is used only to widen paths, so it is forced to a solid dash and disposed of
        // after the loop.
        System.Drawing.Pen pen = this.GetStyle().CreatePen();
        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        float flatness;
        // A flatness of 0.05 turns curves into many more line points than 2 does. The fine value
        // is used only for default shading together with the high-quality option.
        if (this.GetReflection().GetShadingMode() == default(Scene3DSettings.ShadingMode) && A_0.Options.IsHighQuality())
        {
            flatness = 0.05f;
        }
        else
        {
            flatness = 2f;
        }
        for (int index = 0; index < A_0.Items.Count; index++)
        {
            // Empty paths are left out of the flattened list entirely, so they add nothing to
            // pointTotal.
            if (((System.Drawing.Drawing2D.GraphicsPath)A_0.Items[index]).PointCount == 0)
            {
                continue;
            }
            // Widen and Flatten are applied to a clone, so the source path stays unchanged.
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = (System.Drawing.Drawing2D.GraphicsPath)((System.Drawing.Drawing2D.GraphicsPath)A_0.Items[index]).Clone();
            // Bit 128 is the GDI+ close-subpath flag. An open path, or any path when the fill type
            // is the default, is widened into the outline of its stroke.
            if ((graphicsPath.PathTypes[graphicsPath.PointCount - 1] & 128) == 0 || this.GetGeometry().GetFillType() == default(GeometryFillType))
            {
                graphicsPath.Widen(pen);
            }
            graphicsPath.Flatten(null, flatness);
            flattened.Add(graphicsPath);
            pointTotal += graphicsPath.PointCount;
        }
        if (pen != null)
        {
            pen.Dispose();
        }

        // From here on, callers see the flattened, possibly widened paths in Items.
        A_0.Items = flattened;
        // All front points come first, and each back copy sits pointTotal slots after its front
        // point.
        Point3D[] points = new Point3D[pointTotal * 2];
        // For example, an extrusion depth of 36 places the back points at z = 288.
        float depth = this.GetReflection().GetExtrusionDepth() * 8f;
        int offset = 0;
        // This quad buffer is reused for every face, which is why each face receives a clone of
        // it.
        Point3D[] quad = new Point3D[4];
        System.Collections.ArrayList faces = new System.Collections.ArrayList();
        for (int pathIndex = 0; pathIndex < A_0.Items.Count; pathIndex++)
        {
            System.Drawing.Drawing2D.GraphicsPath path = (System.Drawing.Drawing2D.GraphicsPath)A_0.Items[pathIndex];
            byte[] types;
            System.Drawing.PointF[] pathPoints;
            if (path.PointCount <= 0)
            {
                types = new byte[0];
                pathPoints = new System.Drawing.PointF[0];
            }
            else
            {
                types = path.PathTypes;
                pathPoints = path.PathPoints;
            }
            for (int src = 0; src < path.PointCount; src++)
            {
                points[offset + src] = new Point3D(pathPoints[src]);
                points[offset + pointTotal + src] = new Point3D(pathPoints[src], depth);
            }
            // start remembers the first point of the current subpath so the closing edge can reach
            // back to it.
            int start = 0;
            for (int k = 1; k < path.PointCount; k++)
            {
                // After flattening, the low bits are 0 for a subpath start and nonzero for a line.
                // A start point opens no side face.
                int type = types[k] & 3;
                if (type == 0)
                {
                    start = k;
                }
                else
                {
                    // The points go in the order front k-1, front k, back k, back k-1, so the quad
                    // follows the edge and then returns along the back.
                    quad[0] = points[offset + k - 1];
                    quad[1] = points[offset + k];
                    quad[2] = points[offset + pointTotal + k];
                    quad[3] = points[offset + pointTotal + k - 1];
                    double dx = quad[1].X - quad[0].X;
                    double dy = quad[1].Y - quad[0].Y;
                    double length = System.Math.Sqrt(dx * dx + dy * dy);
                    // This threshold is the smallest positive float, so only edges of exactly zero
                    // length are skipped.
                    if (length >= 1.4012984643248171E-45)
                    {
                        // Dividing by half the length gives a direction of length 2. The test
                        // point is one tenth of the way along the edge, shifted 2 units to the
                        // perpendicular side. Example: for an edge from (0,0) to (10,0), the test
                        // point is (1,2). IsVisible records whether that side lies inside the
                        // path.
                        dx /= length / 2.0;
                        dy /= length / 2.0;
                        float testX = (float)(quad[0].X + dx * length / 20.0 - dy);
                        float testY = (float)(quad[0].Y + dy * length / 20.0 + dx);
                        bool inside = path.IsVisible(testX, testY);
                        faces.Add(new PointSetBounds((Point3D[])quad.Clone(), inside));
                    }
                }
                // A closed subpath gets a closing face only when its last and first points differ
                // by more than 0.5 in summed x and y distance.
                if ((types[k] & 128) != 0 && System.Math.Abs(pathPoints[start].X - pathPoints[k].X) + System.Math.Abs(pathPoints[start].Y - pathPoints[k].Y) > 0.5)
                {
                    quad[0] = points[offset + k];
                    quad[1] = points[offset + start];
                    quad[2] = points[offset + pointTotal + start];
                    quad[3] = points[offset + pointTotal + k];
                    double dx = quad[1].X - quad[0].X;
                    double dy = quad[1].Y - quad[0].Y;
                    double length = System.Math.Sqrt(dx * dx + dy * dy);
                    if (length >= 1.4012984643248171E-45)
                    {
                        // Here the direction is a unit vector. Example: for an edge from (10,0) to
                        // (0,0), the test point is (9,-1), one tenth along and 1 unit to the side.
                        dx /= length;
                        dy /= length;
                        float testX = (float)(quad[0].X + dx * length / 10.0 - dy);
                        float testY = (float)(quad[0].Y + dy * length / 10.0 + dx);
                        bool inside = path.IsVisible(testX, testY);
                        faces.Add(new PointSetBounds((Point3D[])quad.Clone(), inside));
                    }
                }
            }
            // offset moves past this path's points so the next path's front points follow directly
            // after them.
            offset += path.PointCount;
        }

        // With no points, Segments is empty and Outline and Tint are left untouched.
        if (pointTotal == 0)
        {
            A_0.Segments = new PointSetBounds[0];
            A_0.Outlines = points;
            return;
        }
        // When there is only one point, second, and then third, stay at index 0.
        int second = System.Math.Min(1, pointTotal - 1);
        // These loops look for two more points that do not coincide with points[0], so that the
        // cross product can give the winding. They stop at the last front point, so a front set
        // without three distinct points gives a zero cross product.
        while (second < pointTotal - 1 && points[0].Coincides(points[second]))
        {
            second++;
        }
        int third = System.Math.Min(second + 1, pointTotal - 1);
        while (third < pointTotal - 1 && points[second].Coincides(points[third]))
        {
            third++;
        }
        bool reversed = Point3D.Cross(Point3D.Subtract(points[0], points[second]), Point3D.Subtract(points[third], points[second])).Z < 0f;
        transform.TransformPoints(points);

        PointSetBounds[] sorted;
        // For any non-default shading mode, faces are returned in build order, with no culling,
        // lighting or Outline and Tint.
        if (this.GetReflection().GetShadingMode() != default(Scene3DSettings.ShadingMode))
        {
            sorted = (PointSetBounds[])faces.ToArray(typeof(PointSetBounds));
        }
        else
        {
            Point3D viewDirection = new Point3D(0f, 0f, 1f);
            foreach (PointSetBounds face in faces)
            {
                // Axis must exist before the culling test and the lighting below can use it.
                face.BuildAxis();
            }
            // This compacts the list in place. Since the dot product with (0,0,1) is Axis.Z, only
            // faces with negative Z are kept, and their order is preserved.
            int kept = 0;
            for (int k = 0; k < faces.Count; k++)
            {
                if (Point3D.Dot(viewDirection, ((PointSetBounds)faces[k]).Axis) < 0f)
                {
                    faces[kept++] = faces[k];
                }
            }
            faces.RemoveRange(kept, faces.Count - kept);
            sorted = (PointSetBounds[])faces.ToArray(typeof(PointSetBounds));

            // The cross product operands are swapped according to the winding, so the front normal
            // has a consistent orientation for either winding.
            if (reversed)
            {
                A_0.Outline = Point3D.Cross(Point3D.Subtract(points[0], points[second]), Point3D.Subtract(points[third], points[second]));
            }
            else
            {
                A_0.Outline = Point3D.Cross(Point3D.Subtract(points[third], points[second]), Point3D.Subtract(points[0], points[second]));
            }
            A_0.Outline.Normalize();
            // A normal with positive Z is flipped to point the same way as the kept faces, and
            // IsActive is set. This code never clears IsActive.
            if (A_0.Outline.Z > 0f)
            {
                A_0.Outline.X = -A_0.Outline.X;
                A_0.Outline.Y = -A_0.Outline.Y;
                A_0.Outline.Z = -A_0.Outline.Z;
                A_0.IsActive = true;
            }

            // Both lights have their Z negated. The halfway vector adds the view direction
            // (0,0,-1) to the normalized light, giving a Blinn-style specular vector.
            Point3D light = new Point3D((float)this.GetReflection().GetLightX(), (float)this.GetReflection().GetLightY(), (float)(-this.GetReflection().GetLightZ()));
            Point3D secondLight = new Point3D((float)this.GetReflection().GetSecondaryLightX(), (float)this.GetReflection().GetSecondaryLightY(), (float)(-this.GetReflection().GetSecondaryLightZ()));
            light.Normalize();
            Point3D halfway = Point3D.Add(new Point3D(0f, 0f, -1f), light);
            Point3D[] directions = new Point3D[3];
            directions[0] = light;
            directions[1] = secondLight;
            directions[2] = halfway;
            convertedTransform.TransformPointsAffine(directions);
            light.Normalize();
            secondLight.Normalize();
            halfway.Normalize();

            float ambient = this.GetReflection().GetAmbient();
            float diffuse = this.GetReflection().GetDiffuse();
            float secondary = this.GetReflection().GetSecondaryIntensity();
            float specular = this.GetReflection().GetSpecular();
            float brightness = this.GetReflection().GetBrightness();
            // An empty extrusion color makes the sides use the front fill color. That color comes
            // from the geometry when its fill type is not the default, and from the style
            // otherwise.
            System.Drawing.Color sideColor = this.GetReflection().GetExtrusionColor();
            System.Drawing.Color fillColor;
            if (this.GetGeometry().GetFillType() != default(GeometryFillType))
            {
                fillColor = this.GetGeometry().GetFillColor();
            }
            else
            {
                fillColor = this.GetStyle().GetColor();
            }
            if (sideColor.IsEmpty)
            {
                sideColor = fillColor;
            }

            for (int k = 0; k < sorted.Length; k++)
            {
                PointSetBounds face = sorted[k];
                float diffuseTerm = Point3D.Dot(face.Axis, light);
                // For unit vectors this maps the dot product from the range -1 to 1 onto 0 to 1.
                // For example, -1 becomes 0 and 0 becomes 0.5, so the secondary light never drops
                // below zero.
                float secondaryTerm = (1f + Point3D.Dot(face.Axis, secondLight)) / 2f;
                float specularTerm = Point3D.Dot(face.Axis, halfway);
                if (diffuseTerm < 0f)
                {
                    diffuseTerm = 0f;
                }
                if (specularTerm < 0f)
                {
                    specularTerm = 0f;
                }
                else
                {
                    // Squaring three times gives s^8, and the last line multiplies by s^16, giving
                    // s^24. For example, 0.9 becomes about 0.08, which keeps the highlight tight.
                    specularTerm *= specularTerm;
                    specularTerm *= specularTerm;
                    specularTerm *= specularTerm;
                    specularTerm *= specularTerm * specularTerm;
                }
                // The specular part is not scaled by brightness. Example: diffuse term 1 × 0.5,
                // plus secondary term 0.5 × 0.2, plus ambient 0.3, times brightness 1, with
                // specular 0, gives 0.9.
                float intensity = (diffuseTerm * diffuse + secondaryTerm * secondary + ambient) * brightness + specular * specularTerm * diffuse;
                face.OutlineColor = ShadeColor(sideColor, intensity);
            }

            // The front face uses the same lighting formula, with the Outline normal and the fill
            // color, and the result goes into Tint.
            float frontDiffuse = Point3D.Dot(A_0.Outline, light);
            float frontSecondary = (1f + Point3D.Dot(A_0.Outline, secondLight)) / 2f;
            float frontSpecular = Point3D.Dot(A_0.Outline, halfway);
            if (frontDiffuse < 0f)
            {
                frontDiffuse = 0f;
            }
            if (frontSpecular < 0f)
            {
                frontSpecular = 0f;
            }
            else
            {
                frontSpecular *= frontSpecular;
                frontSpecular *= frontSpecular;
                frontSpecular *= frontSpecular;
                frontSpecular *= frontSpecular * frontSpecular;
            }
            float frontIntensity = (frontDiffuse * diffuse + frontSecondary * secondary + ambient) * brightness + specular * frontSpecular * diffuse;
            A_0.Tint = ShadeColor(fillColor, frontIntensity);

            for (int k = 0; k < sorted.Length; k++)
            {
                PointSetBounds face = sorted[k];
                // MinCorner and MaxCorner must be filled in before the sort and the overlap test
                // use them.
                face.ComputeBounds();
            }

            // The initial order comes from the comparison that PointSetBounds defines.
            System.Array.Sort<PointSetBounds>(sorted);
            for (int first = 0; first < sorted.Length; first++)
            {
                for (int next = first + 1; next < sorted.Length; next++)
                {
                    // Pairs whose bounding boxes are apart on any axis cannot hide each other, so
                    // they keep their sorted order.
                    if (sorted[first].MinCorner.Z > sorted[next].MaxCorner.Z
                        || sorted[first].MaxCorner.Z < sorted[next].MinCorner.Z
                        || sorted[first].MinCorner.X > sorted[next].MaxCorner.X
                        || sorted[first].MaxCorner.X < sorted[next].MinCorner.X
                        || sorted[first].MinCorner.Y > sorted[next].MaxCorner.Y
                        || sorted[first].MaxCorner.Y < sorted[next].MinCorner.Y)
                    {
                        continue;
                    }
                    // The pair swaps only if some point of the first face lies on the positive
                    // side of the next face's plane and some point of the next face lies on the
                    // negative side of the first face's plane. After a swap, later comparisons use
                    // the new occupant of slot first.
                    bool crosses = false;
                    Point3D origin = sorted[next].Points[0];
                    Point3D normal = sorted[next].Axis;
                    Point3D[] facePoints = sorted[first].Points;
                    for (int k = 0; k < facePoints.Length; k++)
                    {
                        if (Point3D.Dot(Point3D.Subtract(facePoints[k], origin), normal) > 0f)
                        {
                            crosses = true;
                            break;
                        }
                    }
                    if (!crosses)
                    {
                        continue;
                    }
                    crosses = false;
                    origin = sorted[first].Points[0];
                    normal = sorted[first].Axis;
                    facePoints = sorted[next].Points;
                    for (int k = 0; k < facePoints.Length; k++)
                    {
                        if (Point3D.Dot(Point3D.Subtract(facePoints[k], origin), normal) < 0f)
                        {
                            crosses = true;
                            break;
                        }
                    }
                    if (!crosses)
                    {
                        continue;
                    }
                    PointSetBounds swap = sorted[first];
                    sorted[first] = sorted[next];
                    sorted[next] = swap;
                }
            }
        }
        // Outlines holds the transformed front and back points that the face quads were built
        // from.
        A_0.Segments = sorted;
        A_0.Outlines = points;
    }
}
