/*
 * Wraps the group records held by a DrawingObjectCollection in GroupShape objects. The constructor
 * scans the container once to build the initial list. Group asks the container to build a new
 * record and wraps it. Ungrouping hands each record back to the container's method_56 before
 * dropping its wrapper.
 */
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.MergeSpreadsheet;
using MellaRio.Core.MergeSpreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;


namespace MellaRio.Core.MergeSpreadsheet.Collections
{
    public class GroupShapeCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<GroupShape>
    {
        /// <summary>
        /// Shared with every GroupShape, which reaches it through its collection when ungrouping
        /// itself.
        /// </summary>
        internal DrawingObjectCollection Container;

        internal GroupShapeCollection(DrawingObjectCollection container)
        {
            Container = container;
            LoadGroups();
        }

        private void LoadGroups()
        {
            for (int i = 0; i < Container.Count; i++)
            {
                // A null result from method_162 means the item is in no group, so it is skipped.
                GroupRecord current = Container.method_7(i).method_162();
                bool flag = false;
                if (current != null)
                {
                    // Several items can report the same group; a record is wrapped only if no
                    // existing wrapper has an equal method_13 value, so three shapes in one group
                    // yield a single GroupShape.
                    for (int j = 0; j < this.List.Count; j++)
                    {
                        if (this.List[j].GroupData.method_13() == current.method_13())
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        GroupShape item = new GroupShape(this);
                        item.GroupData = current;
                        this.List.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a group of the specified shapes.
        /// </summary>
        /// <param name="shapes">The specified shapes.</param>
        /// <returns>GroupShape</returns>
        public GroupShape Group(IShape[] shapes)
        {
            ChartObject[] shapes2 = new ChartObject[shapes.Length];
            for (int i = 0; i < shapes.Length; i++)
            {
                // Each shape must be an XlsShape, or the cast throws InvalidCastException before
                // the container is changed.
                shapes2[i] = ((XlsShape)shapes[i]).class2031_0;
            }
            GroupRecord class2 = Container.method_53(shapes2);
            GroupShape item = new GroupShape(this);
            this.List.Add(item);
            item.GroupData = class2;
            return item;
        }

        /// <summary>
        /// Ungroups all group shapes.
        /// </summary>
        public void UnGroupAll()
        {
            // Walks from the end so removing the current item does not shift the indexes still to
            // be visited.
            for (int i = this.List.Count - 1; i >= 0; i--)
            {
                GroupShape shape = List[i];
                Container.method_56(shape.GroupData);
                this.List.Remove(shape);
            }
        }
    }
}
