/*
 * Keeps a worksheet's list of oval shapes in step with the worksheet's drawing data. New ovals get
 * an anchor from the workbook's drawing manager, are added to the worksheet's inner shapes and are
 * then registered here. Removal runs the other way through the Removed event, which drops the
 * anchor and takes the shape out of the worksheet's shape collection. The parent must be an
 * XlsWorksheetBase, which is checked once at construction.
 */
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Collections
{
    /// <summary>
    /// Represents a collection of oval shapes.
    /// </summary>
    public class OvalShapeCollection : CollectionExtended<IOvalShape>, IOvalShapes
    {
        /// <summary>
        /// Worksheet that every add and remove goes through; it is non-null once the constructor
        /// returns.
        /// </summary>
        private XlsWorksheetBase _parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="OvalShapeCollection"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        internal OvalShapeCollection(object parent)
            : base(parent)
        {
            _parent = parent as XlsWorksheetBase;
            if (_parent == null)
            {
                throw new ArgumentOutOfRangeException("parent");
            }

            // Because of this subscription, any removal from the base collection, Clear included,
            // also releases the anchor and the worksheet shape.
            Removed += Oval_Removed;
        }

        /// <summary>
        /// Gets the oval by index.
        /// </summary>
        public IOvalShape this[int index]
        {
            get
            {
                // Zero-based index into the underlying list.
                IOvalShape oval = List[index];
                return oval;
            }
        }

        /// <summary>
        /// Gets the oval by name.
        /// </summary>
        public IOvalShape this[string name]
        {
            get
            {
                IOvalShape result = null;
                // Linear scan that returns the first oval whose name matches exactly, or null when
                // none matches.
                for (int i = 0; i < this.Count; ++i)
                {
                    if (this[i].Name == name)
                    {
                        result = this[i];
                        break;
                    }
                }
                return result;
            }
        }

        internal void RegisterOval(IOvalShape oval)
        {
            if (oval == null)
            {
                throw new ArgumentNullException("oval");
            }

            base.Add(oval);
        }
        /// <summary>
        /// Adds an oval to the specified row and column.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="height">The height.</param>
        /// <param name="width">The width.</param>
        public IOvalShape AddOval(int row, int column, int height, int width)
        {
            // Row and column are one-based here and become zero-based, so row 1, column 3 anchors
            // at 0 and 2 with zero offsets.
            ShapeAnchor anchor = _parent.Workbook.GetDrawingManager().CreateAnchor(row - 1, 0, column - 1, 0, height, width);
            XlsOvalShape retValue = new MellaRio.Core.Spreadsheet.Shapes.XlsOvalShape(_parent.InnerShapes);
            retValue.Anchor = anchor;
            _parent.InnerShapes.AddShape(retValue);
            RegisterOval(retValue);

            return retValue;
        }

        public void AddCopy(IOvalShape source)
        {
            ShapeAnchor anchor = _parent.Workbook.GetDrawingManager().CreateAnchor(1, 0, 1, 0, 100, 100);
            XlsOvalShape retValue = new MellaRio.Core.Spreadsheet.Shapes.XlsOvalShape(_parent.InnerShapes);
            retValue.Anchor = anchor;
            // The new anchor then takes its values from the source's anchor; only the anchor is
            // copied, and source is read as an XlsOvalShape.
            retValue.Anchor.CopyFrom((source as XlsOvalShape).Anchor, new ShapeCopyOptions());

            _parent.InnerShapes.AddShape(retValue);
            RegisterOval(retValue);
        }

        //Fires when Oval is removed
        private void Oval_Removed(object sender, CollectionChangeEventArgs<IOvalShape> e)
        {
            // Ovals added through AddOval and AddCopy are XlsOvalShape instances.
            XlsOvalShape oval = (XlsOvalShape)e.Value;
            _parent.Workbook.GetDrawingManager().RemoveAnchor(oval.Anchor);
            ((ShapeCollection)_parent.Shapes).Remove(oval);
        }

        public void Clear()
        {
            // Runs backwards because each Remove shrinks the list; a forward loop would skip
            // items.
            for (int i = List.Count - 1; i >= 0; --i)
            {
                Remove(List[i]);
            }
        }
    }
}
