/*
 * Builds one fixed AnimationEffectTables preset entirely from literal data, returning a new object
 * on each call. It lists formula terms, adjust records, block entries, two tracks, two guides and
 * two shape adjust defaults, then passes them all to a single constructor. Every string argument
 * comes from AnimationEffectCollection.b with 4 as its second argument. The same large negative
 * constants recur across several arrays, but nothing ties these literals together. An edit to one
 * occurrence leaves all the others as they were.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

/// <summary>
/// Holds no state; its only member is the static factory below.
/// </summary>
class EffectPresetLibraryC
	{
	// Methods
	public static AnimationEffectTables CreateEffectPresetC()
	{
		// Eighteen formula terms are listed in order; the last four pass true as their final
		// argument and all earlier ones pass false. Several terms reuse an identical first
		// argument with a different kind and operands, for example the fifth and sixth, so an
		// equal first argument alone does not identify a term.
		FormulaTerm[] inputs = new FormulaTerm[] { 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzp\f\u001cr%flz|y#hne0ydt\u007f]cV$c:@V.a\u0013s\u00127\r", 4), (EffectKind) 11, 0L, 27273042316902L, 0x186a0L, false), 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyy~a%R/5qx{&ll7}R213=\nOt'~", 4), (EffectKind) 1, 0x186a0L, 0L, -27273042329612L, false), new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzssby>-89!\to?)8q08s(v/r/6rlo2ck2j{", 4), (EffectKind) 9, -27273042329613L, -27273042329612L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzon|f(a2rp`cq}~mlkhmhh#(=0&\u007fu5\u007f?;@db", 4), (EffectKind) 0, -27273042329614L, 1L, 2L, false), 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzon|f&h)pr.e|ekgvk\" \"+D#?84h{4/#lbag`", 4), (EffectKind) 0, -27273042329615L, -27273042329603L, -27273042329604L, false), new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzon|f&h)pr.e|ekgvk\" \"+D#?84h{4/#lbag`", 4), (EffectKind) 11, 0L, 27273042316901L, -27273042329616L, false), 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzon|f(a2rp`cq}~mlkhmhh#(=0&\u007fu5\u007f?;@db", 4), (EffectKind) 0, -27273042329604L, -27273042329617L, 0x186a0L, false), 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzon|f)nqp!vlsqe'~)s-heddghgd#%:y*/v{", 4), (EffectKind) 0, -27273042329603L, -27273042329612L, 0x186a0L, false), 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyy~a%R-i<}%>fbctS,ja9o=pc6", 4), (EffectKind) 1, -27273042329619L, -27273042329618L, 0L, false), 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzn#7uup!3$$*'{6vT/&%`gqjvhIV9X)./F{binx'((bOQ", 4), (EffectKind) 7, -27273042329626L, 2700000L, 0L, false), 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzsc{,00s}%-%:g^au#yhxnz|8oB|'0)n<gW;w\u007fpgdtl^{0M{W}oa5)", 4), (EffectKind) 13, -27273042329618L, 2700000L, 0L, false), new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyy~a%/+p_3|:\"~hwr)r\u001e9'lkhjin)n,e.%<dp?|l%m9V", 4), (EffectKind) 1, -27273042329610L, 0L, -27273042329621L, false), new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyy~a%0ec}2]gObijw<$#&.p4.`kjh<&eX2K:\"q`d.}d\u001bxk)n,e.%<dp?|l%m9V", 4), (EffectKind) 1, -27273042329618L, 0L, -27273042329622L, false), new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyy~a%*vo;18t dxZs\"98vXO}%l}xh/(6g1yv!5}QS-", 4), (EffectKind) 1, -27273042329611L, -27273042329622L, -27273042329618L, false), 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzon|f),/*\\-t|,}m!dpm}FdL \",+wn'qt*", 4), (EffectKind) 0, -27273042329602L, 1L, 2L, true), 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzon|f&h3{/hw#`ff!", 4), (EffectKind) 0, -27273042329601L, 1L, 4L, true), 
            new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzon|f&h3{/hw#`ff!", 4), (EffectKind) 0, -27273042329601L, 1L, 2L, true), new FormulaTerm(AnimationEffectCollection.b("yyyyyyyyyzon|f&h3{/hw#`ff<%$4#*:{-}|rW|z{;-;:?>,?>'l{e(8:", 4), (EffectKind) 0, -27273042329601L, 3L, 4L, true) 
        };
            // Three adjust records of three long values each; the first and third share their
            // first value.
            AnimationEffectTables.AdjustRecord[] connections = new AnimationEffectTables.AdjustRecord[] { new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329609L, -27273042329627L), new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329619L, -27273042329628L), new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329611L, -27273042329629L) };
            // Two block entries, each passing false and then long.MaxValue for its next three
            // values, followed by five values that differ between the entries except for a shared
            // 0 in second place.
            AnimationEffectTables.BlockEntry[] geometryX = new AnimationEffectTables.BlockEntry[] { new AnimationEffectTables.BlockEntry(false, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 27273042316901L, 0L, -27273042329616L, -27273042329606L, -27273042329618L), new AnimationEffectTables.BlockEntry(false, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 27273042316902L, 0L, 0x186a0L, -27273042329608L, -27273042329619L) }
        ;
		// Both tracks carry identical 22-value coordinate arrays as separate literals, so editing
		// one leaves the other unchanged. The first lists eight connector types ending in
		// (ConnectorType)0 and passes (CodeKind)1 with both flags false. The second omits that
		// last connector, passes (CodeKind)0 and sets both flags true.
		AnimationTrack[] pathes = new AnimationTrack[] { new AnimationTrack(new ConnectorType[] { (ConnectorType)1, (ConnectorType)3, (ConnectorType)2, (ConnectorType)3, (ConnectorType)3, (ConnectorType)2, (ConnectorType)3, (ConnectorType)0 }, new long[] { -27273042329610L, -27273042329611L, -27273042329626L, -27273042329618L, -27273042329627L, -27273042329627L, -27273042329606L, -27273042329620L, -27273042329626L, -27273042329618L, 0L, -5400000L, -27273042329626L, -27273042329618L, -27273042329627L, -5400000L, -27273042329606L, -27273042329618L, -27273042329626L, -27273042329618L, -27273042329628L, -27273042329627L }, 0L, 0L, (CodeKind)1, false, false), new AnimationTrack(new ConnectorType[] { (ConnectorType)1, (ConnectorType)3, (ConnectorType)2, (ConnectorType)3, (ConnectorType)3, (ConnectorType)2, (ConnectorType)3 }, new long[] { -27273042329610L, -27273042329611L, -27273042329626L, -27273042329618L, -27273042329627L, -27273042329627L, -27273042329606L, -27273042329620L, -27273042329626L, -27273042329618L, 0L, -5400000L, -27273042329626L, -27273042329618L, -27273042329627L, -5400000L, -27273042329606L, -27273042329618L, -27273042329626L, -27273042329618L, -27273042329628L, -27273042329627L }, 0L, 0L, (CodeKind)0, true, true) };
		AnimationEffectTables.AdjustGuide firstGuide = new AnimationEffectTables.AdjustGuide(-27273042329623L, -27273042329624L);
		// This guide starts with the same value as the first and third adjust records.
		AnimationEffectTables.AdjustGuide secondGuide = new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329625L);
		// Arguments are positional: shape adjusts (8333, then 50000), formula terms, adjust
		// records, block entries, tracks, then the two guides. Because both guides share one type,
		// swapping them would still compile.
		return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[]
			{
				new Spire.Presentation.ShapeAdjust(AnimationEffectCollection.b("", 4), (long)8333),
				new Spire.Presentation.ShapeAdjust(AnimationEffectCollection.b("", 4), (long)50000)
			}, inputs, connections, geometryX, pathes, firstGuide, secondGuide);
	}
}
