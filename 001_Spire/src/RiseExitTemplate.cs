/*
 * Builds one fixed AnimationEffectTables value from literals: one ShapeAdjust of 50000, five
 * FormulaTerms, a null AdjustRecord argument, one BlockEntry, one track with no Close and two
 * AdjustGuide pairs.
 */
using Spire.Core.Spire.Presentation;
/// <summary>
/// Holds nothing but the static factory below.
/// </summary>
internal class RiseExitTemplate {
    /// <summary>
    /// A new result and new arrays come from every call. The lone BlockEntry puts 27273042316901
    /// with -2147483647 and 2147483647 in its first triple and long.MaxValue in the second. The
    /// first FormulaTerm pairs the same 27273042316901 with 100000, and the ShapeAdjust value 50000
    /// lies between -2147483647 and 2147483647.
    /// </summary>
    public static AnimationEffectTables CreateRiseExit() {
        // The fourteen track values split as two for the MoveTo and six for each CubicBezierTo.
        // The first pair, -27273042329608 and -27273042329609, and the last pair, -27273042329610
        // and -27273042329611, are the same two pairs given to the AdjustGuide values. Both
        // AddDivide terms take the literal 2 as third operand, and only the last term sets the
        // final flag.
        return new AnimationEffectTables(
            
                             new Spire.Presentation.ShapeAdjust[] { 
                                
                                    new Spire.Presentation.ShapeAdjust(belsarel58.r, 
                                        
                                     50000
                                     )

                                 }, 
                               new FormulaTerm[] {
                           
                                
                                new FormulaTerm(belsarel58.r, 
                                    
                                    EffectKind.MultiplyDivide, -27273042329602, 27273042316901, 
                                    100000, false), 
                                new FormulaTerm(belsarel58.r, 
                                    
                                    EffectKind.AddDivide, -27273042329608, 
                                            -27273042329612, 2, false), 
                                new FormulaTerm(belsarel58.r, 
                                    
                                    EffectKind.AddDivide, -27273042329610, 
                                                -27273042329612, 2, false), 
                                new FormulaTerm(belsarel58.r, 
                                    
                                    EffectKind.MultiplyDivide, -27273042329603, 3, 4, false), 
                                new FormulaTerm(belsarel58.r, 
                                    
                                    EffectKind.MultiplyDivide, -27273042329603, 1, 4, true)
                                         }, 
                           
                           
                                null, new AnimationEffectTables.BlockEntry[] { 
                           
                               
                               new AnimationEffectTables.BlockEntry(false, 27273042316901, -2147483647, 2147483647, 
                               
                               
                               long.MaxValue, long.MaxValue, long.MaxValue, 
                               
                               -27273042329612, -27273042329607
                               
                               )
                      
                                 }, new AnimationTrack[] { 
                              
                                    new AnimationTrack(
                                    
                                        
                                    new ConnectorType[] { 
                                        ConnectorType.MoveTo, ConnectorType.CubicBezierTo, ConnectorType.CubicBezierTo 
                                        }, new long[] { 
                            
                                            -27273042329608, 
                                            -27273042329609, 
                                            -27273042329613, 
                                            -27273042329609, 
                                            -27273042329612, 
                                            -27273042329616, 
                                            -27273042329612, 
                                            -27273042329607, 
                                            -27273042329612, 
                                            -27273042329615, 
                                            -27273042329614, 
                                            -27273042329611, 
                                            -27273042329610, 
                                   -27273042329611 }, 0, 0, CodeKind.None, true, true) }, 
                                   new AnimationEffectTables.AdjustGuide(-27273042329608, -27273042329609), 
                                   new AnimationEffectTables.AdjustGuide(-27273042329610, -27273042329611));
    }
}
