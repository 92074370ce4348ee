/*
 * Holds layout data in two layers: public per-instance arrays and two integers that any caller may
 * read or replace, and a large set of static tables that belong to the type rather than to an
 * object, so every instance and every derived class sees the same ones. The class has no methods
 * beyond an empty constructor, so nothing here fills, validates or links these fields, and a new
 * instance starts with every array null and both integers at zero. Point comes from
 * System.Drawing. The static tables are declared in recurring runs of point, mapping, index,
 * cell-set, integer and bounds arrays, but the declarations set up no link between members of a
 * run.
 */
using System.Drawing;

internal partial class LayoutTypes
{
	/// <summary>
	/// Being const, the value -2147483648 is copied into each use at compile time; it is the
	/// smallest int, so no int compares below it, and negating it gives itself again in unchecked
	/// arithmetic or throws an OverflowException in a checked context.
	/// </summary>
	internal const int MinimumInt = int.MinValue;

	/// <summary>
	/// Unlike the tables below it is not readonly, so code in this class or a derived one can swap
	/// the whole array at any time, and every instance sees the change at once; it stays null until
	/// something assigns it.
	/// </summary>
	protected static LayoutTypes.Bounds[] FrameSetLookup;

	/// <summary>
	/// Public and mutable, and Point is a struct stored by value: writing Points[i].X edits the
	/// element in place, while editing a local copied from Points[i] leaves the array unchanged.
	/// </summary>
	public Point[] Points;

	/// <summary>
	/// Elements are ushort, so each holds 0 to 65535 and can tell apart at most 65536 positions; an
	/// int above 65535 cast into it wraps in unchecked code, so 65536 becomes 0.
	/// </summary>
	public ushort[] Indices;

	public LayoutTypes.CellSet[] CellSets;

	public int[] Values;

	/// <summary>
	/// Shares its element type with FrameSetLookup and the FrameSetTable fields, so one of those
	/// can be assigned here directly; the instance and the static field then refer to one array,
	/// and an edit through either shows in both.
	/// </summary>
	public LayoutTypes.Bounds[] FrameSets;

	/// <summary>
	/// Plain ints, zero after construction; nothing in this class keeps FirstValue or SecondValue
	/// in a range or in step with the arrays.
	/// </summary>
	public int FirstValue;

	public int SecondValue;

	/// <summary>
	/// Separate from Points; nothing in this class sizes or fills the two arrays together.
	/// </summary>
	public Point[] ExtraPoints;

	/// <summary>
	/// Same element type as the static Sheet tables, so one of those can be placed here by
	/// reference, with the same sharing as for FrameSets.
	/// </summary>
	public PointKind[] PointKinds;

	/// <summary>
	/// readonly fixes only the reference, which can be set only by an initializer or a static
	/// constructor of this class; the elements stay writable, so a write at any index changes the
	/// table for every user of the type.
	/// </summary>
	protected static readonly int[] IntTable01;

	protected static readonly int[] IntTable02;

	protected static readonly int[] IntTable03;

	protected static readonly int[] IntTable04;

	protected static readonly int[] IntTable05;

	protected static readonly int[] IntTable06;

	protected static readonly int[] IntTable07;

	protected static readonly int[] IntTable08;

	protected static readonly int[] IntTable09;

	protected static readonly int[] IntTable10;

	protected static readonly int[] IntTable11;

	protected static readonly int[] IntTable12;

	/// <summary>
	/// Assigning this table to an instance's Points shares it rather than copying it; clone the
	/// array first if that instance must edit its points without altering the table for everyone.
	/// </summary>
	protected static readonly Point[] PointTable01;

	protected static readonly Point[] PointTable02;

	protected static readonly Point[] PointTable03;

	/// <summary>
	/// The same ushort range rule as Indices holds here: 0 to 65535 per element.
	/// </summary>
	protected static readonly ushort[] IndexTable01;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable01;

	protected static readonly LayoutTypes.CellSet[] CellSetTable01;

	protected static readonly Point[] PointTable04;

	/// <summary>
	/// Mapping is not nested in this class the way Bounds and CellSet are. If it is a struct,
	/// calling a mutating member on this readonly field runs on a copy and the change is lost; if
	/// it is a class, its members can still change in place.
	/// </summary>
	protected static readonly Mapping Mapping01;

	protected static readonly Mapping Mapping02;

