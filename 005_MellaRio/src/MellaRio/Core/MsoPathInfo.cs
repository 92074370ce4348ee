using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents a path of the shape.
    /// </summary>
    public class MsoPathInfo
    {
        internal PathRecord PathData;
        internal MsoPathType PathType;
        #region Properties
        public MsoPathInfo()
        {

        }

        /// <summary>
        /// Gets the type of the path.
        /// </summary>
        public MsoPathType Type
        {
            get
            {
                // PathData must be assigned before this is read, since the public constructor
                // leaves it null.
                return ChartEnumMapper.ToPublicPathType(PathData.method_0());
            }
        }

        /// <summary>
        /// Gets the point list.
        /// </summary>
        public ArrayList PointList
        {
            get
            {
                // Returns whatever list PathData yields, without wrapping it in a read-only view.
                return PathData.method_1();
            }
        }
        #endregion
    }
}
