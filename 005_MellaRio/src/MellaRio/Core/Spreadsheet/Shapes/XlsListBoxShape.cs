/*
 * List box control whose properties convert between public types and the ListBoxData held in
 * class2031_0. Cell ranges are stored as global address strings, and the getters resolve them
 * against the worksheet returned by parentCollection.method_1(). The selection kind is mapped both
 * ways through ChartEnumMapper. Some setters skip input: a null ListFillRange or a negative
 * SelectedIndex leaves the stored value as it was. Clone copies the shape through the base class
 * and, when asked, adds the copy to the worksheet's ListBoxes collection.
 */
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Shapes
{
	public class XlsListBoxShape : XlsShape, IExcelApplication, IShape, IListBox
	{
		#region field member
		private WorksheetShapeCollection parentCollection = null;
		#endregion

		public bool Display3DShading
		{
			get
			{
				return (class2031_0 as ListBoxData).method_249();
			}
			set
			{
				(class2031_0 as ListBoxData).method_250(value);
			}
		}

		public IXLSRange LinkedCell
		{
			get
			{
				// A null or empty stored address returns null. Any other address is looked up
				// through the worksheet indexer, which needs parentCollection to be set.
				return string.IsNullOrEmpty(class2031_0.vmethod_0()) ? null : (parentCollection.method_1() as IWorksheet)[class2031_0.vmethod_0()];
			}
			set
			{
				// Only the global address string is kept, and the getter turns it back into a
				// range.
				class2031_0.vmethod_1(value.RangeGlobalAddress);
			}
		}

		public IXLSRange ListFillRange
		{
			get
			{
				return !string.IsNullOrEmpty((class2031_0 as ListBoxData).method_237()) ? (parentCollection.method_1() as IWorksheet)[(class2031_0 as ListBoxData).method_237()] : null;
			}
			set
			{
				if (value != null)
					(class2031_0 as ListBoxData).method_238(value.RangeGlobalAddress);
			}
		}

		public int SelectedIndex
		{
			get
			{
				return (class2031_0 as ListBoxData).method_241();
			}
			set
			{
				// For example, 0 is stored, while -1 is ignored and the earlier index stays.
				if (value > -1)
					(class2031_0 as ListBoxData).method_242(value);
			}
		}

		public SelectionType SelectionType
		{
			get
			{
				return ChartEnumMapper.ToSelectionType((class2031_0 as ListBoxData).method_251());
			}
			set
			{
				(class2031_0 as ListBoxData).method_252(ChartEnumMapper.ToSelectionKind(value));
			}
		}

		internal XlsListBoxShape(object parent)
			: base(parent)
		{
			parentCollection = parent as WorksheetShapeCollection;
		}

		#region IShape Members

		public ExcelShapeType ShapeType
		{
			get
			{
				return ExcelShapeType.ListBox;
			}
		}

		public override IShape Clone(object parent, Dictionary<string, string> hashNewNames, Dictionary<int, int> dicFontIndexes, bool addToCollections)
		{
			XlsListBoxShape shape = (XlsListBoxShape)base.Clone(parent, hashNewNames, dicFontIndexes, addToCollections);
			if (addToCollections)
			{
				(shape.Worksheet.ListBoxes as MellaRio.Core.Spreadsheet.Collections.ListBoxCollection).method_1(shape);
			}
			return shape;
		}
		#endregion
	}
}
