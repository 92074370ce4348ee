/*
 * Exposes a worksheet spinner control through ISpinnerShape. Shading, current value, limits and
 * step are forwarded to the geometry object cast to SpinnerData. Unlike the scroll bar, it has no
 * page change or orientation. Clone copies through the base class and can register the copy in the
 * worksheet's spinner collection.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Shapes
{
	/// <summary>
	/// Represents the shape within Excel document
	/// </summary>
	public class XlsSpinnerShape : XlsShape, ISpinnerShape
	{
		private WorksheetShapeCollection shapeCollection;
		#region Constructors
		internal XlsSpinnerShape( object parent )
			: base( parent )
		{
			// The `as` cast leaves this null when the parent is some other type.
			shapeCollection = parent as WorksheetShapeCollection;
		}
		#endregion
		#region Properties
		public bool Display3DShading
		{
			get
			{
				// geometryShape must be a SpinnerData. Otherwise `as` yields null and each
				// accessor throws NullReferenceException.
				return ( geometryShape as SpinnerData ).GetDisplay3DShading();

			}
			set
			{
				( geometryShape as SpinnerData ).SetDisplay3DShading( value );
			}
		}
		public int CurrentValue
		{
			get
			{
				return ( geometryShape as SpinnerData ).GetCurrentValue();
			}
			set
			{
				( geometryShape as SpinnerData ).SetCurrentValue( value );

			}
		}

		/// <summary>
		/// Min, Max and CurrentValue are set separately, and this class does no range check on
		/// them.
		/// </summary>
		public int Min
		{
			get
			{
				return ( geometryShape as SpinnerData ).GetMin();

			}
			set
			{
				( geometryShape as SpinnerData ).SetMin( value );
			}
		}

		public int Max
		{
			get
			{
				return ( geometryShape as SpinnerData ).GetMax();

			}
			set
			{
				( geometryShape as SpinnerData ).SetMax( value );
			}
		}

		public int IncrementalChange
		{
			get
			{
				return ( geometryShape as SpinnerData ).GetIncrementalChange();
			}
			set
			{
				( geometryShape as SpinnerData ).SetIncrementalChange( value );
			}
		}

		public ExcelShapeType ShapeType
		{
			get
			{
				return ExcelShapeType.Spinner;
			}
		}

		#endregion
		#region Methods Public
		public override IShape Clone( object parent, Dictionary<string, string> 
			    hashNewNames, Dictionary<int, int> dicFontIndexes, bool addToCollections )
		{
			// When addToCollections is true, the copy is also added to the worksheet's
			// SpinnerShapes collection.
			XlsSpinnerShape result = ( XlsSpinnerShape )base.Clone( parent, hashNewNames, dicFontIndexes, addToCollections );
			if ( addToCollections )
			{
				( result.Worksheet.SpinnerShapes as SpinnerShapeCollection ).AddShape( result );
			}
			return result;
		}
		#endregion

	}
}
