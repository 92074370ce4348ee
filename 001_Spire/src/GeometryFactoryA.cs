/*
 * Builds one fixed ShapeGeometry3 entirely from literal tables: no adjust values, seventeen
 * formula terms, seven guide definitions, a null adjust-entry list, one path on a 21600 by 21600
 * grid, and two value pairs. Nothing is cached, so each call returns new arrays that the caller
 * may change without affecting other calls.
 */
using Spire.Presentation;
using Collections = Spire.Presentation.Collections;

internal class GeometryFactoryA
{
    /// <summary>
    /// Takes no input and keeps no state; GeometryFactoryB builds the same kind of structure but
    /// adds an adjust value, an adjust entry and four paths.
    /// </summary>
    public static ShapeGeometry3 BuildGeometry()
    {
        // The first seven formula terms reference -27273042329602 and the next seven
        // -27273042329603, each with a value over 21600. Their numerators reappear in the path:
        // the first group as x coordinates (8472 in the opening point 8472, 0) and the second as y
        // coordinates (3890 in the last point 0, 3890). The last three terms use 3/4, 1/2 and 1/4
        // with the flag true. The path has twelve commands and eleven coordinate pairs, which fits
        // ᜁ and ᜂ taking one pair each and ᜀ taking none.
        return new ShapeGeometry3(new ShapeAdjust[0], new FormulaTerm[]{
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙞捠㭢榤㯦桨漪測氮洰渲渴欶游⽺痼㹾挀椂㭄匆湈朊氌歎几歐求歚洜《͠爢♤", 11), EffectKind.ᜆ, -27273042329602, 5022, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329602, 8472, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴省㯻◽⛿稁⟃猅ⳇ瀉㧋昍㿏渑⛓樕㻗猙佛", 11), EffectKind.ᜆ, -27273042329602, 8757, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329602, 10012, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴省㯻◽⛿稁∳猅ⳇ瀉㧋昍㿏渑⛓樕㻗猙佛", 11), EffectKind.ᜆ, -27273042329602, 12860, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329602, 13917, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329602, 16577, 21600, false),

            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴省㯻◽⛿稁⟃猅ⳇ瀉㧋昍㿏渑㟓樕㻗猙佛", 11), EffectKind.ᜆ, -27273042329603, 3890, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329603, 6080, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329603, 7437, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴省㯻◽⛿稁∳猅ⳇ瀉㧋昍㿏渑㟓樕㻗猙佛", 11), EffectKind.ᜆ, -27273042329603, 9705, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329603, 12007, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329603, 14277, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329603, 14915, 21600, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329601, 3, 4, true),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329601, 1, 2, true),
            new FormulaTerm(Collections.TextLineFormatCollection.b("笨㣪伪⣮笰㻲⃴猶", 11), EffectKind.ᜆ, -27273042329601, 1, 4, true),
        }, new ShapeGeometry3.GuideDefinition[]{
            new ShapeGeometry3.GuideDefinition(-27273042329613, -27273042329609, -27273042329626),
            new ShapeGeometry3.GuideDefinition(-27273042329608, -27273042329619, -27273042329626),
            new ShapeGeometry3.GuideDefinition(-27273042329612, -27273042329622, -27273042329627),
            new ShapeGeometry3.GuideDefinition(-27273042329615, -27273042329625, -27273042329627),
            new ShapeGeometry3.GuideDefinition(-27273042329610, -27273042329611, -27273042329628),
            new ShapeGeometry3.GuideDefinition(-27273042329618, -27273042329623, 0),
            new ShapeGeometry3.GuideDefinition(-27273042329616, -27273042329620, 0)
        }, null, new spr᳒[]{
            new spr᳒(new PathCommand[]{PathCommand.ᜁ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜂ,
                    PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜂ,
                    PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜀ},
                    new long[] {
                        8472, 0, 
                        12860, 6080, 
                        11050, 6797, 
                        16577, 12007, 
                        14767, 12877, 
                        21600, 21600, 
                        10012, 14915, 
                        12222, 13987, 
                        5022, 9705, 
                        7602, 8382, 
                        0, 3890
                    }, 21600, 21600, sprⱺ.ᜁ, true, true)
        }, new ShapeGeometry3.ValuePair(-27273042329614, -27273042329621),
        new ShapeGeometry3.ValuePair(-27273042329617, -27273042329624));
    }
}
