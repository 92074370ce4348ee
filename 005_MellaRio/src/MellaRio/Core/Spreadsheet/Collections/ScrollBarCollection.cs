/*
 * Keeps a worksheet's scroll bar shapes in a typed list that mirrors the worksheet's shape store.
 * New and copied scroll bars get their data from method_13 on worksheet.class1583_0.method_119(),
 * are wrapped in XlsScrollBarShape and are registered with worksheet.InnerShapes before being
 * appended here. Removing an item triggers OnShapeRemoved, which detaches its data and removes it
 * from worksheet.Shapes.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet.ActiveXControls;

namespace MellaRio.Core.Spreadsheet.Collections
{
	public class ScrollBarCollection : CollectionExtended<IScrollBarShape>, IScrollBarShapes
	{
		#region Fields
		private XlsWorksheetBase worksheet;
		#endregion
		#region Constructors and Destructors
		internal ScrollBarCollection(object parent)
			: base(parent)
		{
			// A null parent or any other type than XlsWorksheetBase throws
			// ArgumentOutOfRangeException.
			worksheet = parent as XlsWorksheetBase;
			if (worksheet == null)
			{
				throw new ArgumentOutOfRangeException("parent");
			}
			Removed += new Delegate16(OnShapeRemoved);
		}
		#endregion
		#region Properties
		#endregion
		#region Indexers
		public IScrollBarShape this[int index]
		{
			get { return List[index]; }
		}

		/// <summary>
		/// This returns the first shape whose Name equals name exactly, or null if none does.
		/// </summary>
		public IScrollBarShape this[string name]
		{
			get
			{
				IScrollBarShape result = null;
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
		internal void AppendShape(IScrollBarShape scrollBar)
		{
			if (scrollBar == null)
			{
				throw new ArgumentNullException("scrollbar");
			}
			Add(scrollBar);
		}
		#endregion
		#region Methods Public
		/// <summary>
		/// row and column are 1-based and shifted to 0-based (row 3 becomes 2). height and width
		/// are passed unchanged.
		/// </summary>
		public IScrollBarShape AddScrollBar(int row, int column, int height, int width)
		{
			ScrollBarData val = worksheet.class1583_0.method_119().method_13(row - 1, 0, column - 1, 0, height, width);
			XlsScrollBarShape val2 = new XlsScrollBarShape(worksheet.InnerShapes);
			val2.class2031_0 = val;
			worksheet.InnerShapes.AddShape(val2);
			AppendShape(val2);
			return val2;
		}
		
		public void AddCopy(IScrollBarShape source)
        {
			// The copy starts from fixed arguments 1, 0, 1, 0, 100, 100 and then takes its
			// contents from the source via method_46. A source that is not an XlsScrollBarShape
			// throws NullReferenceException.
			ScrollBarData val = worksheet.class1583_0.method_119().method_13(1, 0, 1, 0, 100, 100);
			XlsScrollBarShape val2 = new XlsScrollBarShape(worksheet.InnerShapes);
			val2.class2031_0 = val;
			val2.class2031_0.method_46((source as XlsScrollBarShape).class2031_0, new ShapeCopyOptions());
			worksheet.InnerShapes.AddShape(val2);
			AppendShape(val2);
		}
        #endregion
        #region EventHandlers
        private void OnShapeRemoved(object sender, CollectionChangeEventArgs<IScrollBarShape> e)
		{
			// The cast assumes items were added as XlsScrollBarShape by this class.
			XlsScrollBarShape val = (XlsScrollBarShape)e.Value;
			worksheet.class1583_0.method_119().method_58(val.class2031_0);
			((ShapeCollection)worksheet.Shapes).Remove(val);
		}
		#endregion
		#region IScrollBarShapes Members
		/// <summary>
		/// Removing backward keeps indices valid, and each Remove fires the worksheet cleanup.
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
