/*
 * Draws a shape whose geometry comes from a fixed table of formula entries, with an optional
 * mirror set up at construction. The constructor reads transform.tmy and, for the values 4, 2 and
 * 3, builds a System.Drawing reflection Matrix sized from transform.ᜣ() and passes it to canvas.ᜁ.
 * Draw takes five adjust values, either from transform.tnk or from built-in defaults. It bundles
 * them with guide, color-stop, handle and channel tables into a FormulaContext and asks it for
 * GraphicsPaths inside a rectangle at originalLeft and originalTop sized by transform.ᜏ(). Each
 * path gets a brush call and a pen call when the matching transform checks allow, then text is
 * drawn and the saved smoothing mode is handed back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Renderer that derives from ShapeBase2 and overrides Draw; transform, canvas, originalLeft and
/// originalTop are not declared in this class, so they come from its base chain.
/// </summary>
internal class FlippedShapeRenderer : ShapeBase2
{
	/// <summary>
	/// All four arguments go straight to the ShapeBase2 constructor, which C# runs before this
	/// body, so the switch below works on whatever state that call leaves; this constructor only
	/// chooses and hands over a matrix and draws nothing itself.
	/// </summary>
	internal FlippedShapeRenderer(RenderContext2 drawObject, float scale, float textScale, spr័ shapeHelper)
		: base(drawObject, scale, textScale, shapeHelper)
	{

		// Only the values 4, 2 and 3 lead to a matrix; any other value, including 0 or 1, leaves
		// the switch without calling canvas.ᜁ at all.
		switch (transform.tmy)
		{
		// Each case creates its own Matrix, passes it to canvas.ᜁ and breaks, so no case falls
		// through into another.
		case 4:
		{
			// The Matrix arguments are m11, m12, m21, m22, dx, dy, so a point maps as x' = -x +
			// Width and y' = y; with Width 100, x = 10 becomes 90 and x = 100 becomes 0, a
			// reflection across the vertical center line that keeps the shape inside the same
			// width.
			Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, transform.ᜣ().Width, 0f);
			canvas.ᜁ(matrix2);
			break;
		}
		case 2:
		{
			// Here x' = x and y' = -y + Height, a reflection across the horizontal center line;
			// with Height 40, y = 0 maps to 40 and y = 30 maps to 10.
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, transform.ᜣ().Height);
			canvas.ᜁ(matrix);
			break;
		}
		case 3:
		{
			// Both axes are negated and both offsets added, so x' = Width - x and y' = Height - y,
			// the same as the two single-axis reflections combined; with Width 100 and Height 40
			// the point (10, 30) lands at (90, 10). transform.ᜣ() is called once per dimension.
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, -1f, transform.ᜣ().Width, transform.ᜣ().Height);
			canvas.ᜁ(matrix3);
			break;
		}
		}
	}

	/// <summary>
	/// Every table is built fresh on each call, so nothing from one Draw carries into the next; the
	/// only outside state read is transform, canvas and the two original coordinates.
	/// </summary>
	internal override void Draw()
	{
		// These zero starting values are overwritten on both branches below, so they are never
		// read as zero.
		long adjust1 = 0L;
		long adjust2 = 0L;
		long adjust3 = 0L;
		long adjust4 = 0L;
		long adjust5 = 0L;
		// The count test needs more than four entries because the else branch reads indexes 0
		// through 4; a list with four or fewer entries falls back to all five defaults rather than
		// mixing stored and default values, and a null tnk takes the same branch before ᜀ is
		// touched, since || short-circuits.
		if (transform.tnk == null || transform.tnk.ᜀ.Count <= 4)
		{
			// The first and fifth defaults are both 12500; the second and third add up to
			// 21600000, a literal that also appears in several guide entries, and the fourth is
			// half of that sum.
			adjust1 = 12500L;
			adjust2 = 1142319L;
			adjust3 = 20457681L;
			adjust4 = 10800000L;
			adjust5 = 12500L;
		}
		else
		{
			// Convert.ToInt64 accepts whatever element type the list holds: a null element becomes
			// 0, while a value that cannot be converted or lies outside the long range makes
			// Convert throw and Draw stops here. Entries past index 4 are ignored.
			adjust1 = Convert.ToInt64(transform.tnk.ᜀ[0]);
			adjust2 = Convert.ToInt64(transform.tnk.ᜀ[1]);
			adjust3 = Convert.ToInt64(transform.tnk.ᜀ[2]);
			adjust4 = Convert.ToInt64(transform.tnk.ᜀ[3]);
			adjust5 = Convert.ToInt64(transform.tnk.ᜀ[4]);
		}
		// Order is kept: adjust1 through adjust5 become entries 0 to 4, each paired with a name
		// from RecordTableEnumerator.b called with the same arguments, and the array goes to
		// FormulaContext unchanged.
		ChartSeriesValue[] adjustValues = new ChartSeriesValue[5]
		{
			new ChartSeriesValue(RecordTableEnumerator.b("", 10), adjust1),
			new ChartSeriesValue(RecordTableEnumerator.b("", 10), adjust2),
			new ChartSeriesValue(RecordTableEnumerator.b("", 10), adjust3),
			new ChartSeriesValue(RecordTableEnumerator.b("", 10), adjust4),
			new ChartSeriesValue(RecordTableEnumerator.b("", 10), adjust5)
		};
		// The declared length of 196 must equal the number of initializers or the C# compiler
		// rejects the array, so adding or removing an entry means changing this count too. Each
		// entry pairs a name from RecordTableEnumerator.b with an operation chosen from sprẙ,
		// three long operands and a flag; only the last four entries pass true as the flag. Many
		// operand literals recur across entries and again in the color-stop, handle and channel
		// tables below.
		DataPoint2[] guides = new DataPoint2[196]
		{
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜋ, 0L, 27273042316905L, 25000L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329612L, 2L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜋ, 0L, 27273042316901L, -27273042329613L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜋ, 1L, 27273042316903L, 21599999L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜋ, 0L, 27273042316904L, 21599999L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329604L, -27273042329614L, 100000L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329604L, -27273042329612L, 100000L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329617L, 1L, 2L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329804L, -27273042329619L, -27273042329618L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329805L, -27273042329619L, -27273042329618L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329620L, 0L, -27273042329617L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329621L, 0L, -27273042329617L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329622L, -27273042329619L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329623L, -27273042329619L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜍ, -27273042329624L, -27273042329615L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜇ, -27273042329625L, -27273042329615L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜆ, -27273042329624L, -27273042329627L, -27273042329626L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜌ, -27273042329625L, -27273042329627L, -27273042329626L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329606L, -27273042329628L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329607L, -27273042329629L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜉ, -27273042329622L, -27273042329623L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329628L, -27273042329628L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329629L, -27273042329629L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329632L, -27273042329632L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329633L, 0L, -27273042329635L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329634L, 0L, -27273042329635L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329636L, -27273042329637L, -27273042329633L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329638L, 1L, -27273042329634L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, 1L, 0L, -27273042329639L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜎ, -27273042329640L, 0L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329636L, 1L, -27273042329628L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329642L, 1L, -27273042329629L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜂ, 1L, -27273042329641L, -27273042329643L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜅ, 1L, -27273042329644L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329645L, 21600000L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329645L, -27273042329645L, -27273042329646L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329647L, 0L, -27273042329615L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329648L, 21600000L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329648L, -27273042329648L, -27273042329649L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329650L, 0L, -27273042329806L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329650L, 0L, 21600000L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329651L, -27273042329652L, -27273042329650L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜄ, -27273042329653L, 0L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜋ, 0L, 27273042316902L, -27273042329654L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329615L, -27273042329655L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜍ, -27273042329624L, -27273042329656L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜇ, -27273042329625L, -27273042329656L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜆ, -27273042329624L, -27273042329658L, -27273042329657L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜌ, -27273042329625L, -27273042329658L, -27273042329657L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329606L, -27273042329659L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329607L, -27273042329660L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜍ, -27273042329620L, -27273042329616L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜇ, -27273042329621L, -27273042329616L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜆ, -27273042329620L, -27273042329664L, -27273042329663L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜌ, -27273042329621L, -27273042329664L, -27273042329663L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329606L, -27273042329665L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329607L, -27273042329666L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜇ, -27273042329618L, -27273042329656L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜍ, -27273042329618L, -27273042329656L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329630L, -27273042329669L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329631L, -27273042329670L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜇ, -27273042329618L, -27273042329656L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜍ, -27273042329618L, -27273042329656L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329630L, 0L, -27273042329673L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329631L, 0L, -27273042329674L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329675L, 0L, -27273042329606L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329676L, 0L, -27273042329607L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329671L, 0L, -27273042329606L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329672L, 0L, -27273042329607L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜉ, -27273042329620L, -27273042329621L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329677L, -27273042329681L, -27273042329620L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329678L, -27273042329681L, -27273042329621L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329679L, -27273042329681L, -27273042329620L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329680L, -27273042329681L, -27273042329621L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329684L, 0L, -27273042329682L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329685L, 0L, -27273042329683L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜊ, -27273042329686L, -27273042329687L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329682L, -27273042329685L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329684L, -27273042329683L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329689L, 0L, -27273042329690L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329681L, -27273042329681L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329688L, -27273042329688L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329692L, -27273042329693L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329691L, -27273042329691L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329694L, 0L, -27273042329695L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜈ, -27273042329696L, 0L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜎ, -27273042329697L, 0L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329687L, -1L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329699L, -1L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329700L, -27273042329686L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329701L, -27273042329698L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329691L, -27273042329687L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜂ, -27273042329703L, -27273042329702L, -27273042329693L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329703L, 0L, -27273042329702L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329705L, 1L, -27273042329693L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜄ, -27273042329687L, 0L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329707L, -27273042329698L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329691L, -27273042329686L, -1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜂ, -27273042329709L, -27273042329708L, -27273042329693L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329709L, 0L, -27273042329708L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329711L, 1L, -27273042329693L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329684L, 0L, -27273042329704L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329684L, 0L, -27273042329706L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329685L, 0L, -27273042329710L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329685L, 0L, -27273042329712L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜊ, -27273042329713L, -27273042329715L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜊ, -27273042329714L, -27273042329716L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329718L, 0L, -27273042329717L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329719L, -27273042329704L, -27273042329706L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329719L, -27273042329710L, -27273042329712L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329720L, -27273042329620L, -27273042329681L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329721L, -27273042329621L, -27273042329681L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329606L, -27273042329722L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329607L, -27273042329723L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329677L, -27273042329632L, -27273042329622L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329678L, -27273042329632L, -27273042329623L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329679L, -27273042329632L, -27273042329622L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329680L, -27273042329632L, -27273042329623L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329728L, 0L, -27273042329726L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329729L, 0L, -27273042329727L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜊ, -27273042329730L, -27273042329731L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329726L, -27273042329729L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329728L, -27273042329727L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329733L, 0L, -27273042329734L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329632L, -27273042329632L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329732L, -27273042329732L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329736L, -27273042329737L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329735L, -27273042329735L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329738L, 0L, -27273042329739L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜈ, -27273042329740L, 0L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜎ, -27273042329741L, 0L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329700L, -27273042329730L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329743L, -27273042329742L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329735L, -27273042329731L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜂ, -27273042329745L, -27273042329744L, -27273042329737L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329745L, 0L, -27273042329744L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329747L, 1L, -27273042329737L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜄ, -27273042329731L, 0L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329749L, -27273042329742L, 1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329735L, -27273042329730L, -1L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜂ, -27273042329751L, -27273042329750L, -27273042329737L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329751L, 0L, -27273042329750L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329753L, 1L, -27273042329737L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329726L, 0L, -27273042329746L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329726L, 0L, -27273042329748L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329727L, 0L, -27273042329752L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329727L, 0L, -27273042329754L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜊ, -27273042329755L, -27273042329757L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜊ, -27273042329756L, -27273042329758L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329760L, 0L, -27273042329759L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329761L, -27273042329746L, -27273042329748L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329761L, -27273042329752L, -27273042329754L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329762L, -27273042329622L, -27273042329632L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329763L, -27273042329623L, -27273042329632L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329606L, -27273042329764L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329607L, -27273042329765L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜅ, -27273042329764L, -27273042329765L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329768L, 21600000L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329768L, -27273042329768L, -27273042329769L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329616L, 0L, -27273042329770L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329771L, 0L, 21600000L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329771L, -27273042329772L, -27273042329771L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329724L, 0L, -27273042329766L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329725L, 0L, -27273042329767L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜊ, -27273042329774L, -27273042329775L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329776L, 1L, 2L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329777L, 0L, -27273042329618L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329778L, -27273042329724L, -27273042329671L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329778L, -27273042329725L, -27273042329672L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329778L, -27273042329766L, -27273042329675L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329778L, -27273042329767L, -27273042329676L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜅ, -27273042329722L, -27273042329723L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329783L, 21600000L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329783L, -27273042329783L, -27273042329784L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329785L, 0L, -27273042329616L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329786L, 21600000L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜃ, -27273042329786L, -27273042329786L, -27273042329787L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜍ, -27273042329624L, -27273042329616L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜇ, -27273042329625L, -27273042329616L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜆ, -27273042329624L, -27273042329790L, -27273042329789L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜌ, -27273042329625L, -27273042329790L, -27273042329789L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329606L, -27273042329730L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329607L, -27273042329731L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329616L, 0L, -27273042329807L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329656L, -27273042329807L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329656L, -27273042329806L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜇ, -27273042329620L, 2700000L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜍ, -27273042329621L, 2700000L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329606L, 0L, -27273042329798L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329606L, -27273042329798L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329607L, 0L, -27273042329799L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜁ, -27273042329607L, -27273042329799L, 0L, false),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329602L, 1L, 2L, true),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329603L, 1L, 2L, true),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329601L, 1L, 2L, true),
			new DataPoint2(RecordTableEnumerator.b("", 10), sprẙ.ᜀ, -27273042329601L, 1L, 4L, true)
		};
		// Four color stops, each given three long literals; several of them, such as
		// -27273042329656, also occur among the guide operands above.
		ColorStop[] colorStops = new ColorStop[4]
		{
			new ColorStop(-27273042329793L, -27273042329794L, -27273042329795L),
			new ColorStop(-27273042329779L, -27273042329780L, -27273042329656L),
			new ColorStop(-27273042329661L, -27273042329662L, -27273042329796L),
			new ColorStop(-27273042329781L, -27273042329782L, -27273042329797L)
		};
		// Four handles, each a true flag followed by two triples of longs and a final pair. In the
		// first two the first triple is all long.MaxValue, in the fourth the second triple is, and
		// only the third fills both. The positive literals 27273042316901 to 27273042316905 used
		// here are also operands of the guide entries built with sprẙ.ᜋ.
		sprṡ[] handles = new sprṡ[4]
		{
			new sprṡ(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329654L, -27273042329661L, -27273042329662L),
			new sprṡ(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316904L, 0L, 21599999L, -27273042329667L, -27273042329668L),
			new sprṡ(true, 27273042316901L, 0L, -27273042329613L, 27273042316903L, 0L, 21599999L, -27273042329724L, -27273042329725L),
			new sprṡ(true, 27273042316905L, 0L, 25000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329675L, -27273042329676L)
		};
		// A single channel holding eight TextAlignment values, eighteen long literals, two zero
		// longs, FillMode.ᜁ and two true flags; the outer length of 1 must match its one
		// initializer, and the inner lengths 8 and 18 must match theirs.
		ChannelData[] channels = new ChannelData[1]
		{
			new ChannelData(new TextAlignment[8]
			{
				TextAlignment.ᜁ,
				TextAlignment.ᜃ,
				TextAlignment.ᜂ,
				TextAlignment.ᜂ,
				TextAlignment.ᜂ,
				TextAlignment.ᜂ,
				TextAlignment.ᜃ,
				TextAlignment.ᜀ
			}, new long[18]
			{
				-27273042329667L, -27273042329668L, -27273042329620L, -27273042329621L, -27273042329616L, -27273042329788L, -27273042329779L, -27273042329780L, -27273042329661L, -27273042329662L,
				-27273042329781L, -27273042329782L, -27273042329766L, -27273042329767L, -27273042329622L, -27273042329623L, -27273042329770L, -27273042329773L
			}, 0L, 0L, FillMode.ᜁ, true, true)
		};
		// Everything built above goes into one FormulaContext, together with two PointPair values
		// made from further long literals; Draw does not touch any of the tables again after this
		// call.
		FormulaContext formulaContext = new FormulaContext(adjustValues, guides, colorStops, handles, channels, new PointPair(-27273042329800L, -27273042329802L), new PointPair(-27273042329801L, -27273042329803L));
		// This call, with ChartPosition.ᜁ, comes before RenderShapes in the sequence and is made
		// once per Draw.
		formulaContext.ᜀ(ChartPosition.ᜁ);
		// The rectangle's origin is the stored original position, while its size comes from
		// transform.ᜏ() rather than transform.ᜣ(), which the constructor used for the matrix
		// offsets.
		float x = originalLeft;
		float y = originalTop;
		float width = transform.ᜏ().Width;
		float height = transform.ᜏ().Height;
		// The rectangle only carries these four numbers, which are passed into RenderShapes one
		// field at a time.
		RectangleF rectangleF = new RectangleF(x, y, width, height);
		// The current smoothing mode is read into a local so the last line of Draw can hand it
		// back to canvas.
		SmoothingMode graphicsSmoothingMode = canvas.__n01485efd6a05ab365aec7ee8();
		// AntiAlias is the System.Drawing.Drawing2D SmoothingMode value; setting it before the
		// loop means every brush call, pen call and the text come after it.
		canvas.ᜀ(SmoothingMode.AntiAlias);
		// One Pen is built from transform.ᜊ() before the loop and reused for every path. It is
		// created even when the pen check below later skips every path.
		Pen p = BrushFactory3.ᜀ(transform.ᜊ());
		// The returned paths are placed within the rectangle's position and size. How many there
		// are depends on the formula tables, and there can be none.
		GraphicsPath[] paths = formulaContext.RenderShapes(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		int pathCount = paths.Length;
		// With no paths the method ends here, so neither the loop nor DrawText runs.
		if (pathCount == 0)
		{
			return;
		}
		// Paths are handled in array order, the brush call before the pen call for each one, so a
		// later path's calls always come after the earlier path's pen call.
		for (int i = 0; i < pathCount; i++)
		{
			// transform.ᜮ() and its ᜂ() check are called again on every pass; nothing that varies
			// with i is passed into them.
			if (!transform.ᜮ().ᜂ())
			{
				// A new brush is made for each path because BrushFactory3.ᜀ receives the current
				// path along with the transform.ᜮ() value.
				Brush brush = BrushFactory3.ᜀ(transform.ᜮ(), paths[i]);
				canvas.ᜀ(brush, paths[i]);
			}
			// The pen check reads transform.ᜊ(), the same value the pen was built from, and it is
			// independent of the brush check, so a path may get both calls, one, or neither.
			if (!transform.ᜊ().ᜊ())
			{
				canvas.ᜀ(p, paths[i]);
			}
		}
		// DrawText from the base class runs only after every path has gone through the loop, so
		// text is issued last while AntiAlias is still set.
		base.DrawText();
		// Hands the smoothing mode saved before drawing back to canvas, so later drawing on the
		// same canvas does not inherit AntiAlias from this method.
		canvas.ᜀ(graphicsSmoothingMode);
	}
}