	protected static readonly LayoutTypes.CellSet[] CellSetTable02;

	protected static readonly Point[] PointTable05;

	protected static readonly ushort[] IndexTable02;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable02;

	protected static readonly Mapping Mapping03;

	protected static readonly Point[] PointTable06;

	protected static readonly ushort[] IndexTable03;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable03;

	protected static readonly Point[] PointTable07;

	protected static readonly Mapping Mapping04;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable04;

	protected static readonly Point[] PointTable08;

	protected static readonly Mapping Mapping05;

	protected static readonly Point[] PointTable09;

	protected static readonly ushort[] IndexTable04;

	protected static readonly LayoutTypes.CellSet[] CellSetTable03;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable05;

	protected static readonly Point[] PointTable10;

	protected static readonly Mapping Mapping06;

	protected static readonly Point[] PointTable11;

	protected static readonly ushort[] IndexTable05;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable06;

	protected static readonly Mapping Mapping07;

	protected static readonly Point[] PointTable12;

	protected static readonly ushort[] IndexTable06;

	protected static readonly LayoutTypes.CellSet[] CellSetTable04;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable07;

	protected static readonly Point[] PointTable13;

	protected static readonly Mapping Mapping08;

	protected static readonly Point[] PointTable14;

	protected static readonly ushort[] IndexTable07;

	protected static readonly LayoutTypes.CellSet[] CellSetTable05;

	/// <summary>
	/// If any of these tables get initializers that read other tables, the textual order within one
	/// file decides what they see, so a table read before its own initializer runs is still null;
	/// across partial declarations in separate files that order is not specified.
	/// </summary>
	protected static readonly int[] IntTable13;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable08;

	protected static readonly Mapping Mapping09;

	protected static readonly Point[] PointTable15;

	protected static readonly ushort[] IndexTable08;

	protected static readonly LayoutTypes.CellSet[] CellSetTable06;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable09;

	protected static readonly Point[] PointTable16;

	protected static readonly Mapping Mapping10;

	protected static readonly Point[] PointTable17;

	protected static readonly ushort[] IndexTable09;

	protected static readonly LayoutTypes.CellSet[] CellSetTable07;

	protected static readonly int[] IntTable14;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable10;

	protected static readonly Mapping Mapping11;

	protected static readonly Point[] PointTable18;

	protected static readonly ushort[] IndexTable10;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable11;

	protected static readonly Point[] PointTable19;

	protected static readonly Mapping Mapping12;

	protected static readonly Point[] PointTable20;

	protected static readonly ushort[] IndexTable11;

	protected static readonly LayoutTypes.CellSet[] CellSetTable08;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable12;

	protected static readonly Mapping Mapping13;

	protected static readonly Point[] PointTable21;

	protected static readonly ushort[] IndexTable12;

	protected static readonly LayoutTypes.CellSet[] CellSetTable09;

	protected static readonly int[] IntTable15;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable13;

	protected static readonly Point[] PointTable22;

	protected static readonly Mapping Mapping14;

	protected static readonly Point[] PointTable23;

	protected static readonly ushort[] IndexTable13;

	protected static readonly LayoutTypes.CellSet[] CellSetTable10;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable14;

	protected static readonly Point[] PointTable24;

	protected static readonly Mapping Mapping15;

	protected static readonly Point[] PointTable25;

	protected static readonly ushort[] IndexTable14;

	protected static readonly int[] IntTable16;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable15;

	protected static readonly Mapping Mapping16;

	protected static readonly Point[] PointTable26;

	protected static readonly ushort[] IndexTable15;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable16;

	protected static readonly Point[] PointTable27;

	protected static readonly Mapping Mapping17;

	protected static readonly Point[] PointTable28;

	protected static readonly ushort[] IndexTable16;

	protected static readonly int[] IntTable17;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable17;

	protected static readonly Mapping Mapping18;

	protected static readonly Point[] PointTable29;

	protected static readonly ushort[] IndexTable17;

	protected static readonly LayoutTypes.CellSet[] CellSetTable11;

	protected static readonly int[] IntTable18;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable18;

	protected static readonly Point[] PointTable30;

	protected static readonly Mapping Mapping19;

	protected static readonly Point[] PointTable31;

	protected static readonly ushort[] IndexTable18;

	protected static readonly int[] IntTable19;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable19;

