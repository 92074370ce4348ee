/*
 * GroupShape is a handle onto one group record, tied to the collection that created it. UnGroup
 * dissolves that record through the collection's container, then removes itself from the
 * collection.
 */
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.MergeSpreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Core.MergeSpreadsheet
{
    /// <summary>
    /// Represents a group of shapes.
    /// </summary>
    public class GroupShape
    {
        private GroupShapeCollection collection;
        /// <summary>
        /// Assigned by the owning collection after construction; UnGroup passes it to the
        /// container.
        /// </summary>
        internal GroupRecord GroupData;

        internal GroupShape(GroupShapeCollection groupShapeCollection)
        {
            this.collection = groupShapeCollection;
        }

        /// <summary>
        /// Ungroups this group shape.
        /// </summary>
        public void UnGroup()
        {
            this.collection.Container.method_56(GroupData);
            collection.Remove(this);
        }
    }
}
