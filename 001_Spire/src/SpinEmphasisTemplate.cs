/*
 * Builds one fixed AnimationEffectTables value from literals: an empty ShapeAdjust array, 12
 * FormulaTerms, four AdjustRecords, a null BlockEntry argument, one track and two AdjustGuide
 * pairs.
 */
using Spire.Core.Spire.Presentation;
/// <summary>
/// Has no fields; the static factory is its only member.
/// </summary>
internal class SpinEmphasisTemplate {
    /// <summary>
    /// Each call returns a new instance. The four AddSubtract terms come in mirrored pairs on
    /// -27273042329606 and -27273042329607, each pair swapping which of its last two operands is
    /// the literal 0. Only the final five MultiplyDivide terms set their flag, using 1 and 2 twice,
    /// then 3 and 4, 1 and 2, and 1 and 4.
    /// </summary>
    public static AnimationEffectTables CreateSpinEmphasis() {
        // The track's 22 values are two for the MoveTo, four for each of the four ArcTo and two
        // for each LineTo. The MoveTo pair equals the third AdjustRecord's opening pair. Every
        // ArcTo opens with -27273042329619 and -27273042329620, the longs that the Cosine and Sine
        // terms take first. The arcs' third values, -27273042329623, -27273042329622,
        // -27273042329621 and 0, are the AdjustRecords' third values in reverse order.
        return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[] { }, new FormulaTerm[] {
                           
                
                            new FormulaTerm(belsarel58.r, 
                                
                                
                            EffectKind.Cosine, -27273042329619, 2700000, 0, false), 
                            new FormulaTerm(belsarel58.r, 
                                
                                
                            EffectKind.Sine, -27273042329620, 2700000, 0, false),
                            
                            new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329606, 0, -27273042329612, false), 
                            new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329606, -27273042329612, 0, false), 
                            new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329607, 0, -27273042329613, false), 
                            new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329607, -27273042329613, 0, false), 
                            new FormulaTerm(belsarel58.r, EffectKind.ArcTan, -27273042329602, -27273042329603, 0, false), 
                            
                            new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329602, 1, 2, true), 
                            
                            new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329603, 1, 2, true), 
                            
                            new FormulaTerm(belsarel58.r, 
                            EffectKind.MultiplyDivide, -27273042329601, 3, 4, true), 
                            
                            new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329601, 1, 2, true), 
                            
                            new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329601, 1, 4, true)
                            
                            }, 
                           
                           new AnimationEffectTables.AdjustRecord[] { 
                    
                    
                    
                    new AnimationEffectTables.AdjustRecord(
                        
                        
                        -27273042329606, -27273042329609, -27273042329621
                        
                        ), 
                    
                    new AnimationEffectTables.AdjustRecord(
                        
                        
                        -27273042329608, -27273042329607, -27273042329622
                        
                        ), 
                    
                    new AnimationEffectTables.AdjustRecord(
                        
                        
                        -27273042329606, -27273042329611, -27273042329623
                        
                        ), 
                    
                    new AnimationEffectTables.AdjustRecord(
                        
                        
                        -27273042329610, -27273042329607, 0
                        
                        )
                    }, null, 
                 
                 new AnimationTrack[] { 
                     
                     new AnimationTrack(
                        
                        
                        new ConnectorType[] { 
                            ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.ArcTo, ConnectorType.ArcTo, 
                            ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
                            }, new long[] {
                                -27273042329606, 
                                -27273042329611, 
                                -27273042329619, 
                                -27273042329620, 
                                -27273042329623, 
                                -27273042329623, 
                                -27273042329619, 
                                -27273042329620, 
                                -27273042329622, 
                                -27273042329623, 
                                -27273042329619, 
                                -27273042329620, 
                                -27273042329621, 
                                -27273042329623, 
                                -27273042329619, 
                                -27273042329620, 
                                0, 
                                -27273042329618, 
                                -27273042329610, 
                                -27273042329617, 
                                -27273042329610, 
                                -27273042329611
                            
                     }, 0, 0, CodeKind.Normal, true, true) }, new AnimationEffectTables.AdjustGuide(-27273042329614, -27273042329616), new AnimationEffectTables.AdjustGuide(-27273042329615, -27273042329617));
    
    }
}
