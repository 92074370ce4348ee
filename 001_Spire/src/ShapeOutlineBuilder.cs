/*
 * Chooses the records that outline a group of four vertices and appends them to the document's
 * record list. CollectFaces makes one record for each triple that leaves out one of the four
 * vertices, using the nearest surface point to a context point. BuildOutline then tries three ways
 * in order: a fixed pair of faces when GeometryMath.ᜀ holds across them, a vertex pair whose
 * rebuilt edges pass four side tests through BuildEdges, and finally a single merged record that
 * carries all four anchors. Each way returns as soon as it adds records.
 */
using System.Collections.Generic;

internal sealed class ShapeOutlineBuilder
{
    /// <summary>
    /// vertexIndices needs at least four entries, each one an index into the anchor list.
    /// </summary>
    public static void BuildOutline(ShapeDocument document, RenderContext3 context, int pointIndex, List<short> vertexIndices)
    {
        PointList2 anchors = document.ᜃ().ᜄ();

        RecordList outline = document.ᜄ();

        RecordList faces =
                CollectFaces(document, vertexIndices, context, pointIndex);

        // When GeometryMath.ᜀ holds for the face pairs 0-1, 2-3 and 0-3, only faces 0 and 2 are
        // added.
        if (GeometryMath.ᜀ(faces.ᜁ(0), faces.ᜁ(1))
            && GeometryMath.ᜀ(faces.ᜁ(2), faces.ᜁ(3))
            && GeometryMath.ᜀ(faces.ᜁ(0), faces.ᜁ(3)))
        {
            outline.Add(faces.ᜁ(0));
            outline.Add(faces.ᜁ(2));
            return;
        }

        // Visits each of the six vertex pairs, from (0,1) to (2,3), and the two vertices outside
        // the pair become the shared ones; e.g. for first 0 and second 2, the shared anchors are
        // vertices 1 and 3.
        for (int first = 0; first < 3; first++)
        {
            for (int second = first + 1; second < 4; second++)
            {
                PointList2 shared = new PointList2(2);
                for (int vertex = 0; vertex < 4; vertex++)
                {
                    if (vertex == first || vertex == second)
                        continue;
                    shared.ᜁ(anchors.ᜁ((int)vertexIndices[vertex]));
                }

                Anchor firstAnchor = anchors.ᜁ((int)vertexIndices[first]);
                Anchor secondAnchor = anchors.ᜁ((int)vertexIndices[second]);
                Anchor sharedFirst = shared.ᜁ(0);
                Anchor sharedSecond = shared.ᜁ(1);
                // The midpoint of each anchor serves as a reference point for the side tests.
                Point2D firstMiddle = Midpoint(firstAnchor);
                Point2D secondMiddle = Midpoint(secondAnchor);
                Point2D sharedFirstMiddle = Midpoint(sharedFirst);
                Point2D sharedSecondMiddle = Midpoint(sharedSecond);

                Edge firstEdgeA, firstEdgeB, secondEdgeA, secondEdgeB;
                // Edges from the anchor of first are rooted at face second, and edges from the
                // anchor of second at face first; when all four faces were found, face second is
                // the triple that leaves out vertex second, so it holds vertex first and both
                // shared vertices.
                BuildEdges(faces, second, shared, firstAnchor, firstMiddle, out firstEdgeA, out firstEdgeB);
                BuildEdges(faces, first, shared, secondAnchor, secondMiddle, out secondEdgeA, out secondEdgeB);

                // Each test pairs an edge from one apex with the matching edge from the other
                // apex, using the midpoint of the shared anchor that both edges end at.
                int sideA = Intersector.ᜀ(firstEdgeA.ᜊ(), firstEdgeA.ᜋ(), sharedFirstMiddle, secondEdgeA.ᜋ());
                int sideB = Intersector.ᜀ(secondEdgeA.ᜊ(), secondEdgeA.ᜋ(), sharedFirstMiddle, firstEdgeA.ᜋ());
                int sideC = Intersector.ᜀ(firstEdgeB.ᜊ(), firstEdgeB.ᜋ(), sharedSecondMiddle, secondEdgeB.ᜋ());
                int sideD = Intersector.ᜀ(secondEdgeB.ᜊ(), secondEdgeB.ᜋ(), sharedSecondMiddle, firstEdgeB.ᜋ());

                // The faces of this pair are added only when all four tests return 1, and the
                // first pair that passes wins.
                if (sideA == 1 && sideB == 1 && sideC == 1 && sideD == 1)
                {
                    outline.Add(faces.ᜁ(first));
                    outline.Add(faces.ᜁ(second));
                    return;
                }
            }
        }

        // As a last resort, the first face whose zko flag is set is copied into a new record with
        // the same two coordinates and all four anchors; if no face has the flag set, nothing is
        // added.
        for (int faceIndex = 0; faceIndex < faces.Count(); faceIndex++)
        {
            if (!faces.ᜁ(faceIndex).zko)
                continue;

            CoordinatePair merged = new CoordinatePair(faces.ᜁ(faceIndex).ᜀ(), faces.ᜁ(faceIndex).ᜁ());
            for (int vertex = 0; vertex < 4; vertex++)
            {
                merged.zkp.ᜁ(anchors.ᜁ((int)vertexIndices[vertex]));
            }
            outline.Add(merged);
            return;
        }
    }

