/*
 * Exposes a worksheet rectangle shape through IRectangleShape by passing work to the geometry
 * object held in the inherited geometryShape field. The rectangle kind is read from that
 * geometry's runtime type and preset code. Text, lock state, rotation and alignment go through the
 * geometry's text frame, and ChartEnumMapper converts values where the public enum differs from
 * the stored one. RichText is cached per instance, while HyLink builds a new wrapper on each read.
 * Clone copies through the base class and can also register the copy in the worksheet's rectangle
 * collection.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Shapes
{
	/// <summary>
	/// Represents the shape within Excel document
	/// </summary>
	public class XlsRectangleShape : XlsPrstGeomShape, IRectangleShape
	{
		#region Fields
		/// <summary>
		/// Set only when the parent is a WorksheetShapeCollection; HyLink reads the workbook from
		/// it.
		/// </summary>
		private WorksheetShapeCollection shapeCollection;
		/// <summary>
		/// Created on the first read of RichText and reused after that.
		/// </summary>
		private RichTextShape richText;

		#endregion
		#region Constructors
		internal XlsRectangleShape( object parent )
			: base( parent )
		{
			// The `as` cast leaves the field null for any other parent type, so HyLink would then
			// throw NullReferenceException.
			shapeCollection = parent as WorksheetShapeCollection;
		}
		#endregion
		#region Properties
		public ExcelShapeType ShapeType
		{
			get
			{
				return ExcelShapeType.Rectangle;
			}
		}
		public RectangleShapeType RectShapeType
		{
			get
			{

				// A LabelShape geometry is reported as a plain rectangle without looking at its
				// preset code.
				if ( geometryShape != null && (geometryShape is LabelShape) )
				{
					return RectangleShapeType.Rect;

				}
				else if ( geometryShape != null && (geometryShape is RoundRectGeometry) )
				{

					// Only a RoundRectGeometry goes through this switch, and each of the eight
					// preset codes maps to exactly one RectangleShapeType.
					switch ( geometryShape.GetPresetType() )
					{
						case ProcessState.Code2:
							return RectangleShapeType.RoundRect;
						case ProcessState.Code2056:
							return RectangleShapeType.Round1Rect;
							
						case ProcessState.Code2057:
							return RectangleShapeType.Round2SameRect;
							
						case ProcessState.Code2058:
							return RectangleShapeType.Round2DiagRect;
							
						case ProcessState.Code2059:
							return RectangleShapeType.SnipRoundRect;
							
						case ProcessState.Code2060:
							return RectangleShapeType.Snip1Rect;
							
						case ProcessState.Code2061:
							return RectangleShapeType.Snip2SameRect;
							
						case ProcessState.Code2062:
							return RectangleShapeType.Snip2DiagRect;
							
					}
					// A preset code that matches none of the eight cases falls through the switch
					// to this throw.
					throw new System.ArgumentNullException("RectShapeType error");
				}else
				{
					// Reached when geometryShape is null or is any type other than the two checked
					// above.
					throw new System.ArgumentNullException("RectShapeType error");
				}
			}
		}
		public string Text
		{
			get
			{
				// geometryShape is dereferenced without a null check here and in every text-frame
				// accessor below.
				return geometryShape.GetText();
			}
			set
			{
				geometryShape.GetTextFrame().SetText( value );
			}
		}

		public bool IsTextLocked
		{
			get
			{
				return geometryShape.GetTextFrame().IsLocked();
			}
			set
			{
				geometryShape.GetTextFrame().SetLocked( value );
			}
		}
		public TextRotationType TextRotation
		{
			get
			{
				// The text frame keeps its own rotation kind, and ChartEnumMapper converts between
				// it and TextRotationType in both accessors.
				return ChartEnumMapper.ToTextRotationType( geometryShape.GetTextFrame().GetRotation() );
			}
			set
			{
				geometryShape.GetTextFrame().SetRotation( ChartEnumMapper.ToTextRotationKind( value ) );
			}
		}
		public IRichTextString RichText
		{
			get
			{
				// Repeated reads return the same RichTextShape, which is bound to this shape.
				if ( richText == null )
				{
					richText = new RichTextShape( this );
				}
				return richText;
			}
		}
		public CommentHAlignType HAlignment
		{
			get
			{
				return ChartEnumMapper.ToCommentHAlignType( geometryShape.GetTextFrame().GetHorizontalAlignment() );
			}
			set
			{
				geometryShape.GetTextFrame().SetHorizontalAlignment( ChartEnumMapper.ToCommentHAlignKind( value ) );
			}
		}
		public CommentVAlignType VAlignment
		{
			get
			{
				return ChartEnumMapper.ToCommentVAlignType( geometryShape.GetTextFrame().GetVerticalAlignment() );
			}
			set
			{
				geometryShape.GetTextFrame().SetVerticalAlignment( ChartEnumMapper.ToCommentVAlignKind( value ) );
			}
		}
		/// <summary>
		/// Gets HyLink.
		/// </summary>
		public IHyperLink HyLink
		{
			get
			{
				// Reading this property has a side effect: if no hyperlink exists yet, one with an
				// empty address is created on the geometry, so linkData is filled from a hyperlink
				// that was just created.
				if ( (geometryShape.GetHyperlink()) == null )
				{
					geometryShape.CreateHyperlink( "" );
				}

				// Each read builds a new HyperLink wrapper around whatever GetHyperlink returns at
				// that moment.
				return new HyperLink( shapeCollection.GetWorkbook() )
				{
					linkData = geometryShape.GetHyperlink()
				};
			}
		}
		public PrstGeomShapeType PrstShapeType
		{
			get
			{
				PrstGeomShapeType result=PrstGeomShapeType.Rect;
				// The names match one to one. RectShapeType throws for unmatched geometry, so that
				// exception reaches the caller instead of the Rect default set above.
				switch ( RectShapeType )
				{
					case RectangleShapeType.Rect:
						{
							result = PrstGeomShapeType.Rect;
							break;
						}
					case RectangleShapeType.RoundRect:
						{
							result = PrstGeomShapeType.RoundRect;
							break;
						}
					case RectangleShapeType.Snip1Rect:
						{
							result = PrstGeomShapeType.Snip1Rect;
							break;
						}
					case RectangleShapeType.Snip2SameRect:
						{
							result = PrstGeomShapeType.Snip2SameRect;
							break;
						}
					case RectangleShapeType.Snip2DiagRect:
						{
							result = PrstGeomShapeType.Snip2DiagRect;
							break;
						}
					case RectangleShapeType.SnipRoundRect:
						{
							result = PrstGeomShapeType.SnipRoundRect;
							break;
						}
					case RectangleShapeType.Round1Rect:
						{
							result = PrstGeomShapeType.Round1Rect;

							break;
						}
					case RectangleShapeType.Round2SameRect:
						{
							result = PrstGeomShapeType.Round2SameRect;
							break;
						}
					case RectangleShapeType.Round2DiagRect:
						{
							result = PrstGeomShapeType.Round2DiagRect;
							break;
						}
				}
				return result;
			}
		}

		#endregion
		#region Methods Public
		public override IShape Clone( object parent, Dictionary<string, string> 
			    hashNewNames, Dictionary<int, int> dicFontIndexes, bool addToCollections )
		{
			// addToCollections goes to the base clone as well. When it is true, the copy is also
			// added to the worksheet's RectangleShapes collection here.
			XlsRectangleShape result = ( XlsRectangleShape )base.Clone( parent, hashNewNames, dicFontIndexes, addToCollections );
			if ( addToCollections )
			{
				( result.Worksheet.RectangleShapes as RectangleCollection ).AddShape( result );
			}
			return result;
		}
		#endregion

	}
}
