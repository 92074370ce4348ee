/*
 * Builds a new ShapeGeometry3 on every call from fixed literal tables: two adjust handles with
 * defaults, a chain of formula terms, guide definitions, two adjust entries, one path and two
 * closing value pairs. Nothing is cached or kept between calls. Every shape name comes from
 * TextLineFormatCollection.b with an empty string and num. The positive codes 27273042316901 and
 * 27273042316902 each appear in exactly one Pin term and one adjust entry, and the entry repeats
 * that term's bounds. The negative long operands are passed through as written and never computed
 * here.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Holds no state; Build is its only member, so it needs no setup before a call.
/// </summary>
internal class LeftRightArrowGeometry
{
    /// <summary>
    /// The argument lengths are 2 adjusts, 15 formula terms, 6 guide definitions, 2 adjust entries
    /// and 1 path, followed by two ValuePair arguments. All arrays are allocated inside this call,
    /// so nothing built here is reused by a later call.
    /// </summary>
    public static ShapeGeometry3 Build() {
        {
            // num is the only value besides the empty string given to each name call in this
            // method.
            int num = 7;
            // Both adjusts default to 50000. Only the last four formula terms set the final flag
            // true; all four are MultiplyDivide with literal second and third operands 1,2 then
            // 1,4 then 1,2 then 3,4. In the adjust entries, the first leaves its first three slots
            // at long.MaxValue and fills the next three with 27273042316901, 0 and 100000, the
            // same bounds as the first Pin term. The second does the reverse with the second Pin's
            // bounds. The path holds ᜁ, nine ᜂ and a default entry, with 20 values giving ten
            // pairs, one per command before the default.
            return new ShapeGeometry3(new ShapeAdjust[]
            {
                new ShapeAdjust(TextLineFormatCollection.b("", num), 50000L),
                new ShapeAdjust(TextLineFormatCollection.b("", num), 50000L)
            }, new FormulaTerm[]
            {
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, 50000L, -27273042329602L, -27273042329604L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.Pin, 0L, 27273042316901L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329615L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329603L, -27273042329613L, 200000L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329617L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329607L, -27273042329617L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329618L, -27273042329615L, -27273042329623L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329615L, 0L, -27273042329620L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329616L, -27273042329620L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            }, new ShapeGeometry3.GuideDefinition[]
            {
                new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L),
                new ShapeGeometry3.GuideDefinition(-27273042329616L, -27273042329611L, -27273042329624L),
                new ShapeGeometry3.GuideDefinition(-27273042329615L, -27273042329611L, -27273042329624L),
                new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329625L),
                new ShapeGeometry3.GuideDefinition(-27273042329615L, -27273042329609L, -27273042329626L),
                new ShapeGeometry3.GuideDefinition(-27273042329616L, -27273042329609L, -27273042329626L),
            }, new ShapeGeometry3.AdjustEntry[]
            {
                new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329616L, -27273042329618L),
                new ShapeGeometry3.AdjustEntry(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329609L),
            }, new spr᳒[1]
              {
                  new spr᳒(new PathCommand[11]
                  {
                      PathCommand.ᜁ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      default(PathCommand)
                  }, new long[]
                  {
                      -27273042329608L, -27273042329607L, -27273042329615L, -27273042329609L, -27273042329615L, -27273042329618L, -27273042329616L, -27273042329618L, -27273042329616L, -27273042329609L,
                      -27273042329610L, -27273042329607L, -27273042329616L, -27273042329611L, -27273042329616L, -27273042329619L, -27273042329615L, -27273042329619L, -27273042329615L, -27273042329611L
                  }, 0L, 0L, sprⱺ.Normal, true, true),
              }, new ShapeGeometry3.ValuePair(-27273042329621L, -27273042329618L), new ShapeGeometry3.ValuePair(-27273042329622L, -27273042329619L));
        }
    }
}