	protected static readonly Point[] PointTable32;

	protected static readonly Mapping Mapping20;

	protected static readonly Point[] PointTable33;

	protected static readonly ushort[] IndexTable19;

	protected static readonly LayoutTypes.CellSet[] CellSetTable12;

	protected static readonly int[] IntTable20;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable20;

	protected static readonly Mapping Mapping21;

	protected static readonly Point[] PointTable34;

	protected static readonly ushort[] IndexTable20;

	protected static readonly LayoutTypes.CellSet[] CellSetTable13;

	protected static readonly int[] IntTable21;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable21;

	protected static readonly Point[] PointTable35;

	protected static readonly Mapping Mapping22;

	protected static readonly Point[] PointTable36;

	protected static readonly ushort[] IndexTable21;

	protected static readonly LayoutTypes.CellSet[] CellSetTable14;

	protected static readonly int[] IntTable22;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable22;

	protected static readonly Point[] PointTable37;

	/// <summary>
	/// The first of the PointKind tables; like the other static tables it is shared by all
	/// instances, and assigning it to PointKinds does not copy it.
	/// </summary>
	protected static readonly PointKind[] Sheet01;

	protected static readonly Mapping Mapping23;

	protected static readonly Point[] PointTable38;

	protected static readonly ushort[] IndexTable22;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable23;

	protected static readonly Point[] PointTable39;

	protected static readonly PointKind[] Sheet02;

	protected static readonly Mapping Mapping24;

	protected static readonly Point[] PointTable40;

	protected static readonly ushort[] IndexTable23;

	protected static readonly LayoutTypes.CellSet[] CellSetTable15;

	protected static readonly int[] IntTable23;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable24;

	protected static readonly Point[] PointTable41;

	protected static readonly PointKind[] Sheet03;

	protected static readonly Mapping Mapping25;

	protected static readonly Point[] PointTable42;

	protected static readonly ushort[] IndexTable24;

	protected static readonly LayoutTypes.CellSet[] CellSetTable16;

	protected static readonly int[] IntTable24;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable25;

	protected static readonly Point[] PointTable43;

	protected static readonly PointKind[] Sheet04;

	protected static readonly Mapping Mapping26;

	protected static readonly Point[] PointTable44;

	protected static readonly ushort[] IndexTable25;

	protected static readonly LayoutTypes.CellSet[] CellSetTable17;

	protected static readonly int[] IntTable25;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable26;

	protected static readonly Point[] PointTable45;

	protected static readonly Mapping Mapping27;

	protected static readonly Point[] PointTable46;

	protected static readonly ushort[] IndexTable26;

	protected static readonly LayoutTypes.CellSet[] CellSetTable18;

	protected static readonly int[] IntTable26;

	protected static readonly Point[] PointTable47;

	protected static readonly Mapping Mapping28;

	protected static readonly Point[] PointTable48;

	protected static readonly ushort[] IndexTable27;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable27;

	protected static readonly Point[] PointTable49;

	protected static readonly Mapping Mapping29;

	protected static readonly Point[] PointTable50;

	protected static readonly ushort[] IndexTable28;

	protected static readonly Point[] PointTable51;

	protected static readonly Mapping Mapping30;

	protected static readonly Point[] PointTable52;

	protected static readonly ushort[] IndexTable29;

	protected static readonly LayoutTypes.CellSet[] CellSetTable19;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable28;

	protected static readonly Point[] PointTable53;

	/// <summary>
	/// The only static readonly field marked internal instead of protected, so any code in the
	/// assembly can read it without deriving from this class; the readonly rules above still apply.
	/// </summary>
	internal static readonly Mapping Mapping31;

	protected static readonly Point[] PointTable54;

	protected static readonly ushort[] IndexTable30;

	protected static readonly LayoutTypes.CellSet[] CellSetTable20;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable29;

	protected static readonly Point[] PointTable55;

	protected static readonly Mapping Mapping32;

	protected static readonly Point[] PointTable56;

	protected static readonly ushort[] IndexTable31;

	protected static readonly LayoutTypes.CellSet[] CellSetTable21;

	protected static readonly int[] IntTable27;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable30;

	protected static readonly Point[] PointTable57;

	protected static readonly Mapping Mapping33;

	protected static readonly Point[] PointTable58;

	protected static readonly ushort[] IndexTable32;