    /// <summary>
    /// Averages the matching coordinates of the anchor's two endpoints; e.g. endpoints (0,0) and
    /// (4,2) give (2,1).
    /// </summary>
    private static Point2D Midpoint(Anchor anchor)
    {
        return new Point2D(
            (anchor.ᜊ().ᜂ() + anchor.ᜋ().ᜂ()) / 2d,
            (anchor.ᜊ().ᜁ() + anchor.ᜋ().ᜁ()) / 2d);
    }

    /// <summary>
    /// Builds one edge from the apex to each shared anchor, then moves both edges so they start at
    /// the face record's coordinates while keeping their direction; e.g. an edge from (1,1) to
    /// (3,2) and a face at (10,10) become (10,10) to (12,11).
    /// </summary>
    private static void BuildEdges(RecordList faces, int faceIndex, PointList2 shared,
                 Anchor apex, Point2D reference, out Edge firstEdge, out Edge secondEdge)
    {
        Point2D crossing;
        int side;
        firstEdge = EdgeFactory.ᜀ(apex, shared.ᜁ(0));
        secondEdge = EdgeFactory.ᜀ(apex, shared.ᜁ(1));
        Intersector.ᜄ(firstEdge.ᜊ(), firstEdge.ᜋ(), secondEdge.ᜊ(), secondEdge.ᜋ(), out crossing);
        firstEdge = new Edge(new Point2D(
            faces.ᜁ(faceIndex).ᜀ(),
            faces.ᜁ(faceIndex).ᜁ()),
            new Point2D(
            faces.ᜁ(faceIndex).ᜀ() + (
            firstEdge.ᜋ().ᜂ() - firstEdge.ᜊ().ᜂ()),
            faces.ᜁ(faceIndex).ᜁ() + (
            firstEdge.ᜋ().ᜁ() - firstEdge.ᜊ().ᜁ())));
        secondEdge = new Edge(new Point2D(
            faces.ᜁ(faceIndex).ᜀ(),
            faces.ᜁ(faceIndex).ᜁ()),
            new Point2D(
            faces.ᜁ(faceIndex).ᜀ() + (
            secondEdge.ᜋ().ᜂ() - secondEdge.ᜊ().ᜂ()),
            faces.ᜁ(faceIndex).ᜁ() + (
            secondEdge.ᜋ().ᜁ() - secondEdge.ᜊ().ᜁ())));
        // Each edge is tested against the other edge's line with the reference midpoint, and a
        // result of -1 calls ᜉ on that edge; the second test reads firstEdge after any such call.
        side = Intersector.ᜀ(
            secondEdge.ᜊ(),
            secondEdge.ᜋ(),
            reference,
            firstEdge.ᜋ());
        if (side == -1) firstEdge.ᜉ();
        side = Intersector.ᜀ(
            firstEdge.ᜊ(),
            firstEdge.ᜋ(),
            reference,
            secondEdge.ᜋ());
        if (side == -1) secondEdge.ᜉ();
    }

    /// <summary>
    /// Face i is the triple of anchors that leaves out vertexIndices[i], with the other three kept
    /// in ascending vertex order.
    /// </summary>
    private static RecordList CollectFaces(ShapeDocument document,
                    System.Collections.Generic.IList<short>
                    vertexIndices, RenderContext3 context, int pointIndex)
    {
        PointList2 anchors = document.ᜃ().ᜄ();

        sprᤲ surface =
                document.ᜃ().ᜃ().ᜀ();

        Anchor[][] faceAnchors = {
                    new Anchor[] { anchors.ᜁ(vertexIndices[1]),
                               anchors.ᜁ(vertexIndices[2]),
                               anchors.ᜁ(vertexIndices[3])
                             },
                    new Anchor[] { anchors.ᜁ(vertexIndices[0]),
                               anchors.ᜁ(vertexIndices[2]),
                               anchors.ᜁ(vertexIndices[3])
                             },
                    new Anchor[] { anchors.ᜁ(vertexIndices[0]),
                               anchors.ᜁ(vertexIndices[1]),
                               anchors.ᜁ(vertexIndices[3])
                             },
                    new Anchor[] { anchors.ᜁ(vertexIndices[0]),
                               anchors.ᜁ(vertexIndices[1]),
                               anchors.ᜁ(vertexIndices[2])
                             }
                    };

        RecordList faces = new RecordList(4);
        int face = 0;
        while (face < 4)
        {
            // A null nearest point skips that triple, so the list can hold fewer than four records
            // and the later positions shift down; each record that is found gets the three anchors
            // of its triple appended to zkp.
            CoordinatePair nearest = sprↄ.FindNearestPoint(faceAnchors[face], surface, context.ᜁ(pointIndex));
            if (nearest != null)
            {
                nearest.zkp.ᜁ(faceAnchors[face][0]);
                nearest.zkp.ᜁ(faceAnchors[face][1]);
                nearest.zkp.ᜁ(faceAnchors[face][2]);
                faces.Add(nearest);
            }

            face++;
        }
        return faces;
    }
}
