/*
 * Builds a 3D extrusion of the scene's 2D paths and stores the result on the scene. One
 * Transform3D is composed from the scene's draw state, a centered pair of setting matrices, either
 * a perspective or an oblique projection, and the projected state. Every path is flattened, and
 * some are first widened. Each point gets a front copy and a back copy, and quads join them along
 * every edge. When tgq() is zero, faces are also culled, the front normal is computed, sides and
 * front are shaded from three light terms, and faces are reordered for drawing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PathExtruder
{
    internal void __n5feceb66ffc86f38d952786c(SceneState scene)
    {
        DrawState state = scene.ajvs;
        DrawState projectedState = state.__n9400f1b21cb527d7fa3d3eab();
        // The projected state supplies the last matrix in the chain, and later it also transforms
        // the light vectors.
        projectedState = ProjectionHelper.fgz(projectedState);
        Transform3D transform = new Transform3D();
        // The centre of the shape's box; for example a left of 10 and a width of 100 give centerX
        // 60. Translating by minus the centre makes the following matrices act about that point,
        // and the translation by plus the centre after the projection undoes it.
        float centerX = this.__ne7f6c011776e8db7cd330b54() + this.__n4a44dc15364204a80fe80e90() / 2f;
        float centerY = this.__n3fdba35f04dc8c462986c992() + this.__n19581e27de7ced00ff1ce50b() / 2f;
        float centerZ = 0f;
        transform.dzh(Transform3D.dzj(-centerX, -centerY, -centerZ), MatrixOrder.Append);
        transform.dzh(Transform3D.dzj(this.__n7f2253d7e228b22a08bda1f0().tgv()), MatrixOrder.Append);
        transform.dzh(Transform3D.dzk(-this.__n7f2253d7e228b22a08bda1f0().tgx()), MatrixOrder.Append);
        // tgz() picks a perspective projection; otherwise an oblique shear built from an angle and
        // a percentage is used.
        if (this.__n7f2253d7e228b22a08bda1f0().tgz())
        {
            float width = this.__n4a44dc15364204a80fe80e90();
            float height = this.__n19581e27de7ced00ff1ce50b();
            // The origin is relative to the already centred shape, so thd 0.5 and thg 0 give
            // originX 0, which is the box centre; thg is scaled by 8.
            float originX = (this.__n7f2253d7e228b22a08bda1f0().thd() - 0.5f) * width + this.__n7f2253d7e228b22a08bda1f0().thg() * 8f;
            float originY = (this.__n7f2253d7e228b22a08bda1f0().thf() - 0.5f) * height + this.__n7f2253d7e228b22a08bda1f0().thh() * 8f;
            float viewDistance = 5632f;
            Transform3D perspective = Transform3D.dzh(1f / viewDistance);
            // Prepending minus the origin and appending plus the origin makes the perspective
            // divide act about the chosen origin instead of the coordinate origin.
            perspective.dzh(Transform3D.dzj(-originX, -originY, 0f), MatrixOrder.Prepend);
            perspective.dzh(Transform3D.dzj(originX, originY, 0f), MatrixOrder.Append);
            transform.dzh(perspective, MatrixOrder.Append);
        }
        else
        {
            float angle = this.__n7f2253d7e228b22a08bda1f0().thb();
            // thc acts as a percentage; angle 45 and thc 50 give shearX of about -0.354 and shearY
            // of about 0.354. These values sit in the third row of the oblique matrix.
            float shearX = -(float)Math.Cos((double)angle / 180.0 * 3.1415926535897931) * this.__n7f2253d7e228b22a08bda1f0().thc() / 100f;
            float shearY = (float)Math.Sin((double)angle / 180.0 * 3.1415926535897931) * this.__n7f2253d7e228b22a08bda1f0().thc() / 100f;
            Transform3D oblique = new Transform3D(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, shearX, shearY, 1f, 0f, 0f, 0f, 0f, 1f);
            transform.dzh(oblique, MatrixOrder.Append);
        }

        transform.dzh(Transform3D.dzj(centerX, centerY, centerZ), MatrixOrder.Append);
        // The draw state is prepended ahead of the centering translation, while the projected
        // state is appended after the closing translation.
        transform.dzh(new Transform3D(state), MatrixOrder.Prepend);
        Transform3D projection = new Transform3D(projectedState);
        transform.dzh(projection, MatrixOrder.Append);

        int totalPoints = 0;
        ArrayList flattenedPaths = new ArrayList();
        // The pen is forced to solid so that Widen produces one continuous outline; it is disposed
        // after the loop.
        Pen pen = this.__n31489056e0916d59fe3add79().atyh();
        pen.DashStyle = DashStyle.Solid;

        // Flatten tolerance: 2 gives coarse segments, and 0.05 gives many short ones when tgq() is
        // zero and scene.ajvj.ajvh() holds.
        float flatness = 2f;
        if ((int)this.__n7f2253d7e228b22a08bda1f0().tgq() == 0 && scene.ajvj.ajvh())
        {
            flatness = 0.05f;
        }

        for (int pathIndex = 0; pathIndex < scene.ajvk.Count; pathIndex++)
        {
            // Empty paths are skipped and never enter flattenedPaths, so they also vanish from
            // scene.ajvk.
            if (((GraphicsPath)scene.ajvk[pathIndex]).PointCount == 0)
            {
                continue;
            }

            // The path is cloned so that the scene's list is untouched until it is replaced as a
            // whole.
            GraphicsPath outline = (GraphicsPath)((GraphicsPath)scene.ajvk[pathIndex]).Clone();
            // An open figure (last point lacks CloseSubpath), or any path when aipy() is zero, is
            // replaced by the outline of its pen stroke.
            if ((outline.PathTypes[outline.PointCount - 1] & (int)PathPointType.CloseSubpath) == 0 || (int)this.__n98010bd9270f9b100b6214a2().aipy() == 0)
            {
                outline.Widen(pen);
            }

            outline.Flatten(null, flatness);
            flattenedPaths.Add(outline);
            // Points are counted after Flatten, so the vertex array below matches the final paths
            // exactly.
            totalPoints += outline.PointCount;
        }

        if (pen != null)
        {
            pen.Dispose();
        }

        scene.ajvk = flattenedPaths;
        // Front copies fill [0, totalPoints) and back copies fill [totalPoints, 2*totalPoints),
        // with each path at its offset. For paths of 4 and 6 points, totalPoints is 10, and the
        // second path's point 2 sits at 6 (front) and 16 (back).
        Vector3[] vertices = new Vector3[totalPoints * 2];
        // The back copies get depth tgt() times 8.
        float depth = this.__n7f2253d7e228b22a08bda1f0().tgt() * 8f;
        int offset = 0;
        Vector3[] quad = new Vector3[4];
        ArrayList faces = new ArrayList();
        for (int pathIndex = 0; pathIndex < scene.ajvk.Count; pathIndex++)
        {
            GraphicsPath path = (GraphicsPath)scene.ajvk[pathIndex];
            byte[] pathTypes;
            PointF[] pathPoints;
            if (path.PointCount > 0)
            {
                pathTypes = path.PathTypes;
                pathPoints = path.PathPoints;
            }
            else
            {
                pathTypes = new byte[0];
                pathPoints = new PointF[0];
            }

            for (int pointIndex = 0; pointIndex < path.PointCount; pointIndex++)
            {
                vertices[offset + pointIndex] = new Vector3(pathPoints[pointIndex]);
                vertices[offset + totalPoints + pointIndex] = new Vector3(pathPoints[pointIndex], depth);
            }

            // figureStart remembers where the current subpath began, for its closing edge.
            int figureStart = 0;
            for (int pointIndex = 1; pointIndex < path.PointCount; pointIndex++)
            {
                // Masking with 3 keeps the point-type bits; Start is 0, so a new figure begins and
                // no quad joins the end of one figure to the start of the next.
                if ((pathTypes[pointIndex] & 3) == (int)PathPointType.Start)
                {
                    figureStart = pointIndex;
                }
                else
                {
                    // Quad order is front previous, front current, back current, back previous.
                    quad[0] = vertices[offset + pointIndex - 1];
                    quad[1] = vertices[offset + pointIndex];
                    quad[2] = vertices[offset + totalPoints + pointIndex];
                    quad[3] = vertices[offset + totalPoints + pointIndex - 1];
                    double edgeX = quad[1].afcj - quad[0].afcj;
                    double edgeY = quad[1].afck - quad[0].afck;
                    double edgeLength = Math.Sqrt(edgeX * edgeX + edgeY * edgeY);
                    if (edgeLength >= float.Epsilon)
                    {
                        // The edge is scaled to length 2; for an edge of (3,4) with length 5,
                        // edgeX becomes 1.2 and edgeY 1.6. The test point then lies 0.3 along the
                        // edge (a tenth of its length) and 2 units to its left (-1.6, 1.2).
                        edgeX /= edgeLength / 2d;
                        edgeY /= edgeLength / 2d;
                        float testX = (float)(quad[0].afcj + edgeX * edgeLength / 20d - edgeY);
                        float testY = (float)(quad[0].afck + edgeY * edgeLength / 20d + edgeX);
                        // IsVisible on the flattened path records whether the filled interior lies
                        // on that side of the edge, and this flag is stored with the face.
                        bool inside = path.IsVisible(testX, testY);
                        faces.Add(new PolygonData((Vector3[])quad.Clone(), inside));
                    }
                }

                // Only a point flagged CloseSubpath can add the edge back to its figure's start.
                if ((pathTypes[pointIndex] & (int)PathPointType.CloseSubpath) == 0)
                {
                    continue;
                }

                // The closing edge is skipped when start and end are within 0.5 in summed x and y
                // distance; for example (0,0) and (0.2,0.2) give 0.4, so no quad is added.
                if (!(Math.Abs(pathPoints[figureStart].X - pathPoints[pointIndex].X) + Math.Abs(pathPoints[figureStart].Y - pathPoints[pointIndex].Y) > 0.5))
                {
                    continue;
                }

                // The closing quad runs from the last point back to figureStart, with the same
                // front-then-back order.
                quad[0] = vertices[offset + pointIndex];
                quad[1] = vertices[offset + figureStart];
                quad[2] = vertices[offset + totalPoints + figureStart];
                quad[3] = vertices[offset + totalPoints + pointIndex];
                double closeX = quad[1].afcj - quad[0].afcj;
                double closeY = quad[1].afck - quad[0].afck;
                double closeLength = Math.Sqrt(closeX * closeX + closeY * closeY);
                if (closeLength < float.Epsilon)
                {
                    continue;
                }

                // Unlike regular edges, this vector is normalized to unit length. For length 5 and
                // direction (0.6,0.8), the test point is 0.3 along the edge and 1 unit aside at
                // (-0.8,0.6).
                closeX /= closeLength;
                closeY /= closeLength;
                float closeTestX = (float)(quad[0].afcj + closeX * closeLength / 10d - closeY);
                float closeTestY = (float)(quad[0].afck + closeY * closeLength / 10d + closeX);
                bool closeInside = path.IsVisible(closeTestX, closeTestY);
                faces.Add(new PolygonData((Vector3[])quad.Clone(), closeInside));
            }

            offset += path.PointCount;
        }

        // The winding is read from the first three distinct untransformed vertices; points that
        // afcp reports as matching are skipped so both edge vectors are nonzero.
        int firstDistinct = 1;
        while (vertices[0].afcp(vertices[firstDistinct]))
        {
            firstDistinct++;
        }

        int secondDistinct = firstDistinct + 1;
        while (vertices[firstDistinct].afcp(vertices[secondDistinct]))
        {
            secondDistinct++;
        }

        bool clockwise = Vector3.afcm(Vector3.afcn(vertices[0], vertices[firstDistinct]), Vector3.afcn(vertices[secondDistinct], vertices[firstDistinct])).afcl < 0f;
        // Vertices are transformed in place only after the winding test, so that test sees flat
        // path coordinates.
        transform.dzi(vertices);

        PolygonData[] polygons;
        // When tgq() is nonzero the faces are returned as built, with no culling, shading or
        // reordering, and ajvp, ajvq and ajvr are left unset.
        if ((int)this.__n7f2253d7e228b22a08bda1f0().tgq() != 0)
        {
            polygons = (PolygonData[])faces.ToArray(typeof(PolygonData));
        }
        else
        {
            Vector3 viewDirection = new Vector3(0f, 0f, 1f);
            foreach (PolygonData face in faces)
            {
                // rxr runs on every face before its rxm is read below.
                face.rxr();
            }

            int keptCount = 0;
            // In-place compaction keeps faces whose rxm gives a negative afcp against (0,0,1), in
            // their original order. For example, keeping faces 0, 2 and 3 of 5 leaves keptCount at
            // 3, and RemoveRange drops the last 2.
            for (int faceIndex = 0; faceIndex < faces.Count; faceIndex++)
            {
                if (Vector3.afcp(viewDirection, ((PolygonData)faces[faceIndex]).rxm) < 0f)
                {
                    faces[keptCount++] = faces[faceIndex];
                }
            }

            faces.RemoveRange(keptCount, faces.Count - keptCount);
            polygons = (PolygonData[])faces.ToArray(typeof(PolygonData));

            // The operand order follows the winding, so the front normal points to the same side
            // for both clockwise and counterclockwise outlines.
            if (clockwise)
            {
                scene.ajvp = Vector3.afcm(Vector3.afcn(vertices[0], vertices[firstDistinct]), Vector3.afcn(vertices[secondDistinct], vertices[firstDistinct]));
            }
            else
            {
                scene.ajvp = Vector3.afcm(Vector3.afcn(vertices[secondDistinct], vertices[firstDistinct]), Vector3.afcn(vertices[0], vertices[firstDistinct]));
            }

            scene.ajvp.afcp();
            // A normal with positive afcl is flipped to face the other way, and ajvr records that
            // the flip happened.
            if (scene.ajvp.afcl > 0f)
            {
                scene.ajvp.afcj = -scene.ajvp.afcj;
                scene.ajvp.afck = -scene.ajvp.afck;
                scene.ajvp.afcl = -scene.ajvp.afcl;
                scene.ajvr = true;
            }

            // The z components of both lights are negated from their settings.
            Vector3 keyLight = new Vector3((float)this.__n7f2253d7e228b22a08bda1f0().thn(), (float)this.__n7f2253d7e228b22a08bda1f0().tho(), (float)(-this.__n7f2253d7e228b22a08bda1f0().thp()));
            Vector3 fillLight = new Vector3((float)this.__n7f2253d7e228b22a08bda1f0().thq(), (float)this.__n7f2253d7e228b22a08bda1f0().thr(), (float)(-this.__n7f2253d7e228b22a08bda1f0().ths()));
            // keyLight goes through afcp before it is combined with (0,0,-1), so halfway is built
            // from the processed key direction.
            keyLight.afcp();
            Vector3 halfway = Vector3.afco(new Vector3(0f, 0f, -1f), keyLight);
            Vector3[] lights = new Vector3[] { keyLight, fillLight, halfway };
            // The lights go through the same projection matrix as the end of the vertex chain;
            // their values are read back from the array and then processed by afcp again.
            projection.dzh(lights);
            keyLight = lights[0];
            fillLight = lights[1];
            halfway = lights[2];
            keyLight.afcp();
            fillLight.afcp();
            halfway.afcp();

            float ambient = this.__n7f2253d7e228b22a08bda1f0().thm();
            float diffuse = this.__n7f2253d7e228b22a08bda1f0().tgw();
            float fillWeight = this.__n7f2253d7e228b22a08bda1f0().tht();
            float specular = this.__n7f2253d7e228b22a08bda1f0().thk();
            float intensity = this.__n7f2253d7e228b22a08bda1f0().thl();
            Color extrusionColor = this.__n7f2253d7e228b22a08bda1f0().tgr();

            Color fillColor;
            // The front colour comes from aipz() when aipy() is nonzero, and otherwise from
            // atyb().
            if ((int)this.__n98010bd9270f9b100b6214a2().aipy() != 0)
            {
                fillColor = this.__n98010bd9270f9b100b6214a2().aipz();
            }
            else
            {
                fillColor = this.__n31489056e0916d59fe3add79().atyb();
            }

            // An empty extrusion colour falls back to the front colour, so the sides match the
            // face.
            if (extrusionColor.IsEmpty)
            {
                extrusionColor = fillColor;
            }

            for (int faceIndex = 0; faceIndex < polygons.Length; faceIndex++)
            {
                PolygonData face = polygons[faceIndex];
                float keyTerm = Vector3.afcp(face.rxm, keyLight);
                // For unit vectors this maps the dot product from -1..1 to 0..1, so the fill light
                // never goes negative.
                float fillTerm = (1f + Vector3.afcp(face.rxm, fillLight)) / 2f;
                float specularTerm = Vector3.afcp(face.rxm, halfway);
                if (keyTerm < 0f)
                {
                    keyTerm = 0f;
                }

                if (specularTerm < 0f)
                {
                    specularTerm = 0f;
                }
                else
                {
                    // The four steps raise the term to the 24th power (2, 4, 8, then 8 times 16);
                    // 0.9 becomes about 0.08, which keeps highlights narrow.
                    specularTerm *= specularTerm;
                    specularTerm *= specularTerm;
                    specularTerm *= specularTerm;
                    specularTerm *= specularTerm * specularTerm;
                }

                // With keyTerm 0.5, diffuse 1, fillTerm 0.5, fillWeight 0.4, ambient 0.2,
                // intensity 1 and specular 0, shade is 0.9.
                float shade = (keyTerm * diffuse + fillTerm * fillWeight + ambient) * intensity + specular * specularTerm * diffuse;
                face.rxp = this.__n5feceb66ffc86f38d952786c(extrusionColor, shade);
            }

            // The front face is shaded with the front colour using the same formula, applied to
            // scene.ajvp.
            extrusionColor = fillColor;
            float frontKey = Vector3.afcp(scene.ajvp, keyLight);
            float frontFill = (1f + Vector3.afcp(scene.ajvp, fillLight)) / 2f;
            float frontSpecular = Vector3.afcp(scene.ajvp, halfway);
            if (frontKey < 0f)
            {
                frontKey = 0f;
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

            float frontShade = (frontKey * diffuse + frontFill * fillWeight + ambient) * intensity + specular * frontSpecular * diffuse;
            scene.ajvq = this.__n5feceb66ffc86f38d952786c(extrusionColor, frontShade);

            for (int faceIndex = 0; faceIndex < polygons.Length; faceIndex++)
            {
                PolygonData face = polygons[faceIndex];
                // rxq runs on every face before sorting.
                face.rxq();
            }

            // Array.Sort relies on PolygonData's own comparison.
            Array.Sort(polygons);
            for (int first = 0; first < polygons.Length; first++)
            {
                for (int second = first + 1; second < polygons.Length; second++)
                {
                    // The pair is left alone when the rxn-to-rxo ranges of the two faces are
                    // separated on any of the three components.
                    if (polygons[first].rxn.afcl > polygons[second].rxo.afcl
                        || polygons[first].rxo.afcl < polygons[second].rxn.afcl
                        || polygons[first].rxn.afcj > polygons[second].rxo.afcj
                        || polygons[first].rxo.afcj < polygons[second].rxn.afcj
                        || polygons[first].rxn.afck > polygons[second].rxo.afck
                        || polygons[first].rxo.afck < polygons[second].rxn.afck)
                    {
                        continue;
                    }

                    bool found = false;
                    Vector3 planePoint = polygons[second].rxk[0];
                    Vector3 planeNormal = polygons[second].rxm;
                    Vector3[] corners = polygons[first].rxk;
                    for (int cornerIndex = 0; cornerIndex < corners.Length; cornerIndex++)
                    {
                        // The first condition for a swap is that some corner of the first face
                        // lies on the positive side of the second face's plane.
                        if (Vector3.afcp(Vector3.afcn(corners[cornerIndex], planePoint), planeNormal) > 0f)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        continue;
                    }

                    found = false;
                    planePoint = polygons[first].rxk[0];
                    planeNormal = polygons[first].rxm;
                    corners = polygons[second].rxk;
                    for (int cornerIndex = 0; cornerIndex < corners.Length; cornerIndex++)
                    {
                        // The second condition is that some corner of the second face lies on the
                        // negative side of the first face's plane; only when both hold are the two
                        // swapped. This is a single pass, so a swapped-in face keeps being
                        // compared with later ones.
                        if (Vector3.afcp(Vector3.afcn(corners[cornerIndex], planePoint), planeNormal) < 0f)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        continue;
                    }

                    PolygonData swap = polygons[first];
                    polygons[first] = polygons[second];
                    polygons[second] = swap;
                }
            }
        }

        // Both the face array and the transformed vertex array are published to the scene.
        scene.ajvn = polygons;
        scene.ajvo = vertices;
    }
}