	protected static readonly LayoutTypes.CellSet[] CellSetTable22;

	protected static readonly int[] IntTable28;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable31;

	protected static readonly Point[] PointTable59;

	protected static readonly Mapping Mapping34;

	protected static readonly Point[] PointTable60;

	protected static readonly ushort[] IndexTable33;

	protected static readonly LayoutTypes.CellSet[] CellSetTable23;

	protected static readonly int[] IntTable29;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable32;

	protected static readonly Point[] PointTable61;

	protected static readonly Mapping Mapping35;

	protected static readonly Point[] PointTable62;

	protected static readonly ushort[] IndexTable34;

	protected static readonly LayoutTypes.CellSet[] CellSetTable24;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable33;

	protected static readonly Mapping Mapping36;

	protected static readonly Point[] PointTable63;

	protected static readonly ushort[] IndexTable35;

	protected static readonly LayoutTypes.CellSet[] CellSetTable25;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable34;

	protected static readonly Mapping Mapping37;

	protected static readonly Point[] PointTable64;

	protected static readonly ushort[] IndexTable36;

	protected static readonly LayoutTypes.CellSet[] CellSetTable26;

	protected static readonly int[] IntTable30;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable35;

	protected static readonly Mapping Mapping38;

	protected static readonly Point[] PointTable65;

	protected static readonly ushort[] IndexTable37;

	protected static readonly LayoutTypes.CellSet[] CellSetTable27;

	/// <summary>
	/// Declared ahead of its bounds table, unlike the earlier runs, but declaration order changes
	/// nothing here unless initializers come to depend on one another.
	/// </summary>
	protected static readonly Mapping Mapping39;

	protected static readonly LayoutTypes.Bounds[] FrameSetTable36;

	protected static readonly Point[] PointTable66;

	protected static readonly ushort[] IndexTable38;

	protected static readonly LayoutTypes.CellSet[] CellSetTable28;

	protected static readonly Mapping Mapping40;

	protected static readonly Point[] PointTable67;

	protected static readonly ushort[] IndexTable39;

	protected static readonly LayoutTypes.CellSet[] CellSetTable29;

	protected static readonly Mapping Mapping41;

	protected static readonly Point[] PointTable68;

	protected static readonly ushort[] IndexTable40;

	protected static readonly LayoutTypes.CellSet[] CellSetTable30;

	protected static readonly Mapping Mapping42;

	protected static readonly Point[] PointTable69;

	protected static readonly ushort[] IndexTable41;

	protected static readonly LayoutTypes.CellSet[] CellSetTable31;

	protected static readonly Mapping Mapping43;

	protected static readonly Point[] PointTable70;

	protected static readonly Mapping Mapping44;

	protected static readonly Point[] PointTable71;

	protected static readonly ushort[] IndexTable42;

	protected static readonly LayoutTypes.CellSet[] CellSetTable32;

	protected static readonly Mapping Mapping45;

	protected static readonly Point[] PointTable72;

	protected static readonly Mapping Mapping46;

	protected static readonly Point[] PointTable73;

	protected static readonly ushort[] IndexTable43;

	protected static readonly LayoutTypes.CellSet[] CellSetTable33;

	protected static readonly Mapping Mapping47;

	protected static readonly Point[] PointTable74;

	protected static readonly ushort[] IndexTable44;

	protected static readonly LayoutTypes.CellSet[] CellSetTable34;

	protected static readonly Mapping Mapping48;

	protected static readonly Point[] PointTable75;

	protected static readonly ushort[] IndexTable45;

	protected static readonly LayoutTypes.CellSet[] CellSetTable35;

	protected static readonly Mapping Mapping49;

	protected static readonly Point[] PointTable76;

	protected static readonly ushort[] IndexTable46;

	protected static readonly LayoutTypes.CellSet[] CellSetTable36;

	/// <summary>
	/// The last static table; like the rest it holds null until an initializer or a static
	/// constructor assigns it.
	/// </summary>
	protected static readonly Mapping Mapping50;

	/// <summary>
	/// Sets nothing, so every array field of a new instance is null and FirstValue and SecondValue
	/// are 0; callers must assign the arrays before indexing them, or the first access throws a
	/// NullReferenceException. Being public on an internal class, it can be called only from inside
	/// the assembly.
	/// </summary>
	public LayoutTypes()
	{
	}
}
