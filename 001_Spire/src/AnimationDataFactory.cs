/*
 * Builds one AnimationEffectTables from literal data: two ShapeAdjust entries, 47 FormulaTerm
 * entries, three AdjustRecord entries, two BlockEntry entries, two AnimationTrack entries and two
 * AdjustGuide pairs, passed to the constructor in that order. Every call allocates new arrays, so
 * results from separate calls share no array instances, and nothing is cached or read from
 * outside. Each named entry gets its name from AnimationEffectCollection.b with the same
 * arguments. The long constants pass through unchanged, so what each value means is decided by the
 * code that reads AnimationEffectTables.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class AnimationDataFactory
{
    public static AnimationEffectTables BuildAnimationData()
    {
        // The two entries differ only in their long argument, 16200000 and 0.
        ShapeAdjust[] list1 = new ShapeAdjust[2]
        {
            new ShapeAdjust(AnimationEffectCollection.b("", 0), 16200000L),
            new ShapeAdjust(AnimationEffectCollection.b("", 0), 0L)
        };
        // The declared length must equal the number of initializers or the code will not compile,
        // so adding or removing a term means changing 47 as well. EffectKind values are cast from
        // integers, so a number without a named member still compiles and is stored as is. Only
        // the last five terms use EffectKind 0 and pass true as the final argument; the rest pass
        // false.
        FormulaTerm[] list2 = new FormulaTerm[47]
        {
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0xB, 0L, 27273042316901L, 21599999L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0xB, 0L, 27273042316902L, 21599999L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329613L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329614L, 21600000L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)3, -27273042329614L, -27273042329614L, -27273042329615L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0xD, -27273042329654L, -27273042329612L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)7, -27273042329655L, -27273042329612L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)6, -27273042329654L, -27273042329618L, -27273042329617L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0xC, -27273042329655L, -27273042329618L, -27273042329617L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0xD, -27273042329654L, -27273042329613L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)7, -27273042329655L, -27273042329613L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)6, -27273042329654L, -27273042329622L, -27273042329621L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0xC, -27273042329655L, -27273042329622L, -27273042329621L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329606L, -27273042329619L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329607L, -27273042329620L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329606L, -27273042329623L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329607L, -27273042329624L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, 21600000L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329616L, 0L, -27273042329629L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)8, -27273042329625L, -27273042329627L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)3, -27273042329630L,
                -27273042329610L, -27273042329631L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329656L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, 27000000L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)3, -27273042329633L, -27273042329633L,
                -27273042329634L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329616L, 0L, -27273042329635L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)8, -27273042329626L, -27273042329628L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)3, -27273042329636L,
                -27273042329611L, -27273042329637L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329657L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, 32400000L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)3, -27273042329639L, -27273042329639L,
                -27273042329640L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329616L, 0L, -27273042329641L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)9, -27273042329625L, -27273042329627L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)3, -27273042329642L,
                -27273042329608L, -27273042329643L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329658L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, 37800000L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)3, -27273042329645L, -27273042329645L,
                -27273042329646L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329616L, 0L, -27273042329647L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)9, -27273042329626L, -27273042329628L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)3, -27273042329648L,
                -27273042329609L, -27273042329649L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329612L, 0L, -27273042329656L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)1, -27273042329613L, -27273042329656L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)2, -27273042329651L, -27273042329652L, 2L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0, -27273042329602L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0, -27273042329603L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", 0), (EffectKind)0, -27273042329601L, 3L, 4L, true)
        };
        // The constants here recur in list2, list4 and the track value arrays. Nothing in this
        // method checks that the copies agree, so an edit in one table is not carried to the
        // others.
        AnimationEffectTables.AdjustRecord[] list3 = new AnimationEffectTables.AdjustRecord[3]
        {
            new AnimationEffectTables.AdjustRecord(-27273042329625L, -27273042329626L, -27273042329651L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329607L, -27273042329653L),
            new AnimationEffectTables.AdjustRecord(-27273042329627L, -27273042329628L, -27273042329652L)
        };
        // Both entries pass true and long.MaxValue three times, then differ only in their fifth
        // argument and their last two.
        AnimationEffectTables.BlockEntry[] list4 = new AnimationEffectTables.BlockEntry[2]
        {
            new AnimationEffectTables.BlockEntry(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 21599999L, -27273042329625L, -27273042329626L),
            new AnimationEffectTables.BlockEntry(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, 21599999L, -27273042329627L, -27273042329628L)
        };

        // array and array2 refer to this same array object, so the two assignments below fill
        // list5 before it is passed to the constructor.
        AnimationTrack[] list5 = new AnimationTrack[2];
        AnimationTrack[] array = list5;
        int num = 0;
        // default(ConnectorType) is the enum value zero, whichever member that is, and it fills
        // the fourth slot.
        ConnectorType[] list6 = new ConnectorType[4]
        {
            ConnectorType.MoveTo,
            ConnectorType.LineTo,
            ConnectorType.ArcTo,
            default(ConnectorType)
        };
        // The first track pairs four commands with eight values, uses CodeKind 1 and passes false
        // for both trailing flags. This call does not check the value count against the command
        // count.
        array[num] = new AnimationTrack(list6, new long[8]
        {
            -27273042329625L,
            -27273042329626L,
            -27273042329654L,
            -27273042329655L,
            -27273042329612L,
            -27273042329616L,
            -27273042329606L,
            -27273042329607L
        }, 0L, 0L, (CodeKind)1, false, false);
        AnimationTrack[] array2 = list5;
        int num2 = 1;
        // The second command list goes through an ArrayList: ToArray(typeof(ConnectorType))
        // returns an Array whose runtime type is ConnectorType[], which lets the cast succeed and
        // gives MoveTo then LineTo. The capacity 2 only sizes the initial buffer.
        ArrayList list7 = new ArrayList(2);
        list7.Add(ConnectorType.MoveTo);
        list7.Add(ConnectorType.LineTo);
        var command = (ConnectorType[])list7.ToArray(typeof(ConnectorType));

        // The second track takes the first six values of the first track in the same order, uses
        // CodeKind 0 and sets both trailing flags true.
        array2[num2] = new AnimationTrack(command, new long[6]
		{
			-27273042329625L,
			-27273042329626L,
			-27273042329654L,
			-27273042329655L,
			-27273042329612L,
			-27273042329616L
		}, 0L, 0L, (CodeKind)0, true, true);

        // The two AdjustGuide arguments are positional, so swapping them changes which pair the
        // tables receive first.
        return new AnimationEffectTables(
            list1,
            list2,
            list3,
            list4,
            list5,
            new AnimationEffectTables.AdjustGuide(-27273042329644L, -27273042329650L),
            new AnimationEffectTables.AdjustGuide(-27273042329632L, -27273042329638L));
    }
}
