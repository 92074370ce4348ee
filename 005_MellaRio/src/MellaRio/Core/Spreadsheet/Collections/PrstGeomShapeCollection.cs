/*
 * Keeps the list of preset-geometry shapes for one worksheet and creates new ones on it.
 * AddPrstGeomShape routes each requested type one of two ways. Lines, rectangles, ovals and arcs
 * are handed to the worksheet's TypedLines, TypedRects, TypedOvals or TypedArcs collections. Every
 * other type is mapped to a ProcessState value, built as a RoundRectGeometry registered with
 * worksheet.class1583_0.method_119(), and wrapped in an XlsPrstGeomShape or NotPrimitiveShape that
 * is added to worksheet.InnerShapes. Created and copied shapes all enter this list through
 * AppendShape, and removals reported by the base collection run OnShapeRemoved, which clears the
 * shape from the worksheet as well.
 */
using MellaRio.Core.Spreadsheet.Shapes;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Collections
{
	public class PrstGeomShapeCollection : CollectionExtended<IPrstGeomShape>, IPrstGeomShapes
	{
		/// <summary>
		/// Owning worksheet, set once by the constructor and never null afterwards, because the
		/// constructor throws otherwise; every add, copy and removal path reads its typed
		/// collections, InnerShapes, Shapes or class1583_0.
		/// </summary>
		private XlsWorksheetBase worksheet;

		/// <summary>
		/// Positional access reads the inner List directly, with no bounds check of its own.
		/// </summary>
		public IPrstGeomShape this[int index] => List[index];

		/// <summary>
		/// Linear scan in list order that returns the first shape whose Name equals the argument
		/// under ordinal, case-sensitive string equality, or null when nothing matches.
		/// </summary>
		public IPrstGeomShape this[string name]
		{
			get
			{
				IPrstGeomShape result = null;
				for (int i = 0; i < Count; i++)
				{
					if (this[i].Name == name)
					{
						result = this[i];
						// Stopping here means that when several shapes share a name, the earliest
						// one in the list wins.
						break;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Collects every shape whose PrstShapeType equals the argument into a new array, keeping
		/// list order; for shapes Star5, Rect, Star5 a Star5 query returns two elements, and a
		/// query that matches nothing returns an empty array, not null.
		/// </summary>
		public IPrstGeomShape[] this[PrstGeomShapeType shapeType]
		{
			get
			{
				List<IPrstGeomShape> list = new List<IPrstGeomShape>();
				for (int i = 0; i < List.Count; i++)
				{
					if (List[i].PrstShapeType == shapeType)
					{
						list.Add(List[i]);
					}
				}
				return list.ToArray();
			}
		}

		/// <summary>
		/// The parent must be an XlsWorksheetBase: a null or any other object throws before the
		/// Removed handler is attached.
		/// </summary>
		internal PrstGeomShapeCollection(object parent)
			: base(parent)
		{
			worksheet = parent as XlsWorksheetBase;
			if (worksheet == null)
			{
				throw new System.ArgumentOutOfRangeException("parent");
			}
			// This subscription ties removal from this list to cleanup on the worksheet, done in
			// OnShapeRemoved.
			base.Removed += OnShapeRemoved;
		}

		/// <summary>
		/// Single entry point by which the add and copy methods put shapes into this list; a null
		/// shape is rejected, which also catches an 'as' cast in AddPrstGeomShape that produced
		/// null.
		/// </summary>
		internal void AppendShape(IPrstGeomShape prstGeom)
		{
			if (prstGeom == null)
			{
				throw new System.ArgumentNullException("prstgeom");
			}
			Add(prstGeom);
		}

		/// <summary>
		/// Convenience wrapper that takes the NotPrimitive branch of AddPrstGeomShape and hands
		/// back its result through an 'as' cast to IGeomPathShape.
		/// </summary>
		public IGeomPathShape AddNotPrimitiveShape(int int_0, int column, int width, int height)
		{
			return AddPrstGeomShape(int_0, column, width, height, PrstGeomShapeType.NotPrimitive) as IGeomPathShape;
		}

		/// <summary>
		/// int_0 and column are passed unchanged to the typed collections, but the geometry path
		/// subtracts one from each before placement; width and height reach the callees in
		/// different orders depending on the branch.
		/// </summary>
		public IPrstGeomShape AddPrstGeomShape(int int_0, int column, int width, int height, PrstGeomShapeType shapeType)
		{
			IPrstGeomShape iPrstGeomShape = null;
			// figureType starts at Code4095; types that are delegated to a typed collection never
			// read it, and the default branch sets the same value again.
			ProcessState figureType = ProcessState.Code4095;
			// Set only by branches that delegate to a typed collection; it selects the early
			// return below instead of the geometry path.
			bool added = false;
			// Built before the switch but used only on the geometry path for non-NotPrimitive
			// types; every other branch leaves it unused.
			XlsPrstGeomShape xlsPrstGeomShape = new XlsPrstGeomShape(worksheet.InnerShapes);
			switch (shapeType)
			{
			case PrstGeomShapeType.Line:
				// AddLine receives width before height, while the AddRectangle, AddOval and AddArc
				// calls below pass height first.
				iPrstGeomShape = worksheet.TypedLines.AddLine(int_0, column, width, height, LineShapeType.Line) as XlsLineShape;
				added = true;
				break;
			case PrstGeomShapeType.LineInv:
				iPrstGeomShape = worksheet.TypedLines.AddLine(int_0, column, width, height, LineShapeType.LineInv) as XlsLineShape;
				added = true;
				break;
			case PrstGeomShapeType.Triangle:
				figureType = ProcessState.Code5;
				break;
			case PrstGeomShapeType.RtTriangle:
				figureType = ProcessState.Code6;
				break;
			case PrstGeomShapeType.Rect:
				// Rectangle-family shapes go to TypedRects with height before width; the
				// RectangleShapeType argument carries the specific corner variant.
				iPrstGeomShape = worksheet.TypedRects.AddRectangle(int_0, column, height, width, RectangleShapeType.Rect) as XlsRectangleShape;
				added = true;
				break;
			case PrstGeomShapeType.Diamond:
				figureType = ProcessState.Code4;
				break;
			case PrstGeomShapeType.Parallelogram:
				figureType = ProcessState.Code7;
				break;
			case PrstGeomShapeType.Trapezoid:
			// Both trapezoid types share one ProcessState value, so their geometries are built the
			// same way; the requested type itself is still passed to method_0 later.
			case PrstGeomShapeType.NonIsoscelesTrapezoid:
				figureType = ProcessState.Code8;
				break;
			case PrstGeomShapeType.Pentagon:
				figureType = ProcessState.Code56;
				break;
			case PrstGeomShapeType.Hexagon:
				figureType = ProcessState.Code9;
				break;
			case PrstGeomShapeType.Heptagon:
				figureType = ProcessState.Code2049;
				break;
			case PrstGeomShapeType.Octagon:
				figureType = ProcessState.Code10;
				break;
			case PrstGeomShapeType.Decagon:
				figureType = ProcessState.Code2050;
				break;
			case PrstGeomShapeType.Dodecagon:
				figureType = ProcessState.Code2051;
				break;
			case PrstGeomShapeType.Star4:
				figureType = ProcessState.Code187;
				break;
			case PrstGeomShapeType.Star5:
				figureType = ProcessState.Code12;
				break;
			case PrstGeomShapeType.Star6:
				figureType = ProcessState.Code2052;
				break;
			case PrstGeomShapeType.Star7:
				figureType = ProcessState.Code2053;
				break;
			case PrstGeomShapeType.Star8:
				figureType = ProcessState.Code58;
				break;
			case PrstGeomShapeType.Star10:
				figureType = ProcessState.Code2054;
				break;
			case PrstGeomShapeType.Star12:
				figureType = ProcessState.Code2055;
				break;
			case PrstGeomShapeType.Star16:
				figureType = ProcessState.Code59;
				break;
			case PrstGeomShapeType.Star24:
				figureType = ProcessState.Code92;
				break;
			case PrstGeomShapeType.Star32:
				figureType = ProcessState.Code60;
				break;
			case PrstGeomShapeType.RoundRect:
				iPrstGeomShape = worksheet.TypedRects.AddRectangle(int_0, column, height, width, RectangleShapeType.RoundRect) as XlsRectangleShape;
				added = true;
				break;
			case PrstGeomShapeType.Round1Rect:
				iPrstGeomShape = worksheet.TypedRects.AddRectangle(int_0, column, height, width, RectangleShapeType.Round1Rect) as XlsRectangleShape;
				added = true;
				break;
			case PrstGeomShapeType.Round2SameRect:
				iPrstGeomShape = worksheet.TypedRects.AddRectangle(int_0, column, height, width, RectangleShapeType.Round2SameRect) as XlsRectangleShape;
				added = true;
				break;
			case PrstGeomShapeType.Round2DiagRect:
				iPrstGeomShape = worksheet.TypedRects.AddRectangle(int_0, column, height, width, RectangleShapeType.Round2DiagRect) as XlsRectangleShape;
				added = true;
				break;
			case PrstGeomShapeType.SnipRoundRect:
				iPrstGeomShape = worksheet.TypedRects.AddRectangle(int_0, column, height, width, RectangleShapeType.SnipRoundRect) as XlsRectangleShape;
				added = true;
				break;
			case PrstGeomShapeType.Snip1Rect:
				iPrstGeomShape = worksheet.TypedRects.AddRectangle(int_0, column, height, width, RectangleShapeType.Snip1Rect) as XlsRectangleShape;
				added = true;
				break;
			case PrstGeomShapeType.Snip2SameRect:
				iPrstGeomShape = worksheet.TypedRects.AddRectangle(int_0, column, height, width, RectangleShapeType.Snip2SameRect) as XlsRectangleShape;
				added = true;
				break;
			case PrstGeomShapeType.Snip2DiagRect:
				iPrstGeomShape = worksheet.TypedRects.AddRectangle(int_0, column, height, width, RectangleShapeType.Snip2DiagRect) as XlsRectangleShape;
				added = true;
				break;
			case PrstGeomShapeType.Plaque:
				figureType = ProcessState.Code21;
				break;
			case PrstGeomShapeType.Ellipse:
				// Ellipses are delegated to TypedOvals; no shape type argument is passed, only
				// position and size.
				iPrstGeomShape = worksheet.TypedOvals.AddOval(int_0, column, height, width) as XlsOvalShape;
				added = true;
				break;
			case PrstGeomShapeType.Teardrop:
				figureType = ProcessState.Code2063;
				break;
			case PrstGeomShapeType.HomePlate:
				figureType = ProcessState.Code15;
				break;
			case PrstGeomShapeType.Chevron:
				figureType = ProcessState.Code55;
				break;
			case PrstGeomShapeType.PieWedge:
				figureType = ProcessState.Code2077;
				break;
			case PrstGeomShapeType.Pie:
				figureType = ProcessState.Code2064;
				break;
			case PrstGeomShapeType.BlockArc:
				figureType = ProcessState.Code95;
				break;
			case PrstGeomShapeType.Donut:
				figureType = ProcessState.Code23;
				break;
			case PrstGeomShapeType.NoSmoking:
				figureType = ProcessState.Code57;
				break;
			case PrstGeomShapeType.RightArrow:
				figureType = ProcessState.Code13;
				break;
			case PrstGeomShapeType.LeftArrow:
				figureType = ProcessState.Code66;
				break;
			case PrstGeomShapeType.UpArrow:
				figureType = ProcessState.Code68;
				break;
			case PrstGeomShapeType.DownArrow:
				figureType = ProcessState.Code67;
				break;
			case PrstGeomShapeType.StripedRightArrow:
				figureType = ProcessState.Code93;
				break;
			case PrstGeomShapeType.NotchedRightArrow:
				figureType = ProcessState.Code94;
				break;
			case PrstGeomShapeType.BentUpArrow:
				figureType = ProcessState.Code90;
				break;
			case PrstGeomShapeType.LeftRightArrow:
				figureType = ProcessState.Code69;
				break;
			case PrstGeomShapeType.UpDownArrow:
				figureType = ProcessState.Code70;
				break;
			case PrstGeomShapeType.LeftUpArrow:
				figureType = ProcessState.Code89;
				break;
			case PrstGeomShapeType.LeftRightUpArrow:
				figureType = ProcessState.Code182;
				break;
			case PrstGeomShapeType.QuadArrow:
				figureType = ProcessState.Code76;
				break;
			case PrstGeomShapeType.LeftArrowCallout:
				figureType = ProcessState.Code77;
				break;
			case PrstGeomShapeType.RightArrowCallout:
				figureType = ProcessState.Code78;
				break;
			case PrstGeomShapeType.UpArrowCallout:
				figureType = ProcessState.Code79;
				break;
			case PrstGeomShapeType.DownArrowCallout:
				figureType = ProcessState.Code80;
				break;
			case PrstGeomShapeType.LeftRightArrowCallout:
				figureType = ProcessState.Code81;
				break;
			case PrstGeomShapeType.UpDownArrowCallout:
				figureType = ProcessState.Code82;
				break;
			case PrstGeomShapeType.QuadArrowCallout:
				figureType = ProcessState.Code83;
				break;
			case PrstGeomShapeType.BentArrow:
				figureType = ProcessState.Code91;
				break;
			case PrstGeomShapeType.UturnArrow:
				figureType = ProcessState.Code101;
				break;
			case PrstGeomShapeType.CircularArrow:
				figureType = ProcessState.Code99;
				break;
			case PrstGeomShapeType.LeftCircularArrow:
				figureType = ProcessState.Code2078;
				break;
			case PrstGeomShapeType.LeftRightCircularArrow:
				figureType = ProcessState.Code2079;
				break;
			case PrstGeomShapeType.CurvedRightArrow:
				figureType = ProcessState.Code102;
				break;
			case PrstGeomShapeType.CurvedLeftArrow:
				figureType = ProcessState.Code103;
				break;
			case PrstGeomShapeType.CurvedUpArrow:
				figureType = ProcessState.Code104;
				break;
			case PrstGeomShapeType.CurvedDownArrow:
				figureType = ProcessState.Code105;
				break;
			case PrstGeomShapeType.SwooshArrow:
				figureType = ProcessState.Code2080;
				break;
			case PrstGeomShapeType.Cube:
				figureType = ProcessState.Code16;
				break;
			case PrstGeomShapeType.Can:
				figureType = ProcessState.Code22;
				break;
			case PrstGeomShapeType.LightningBolt:
				figureType = ProcessState.Code73;
				break;
			case PrstGeomShapeType.Heart:
				figureType = ProcessState.Code74;
				break;
			case PrstGeomShapeType.Sun:
				figureType = ProcessState.Code183;
				break;
			case PrstGeomShapeType.Moon:
				figureType = ProcessState.Code184;
				break;
			case PrstGeomShapeType.SmileyFace:
				figureType = ProcessState.Code96;
				break;
			case PrstGeomShapeType.IrregularSeal1:
				figureType = ProcessState.Code71;
				break;
			case PrstGeomShapeType.IrregularSeal2:
				figureType = ProcessState.Code72;
				break;
			case PrstGeomShapeType.FoldedCorner:
				figureType = ProcessState.Code65;
				break;
			case PrstGeomShapeType.Bevel:
				figureType = ProcessState.Code84;
				break;
			case PrstGeomShapeType.Frame:
				figureType = ProcessState.Code2065;
				break;
			case PrstGeomShapeType.HalfFrame:
				figureType = ProcessState.Code2066;
				break;
			case PrstGeomShapeType.Corner:
				figureType = ProcessState.Code2067;
				break;
			case PrstGeomShapeType.DiagStripe:
				figureType = ProcessState.Code2068;
				break;
			case PrstGeomShapeType.Chord:
				figureType = ProcessState.Code2069;
				break;
			case PrstGeomShapeType.Arc:
				// Arcs are delegated to TypedArcs with height before width, the same order as
				// ovals.
				iPrstGeomShape = worksheet.TypedArcs.AddArc(int_0, column, height, width) as XlsArcShape;
				added = true;
				break;
			case PrstGeomShapeType.LeftBracket:
				figureType = ProcessState.Code85;
				break;
			case PrstGeomShapeType.RightBracket:
				figureType = ProcessState.Code86;
				break;
			case PrstGeomShapeType.LeftBrace:
				figureType = ProcessState.Code87;
				break;
			case PrstGeomShapeType.RightBrace:
				figureType = ProcessState.Code88;
				break;
			case PrstGeomShapeType.BracketPair:
				figureType = ProcessState.Code185;
				break;
			case PrstGeomShapeType.BracePair:
				figureType = ProcessState.Code186;
				break;
			case PrstGeomShapeType.StraightConnector1:
				// StraightConnector1 takes the geometry path; the second switch below also applies
				// ColorTone.Code5 through method_242.
				figureType = ProcessState.Code32;
				break;
			case PrstGeomShapeType.BentConnector2:
				figureType = ProcessState.Code33;
				break;
			case PrstGeomShapeType.BentConnector3:
				// Only the 3-variants of bent and curved connectors become line shapes (ElbowLine
				// and CurveLine); the 2, 4 and 5 variants go through geometry.
				iPrstGeomShape = worksheet.TypedLines.AddLine(int_0, column, width, height, LineShapeType.ElbowLine) as XlsLineShape;
				added = true;
				break;
			case PrstGeomShapeType.BentConnector4:
				figureType = ProcessState.Code34;
				break;
			case PrstGeomShapeType.BentConnector5:
				// BentConnector4 and BentConnector5 share Code34 and differ only in the calls the
				// second switch makes on the geometry; CurvedConnector4 and CurvedConnector5
				// likewise share Code38.
				figureType = ProcessState.Code34;
				break;
			case PrstGeomShapeType.CurvedConnector2:
				figureType = ProcessState.Code37;
				break;
			case PrstGeomShapeType.CurvedConnector3:
				iPrstGeomShape = worksheet.TypedLines.AddLine(int_0, column, width, height, LineShapeType.CurveLine) as XlsLineShape;
				added = true;
				break;
			case PrstGeomShapeType.CurvedConnector4:
				figureType = ProcessState.Code38;
				break;
			case PrstGeomShapeType.CurvedConnector5:
				figureType = ProcessState.Code38;
				break;
			case PrstGeomShapeType.Callout1:
				figureType = ProcessState.Code178;
				break;
			case PrstGeomShapeType.Callout2:
				figureType = ProcessState.Code42;
				break;
			case PrstGeomShapeType.Callout3:
				figureType = ProcessState.Code43;
				break;
			case PrstGeomShapeType.AccentCallout1:
				figureType = ProcessState.Code44;
				break;
			case PrstGeomShapeType.AccentCallout2:
				figureType = ProcessState.Code45;
				break;
			case PrstGeomShapeType.AccentCallout3:
				figureType = ProcessState.Code46;
				break;
			case PrstGeomShapeType.BorderCallout1:
				figureType = ProcessState.Code180;
				break;
			case PrstGeomShapeType.BorderCallout2:
				figureType = ProcessState.Code48;
				break;
			case PrstGeomShapeType.BorderCallout3:
				figureType = ProcessState.Code49;
				break;
			case PrstGeomShapeType.AccentBorderCallout1:
				figureType = ProcessState.Code50;
				break;
			case PrstGeomShapeType.AccentBorderCallout2:
				figureType = ProcessState.Code51;
				break;
			case PrstGeomShapeType.AccentBorderCallout3:
				figureType = ProcessState.Code52;
				break;
			case PrstGeomShapeType.WedgeRectCallout:
				figureType = ProcessState.Code61;
				break;
			case PrstGeomShapeType.WedgeRoundRectCallout:
				figureType = ProcessState.Code62;
				break;
			case PrstGeomShapeType.WedgeEllipseCallout:
				figureType = ProcessState.Code63;
				break;
			case PrstGeomShapeType.CloudCallout:
				figureType = ProcessState.Code106;
				break;
			case PrstGeomShapeType.Cloud:
				figureType = ProcessState.Code2070;
				break;
			case PrstGeomShapeType.Ribbon:
				figureType = ProcessState.Code53;
				break;
			case PrstGeomShapeType.Ribbon2:
				figureType = ProcessState.Code54;
				break;
			case PrstGeomShapeType.EllipseRibbon:
				figureType = ProcessState.Code107;
				break;
			case PrstGeomShapeType.EllipseRibbon2:
				figureType = ProcessState.Code108;
				break;
			case PrstGeomShapeType.LeftRightRibbon:
				figureType = ProcessState.Code2081;
				break;
			case PrstGeomShapeType.VerticalScroll:
				figureType = ProcessState.Code97;
				break;
			case PrstGeomShapeType.HorizontalScroll:
				figureType = ProcessState.Code98;
				break;
			case PrstGeomShapeType.Wave:
				figureType = ProcessState.Code64;
				break;
			case PrstGeomShapeType.DoubleWave:
				figureType = ProcessState.Code188;
				break;
			case PrstGeomShapeType.Plus:
				figureType = ProcessState.Code11;
				break;
			case PrstGeomShapeType.FlowChartProcess:
				figureType = ProcessState.Code109;
				break;
			case PrstGeomShapeType.FlowChartDecision:
				figureType = ProcessState.Code110;
				break;
			case PrstGeomShapeType.FlowChartInputOutput:
				figureType = ProcessState.Code111;
				break;
			case PrstGeomShapeType.FlowChartPredefinedProcess:
				figureType = ProcessState.Code112;
				break;
			case PrstGeomShapeType.FlowChartInternalStorage:
				figureType = ProcessState.Code113;
				break;
			case PrstGeomShapeType.FlowChartDocument:
				figureType = ProcessState.Code114;
				break;
			case PrstGeomShapeType.FlowChartMultidocument:
				figureType = ProcessState.Code115;
				break;
			case PrstGeomShapeType.FlowChartTerminator:
				figureType = ProcessState.Code116;
				break;
			case PrstGeomShapeType.FlowChartPreparation:
				figureType = ProcessState.Code117;
				break;
			case PrstGeomShapeType.FlowChartManualInput:
				figureType = ProcessState.Code118;
				break;
			case PrstGeomShapeType.FlowChartManualOperation:
				figureType = ProcessState.Code119;
				break;
			case PrstGeomShapeType.FlowChartConnector:
				figureType = ProcessState.Code120;
				break;
			case PrstGeomShapeType.FlowChartPunchedCard:
				figureType = ProcessState.Code121;
				break;
			case PrstGeomShapeType.FlowChartPunchedTape:
				figureType = ProcessState.Code122;
				break;
			case PrstGeomShapeType.FlowChartSummingJunction:
				figureType = ProcessState.Code123;
				break;
			case PrstGeomShapeType.FlowChartOr:
				figureType = ProcessState.Code124;
				break;
			case PrstGeomShapeType.FlowChartCollate:
				figureType = ProcessState.Code125;
				break;
			case PrstGeomShapeType.FlowChartSort:
				figureType = ProcessState.Code126;
				break;
			case PrstGeomShapeType.FlowCharquasaVo:
				figureType = ProcessState.Code127;
				break;
			case PrstGeomShapeType.FlowChartMerge:
				figureType = ProcessState.Code128;
				break;
			case PrstGeomShapeType.FlowChartOfflineStorage:
				figureType = ProcessState.Code129;
				break;
			case PrstGeomShapeType.FlowChartOnlineStorage:
				figureType = ProcessState.Code130;
				break;
			case PrstGeomShapeType.FlowChartMagneticTape:
				figureType = ProcessState.Code131;
				break;
			case PrstGeomShapeType.FlowChartMagneticDisk:
				figureType = ProcessState.Code132;
				break;
			case PrstGeomShapeType.FlowChartMagneticDrum:
				figureType = ProcessState.Code133;
				break;
			case PrstGeomShapeType.FlowChartDisplay:
				figureType = ProcessState.Code134;
				break;
			case PrstGeomShapeType.FlowChartDelay:
				figureType = ProcessState.Code135;
				break;
			case PrstGeomShapeType.FlowChartAlternateProcess:
				figureType = ProcessState.Code176;
				break;
			case PrstGeomShapeType.FlowChartOffpageConnector:
				figureType = ProcessState.Code177;
				break;
			case PrstGeomShapeType.ActionButtonBlank:
				figureType = ProcessState.Code2083;
				break;
			case PrstGeomShapeType.ActionButtonHome:
				figureType = ProcessState.Code2084;
				break;
			case PrstGeomShapeType.ActionButtonHelp:
				figureType = ProcessState.Code2085;
				break;
			case PrstGeomShapeType.ActionButtonInformation:
				figureType = ProcessState.Code2086;
				break;
			case PrstGeomShapeType.ActionButtonForwardNext:
				figureType = ProcessState.Code2087;
				break;
			case PrstGeomShapeType.ActionButtonBackPrevious:
				figureType = ProcessState.Code2088;
				break;
			case PrstGeomShapeType.ActionButtonEnd:
				figureType = ProcessState.Code2089;
				break;
			case PrstGeomShapeType.ActionButtonBeginning:
				figureType = ProcessState.Code2090;
				break;
			case PrstGeomShapeType.ActionButtonReturn:
				figureType = ProcessState.Code2091;
				break;
			case PrstGeomShapeType.ActionButtonDocument:
				figureType = ProcessState.Code2092;
				break;
			case PrstGeomShapeType.ActionButtonSound:
				figureType = ProcessState.Code2093;
				break;
			case PrstGeomShapeType.ActionButtonMovie:
				figureType = ProcessState.Code2094;
				break;
			case PrstGeomShapeType.Gear6:
				figureType = ProcessState.Code2103;
				break;
			case PrstGeomShapeType.Gear9:
				figureType = ProcessState.Code2102;
				break;
			case PrstGeomShapeType.Funnel:
				figureType = ProcessState.Code2101;
				break;
			case PrstGeomShapeType.MathPlus:
				figureType = ProcessState.Code2071;
				break;
			case PrstGeomShapeType.MathMinus:
				figureType = ProcessState.Code2072;
				break;
			case PrstGeomShapeType.MathMultiply:
				figureType = ProcessState.Code2073;
				break;
			case PrstGeomShapeType.MathDivide:
				figureType = ProcessState.Code2074;
				break;
			case PrstGeomShapeType.MathEqual:
				figureType = ProcessState.Code2075;
				break;
			case PrstGeomShapeType.MathNotEqual:
				figureType = ProcessState.Code2076;
				break;
			case PrstGeomShapeType.CornerTabs:
				figureType = ProcessState.Code2095;
				break;
			case PrstGeomShapeType.SquareTabs:
				figureType = ProcessState.Code2096;
				break;
			case PrstGeomShapeType.PlaqueTabs:
				figureType = ProcessState.Code2097;
				break;
			case PrstGeomShapeType.ChartX:
				figureType = ProcessState.Code2098;
				break;
			case PrstGeomShapeType.ChartStar:
				figureType = ProcessState.Code2099;
				break;
			case PrstGeomShapeType.ChartPlus:
				figureType = ProcessState.Code2100;
				break;
			case PrstGeomShapeType.NotPrimitive:
				// NotPrimitive maps to Code0, and further down its geometry is wrapped in a
				// NotPrimitiveShape instead of the pre-built XlsPrstGeomShape.
				figureType = ProcessState.Code0;
				break;
			// Any type not listed above still goes through the geometry path with Code4095 and
			// comes back as an XlsPrstGeomShape.
			default:
				figureType = ProcessState.Code4095;
				break;
			}
			// Delegated path: the typed collection has already built the shape, so this method
			// does not call InnerShapes.AddShape itself; it only stamps version info and appends.
			if (added)
			{
				XlsShape xlsShape = iPrstGeomShape as XlsShape;
				// The stamp is applied only when the result is an XlsShape that already has a
				// geometry in class2031_0; otherwise the shape is appended without it.
				if (xlsShape != null && xlsShape.class2031_0 != null)
				{
					// The VersionInfo pairs the geometry's method_84 value with the worksheet's
					// class1583_0.method_8 value, the same pairing used on the geometry path
					// below.
					xlsShape.class2031_0.method_11(new VersionInfo(xlsShape.class2031_0.method_84(), worksheet.class1583_0.method_8()));
				}
				AppendShape(iPrstGeomShape);
				return iPrstGeomShape;
			}
			// Geometry path: the figure type chosen by the first switch is fixed at construction,
			// so the later switch cannot change which figure is built.
			RoundRectGeometry geometry = new RoundRectGeometry(worksheet.class1583_0.method_119(), figureType);
			// int_0 and column are reduced by one here, so int_0 = 3 and column = 2 reach
			// method_53 as 2 and 1, while height and width pass unchanged.
			geometry.method_53(int_0 - 1, 0, column - 1, 0, height, width);
			// Registration with the method_119 object happens before the connector adjustments and
			// before any shape wraps the geometry; OnShapeRemoved undoes it with method_58.
			worksheet.class1583_0.method_119().method_80(geometry);
			// Only connector types get extra calls: StraightConnector1 and the 4-variants receive
			// method_242(ColorTone.Code5), and the 5-variants receive method_236 as well; every
			// other type skips this switch.
			switch (shapeType)
			{
			case PrstGeomShapeType.StraightConnector1:
				geometry.method_242(ColorTone.Code5);
				break;
			case PrstGeomShapeType.BentConnector4:
				geometry.method_242(ColorTone.Code5);
				break;
			case PrstGeomShapeType.BentConnector5:
				geometry.method_236(ColorTone.Code5);
				geometry.method_242(ColorTone.Code5);
				break;
			case PrstGeomShapeType.CurvedConnector4:
				geometry.method_242(ColorTone.Code5);
				break;
			case PrstGeomShapeType.CurvedConnector5:
				geometry.method_236(ColorTone.Code5);
				geometry.method_242(ColorTone.Code5);
				break;
			}
			// NotPrimitive returns from here without the VersionInfo stamp that the other geometry
			// shapes get, and the XlsPrstGeomShape built at the top is discarded.
			if (shapeType == PrstGeomShapeType.NotPrimitive)
			{
				NotPrimitiveShape notPrimitiveShape = new NotPrimitiveShape(worksheet.InnerShapes);
				notPrimitiveShape.class2031_0 = geometry;
				notPrimitiveShape.method_0(shapeType);
				worksheet.InnerShapes.AddShape(notPrimitiveShape);
				AppendShape(notPrimitiveShape);
				return notPrimitiveShape;
			}
			// The geometry was constructed a few lines above, so this branch runs on every path
			// that reaches it.
			if (geometry != null)
			{
				geometry.method_11(new VersionInfo(geometry.method_84(), worksheet.class1583_0.method_8()));
			}
			// The geometry and the shape type are set on the wrapper before it is added to
			// InnerShapes and to this list, so both containers receive a fully set-up shape.
			xlsPrstGeomShape.class2031_0 = geometry;
			xlsPrstGeomShape.method_0(shapeType);
			worksheet.InnerShapes.AddShape(xlsPrstGeomShape);
			AppendShape(xlsPrstGeomShape);
			return xlsPrstGeomShape;
		}

		/// <summary>
		/// The source must be an XlsPrstGeomShape, or the casts yield null and reading class2031_0
		/// throws; the copy is built with the source's method_84 figure type, first placed with the
		/// fixed arguments 1, 0, 1, 0, 100, 100, then given the source geometry's settings through
		/// method_46 with default ShapeCopyOptions, and finally appended as the last item of this
		/// list without being returned.
		/// </summary>
		public void AddCopy(IPrstGeomShape source)
		{
			ProcessState figureType = (source as XlsPrstGeomShape).class2031_0.method_84();
			RoundRectGeometry geometry = new RoundRectGeometry(worksheet.class1583_0.method_119(), figureType);
			geometry.method_53(1, 0, 1, 0, 100, 100);
			// As in AddPrstGeomShape, the new geometry is registered before any shape wraps it.
			worksheet.class1583_0.method_119().method_80(geometry);
			XlsPrstGeomShape xlsPrstGeomShape = new XlsPrstGeomShape(worksheet.InnerShapes);
			xlsPrstGeomShape.class2031_0 = geometry;
			xlsPrstGeomShape.class2031_0.method_46((source as XlsPrstGeomShape).class2031_0, new ShapeCopyOptions());
			// The preset type is taken from the source, not derived from the figure type, so two
			// preset types that share a figure type keep their distinction in the copy.
			xlsPrstGeomShape.method_0((source as XlsPrstGeomShape).PrstShapeType);
			worksheet.InnerShapes.AddShape(xlsPrstGeomShape);
			AppendShape(xlsPrstGeomShape);
		}

		/// <summary>
		/// Accepts any IShape and converts it to IPrstGeomShape through XlsShape before passing it
		/// to the base Remove; worksheet cleanup happens in OnShapeRemoved when the base collection
		/// reports the removal.
		/// </summary>
		public void Remove(IShape shape)
		{
			XlsShape xValue = shape as XlsShape;
			base.Remove(xValue as IPrstGeomShape);
		}

		/// <summary>
		/// Casts the removed item directly to XlsShape, so an item of another type throws here; the
		/// geometry is unregistered from the method_119 object first, and then the shape is removed
		/// from the worksheet's Shapes collection.
		/// </summary>
		private void OnShapeRemoved(object sender, CollectionChangeEventArgs<IPrstGeomShape> e)
		{
			XlsShape xlsShape = (XlsShape)e.Value;
			worksheet.class1583_0.method_119().method_58(xlsShape.class2031_0);
			((ShapeCollection)worksheet.Shapes).Remove(xlsShape);
		}

		/// <summary>
		/// Walks from the last index down to zero so that each removal leaves the indexes still to
		/// be visited in place; with three shapes it removes indexes 2, 1 and then 0, each through
		/// Remove, so OnShapeRemoved can clean up every shape on the worksheet.
		/// </summary>
		public void Clear()
		{
			for (int num = List.Count - 1; num >= 0; num--)
			{
				Remove(List[num]);
			}
		}
	}
}
