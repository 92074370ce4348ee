/*
 * Builds a single fixed table set entirely from literals, with no input and no shared state.
 * BuildPreset fills arrays of formula terms, adjust records and four tracks, then passes them with
 * two guides to the AnimationEffectTables constructor. The same large negative long values recur
 * across the terms, records, track coordinates and guides. Editing one occurrence therefore breaks
 * any match with its twins elsewhere in this method.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class MovieButtonGeometry
{
    /// <summary>
    /// Nothing is cached: every call allocates all 44 terms, four records and four tracks again.
    /// Objects returned by separate calls therefore never share these arrays.
    /// </summary>
    public static AnimationEffectTables BuildPreset()
    {
        // The first constructor slot gets an empty array rather than null, unlike the fourth
        // argument in the return statement.
        Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[0];
        // All 44 terms share the same first argument. Terms 0 and 5 are kind 0 on one value, with
        // 3, 8 and 3, 4. Terms 1 to 4 are kind 1 and pair the values ending 607 or 606 with the
        // one ending 612 and 0, in both orders. Terms 6 to 22 are kind 0 on one shared value, with
        // 21600 last and middle numbers from 1455 to 20595, not in sorted order. Terms 23 to 30
        // are kind 1 on the value ending 615, and 31 to 40 are kind 1 on the value ending 613. In
        // both runs the second value drops by one per term. Terms 41 to 43 are kind 0 with 1, 4,
        // then 1, 2, then 3, 4, and they alone have the flag set to true.
        FormulaTerm[] terms = new FormulaTerm[]
        {
            new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329604L, 3L, 8L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329607L, 0L, -27273042329612L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329607L, -27273042329612L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329606L, 0L, -27273042329612L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329606L, -27273042329612L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329604L, 3L, 4L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 1455L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 1905L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 2325L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 16155L, 21600L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 17010L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 19335L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 19725L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 20595L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 5280L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 5730L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 6630L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 7492L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 9067L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 9555L, 21600L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 13342L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 14580L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329617L, 15592L, 21600L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329615L, -27273042329618L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329615L, -27273042329619L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329615L, -27273042329620L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329615L, -27273042329621L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329615L, -27273042329622L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329615L, -27273042329623L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329615L, -27273042329624L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329615L, -27273042329625L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329613L, -27273042329626L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329613L, -27273042329627L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329613L, -27273042329628L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329613L, -27273042329629L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329613L, -27273042329630L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329613L, -27273042329631L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329613L, -27273042329632L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329613L, -27273042329633L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329613L, -27273042329634L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)1, -27273042329613L, -27273042329635L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329601L, 1L, 4L, true), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329601L, 1L, 2L, true), new FormulaTerm(AnimationEffectCollection.b("", 6), (EffectKind)0, -27273042329601L, 3L, 4L, true)
        };
        // There are four records of three longs each, and only the first ends in 0. The values
        // ending 606 and 607 also occur in terms 1 to 4, and those ending 608 to 611 are the
        // corner values of tracks 0 and 3.
        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[]
        {
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L), new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329653L), new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329654L), new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329655L)
        };
        // Each track takes a connector array, a long array, two zero longs, a CodeKind and two
        // flags. In all four tracks the long array holds exactly two values per non-zero connector
        // entry, and the 0 entries take none.
        AnimationTrack[] tracks = new AnimationTrack[4];
        // There are 25 entries, and the fifth and last are 0. The first part is a 1 followed by
        // three 2s, giving 4 pairs that match track 3 exactly. The second part is a 1 followed by
        // eighteen 2s, giving 19 pairs that match track 1 exactly. Traced: 4 + 19 = 23 pairs,
        // which is 46 longs. This is the only track with CodeKind 1.
        tracks[0] = new AnimationTrack(new ConnectorType[]
        {
            (ConnectorType)1,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)0,
            (ConnectorType)1,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)0
        }, new long[]
        {
            -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L, -27273042329615L, -27273042329643L,
            -27273042329615L, -27273042329648L, -27273042329635L, -27273042329648L, -27273042329636L, -27273042329647L, -27273042329637L, -27273042329647L, -27273042329637L, -27273042329651L,
            -27273042329639L, -27273042329651L, -27273042329639L, -27273042329649L, -27273042329640L, -27273042329649L, -27273042329642L, -27273042329650L, -27273042329616L, -27273042329650L,
            -27273042329616L, -27273042329645L, -27273042329642L, -27273042329645L, -27273042329641L, -27273042329646L, -27273042329639L, -27273042329646L, -27273042329639L, -27273042329645L,
            -27273042329638L, -27273042329644L, -27273042329636L, -27273042329644L, -27273042329635L, -27273042329643L
        }, 0L, 0L, (CodeKind)1, false, false);
        // There are 20 entries: one 1, eighteen 2s and a closing 0, so 19 pairs make 38 longs.
        // These pairs repeat the second part of track 0 in the same order. CodeKind is 4 and both
        // flags are false.
        tracks[1] = new AnimationTrack(new ConnectorType[]
        {
            (ConnectorType)1,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)0
        }, new long[]
        {
            -27273042329615L, -27273042329643L, -27273042329615L, -27273042329648L, -27273042329635L, -27273042329648L, -27273042329636L, -27273042329647L, -27273042329637L, -27273042329647L,
            -27273042329637L, -27273042329651L, -27273042329639L, -27273042329651L, -27273042329639L, -27273042329649L, -27273042329640L, -27273042329649L, -27273042329642L, -27273042329650L,
            -27273042329616L, -27273042329650L, -27273042329616L, -27273042329645L, -27273042329642L, -27273042329645L, -27273042329641L, -27273042329646L, -27273042329639L, -27273042329646L,
            -27273042329639L, -27273042329645L, -27273042329638L, -27273042329644L, -27273042329636L, -27273042329644L, -27273042329635L, -27273042329643L
        }, 0L, 0L, (CodeKind)4, false, false);
        // It uses the same 19 pairs as track 1 and starts from the same first pair, then visits
        // the rest in reverse. For example, track 1's second pair (values ending 615 and 648) is
        // this track's last pair. CodeKind is 0, the first flag is true and the second is false.
        tracks[2] = new AnimationTrack(new ConnectorType[]
        {
            (ConnectorType)1,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)0
        }, new long[]
        {
            -27273042329615L, -27273042329643L, -27273042329635L, -27273042329643L, -27273042329636L, -27273042329644L, -27273042329638L, -27273042329644L, -27273042329639L, -27273042329645L,
            -27273042329639L, -27273042329646L, -27273042329641L, -27273042329646L, -27273042329642L, -27273042329645L, -27273042329616L, -27273042329645L, -27273042329616L, -27273042329650L,
            -27273042329642L, -27273042329650L, -27273042329640L, -27273042329649L, -27273042329639L, -27273042329649L, -27273042329639L, -27273042329651L, -27273042329637L, -27273042329651L,
            -27273042329637L, -27273042329647L, -27273042329636L, -27273042329647L, -27273042329635L, -27273042329648L, -27273042329615L, -27273042329648L
        }, 0L, 0L, (CodeKind)0, true, false);
        // There are five entries, giving four pairs and 8 longs, identical to the opening part of
        // track 0. This is the only track whose second flag is true.
        tracks[3] = new AnimationTrack(new ConnectorType[]
        {
            (ConnectorType)1,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)2,
            (ConnectorType)0
        }, new long[]
        {
            -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L
        }, 0L, 0L, (CodeKind)0, true, true);
        // The fourth argument is null while the other table arguments are arrays. The two guides
        // reuse the first and third pairs of track 3: the values ending 608 and 609, then those
        // ending 610 and 611.
        return new AnimationEffectTables(adjusts, terms, records, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
    }
}
