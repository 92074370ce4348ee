/*
 * Builds one fixed AnimationEffectTables value from literals: an empty ShapeAdjust array, six
 * FormulaTerm entries, two AdjustRecord entries, a null BlockEntry argument, one track and two
 * AdjustGuide pairs.
 */
using Spire.Core.Spire.Presentation;
/// <summary>
/// Only a static factory, with no fields or instance state.
/// </summary>
internal class FadeExitTemplate {
    /// <summary>
    /// Returns a new instance and new arrays on every call. Absent adjusts arrive as an empty array
    /// but absent blocks as null, so anything reading the result meets both an empty array and a
    /// null.
    /// </summary>
    public static AnimationEffectTables CreateFadeExit() {
        // The track's eight values match its connectors: two for MoveTo, four for ArcTo, two for
        // LineTo and none for Close. Its final LineTo pair equals the second AdjustGuide. Cosine
        // and Sine take the same literal 13500000 on different longs. Only the last two terms set
        // the final flag, both MultiplyDivide, one with literal operands 1 and 4 and the other
        // with 1 and 2.
        return 
            new AnimationEffectTables(

                
                
                new Spire.Presentation.ShapeAdjust[] {  }, 
            new FormulaTerm[] { 
                            
                
                
                new FormulaTerm(belsarel58.r,
                            
                            EffectKind.Cosine, -27273042329602, 13500000, 0, false), 
                new FormulaTerm(
                            
                            
                            belsarel58.r,
                            
                            
                            EffectKind.Sine, -27273042329603, 13500000, 0, false), 
                new FormulaTerm(
                            
                            
                            belsarel58.r,
                            
                            EffectKind.AddSubtract, -27273042329610, -27273042329612, 0, false), 
                new FormulaTerm(
                            
                            
                            belsarel58.r,
                            
                            
                            EffectKind.AddSubtract, -27273042329611, -27273042329613, 0, false), 
                new FormulaTerm(
                            
                            
                            belsarel58.r,
                            
                            
                            EffectKind.MultiplyDivide, -27273042329601, 1, 4, true), 
                new FormulaTerm(
                            
                            
                            belsarel58.r,
                            
                            
                            EffectKind.MultiplyDivide, -27273042329601, 1, 2, true)
                            }, 

                
                new AnimationEffectTables.AdjustRecord[] { 
                    
                    new AnimationEffectTables.AdjustRecord 
                        ( -27273042329610, -27273042329607, 0 ), 
                    
                    new AnimationEffectTables.AdjustRecord 
                        ( -27273042329606, -27273042329611, -27273042329616 )
                        
                        }, null, 
                        
                        new AnimationTrack[] {
                            
                            new AnimationTrack(
                                
                                
                                new ConnectorType[]
                                { 
                                    ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.Close
                                }, 
                                
                                new long[] { 
                                    -27273042329608, 
                                    -27273042329611, 
                                    -27273042329602, 
                                    -27273042329603, 
                                    -27273042329617, 
                                    -27273042329616, 
                                    -27273042329610, 
                                    -27273042329611
                                }, 0, 0,

                                CodeKind.Normal, true, true) }, 

                                
                                new AnimationEffectTables.AdjustGuide(-27273042329614, -27273042329615), 
                                new AnimationEffectTables.AdjustGuide(-27273042329610, -27273042329611)
                        );
    }
}
