/*
 * Builds one fixed AnimationEffectTables value from literals: two ShapeAdjust values, 19
 * FormulaTerms, six AdjustRecords, a null BlockEntry argument, one track and two AdjustGuide
 * pairs. The result depends on nothing outside the method. The same large negative longs recur
 * across formulas, records, track and guides, so one changed occurrence no longer matches the
 * rest.
 */
using Spire.Core.Spire.Presentation;
/// <summary>
/// Only the static factory, with no fields or instance state, so the class is never constructed.
/// </summary>
internal class WipeEntranceTemplate {
    /// <summary>
    /// A fresh result and fresh arrays come from each call. The first three FormulaTerms are
    /// MultiplyDivide terms that pair one long with 27273042316901 or 27273042316902 and take
    /// 100000 as third operand, with 27273042316902 used twice. Cosine and Sine each appear twice,
    /// with the literals 1080000 and 18360000, on -27273042329612 and -27273042329613 respectively.
    /// Only MultiplyDivide(-27273042329623, -27273042329616, -27273042329615) takes three longs and
    /// no literal, and only the last five terms set the flag.
    /// </summary>
    public static AnimationEffectTables CreateWipeEntrance() {
        // Four AddSubtract terms on -27273042329606 swap -27273042329615 and -27273042329616
        // between the second and third operand, and two more on -27273042329614 put the literal 0
        // in the middle. The track's ten values form five pairs, one for the MoveTo and one for
        // each of four LineTo. They match the second, first, sixth, fifth and third AdjustRecords'
        // opening pairs in that order, while the fourth record's pair, -27273042329606 and
        // -27273042329611, is not in the track. The second AdjustGuide repeats the fifth record's
        // pair.
        return new AnimationEffectTables(
                
                            new Spire.Presentation.ShapeAdjust[] { 
                                
                                
                       new Spire.Presentation.ShapeAdjust(
                                    
                                    
                    belsarel58.r, 
                                    
                    
                    105146),

                                new Spire.Presentation.ShapeAdjust(
                                    
                                    
                    belsarel58.r, 
                                    
                                    
                    110557) 
                            }, new FormulaTerm[] {
                                 
                                 
                                 new FormulaTerm(
                                    
                                    
                                    belsarel58.r, 
                                    EffectKind.MultiplyDivide, -27273042329626, 27273042316901,
                                    100000, false)
                                     , new FormulaTerm(
                                    
                                    
                                    belsarel58.r,
                                     EffectKind.MultiplyDivide, -27273042329627, 27273042316902,
                                    100000
                                     , false), 
                                    
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.MultiplyDivide, -27273042329607, 27273042316902, 
                                        100000, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.Cosine, -27273042329612, 1080000, 0, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.Cosine, -27273042329612, 18360000, 0, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.Sine, -27273042329613, 1080000, 0, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.Sine, -27273042329613, 18360000, 0, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.AddSubtract, -27273042329606, 0, -27273042329615, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.AddSubtract, -27273042329606, 0, -27273042329616, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.AddSubtract, -27273042329606, -27273042329616, 0, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.AddSubtract, -27273042329606, -27273042329615, 0, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.AddSubtract, -27273042329614, 0, -27273042329617, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.AddSubtract, -27273042329614, 0, -27273042329618, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.MultiplyDivide, -27273042329623, -27273042329616, -27273042329615, false), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.MultiplyDivide, -27273042329602, 1, 2, true), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.MultiplyDivide, -27273042329603, 1, 2, true), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.MultiplyDivide, -27273042329601, 3, 4, true), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.MultiplyDivide, -27273042329601, 1, 2, true), 
                                    new FormulaTerm(
                                        belsarel58.r, 
                                        EffectKind.MultiplyDivide, -27273042329601, 1, 4, true)
                                 }, 
                           
                           
                           new AnimationEffectTables.AdjustRecord[] { 
                           
                               new AnimationEffectTables.AdjustRecord ( -27273042329606, -27273042329609, -27273042329628 ), 
                               new AnimationEffectTables.AdjustRecord(
                                   -27273042329619, 
                                   -27273042329623, 
                                   -27273042329629), 
                               new AnimationEffectTables.AdjustRecord(
                                   -27273042329620, 
                                   -27273042329624, 
                                   -27273042329630), 
                               new AnimationEffectTables.AdjustRecord(-27273042329606, -27273042329611, -27273042329630), 
                               new AnimationEffectTables.AdjustRecord(
                                   -27273042329621, 
                                   -27273042329624, 
                                   -27273042329630), 
                               new AnimationEffectTables.AdjustRecord(
                                   -27273042329622, 
                                   -27273042329623, 
                                   0)
                               
                               }, 
                           
                               
                               null, 
                               
                               new AnimationTrack[] { 
                                   
                               new AnimationTrack(
                               
                               
                               new ConnectorType[] { 
                                   ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, 
                                   ConnectorType.LineTo, ConnectorType.Close 
                                   }, new long[] { 
                                       -27273042329619, 
                                       -27273042329623, 
                                       -27273042329606, 
                                       -27273042329609, 
                                       -27273042329622, 
                                       -27273042329623, 
                                       -27273042329621, 
                                       -27273042329624, 
                                   -27273042329620, -27273042329624 }, 0, 0, CodeKind.Normal, true, true) }, new AnimationEffectTables.AdjustGuide(-27273042329620, -27273042329625), 
                            
                                       new AnimationEffectTables.AdjustGuide(-27273042329621, -27273042329624));
    }
}
