/*
 * Builds one fixed geometry description as a ShapeGeometry3 entirely from literal tables: one
 * ShapeAdjust, seven FormulaTerm entries, eight GuideDefinition entries, one AdjustEntry, six spr᳒
 * entries and two ValuePair values. Nothing is computed, looked up or cached; the tables are
 * written in the positional order the ShapeGeometry3 constructor takes, so moving a block shifts
 * every later argument. The class holds no state, so calls need no particular order.
 */
using Spire.Presentation;

/// <summary>
/// Contains only the static factory below and no fields, so it is used through
/// GeometryPresetB.CreatePresetB() rather than through an instance.
/// </summary>
internal class GeometryPresetB
{

    /// <summary>
    /// Every call allocates a new ShapeGeometry3 and new arrays rather than handing back a shared
    /// instance. The large negative and positive longs are passed through exactly as written; this
    /// method neither checks nor converts them, so a mistyped value is not caught here.
    /// </summary>
    public static ShapeGeometry3 CreatePresetB()
    {

        // The ShapeAdjust starts at 12500, which lies between the 0 and 50000 given to the
        // AdjustEntry. The value 27273042316901 appears both as the third argument of the first
        // FormulaTerm and as the second argument of the AdjustEntry, so editing one without the
        // other breaks the match between them. The first four FormulaTerms pass false as their
        // last flag and the last three pass true; those three share one first operand and differ
        // only in the pairs 1,4 then 1,2 then 3,4. The first five spr᳒ entries each pair a
        // five-item spr᱑ array ending in default with eight longs and use the distinct bytes 1, 3,
        // 5, 2 and 4. The sixth has eighteen spr᱑ items with thirty-two longs and is the only one
        // using byte 0 with true as its next argument.
        return new ShapeGeometry3(new ShapeAdjust[]

		{

			new ShapeAdjust("", 12500)

		},

		new FormulaTerm[]

		{

			new FormulaTerm("", (EffectKind)(byte)11 , 0, 27273042316901, 50000, false ),

			new FormulaTerm("", (EffectKind)(byte)0 , -27273042329604, -27273042329612, 100000, false ),

			new FormulaTerm("", (EffectKind)(byte)1 , -27273042329610, 0, -27273042329613, false ),

			new FormulaTerm("", (EffectKind)(byte)1 , -27273042329611, 0, -27273042329613, false ),

			new FormulaTerm("", (EffectKind)(byte)0 , -27273042329601, 1, 4, true ),

			new FormulaTerm("", (EffectKind)(byte)0 , -27273042329601, 1, 2, true ),

			new FormulaTerm("", (EffectKind)(byte)0 , -27273042329601, 3, 4, true )

		},

		new ShapeGeometry3.GuideDefinition[]

		{

			new ShapeGeometry3.GuideDefinition(-27273042329610, -27273042329607, 0 ),

			new ShapeGeometry3.GuideDefinition(-27273042329614, -27273042329607, 0 ),

			new ShapeGeometry3.GuideDefinition(-27273042329606, -27273042329611, -27273042329616 ),

			new ShapeGeometry3.GuideDefinition(-27273042329606, -27273042329615, -27273042329616 ),

			new ShapeGeometry3.GuideDefinition(-27273042329608, -27273042329607, -27273042329617 ),

			new ShapeGeometry3.GuideDefinition(-27273042329613, -27273042329607, -27273042329617 ),

			new ShapeGeometry3.GuideDefinition(-27273042329606, -27273042329609, -27273042329618 ),

			new ShapeGeometry3.GuideDefinition(-27273042329606, -27273042329613, -27273042329618 )

		},

		new ShapeGeometry3.AdjustEntry[]

		{

			new ShapeGeometry3.AdjustEntry(
				false,
				27273042316901,
				0,
				50000,
				long.MaxValue,
				long.MaxValue,
				long.MaxValue,
				-27273042329613,
				-27273042329609
			)

		},


		new spr᳒[]

		{

			new spr᳒(
                    new spr᱑[]
                {
                    spr᱑.ᜁ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    default(spr᱑)
                }, new long[] {
					-27273042329613 , -27273042329613 , -27273042329614,
					-27273042329613 , -27273042329614 , -27273042329615,
					-27273042329613 , -27273042329615}, 0, 0,
					(sprⱺ)(byte)1, false, false),

			new spr᳒(
                    new spr᱑[]
                {
                    spr᱑.ᜁ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    default(spr᱑)
                }, new long[]{
					-27273042329608 , -27273042329609 , -27273042329610 ,
					-27273042329609 , -27273042329614 , -27273042329613 ,
					-27273042329613 , -27273042329613}, 0, 0,
					(sprⱺ)(byte)3,  false,  false),

			new spr᳒(
                    new spr᱑[]
                {
                    spr᱑.ᜁ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    default(spr᱑)
                }, new long[] {
					-27273042329608 , -27273042329611 , -27273042329613 ,
					-27273042329615 , -27273042329614 , -27273042329615 ,
					-27273042329610 , -27273042329611 }, 0,
					0, (sprⱺ)(byte)5, false, false),

			new spr᳒(
                    new spr᱑[]
                {
                    spr᱑.ᜁ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    default(spr᱑)
                }, new long[] {
					-27273042329608 , -27273042329609 , -27273042329613 ,
					-27273042329613 , -27273042329613 , -27273042329615 ,
					-27273042329608 , -27273042329611}, 0,
					0, (sprⱺ)(byte)2, false, false),

			new spr᳒(
                    new spr᱑[]
                {
                    spr᱑.ᜁ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    default(spr᱑)
                }, new long[] {
					-27273042329610 , -27273042329609 , -27273042329610 ,
					-27273042329611 , -27273042329614 , -27273042329615 ,
					-27273042329614 , -27273042329613}, 0, 0,
					(sprⱺ)(byte)4, false, false),

			new spr᳒(
                    new spr᱑[]
                {
                    spr᱑.ᜁ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    default(spr᱑),
                    spr᱑.ᜁ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    spr᱑.ᜂ,
                    default(spr᱑),
                    spr᱑.ᜁ,
                    spr᱑.ᜂ,
                    spr᱑.ᜁ,
                    spr᱑.ᜂ,
                    spr᱑.ᜁ,
                    spr᱑.ᜂ,
                    spr᱑.ᜁ,
                    spr᱑.ᜂ
                }, new long[] {
					-27273042329608 , -27273042329609 , -27273042329610 ,
					-27273042329609 , -27273042329610 , -27273042329611 ,
					-27273042329608 , -27273042329611 , -27273042329613 ,
					-27273042329613 , -27273042329614 , -27273042329613 ,
					-27273042329614 , -27273042329615 , -27273042329613 ,
					-27273042329615 , -27273042329608 , -27273042329609 ,
					-27273042329613 , -27273042329613 , -27273042329608 ,
					-27273042329611 , -27273042329613 , -27273042329615 ,
					-27273042329610 , -27273042329609 , -27273042329614 ,
					-27273042329613 , -27273042329610 , -27273042329611 ,
					-27273042329614 , -27273042329615
				}, 0, 0,
					(sprⱺ)(byte)0, true, false)

		},
		new ShapeGeometry3.ValuePair(-27273042329613, -27273042329613),
		new ShapeGeometry3.ValuePair(-27273042329614, -27273042329615));

    }

}
