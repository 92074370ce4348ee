/*
 * Builds one fixed AnimationEffectTables value from literals: an empty ShapeAdjust array, seven
 * MultiplyDivide FormulaTerms, four AdjustRecords, a null BlockEntry argument, one track and two
 * AdjustGuide pairs.
 */
using Spire.Core.Spire.Presentation;
/// <summary>
/// Holds no state; the static method below is the whole class.
/// </summary>
internal class GrowEmphasisTemplate {
    /// <summary>
    /// Each call allocates a new result, so callers never share one. Every FormulaTerm is a
    /// MultiplyDivide with literal operands. The first two use 3 and 4 with the flag false, and the
    /// remaining five, all flagged true, use 3 and 4, 1 and 2, or 1 and 4.
    /// </summary>
    public static AnimationEffectTables CreateGrowEmphasis() {
        // The track's eight values are exactly the four pairs that open the AdjustRecords, visited
        // as the second, first, fourth and third record's pairs. MoveTo takes -27273042329608 and
        // -27273042329607, each of the three LineTo entries takes two values, and Close takes
        // none. Changing a pair in one place without the other ends that match.
        return new AnimationEffectTables(
            
                
                new Spire.Presentation.ShapeAdjust[] {  }, 
            
             new FormulaTerm[] { 
                 
                              
                              new FormulaTerm(belsarel58.r, 
                                  
                                  
                                  EffectKind.MultiplyDivide, -27273042329602, 3, 4, false), new FormulaTerm(
                                  
                                  
                                  belsarel58.r,
                                  
                                  EffectKind.MultiplyDivide, -27273042329603, 3, 4, false), new FormulaTerm(
                                  
                                  
                                  belsarel58.r, EffectKind.MultiplyDivide, -27273042329601, 3, 4, true), new FormulaTerm(
                                    
                                    
                                    belsarel58.r,
                                    
                                    EffectKind.MultiplyDivide, -27273042329601, 1, 2, true), new FormulaTerm(
                                        belsarel58.r, EffectKind.MultiplyDivide, -27273042329601, 
                                        1, 4, true), new FormulaTerm(
                                            belsarel58.r, EffectKind.MultiplyDivide, -27273042329602, 
                                            1, 4, true), new FormulaTerm(
                                                belsarel58.r, EffectKind.MultiplyDivide, -27273042329603, 
                                                1, 4, true)
                                                
                                                }, 
                           new AnimationEffectTables.AdjustRecord[] { 
                           
                           new AnimationEffectTables.AdjustRecord 
                               ( -27273042329606, -27273042329609, -27273042329614 ), 
                                new AnimationEffectTables.AdjustRecord ( -27273042329608, -27273042329607, -27273042329615 ) , 
                               new AnimationEffectTables.AdjustRecord 
                                   ( -27273042329606, -27273042329611, -27273042329616 ) , 
                                   new AnimationEffectTables.AdjustRecord 
                                   ( -27273042329610, -27273042329607, 0 ) 
                               }, 
                           
                              null, 
                              
                              new AnimationTrack[] { 
                                      new AnimationTrack(
                                          
                                              new ConnectorType[] { 
                                                  ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, 
                                                  ConnectorType.LineTo, ConnectorType.Close 
                                                  }, new long[] { 
                                                      -27273042329608, 
                                                      -27273042329607, 
                                                      -27273042329606, 
                                                      -27273042329609, 
                                                      -27273042329610, 
                                                      -27273042329607, 
                                                      -27273042329606, 
                                                      -27273042329611
                                          }, 0, 0, CodeKind.Normal, true, true) }, 
                                          
                              new AnimationEffectTables.AdjustGuide(-27273042329617, -27273042329618), 
                              new AnimationEffectTables.AdjustGuide(-27273042329612, -27273042329613));
    }
}
