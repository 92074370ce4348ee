/*
 * Builds one fixed AnimationEffectTables value from literal data, taking no input and keeping no
 * state. The constructor receives, in order, two ShapeAdjust values, 24 FormulaTerm entries, four
 * AdjustRecord entries, two BlockEntry entries, three AnimationTrack outlines and two AdjustGuide
 * pairs. The same large negative longs recur across formulas, records, blocks, tracks and guides,
 * so changing one occurrence breaks its match with the others. Only the last five FormulaTerms set
 * their final flag, and each of those is a MultiplyDivide with small literal operands such as 1
 * and 8. Nothing here evaluates or checks the data.
 */
using Spire.Core.Spire.Presentation;
/// <summary>
/// Has no fields and no instance members; the static factory below is its only member, so it never
/// needs an instance. Being internal, it can be reached only from inside its own assembly.
/// </summary>
internal class FadeEntranceTemplate {
    /// <summary>
    /// Every call builds each array and object afresh inside the return expression, so calls never
    /// share an instance. Each ShapeAdjust value lies between a pair of literals used twice below:
    /// 16667 lies between the 0 and 33333 that the first Pin term and first BlockEntry carry with
    /// 27273042316901, and 50000 lies between the 25000 and 75000 that the second Pin term and
    /// second BlockEntry carry with 27273042316902. The tracks end with CodeKind.Normal, DarkenLess
    /// and None in turn, and only the third sets the first bool.
    /// </summary>
    public static AnimationEffectTables CreateFadeEntrance() {
        // Each track's long array lines up with its connectors at two values per MoveTo or LineTo,
        // four per ArcTo and none per Close. The first outline has one MoveTo, 13 LineTo and 6
        // ArcTo, so 2 + 26 + 24 = 52 values. The second has two MoveTo, four ArcTo and four
        // LineTo, giving 28. The third repeats the first outline's connectors and all 52 values,
        // then appends four MoveTo and LineTo pairs for 16 more, 68 in all. An edit to the first
        // outline's values must be copied into the third to keep them identical.
        return 
            new AnimationEffectTables(
                
                new Spire.Presentation.ShapeAdjust[] 
                    {
                        new Spire.Presentation.ShapeAdjust(belsarel58.r, 16667),
                        new Spire.Presentation.ShapeAdjust(belsarel58.r, 50000)
                    }, 
                
                new FormulaTerm[] 
                    {
                        
                        
                        new FormulaTerm(
                            
                            
                            belsarel58.r, 
                            
                            EffectKind.Pin, 
                            0, 
                            27273042316901, 
                            33333, 
                            false
                            
                            ), 

                        new FormulaTerm(
                            belsarel58.r
                            , EffectKind.Pin, 25000, 27273042316902, 75000, false
                        ),

                        
                        new FormulaTerm(
                            belsarel58.r
                            , EffectKind.AddSubtract
                            , -27273042329610, 0, -27273042329631, false
                            ), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329602, -27273042329613, 200000, false), 

                        
                        new FormulaTerm(
                            belsarel58.r
                            , EffectKind.AddSubtract
                            , -27273042329606, 0, -27273042329615, false
                            ), 

                        
                        new FormulaTerm(
                            belsarel58.r
                            , EffectKind.AddSubtract
                            , -27273042329606, -27273042329615, 0, false
                            ), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329616, -27273042329632, 0, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329617, 0, -27273042329632, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329616, -27273042329631, 0, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329617, 0, -27273042329631, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329620, 0, -27273042329632, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329621, -27273042329632, 0, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329603, -27273042329612, 200000, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329603, -27273042329612, 100000, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329611, 0, -27273042329625, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329626, 1, 2, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329603, -27273042329612, 400000, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329611, 0, -27273042329628, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.AddSubtract, -27273042329625, 0, -27273042329628, false), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329602, 1, 8, true), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329602, 1, 32, true), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329601, 3, 4, true), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329601, 1, 2, true), 

                        
                        new FormulaTerm(belsarel58.r, EffectKind.MultiplyDivide, -27273042329601, 1, 4, true)
                    }, 
                
                
                new AnimationEffectTables.AdjustRecord[] 
                { new AnimationEffectTables.AdjustRecord 
                    
                    ( -27273042329606, -27273042329625, -27273042329633 ), 
                    new AnimationEffectTables.AdjustRecord(-27273042329631, -27273042329627, -27273042329634), 
                    new AnimationEffectTables.AdjustRecord(-27273042329606, -27273042329611, -27273042329635), 
                    new AnimationEffectTables.AdjustRecord(-27273042329614, -27273042329627, 0)
                
                }, 
                
                new AnimationEffectTables.BlockEntry[] 
                { 
                     new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 
                    
                    27273042316901, 
                    0, 
                    33333, 
                    -27273042329606, 
                    -27273042329625
                    
                    
                    ), 
                    
                    new AnimationEffectTables.BlockEntry(false, 27273042316902, 25000, 75000, long.MaxValue, long.MaxValue, long.MaxValue, 
                    
                    -27273042329616, -27273042329609
                    
                    
                    )
                }, 

                
                new AnimationTrack[] { 
                    
                    
                    new AnimationTrack(
                        
                        
                        
                        new ConnectorType[] 
                        {
                            ConnectorType.MoveTo, 
                                ConnectorType.LineTo, 
                                ConnectorType.ArcTo, 
                                ConnectorType.LineTo, 
                                ConnectorType.ArcTo, 
                                ConnectorType.LineTo, 
                                ConnectorType.ArcTo, 
                                ConnectorType.LineTo, 
                                ConnectorType.ArcTo, 
                                ConnectorType.LineTo, 
                                ConnectorType.LineTo, 
                                ConnectorType.LineTo, 
                                ConnectorType.LineTo, 
                                ConnectorType.LineTo, 
                                ConnectorType.ArcTo, 
                                ConnectorType.LineTo, 
                                ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, 
                                ConnectorType.Close
                        }, 
                        
                        
                        new long [] { 
                            -27273042329608, 
                            -27273042329609, 
                            -27273042329622, 
                            -27273042329609, 
                            -27273042329632, 
                            -27273042329628, 
                            -27273042329633, 
                            -27273042329634, 
                            -27273042329618, 
                            -27273042329624, 
                            -27273042329632, 
                            -27273042329628, 
                            -27273042329633, 
                            -10800000, 
                            -27273042329619, 
                            -27273042329625, 
                            -27273042329632, 
                            -27273042329628, 
                            -27273042329635, 
                            -10800000, 
                            -27273042329623, 
                            -27273042329624, 
                            -27273042329632, 
                            -27273042329628, 
                            -27273042329635, 
                            -27273042329634, 
                            -27273042329610, 
                            -27273042329609, 
                            -27273042329614, 
                            -27273042329627, 
                            -27273042329610, 
                            -27273042329626, 
                            -27273042329617, 
                            -27273042329626, 
                            -27273042329617, 
                            -27273042329629, 
                            -27273042329632, 
                            -27273042329628, 
                            0L, 
                            -27273042329635, 
                            -27273042329618, 
                            -27273042329611, 
                            -27273042329632, 
                            -27273042329628, 
                            -27273042329635, 
                            -27273042329635, 
                            -27273042329616, 
                            -27273042329626, 
                            -27273042329608, 
                            -27273042329626, 
                            -27273042329631, 
                            -27273042329627
                        },

                        0, 
                        0, 
                        
                        
                        CodeKind.Normal, false, false
                        
                        ), new AnimationTrack(

                    
                    
                    new ConnectorType[] 
                    { ConnectorType.MoveTo, 
                        ConnectorType.ArcTo,
                        ConnectorType.LineTo,
                        ConnectorType.ArcTo,
                        ConnectorType.LineTo,
                        ConnectorType.Close,
                        ConnectorType.MoveTo,
                        ConnectorType.ArcTo,
                        ConnectorType.LineTo,
                        ConnectorType.ArcTo,
                        ConnectorType.LineTo,
                        ConnectorType.Close
                    },

                    
                    new long [] { 
                        -27273042329620, 
                        -27273042329628, 
                        -27273042329632, 
                        -27273042329628, 
                         0L, 
                        -27273042329635, 
                        -27273042329618, 
                        -27273042329624, 
                        -27273042329632, 
                        -27273042329628, 
                        -27273042329633,
                        -10800000,
                        -27273042329620,
                        -27273042329625,
                        -27273042329621,
                        -27273042329628,
                        -27273042329632,
                        -27273042329628,
                        -27273042329634,
                        -5400000,
                        -27273042329619,
                        -27273042329624,
                        -27273042329632,
                        -27273042329628,
                        -27273042329633,
                        -27273042329634,
                        -27273042329621,
                        -27273042329625
                    }, 
                    0, 
                    0, 
                    CodeKind.DarkenLess, false, false
                    
                    ), 
                    new AnimationTrack(
                        
                        
                        new ConnectorType[] 
                        { 
                            ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.MoveTo, ConnectorType.LineTo
                        }, new long [] { 
                            -27273042329608, 
                            -27273042329609, 
                            -27273042329622, 
                            -27273042329609, 
                            -27273042329632, 
                            -27273042329628, 
                            -27273042329633, 
                            -27273042329634, 
                            -27273042329618, 
                            -27273042329624, 
                            -27273042329632, 
                            -27273042329628, 
                            -27273042329633,
                            -10800000,
                            -27273042329619,
                            -27273042329625,
                            -27273042329632,
                            -27273042329628,
                            -27273042329635,
                            -10800000,
                            -27273042329623,
                            -27273042329624,
                            -27273042329632,
                            -27273042329628,
                            -27273042329635,
                            -27273042329634,
                            -27273042329610,
                            -27273042329609,
                            -27273042329614,
                            -27273042329627,
                            -27273042329610,
                            -27273042329626,
                            -27273042329617,
                            -27273042329626,
                            -27273042329617,
                            -27273042329629,
                            -27273042329632,
                            -27273042329628,
                            0L,
                            -27273042329635,
                            -27273042329618,
                            -27273042329611,
                            -27273042329632,
                            -27273042329628,
                            -27273042329635,
                            -27273042329635,
                            -27273042329616,
                            -27273042329626,
                            -27273042329608,
                            -27273042329626,
                            -27273042329631,
                            -27273042329627,
                            -27273042329620,
                            -27273042329628,
                            -27273042329620,
                            -27273042329625,
                            -27273042329621,
                            -27273042329625,
                            -27273042329621,
                            -27273042329628,
                            -27273042329616,
                            -27273042329626,
                            -27273042329616,
                            -27273042329630,
                            -27273042329617,
                            -27273042329630,
                            -27273042329617,
                            -27273042329626
                        },
                        0, 
                        0, 
                        
                        
                        CodeKind.None, true, false
                        
                        )}, 

                    new AnimationEffectTables.AdjustGuide(-27273042329616, -27273042329625), 
                    new AnimationEffectTables.AdjustGuide(-27273042329617, -27273042329611)

                    
                    ) ;
    }
}
