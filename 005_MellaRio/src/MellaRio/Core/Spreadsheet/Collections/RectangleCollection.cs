/*
 * Keeps a worksheet's rectangle shapes in a typed list and keeps that list in step with the
 * worksheet's own shape store. Adding builds geometry through worksheet.class1583_0.method_119(),
 * wraps it in an XlsRectangleShape, registers it with worksheet.InnerShapes and then appends it
 * here. Removal runs the other way through the Removed event, which detaches the geometry and
 * removes the wrapper from worksheet.Shapes. The constructor requires an XlsWorksheetBase parent,
 * because every later operation goes through it.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core;
using MellaRio.Core.Collections;

namespace MellaRio.Core.Spreadsheet.Collections
{
	public class RectangleCollection : CollectionExtended<IRectangleShape>, IRectangleShapes
	{
		#region Fields
		private XlsWorksheetBase worksheet;
		#endregion
		#region Constructors and Destructors
		internal RectangleCollection(object parent)
			: base(parent)
		{
			// A null parent or any other type throws ArgumentOutOfRangeException rather than
			// ArgumentNullException.
			worksheet = parent as XlsWorksheetBase;
			if (worksheet == null)
			{
				throw new ArgumentOutOfRangeException("parent");
			}
			// Subscribing here ties every removal from this list, including those made by Clear,
			// to cleanup on the worksheet.
			Removed += new Delegate16(OnShapeRemoved);
		}
		#endregion
		#region Properties
		#endregion
		#region Indexers
		public IRectangleShape this[int index]
		{
			get { return List[index]; }
		}

		/// <summary>
		/// A linear scan with exact string equality returns the first match, so duplicate names
		/// hide later shapes. It returns null when nothing matches.
		/// </summary>
		public IRectangleShape this[string name]
		{
			get
			{
				IRectangleShape result = null;
				for (int i = 0; i < Count; i++)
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
		#endregion
		#region Methods Private
		#endregion
		#region Methods Internal
		/// <summary>
		/// This only adds to the list; worksheet registration is left to the caller, as
		/// AddRectangle and AddCopy do first.
		/// </summary>
		internal void AppendShape(IRectangleShape rectangle)
		{
			if (rectangle == null)
			{
				throw new ArgumentNullException("rectangle");
			}
			Add(rectangle);
		}
		#endregion
		#region Methods Public
		/// <summary>
		/// row and column are 1-based, since each branch passes row - 1 and column - 1 (row 1,
		/// column 1 becomes 0, 0). Rect gets its geometry straight from method_24. Every other type
		/// builds a RoundRectGeometry keyed by a ProcessState value, positions it with method_53
		/// and registers it with method_80 before attaching it.
		/// </summary>
		public IRectangleShape AddRectangle(int row, int column, int height, int width,MellaRio.RectangleShapeType rectShapeType)
		{
			XlsRectangleShape val = new XlsRectangleShape(worksheet.InnerShapes);
			RoundRectGeometry val2;
			switch (rectShapeType)
			{
				case MellaRio.RectangleShapeType.Rect:
					LabelShape val4 = worksheet.class1583_0.method_119().method_24(row - 1, 0, column - 1, 0, height, width);
					val.class2031_0 = val4;
					break;
				case MellaRio.RectangleShapeType.RoundRect:
					val2 = new RoundRectGeometry(worksheet.class1583_0.method_119(), ProcessState.Code2);
					val2.method_53(row - 1, 0, column - 1, 0, height, width);
					worksheet.class1583_0.method_119().method_80(val2);
					val.class2031_0 = val2;
					break;
				case MellaRio.RectangleShapeType.Snip1Rect:
					val2 = new RoundRectGeometry(worksheet.class1583_0.method_119(), ProcessState.Code2060);
					val2.method_53(row - 1, 0, column - 1, 0, height, width);
					worksheet.class1583_0.method_119().method_80(val2);
					val.class2031_0 = val2;
					break;
				case MellaRio.RectangleShapeType.Snip2SameRect:
					val2 = new RoundRectGeometry(worksheet.class1583_0.method_119(), ProcessState.Code2061);
					val2.method_53(row - 1, 0, column - 1, 0, height, width);
					worksheet.class1583_0.method_119().method_80(val2);
					val.class2031_0 = val2;
					break;
				case MellaRio.RectangleShapeType.Snip2DiagRect:
					val2 = new RoundRectGeometry(worksheet.class1583_0.method_119(), ProcessState.Code2062);
					val2.method_53(row - 1, 0, column - 1, 0, height, width);
					worksheet.class1583_0.method_119().method_80(val2);
					val.class2031_0 = val2;
					break;
				case MellaRio.RectangleShapeType.SnipRoundRect:
					val2 = new RoundRectGeometry(worksheet.class1583_0.method_119(), ProcessState.Code2059);
					val2.method_53(row - 1, 0, column - 1, 0, height, width);
					worksheet.class1583_0.method_119().method_80(val2);
					val.class2031_0 = val2;
					break;
				case MellaRio.RectangleShapeType.Round1Rect:
					val2 = new RoundRectGeometry(worksheet.class1583_0.method_119(), ProcessState.Code2056);
					val2.method_53(row - 1, 0, column - 1, 0, height, width);
					worksheet.class1583_0.method_119().method_80(val2);
					val.class2031_0 = val2;
					break;
				case MellaRio.RectangleShapeType.Round2SameRect:
					val2 = new RoundRectGeometry(worksheet.class1583_0.method_119(), ProcessState.Code2057);
					val2.method_53(row - 1, 0, column - 1, 0, height, width);
					worksheet.class1583_0.method_119().method_80(val2);
					val.class2031_0 = val2;
					break;
				case MellaRio.RectangleShapeType.Round2DiagRect:
					val2 = new RoundRectGeometry(worksheet.class1583_0.method_119(), ProcessState.Code2058);
					val2.method_53(row - 1, 0, column - 1, 0, height, width);
					worksheet.class1583_0.method_119().method_80(val2);
					val.class2031_0 = val2;
					break;
			}
			
			// The shape is added to the worksheet's store before this list, mirroring the removal
			// order in OnShapeRemoved.
			worksheet.InnerShapes.AddShape(val);
			AppendShape(val);
			return val;
		}
		
        /// <summary>
        /// The copy's geometry takes the source's ProcessState from method_84 and is placed with
        /// the fixed arguments 1, 0, 1, 0, 100, 100, not shifted by one as in AddRectangle. A
        /// source that is not an XlsRectangleShape makes the as-cast null and throws
        /// NullReferenceException. Nothing is returned, so the copy is only reachable through the
        /// indexers.
        /// </summary>
        public void AddCopy(IRectangleShape source)
        {
			ProcessState prstGeom = (source as XlsRectangleShape).class2031_0.method_84();
			RoundRectGeometry val2 = new RoundRectGeometry(worksheet.class1583_0.method_119(), prstGeom);
			val2.method_53(1, 0, 1, 0, 100, 100);
			worksheet.class1583_0.method_119().method_80(val2);
			XlsRectangleShape val3 = new XlsRectangleShape(worksheet.InnerShapes);
			val3.class2031_0 = val2;
			// method_46 copies from the source's geometry into the new one, using default
			// ShapeCopyOptions.
			val3.class2031_0.method_46((source as XlsRectangleShape).class2031_0, new ShapeCopyOptions());
			worksheet.InnerShapes.AddShape(val3);
			AppendShape(val3);
		}

        #endregion
        #region EventHandlers
        private void OnShapeRemoved(object sender, CollectionChangeEventArgs<IRectangleShape> e)
		{
			// The cast assumes every item is an XlsRectangleShape, which holds for items added by
			// this class.
			XlsRectangleShape val = (XlsRectangleShape)e.Value;
			worksheet.class1583_0.method_119().method_58(val.class2031_0);
			((ShapeCollection)worksheet.Shapes).Remove(val);
		}
		#endregion
		#region IRectangleShapes Members
		/// <summary>
		/// Removing from the end keeps the unvisited indices stable. Each Remove raises Removed, so
		/// the worksheet is cleaned up as well.
		/// </summary>
		public void Clear()
		{
			for (int i = List.Count - 1; i >= 0; i--)
			{
				Remove(List[i]);
			}
		}
		#endregion
	}
}
