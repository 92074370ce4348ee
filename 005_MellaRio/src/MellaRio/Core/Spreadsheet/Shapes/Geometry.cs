/*
 * Exposes internal geometry data as public collections that are built lazily. ShapeGeomPath makes
 * one ShapeSegmentPath for each entry in geomPathData.method_0(), and each segment wraps the
 * PathRecord it is given. Each ShapeSegmentPath then copies the entries of its record's method_1()
 * list into Points. Both collections are built on the first read and cached, so later changes to
 * the underlying lists do not show up. geomPathData and segmentPathData must be set before the
 * properties are read, because the internal constructors leave them unset.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    /// <summary>
    /// Geometry path
    /// </summary>
    public class ShapeGeomPath : IGeomPath
    {
        internal GeomPathData geomPathData;

        private CollectionExtended<ShapeSegmentPath> segmentPaths;

        internal ShapeGeomPath()
        { }

        /// <summary>
        /// Gets the segments from the geometry path
        /// </summary>
        public CollectionExtended<ShapeSegmentPath> SegmentPaths
        {
            get
            {
                // The null check makes the build run once only, and every later read returns the
                // same cached instance.
                if (this.segmentPaths == null)
                {
                    this.segmentPaths = new CollectionExtended<ShapeSegmentPath>();
                    if (this.geomPathData.method_0().Count > 0)
                    {
                        for (int i = 0; i < this.geomPathData.method_0().Count; i++)
                        {
                            ShapeSegmentPath path = new ShapeSegmentPath();
                            // The as cast yields null for an entry that is not a PathRecord, so
                            // that segment gets null data instead of an exception here.
                            path.segmentPathData = this.geomPathData.method_0()[i] as PathRecord;
                            this.segmentPaths.Add(path);
                        }
                    }
                }
                return this.segmentPaths;
            }
        }
    }
    /// <summary>
    /// Shape segment
    /// </summary>
    public class ShapeSegmentPath
    {
        internal PathRecord segmentPathData;
        private CollectionExtended<Point> pathPoints;

        internal ShapeSegmentPath()
        { }

        /// <summary>
        /// Gets the points inside the shape segment
        /// </summary>
        public CollectionExtended<Point> ShapePathPoints
        {
            get
            {
                // Built once, like SegmentPaths; an empty method_1() list leaves an empty,
                // non-null collection.
                if (this.pathPoints == null)
                {
                    this.pathPoints = new CollectionExtended<Point>();
                    if (this.segmentPathData.method_1().Count > 0)
                    {
                        for (int i = 0; i < this.segmentPathData.method_1().Count; i++)
                        {
                            // The explicit cast unboxes each entry, so an entry that is not a
                            // Point throws InvalidCastException and the build stops partway.
                            this.pathPoints.Add((Point)this.segmentPathData.method_1()[i]);
                        }
                    }
                }
                return this.pathPoints;
            }
        }
    }
}
