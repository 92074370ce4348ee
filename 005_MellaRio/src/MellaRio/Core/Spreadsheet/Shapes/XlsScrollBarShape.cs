/*
 * Exposes a worksheet scroll bar control through IScrollBarShape. Each setting (shading, current
 * value, limits, step and page change, and orientation) is forwarded to the geometry object cast
 * to ScrollBarData. Clone copies through the base class and can register the copy in the
 * worksheet's scroll bar collection.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Shapes
{
	/// <summary>
	/// Represents the shape within Excel document
	/// </summary>
	public class XlsScrollBarShape : XlsShape, IScrollBarShape
	{
		private WorksheetShapeCollection shapeCollection;
		#region Constructors
		internal XlsScrollBarShape( object parent )
			: base( parent )
		{
			// Null when the parent is not a WorksheetShapeCollection, because of the `as` cast.
			shapeCollection = parent as WorksheetShapeCollection;
		}
		#endregion
		#region Properties
		public bool Display3DShading
		{
			get
			{
				// Every accessor casts geometryShape with `as`. If it is not a ScrollBarData, the
				// cast yields null and the call throws NullReferenceException.
				return ( geometryShape as ScrollBarData ).GetDisplay3DShading();
			}
			set
			{
				( geometryShape as ScrollBarData ).SetDisplay3DShading( value );
			}
		}
		public int CurrentValue
		{
			get
			{
				return ( geometryShape as ScrollBarData ).GetCurrentValue();
			}
			set
			{
				( geometryShape as ScrollBarData ).SetCurrentValue( value );
			}
		}

		/// <summary>
		/// No range check happens here. Min, Max and CurrentValue are written separately, so any
		/// ordering rule between them is left to ScrollBarData.
		/// </summary>
		public int Min
		{
			get
			{
				return ( geometryShape as ScrollBarData ).GetMin();

			}
			set
			{
				( geometryShape as ScrollBarData ).SetMin( value );
			}
		}

		public int Max
		{
			get
			{
				return ( geometryShape as ScrollBarData ).GetMax();

			}
			set
			{
				( geometryShape as ScrollBarData ).SetMax( value );
			}
		}

		public int IncrementalChange
		{
			get
			{
				return ( geometryShape as ScrollBarData ).GetIncrementalChange();

			}
			set
			{
				( geometryShape as ScrollBarData ).SetIncrementalChange( value );
			}
		}
		/// <summary>
		/// PageChange is stored apart from IncrementalChange, and each value is passed through as
		/// given.
		/// </summary>
		public int PageChange
		{
			get
			{
				return ( geometryShape as ScrollBarData ).GetPageChange();

			}
			set
			{
				( geometryShape as ScrollBarData ).SetPageChange( value );
			}
		}

		public bool IsHorizontal
		{
			get
			{
				return ( geometryShape as ScrollBarData ).GetIsHorizontal();
			}
			set
			{
				( geometryShape as ScrollBarData ).SetIsHorizontal( value );
			}
		}
		public ExcelShapeType ShapeType
		{
			get
			{
				return ExcelShapeType.ScrollBar;
			}
		}

		#endregion
		#region Methods Public
		public override IShape Clone( object parent, Dictionary<string, string> 
			    hashNewNames, Dictionary<int, int> dicFontIndexes, bool addToCollections )
		{
			// When addToCollections is true, the copy is also added to the worksheet's
			// ScrollBarShapes collection.
			XlsScrollBarShape result = ( XlsScrollBarShape )base.Clone( parent, hashNewNames, dicFontIndexes, addToCollections );
			if ( addToCollections )
			{
				( result.Worksheet.ScrollBarShapes as ScrollBarCollection ).AddShape( result );
			}
			return result;
		}
		#endregion

	}
}
