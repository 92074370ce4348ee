/*
 * Builds one fixed ShapeGeometry3 with a single adjustable value: one ShapeAdjust starting at
 * 25000, eleven formula terms, six guide definitions, one adjust entry, four paths and two value
 * pairs. Every path coordinate is a negative reference number rather than a literal grid value.
 * Each path passes 0, 0 where GeometryFactoryA passes 21600, 21600.
 */
using Spire.Presentation;
using Collections = Spire.Presentation.Collections;

/// <summary>
/// Holds no state; each BuildGeometry call allocates its own arrays and objects, so callers can
/// change the result without affecting other calls.
/// </summary>
internal class GeometryFactoryB
{
    #region 方法
    /// <summary>
    /// The adjust entry lists 0 and 100000 alongside 27273042316901, the same value the first
    /// formula term uses with 100000. The starting adjust value of 25000 lies between those two
    /// bounds.
    /// </summary>
    public static ShapeGeometry3 BuildGeometry()
    {
        // The adjust entry's last two values repeat the first value pair (-27273042329608,
        // -27273042329613), so they move together when edited. The last three formula terms reuse
        // GeometryFactoryA's pattern of 3/4, 1/2 and 1/4 with the flag true. The first three paths
        // each pair five commands with four coordinate pairs. The fourth pairs twelve commands
        // with eleven pairs: six, three and two after each ᜁ, with ᜀ taking none. Any added
        // command needs its matching pair.
        return new ShapeGeometry3(new ShapeAdjust[]
        {
            new ShapeAdjust(Collections.TextLineFormatCollection.b("薴蔶蘸蔺蠼菾苀苂蓄", 0), 25000)
        }, new FormulaTerm[] {
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙞捠㭢榤㯦桨漪測氮洰渲渴", 0), EffectKind.ᜋ, 0, 27273042316901, 100000, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙜洞⽠洢⁤桦∨", 0), EffectKind.ᜆ, -27273042329604, -27273042329612, 100000, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙜㹞㹠㹢Ɽⱦⱨ⍪㽬㽮㽰猲瘴漶游户", 0), EffectKind.ᜌ, -27273042329611, 0, -27273042329613, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙜㹞㹠㹢Ɽⱦⱨ", 0), EffectKind.ᜆ, -27273042329614, 1, 2, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙜㹞㹠㹢Ɽⱦⱨ⍪㩬㩮㩰猲瘴漶游乚", 0), EffectKind.ᜇ, -27273042329613, -27273042329611, 2, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙜㹞㹠㹢Ɽⱦⱨ⍪㽬㽮㽰猲瘴漶游户", 0), EffectKind.ᜌ, -27273042329610, 0, -27273042329613, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙜㹞㹠㹢Ɽⱦⱨ", 0), EffectKind.ᜆ, -27273042329617, 1, 2, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙜㹞㹠㹢Ɽⱦⱨ⍪㩬㩮㩰猲瘴漶游乚", 0), EffectKind.ᜇ, -27273042329613, -27273042329610, 2, false),
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙜㹞㹠㹢Ɽⱦⱨ⍪㽬㽮㽰猲瘴漶游户", 0), EffectKind.ᜆ, -27273042329601, 3, 4, true),
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙜㹞㹠㹢Ɽⱦⱨ⍪㩬㩮㩰猲瘴漶游乚", 0), EffectKind.ᜆ, -27273042329601, 1, 2, true),
            new FormulaTerm(Collections.TextLineFormatCollection.b("が㇜㙜㹞㹠㹢Ɽⱦⱨ⍪㽬㽮㽰猲瘴漶游户", 0), EffectKind.ᜆ, -27273042329601, 1, 4, true)
        }, new ShapeGeometry3.GuideDefinition[] {
            new ShapeGeometry3.GuideDefinition(-27273042329619, -27273042329609, -27273042329620),
            new ShapeGeometry3.GuideDefinition(-27273042329618, -27273042329613, -27273042329620),
            new ShapeGeometry3.GuideDefinition(-27273042329608, -27273042329616, -27273042329621),
            new ShapeGeometry3.GuideDefinition(-27273042329618, -27273042329611, -27273042329622),
            new ShapeGeometry3.GuideDefinition(-27273042329617, -27273042329616, 0),
            new ShapeGeometry3.GuideDefinition(-27273042329610, -27273042329615, 0)
        }, new ShapeGeometry3.AdjustEntry[] {
            new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901,
                    0, 100000, -27273042329608, -27273042329613)
        }, new spr᳒[]{
            new spr᳒(new PathCommand[]{PathCommand.ᜁ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜀ},
                new long[]{
                    -27273042329608, -27273042329613, 
                    -27273042329617, -27273042329613,
                    -27273042329617, -27273042329611,
                    -27273042329608, -27273042329611}, 
                    0, 0, sprⱺ.ᜁ, false, false),
            new spr᳒(new PathCommand[]{PathCommand.ᜁ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜀ},
                new long[]{
                    -27273042329617, -27273042329613, 
                    -27273042329610, -27273042329609,
                    -27273042329610, -27273042329614,
                    -27273042329617, -27273042329611}, 
                    0, 0, sprⱺ.ᜅ, false, false),
            new spr᳒(new PathCommand[]{PathCommand.ᜁ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜀ},  
                new long[] {
                    -27273042329608, -27273042329613, 
                    -27273042329613, -27273042329609, 
                    -27273042329610, -27273042329609, 
                    -27273042329617, -27273042329613
                }, 0, 0, sprⱺ.ᜃ, false, false),
            new spr᳒(new PathCommand[]{PathCommand.ᜁ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜂ,
                        PathCommand.ᜀ, PathCommand.ᜁ, PathCommand.ᜂ, PathCommand.ᜂ, PathCommand.ᜁ, PathCommand.ᜂ},
                    new long[] {
                            -27273042329608, -27273042329613, 
                            -27273042329613, -27273042329609,
                            -27273042329610, -27273042329609,
                            -27273042329610, -27273042329614,
                            -27273042329617, -27273042329611,
                            -27273042329608, -27273042329611,
                            -27273042329608, -27273042329613,
                            -27273042329617, -27273042329613,
                            -27273042329610, -27273042329609,
                            -27273042329617, -27273042329613,
                            -27273042329617, -27273042329611}, 0, 0, sprⱺ.ᜀ, true, false)
        }, new ShapeGeometry3.ValuePair(-27273042329608, -27273042329613),
        new ShapeGeometry3.ValuePair(-27273042329617, -27273042329611));
    }
    #endregion
}
