/*
 * Builds a fresh ShapeGeometry3 on every call from fixed literal tables, in the same layout as the
 * left-right builder: three adjust handles, a longer chain of formula terms, guide definitions,
 * three adjust entries, one path and two closing value pairs. Every shape name comes from
 * TextLineFormatCollection.b with an empty string and num. The three positive codes
 * 27273042316901, 27273042316902 and 27273042316903 each appear in exactly one Pin term and one
 * adjust entry. In each case the entry's bounds equal the term's: 0 to 50000, and 0 to
 * -27273042329613 and -27273042329616. The negative long operands are passed through as written
 * and never computed here.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Holds no state; Build is its only member, so it can be called without setup or instance.
/// </summary>
internal class QuadArrowGeometry
{
    /// <summary>
    /// The argument lengths are 3 adjusts, 24 formula terms, 4 guide definitions, 3 adjust entries
    /// and 1 path of 25 commands with 48 coordinate values, followed by two ValuePair arguments.
    /// Every array and object is allocated inside this call, so changing one result leaves later
    /// results untouched.
    /// </summary>
    public static ShapeGeometry3 Build() {
        {
            // num is 10 here, against 7 in the left-right builder. It is the only value besides
            // the empty string passed to each name call in this method.
            int num = 10;
            // All three adjusts default to 22500. Of the 24 formula terms, only the last three set
            // the final flag true; all three are MultiplyDivide on -27273042329601 with literal
            // operands 3,4 then 1,2 then 1,4. The first two adjust entries fill their first group
            // of three slots and leave the second at long.MaxValue; the third entry does the
            // reverse. Each entry's code and bounds match one Pin term: entry one matches the
            // third term, entry two the first and entry three the sixth. The path holds ᜁ, 23 ᜂ
            // and a default entry, with 48 values giving 24 pairs, one per command before the
            // default.
            return new ShapeGeometry3(new ShapeAdjust[]
            {
                new ShapeAdjust(TextLineFormatCollection.b("", num), 22500L),
                new ShapeAdjust(TextLineFormatCollection.b("", num), 22500L),
                new ShapeAdjust(TextLineFormatCollection.b("", num), 22500L)
            }, new FormulaTerm[]
            {
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.Pin, 0L, 27273042316902L, 50000L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329612L, 2L, 1L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.Pin, 0L, 27273042316901L, -27273042329613L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, 100000L, 0L, -27273042329613L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329615L, 1L, 2L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.Pin, 0L, 27273042316903L, -27273042329616L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329604L, -27273042329617L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329619L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329606L, -27273042329619L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 200000L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329622L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329606L, -27273042329622L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329618L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329619L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329607L, -27273042329619L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329622L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329607L, -27273042329622L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329618L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329622L, -27273042329618L, -27273042329619L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329631L, false),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(TextLineFormatCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            }, new ShapeGeometry3.GuideDefinition[]
            {
                new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329633L),
                new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329634L),
                new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329635L),
                new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L),
            }, new ShapeGeometry3.AdjustEntry[]
            {
                new ShapeGeometry3.AdjustEntry(false, 27273042316901L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329623L, -27273042329618L),
                new ShapeGeometry3.AdjustEntry(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L),
                new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329616L, -27273042329610L, -27273042329618L),
            }, new spr᳒[1]
              {
                  new spr᳒(new PathCommand[25]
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
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
                      PathCommand.ᜂ,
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
                      -27273042329608L, -27273042329607L, -27273042329618L, -27273042329626L, -27273042329618L, -27273042329628L, -27273042329623L, -27273042329628L, -27273042329623L, -27273042329618L, -27273042329620L, -27273042329618L, -27273042329606L, -27273042329609L, -27273042329621L, -27273042329618L,
                      -27273042329624L, -27273042329618L, -27273042329624L, -27273042329628L, -27273042329625L, -27273042329628L, -27273042329625L, -27273042329626L, -27273042329610L, -27273042329607L, -27273042329625L, -27273042329627L, -27273042329625L, -27273042329629L, -27273042329624L, -27273042329629L,
                      -27273042329624L, -27273042329630L, -27273042329621L, -27273042329630L, -27273042329606L, -27273042329611L, -27273042329620L, -27273042329630L, -27273042329623L, -27273042329630L, -27273042329623L, -27273042329629L, -27273042329618L, -27273042329629L, -27273042329618L, -27273042329627L
                  }, 0L, 0L, sprⱺ.Normal, true, true),
              }, new ShapeGeometry3.ValuePair(-27273042329631L, -27273042329628L), new ShapeGeometry3.ValuePair(-27273042329632L, -27273042329629L));
        }
    }
}
