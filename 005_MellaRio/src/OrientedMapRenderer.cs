/// <summary>
/// Draws a shape whose outline comes from a table of literal formulas, sites and path records. The
/// constructor picks a half-turn or mirror matrix from AppState.appj and hands it to Painter before
/// any drawing happens. The draw method combines two adjustment values, 48 Formula2 entries, five
/// connection sites, one bounds record and five path records into a ShapeGeometry. BuildPaths turns
/// that geometry into GraphicsPath objects over a rectangle at guo, gup sized by AppState.apqr().
/// Those paths are filled and stroked under anti-aliasing unless the apqs() and apqt() checks skip
/// them. DrawContent then lays the text into an inner box, and the smoothing mode read at the start
/// is handed back to Painter.
/// </summary>
internal class OrientedMapRenderer : ShapeBase {
	internal OrientedMapRenderer (RenderContext3 context, float x, float y, ShapeStyle style) : base (context, x, y, style) {
		// Only the values 2, 3 and 4 of AppState.appj build a matrix. Any other value passes
		// nothing to Painter, so the shape keeps its own orientation.
		switch (AppState.appj) {
		case 3:
			// Matrix(-1,0,0,-1,W,H) maps (x,y) to (W−x, H−y), which is a half turn inside the
			// aprp() bounds. With W=100 and H=50, the point (10,20) lands at (90,30).
			System.Drawing.Drawing2D.Matrix rotation = new System.Drawing.Drawing2D.Matrix (-1, 0, 0, -1, AppState.aprp ().Width, AppState.aprp ().Height);
			Painter.__n6b86b273ff34fce19d6b804e (rotation);
			break;

		case 2:
			// These elements give (x,y) → (x, H−y), flipping top to bottom within the height of
			// aprp(). With H=50, the point (10,20) becomes (10,30), and x is unchanged.
			float num = 1;
			float num2 = 0;
			float num3 = 0;
			float num4 = -1;
			float num5 = 0;
			System.Drawing.RectangleF rectangleF = AppState.aprp ();
			System.Drawing.Drawing2D.Matrix verticalFlip = new System.Drawing.Drawing2D.Matrix (num, num2, num3, num4, num5, rectangleF.Height);
			Painter.__n6b86b273ff34fce19d6b804e (verticalFlip);
			break;

		case 4:
			// (x,y) → (W−x, y) flips left to right and leaves y alone. With W=100, the point
			// (10,20) becomes (90,20).
			System.Drawing.Drawing2D.Matrix horizontalFlip = new System.Drawing.Drawing2D.Matrix (-1, 0, 0, 1, AppState.aprp ().Width, 0);
			Painter.__n6b86b273ff34fce19d6b804e (horizontalFlip);
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Builds the geometry, draws its paths and then the text. Every formula, site, bounds and path
	/// value is a literal, so before BuildPaths the only values read from AppState are the two
	/// adjustments.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c ()
	{
		int stringKey = 2;
		long adjustA = 0L;
		long adjustB = 0L;
		// When the adjustment list has entries, lsm[0] and lsm[1] supply both values through
		// Convert.ToInt64, so an entry that cannot convert raises here. Without a list, the pair
		// -20833 and 62500 is used instead.
		if (AppState.appw != null && AppState.appw.lsm.Count > 0) {
			adjustA = System.Convert.ToInt64 (AppState.appw.lsm[0]);
			adjustB = System.Convert.ToInt64 (AppState.appw.lsm[1]);
		}
		else {
			adjustA = -20833L;
			adjustB = 62500L;
		}
		// Both RecordGroups, and every Formula2 below, get their first argument from the same
		// RecordTableEnumerator.b call with key 2. They differ only in the adjustment value they
		// carry.
		RecordGroup adjust1 = new RecordGroup (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), adjustA);
		RecordGroup adjust2 = new RecordGroup (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), adjustB);
		RecordGroup[] adjusts = new RecordGroup[2] { adjust1, adjust2 };
		// Each Formula2 takes an operation, three operands and a flag. The large negative operands
		// recur across formulas, connection sites, the bounds record and the path records. For
		// example, -27273042329612 appears in formulas 3, 5, 6 and 43, so a change to one such
		// value affects every place that repeats it.
		Formula2 formula1 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
		Formula2 formula2 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false);
		Formula2 formula3 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329606L, -27273042329612L, 0L, false);
		Formula2 formula4 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329607L, -27273042329613L, 0L, false);
		Formula2 formula5 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.CosArcTan2, -27273042329655L, -27273042329612L, -27273042329613L, false);
		Formula2 formula6 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.SinArcTan2, -27273042329656L, -27273042329612L, -27273042329613L, false);
		Formula2 formula7 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.CosArcTan2, -27273042329656L, -27273042329616L, -27273042329617L, false);
		Formula2 formula8 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.SinArcTan2, -27273042329655L, -27273042329616L, -27273042329617L, false);
		Formula2 formula9 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329606L, -27273042329618L, 0L, false);
		Formula2 formula10 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329607L, -27273042329619L, 0L, false);
		Formula2 formula11 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329620L, 0L, -27273042329614L, false);
		Formula2 formula12 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329621L, 0L, -27273042329615L, false);
		Formula2 formula13 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.Modulus, -27273042329622L, -27273042329623L, 0L, false);
		// Formulas 14, 17, 23, 30 and 31 all pair the operand -27273042329604 with a literal over
		// 21600 (6600, 1800, 4800, 1200 and 600). Formulas 35 to 42 do likewise, alternating
		// -27273042329602 and -27273042329603 with 2977 through 1235 over 21600.
		Formula2 formula14 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329604L, 6600L, 21600L, false);
		Formula2 formula15 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329624L, 0L, -27273042329625L, false);
		Formula2 formula16 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329626L, 1L, 3L, false);
		Formula2 formula17 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329604L, 1800L, 21600L, false);
		Formula2 formula18 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329627L, -27273042329628L, 0L, false);
		Formula2 formula19 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329629L, -27273042329622L, -27273042329624L, false);
		Formula2 formula20 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329629L, -27273042329623L, -27273042329624L, false);
		Formula2 formula21 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329630L, -27273042329614L, 0L, false);
		Formula2 formula22 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329631L, -27273042329615L, 0L, false);
		Formula2 formula23 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329604L, 4800L, 21600L, false);
		Formula2 formula24 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329627L, 2L, 1L, false);
		Formula2 formula25 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329634L, -27273042329635L, 0L, false);
		Formula2 formula26 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329636L, -27273042329622L, -27273042329624L, false);
		Formula2 formula27 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329636L, -27273042329623L, -27273042329624L, false);
		Formula2 formula28 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329637L, -27273042329614L, 0L, false);
		Formula2 formula29 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329638L, -27273042329615L, 0L, false);
		Formula2 formula30 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329604L, 1200L, 21600L, false);
		Formula2 formula31 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329604L, 600L, 21600L, false);
		Formula2 formula32 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329614L, -27273042329642L, 0L, false);
		Formula2 formula33 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329632L, -27273042329641L, 0L, false);
		Formula2 formula34 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.AddSubtract, -27273042329639L, -27273042329628L, 0L, false);
		Formula2 formula35 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329602L, 2977L, 21600L, false);
		Formula2 formula36 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329603L, 3262L, 21600L, false);
		Formula2 formula37 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329602L, 17087L, 21600L, false);
		Formula2 formula38 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329603L, 17337L, 21600L, false);
		Formula2 formula39 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329602L, 67L, 21600L, false);
		Formula2 formula40 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329603L, 21577L, 21600L, false);
		Formula2 formula41 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329602L, 21582L, 21600L, false);
		Formula2 formula42 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329603L, 1235L, 21600L, false);
		// This is the only plain ArcTan2 entry. The CosArcTan2 and SinArcTan2 formulas above take
		// two operands each in their last two positions.
		Formula2 formula43 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.ArcTan2, -27273042329612L, -27273042329613L, 0L, false);
		// Formulas 44 to 48 are the only ones built with the final flag true. Their literal pairs
		// are 1 and 2 three times, then 1 and 4, then 3 and 4.
		Formula2 formula44 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329603L, 1L, 2L, true);
		Formula2 formula45 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329602L, 1L, 2L, true);
		Formula2 formula46 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		Formula2 formula47 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		Formula2 formula48 = new Formula2 (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b ("", stringKey), GuideOperation.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		// The declared length 48 must equal the number of initializers, or the code does not
		// compile, so adding a formula means raising both.
		Formula2[] formulas = new Formula2[48]
		{
			formula1, formula2, formula3, formula4, formula5, formula6, formula7, formula8, formula9, formula10,
			formula11, formula12, formula13, formula14, formula15, formula16, formula17, formula18, formula19, formula20,
			formula21, formula22, formula23, formula24, formula25, formula26, formula27, formula28, formula29, formula30,
			formula31, formula32, formula33, formula34, formula35, formula36, formula37, formula38, formula39, formula40,
			formula41, formula42, formula43, formula44, formula45, formula46, formula47, formula48
		};
		// Of the five connection sites, the third is the only one whose last argument is 0.
		ConnectionSite site1 = new ConnectionSite (-27273042329650L, -27273042329607L, -27273042329657L);
		ConnectionSite site2 = new ConnectionSite (-27273042329606L, -27273042329651L, -27273042329658L);
		ConnectionSite site3 = new ConnectionSite (-27273042329652L, -27273042329607L, 0L);
		ConnectionSite site4 = new ConnectionSite (-27273042329606L, -27273042329653L, -27273042329659L);
		ConnectionSite site5 = new ConnectionSite (-27273042329614L, -27273042329615L, -27273042329654L);
		ConnectionSite[] sites = new ConnectionSite[5] { site1, site2, site3, site4, site5 };
		// The single GeometryRecord uses -2147483647 and 2147483647 as limits, which are
		// int.MinValue + 1 and int.MaxValue.
		GeometryRecord[] records = new GeometryRecord[1]
		{
			new GeometryRecord (false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
		};
		// The five path records fill slots 0 to 4 in order. The num, num2 … num5 locals only hold
		// the slot index.
		FillRecord[] fills = new FillRecord[5];
		int num = 0;
		// There are thirteen command slots, but only twelve are set: one MoveTo followed by eleven
		// ArcTo. Slot 12 keeps the enum's default value.
		LineStyle5[] array = new LineStyle5[13];
		array[0] = LineStyle5.MoveTo;
		array[1] = LineStyle5.ArcTo;
		array[2] = LineStyle5.ArcTo;
		array[3] = LineStyle5.ArcTo;
		array[4] = LineStyle5.ArcTo;
		array[5] = LineStyle5.ArcTo;
		array[6] = LineStyle5.ArcTo;
		array[7] = LineStyle5.ArcTo;
		array[8] = LineStyle5.ArcTo;
		array[9] = LineStyle5.ArcTo;
		array[10] = LineStyle5.ArcTo;
		array[11] = LineStyle5.ArcTo;
		// The 46 values equal one leading pair plus four per ArcTo (2 + 11 × 4), starting from
		// 3900, 14370. This record uses the 43200 size pair and Normal mode with both flags true.
		fills[num] = new FillRecord(array, new long[]
		{
			3900L, 14370L, 6753L, 9190L, -11429249L, 7426832L, 5333L, 7267L, -8646143L, 5396714L,
			4365L, 5945L, -8748475L, 5983381L, 4857L, 6595L, -7859164L, 7034504L, 5333L, 7273L,
			-4722533L, 6541615L, 6775L, 9220L, -2776035L, 7816140L, 5785L, 7867L, 37501L, 6842000L,
			6752L, 9215L, 1347096L, 6910353L, 7720L, 10543L, 3974558L, 4542661L, 4360L, 5918L,
			-16496525L, 8804134L, 4345L, 5945L, -14809710L, 9151131L
		}, 43200L, 43200L, FillMode3.Normal, true, true);
		// Records 1 to 3 each hold one MoveTo and one ArcTo in a three-slot array. Their six
		// values (2 + 4) end in 0 and 21600000, and each takes a 0, 0 size instead of 43200.
		int num2 = 1;
		LineStyle5[] array2 = new LineStyle5[3];
		array2[0] = LineStyle5.MoveTo;
		array2[1] = LineStyle5.ArcTo;
		fills[num2] = new FillRecord(array2, new long[6]
		{
			-27273042329643L, -27273042329615L, -27273042329642L, -27273042329642L, 0L, 21600000L
		}, 0L, 0L, FillMode3.Normal, true, true);
		int num3 = 2;
		LineStyle5[] array3 = new LineStyle5[3];
		array3[0] = LineStyle5.MoveTo;
		array3[1] = LineStyle5.ArcTo;
		fills[num3] = new FillRecord(array3, new long[6]
		{
			-27273042329644L, -27273042329633L, -27273042329641L, -27273042329641L, 0L, 21600000L
		}, 0L, 0L, FillMode3.Normal, true, true);
		int num4 = 3;
		LineStyle5[] array4 = new LineStyle5[3];
		array4[0] = LineStyle5.MoveTo;
		array4[1] = LineStyle5.ArcTo;
		fills[num4] = new FillRecord(array4, new long[6]
		{
			-27273042329645L, -27273042329640L, -27273042329628L, -27273042329628L, 0L, 21600000L
		}, 0L, 0L, FillMode3.Normal, true, true);
		int num5 = 4;
		// The 22 slots alternate MoveTo and ArcTo, giving eleven pairs. The 66 values below match
		// 11 × (2 + 4).
		LineStyle5[] array5 = new LineStyle5[22];
		array5[0] = LineStyle5.MoveTo;
		array5[1] = LineStyle5.ArcTo;
		array5[2] = LineStyle5.MoveTo;
		array5[3] = LineStyle5.ArcTo;
		array5[4] = LineStyle5.MoveTo;
		array5[5] = LineStyle5.ArcTo;
		array5[6] = LineStyle5.MoveTo;
		array5[7] = LineStyle5.ArcTo;
		array5[8] = LineStyle5.MoveTo;
		array5[9] = LineStyle5.ArcTo;
		array5[10] = LineStyle5.MoveTo;
		array5[11] = LineStyle5.ArcTo;
		array5[12] = LineStyle5.MoveTo;
		array5[13] = LineStyle5.ArcTo;
		array5[14] = LineStyle5.MoveTo;
		array5[15] = LineStyle5.ArcTo;
		array5[16] = LineStyle5.MoveTo;
		array5[17] = LineStyle5.ArcTo;
		array5[18] = LineStyle5.MoveTo;
		array5[19] = LineStyle5.ArcTo;
		array5[20] = LineStyle5.MoveTo;
		array5[21] = LineStyle5.ArcTo;
		// This record alone uses FillMode3.None together with a false final flag. Every other
		// record is Normal with both flags true.
		fills[num5] = new FillRecord(array5, new long[]
		{
			4693L, 26177L, 4345L, 5945L, 5204520L, 1585770L, 6928L, 34899L, 4360L, 5918L,
			4416628L, 686848L, 16478L, 39090L, 6752L, 9215L, 8257449L, 844866L, 28827L, 34751L,
			6752L, 9215L, 387196L, 959901L, 34129L, 22954L, 5785L, 7867L, -4217541L, 4255042L,
			41798L, 15354L, 5333L, 7273L, 1819082L, 1665090L, 38324L, 5426L, 4857L, 6595L,
			-824660L, 891534L, 29078L, 3952L, 4857L, 6595L, -8950887L, 1091722L, 22141L, 4720L,
			4365L, 5945L, -9809656L, 1061181L, 14000L, 5192L, 6753L, 9190L, -4002417L, 739161L,
			4127L, 15789L, 6753L, 9190L, 9459261L, 711490L
		}, 43200L, 43200L, FillMode3.None, true, false);
		// The two Dimensions take further large negative values. azih(LayoutMode.Default) is
		// called on the geometry before BuildPaths runs.
		ShapeGeometry geometry = new ShapeGeometry (adjusts, formulas, sites, records, fills, new Dimensions (-27273042329646L, -27273042329647L), new Dimensions (-27273042329648L, -27273042329649L));
		geometry.azih (LayoutMode.Default);
		// The origin comes from the inherited guo and gup, not from the X and Y of apqr(). Only
		// the width and height are read from apqr().
		float num6 = guo;
		float num7 = gup;
		float width = AppState.apqr ().Width;
		float height = AppState.apqr ().Height;
		System.Drawing.RectangleF rectangleF2 = new System.Drawing.RectangleF (num6, num7, width, height);
		// The current smoothing mode is kept so it can be passed back to Painter after
		// anti-aliasing has been used for both the paths and the text.
		System.Drawing.Drawing2D.SmoothingMode previousMode = Painter.__n8527a891e224136950ff32ca ();
		Painter.__n5feceb66ffc86f38d952786c (System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		// One pen is built up front and shared by every stroked path in the loop.
		System.Drawing.Pen pen = DrawingHelper.CreatePen (AppState.apqt ());
		System.Drawing.Drawing2D.GraphicsPath[] array6 = geometry.BuildPaths (rectangleF2.X, rectangleF2.Y, rectangleF2.Width, rectangleF2.Height);
		int num8 = array6.Length;
		// With no paths, the method returns before DrawContent, so no text is drawn.
		if (num8 == 0) {
			return;
		}
		// The loop stops at num8 - 1, so the last path in the array is neither filled nor stroked.
		// Each earlier path gets a brush built from its own shape, then the shared pen.
		for (int i = 0; i < num8 - 1; i++) {
			if (!AppState.apqs ().acru ()) {
				Painter.__n5feceb66ffc86f38d952786c (DrawingHelper.CreatePathBrush (AppState.apqs (), array6[i]), array6[i]);
			}
			if (!AppState.apqt ().ajfp ()) {
				Painter.__n5feceb66ffc86f38d952786c (pen, array6[i]);
			}
		}
		// Text is drawn after the paths and while anti-aliasing is still set.
		DrawContent ();
		Painter.__n5feceb66ffc86f38d952786c (previousMode);
	}

	/// <summary>
	/// Places the text in a box that starts 16% across and 23% down from the corner of apqr() and
	/// covers 60% of its width and height. For bounds (0,0,200,100), that box is (32,23,120,60).
	/// </summary>
	internal override void DrawContent ()
	{
		float num = 0f;
		float num2 = 0f;
		System.Drawing.RectangleF bounds = AppState.apqr ();
		float x = bounds.X + AppState.apqr ().Width * 0.16f;
		bounds = AppState.apqr ();
		float y = bounds.Y + AppState.apqr ().Height * 0.23f;
		bounds = AppState.apqr ();
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF (x, y, bounds.Width * 0.6f, AppState.apqr ().Height * 0.6f);
		// When apqt().ajfp() is false, the box shrinks by half of apqt().ajfw() on every side.
		// With a value of 4, it moves in by 2 and loses 4 in both width and height.
		if (!AppState.apqt ().ajfp ()) {
			rect.Inflate ((0f - AppState.apqt ().ajfw ()) / 2f, (0f - AppState.apqt ().ajfw ()) / 2f);
		}
		// The font margin shifts the box right for Left and Right anchors but narrows it for
		// Default and Center. Any other anchor ignores the margin.
		float num3 = DrawingHelper.GetFontMargin (AppState.apqu ());
		if (AppState.apqw () == AnchorMode.Left || AppState.apqw () == AnchorMode.Right) {
			rect.X += num3;
		}
		else if (AppState.apqw () == AnchorMode.Default || AppState.apqw () == AnchorMode.Center) {
			rect.Width -= num3;
		}
		// The two offsets from apqe() are added after the margin step, so they move the box
		// without resizing it.
		rect.X += (float)AppState.apqe ().acrj ();
		rect.Y += (float)AppState.apqe ().acrl ();
		// num and num2 stay 0 unless appl exists and its apqi() is 0. In that case ShapeBase.guq
		// writes the amounts subtracted below.
		if (AppState.appl != null && AppState.appl.apqi () == 0) {
			ShapeBase.guq (AppState, out num, out num2);
		}
		rect.X -= num;
		rect.Y -= num2;
		DrawingHelper.DrawTextWithFormat (Painter, AppState, rect, AppState.aprg (), AppState.apra (), AppState.apqu (), AppState.apqv (), AppState.apqw (), AppState.apqy ());
	}
}
