/// <summary>
/// Translates values between pairs of enum types with plain switch tables: each static method takes
/// one value and returns the matching value of another enum, or a fixed default for any value its
/// table does not list. One table targets the System.Drawing HatchStyle enum and one returns a
/// plain int, while all others return enums of this program. The methods share no state and do not
/// call each other, so they can be called in any order from any thread. Several tables are one-way,
/// because they map many inputs to one output or send unlisted values to an output that a listed
/// value also produces.
/// </summary>
internal class ColorConverter {
    /// <summary>
    /// Returns zero or a negative code: 1 gives -2, 2 gives -3, 5 gives -6, 8 gives -9 and 9 gives
    /// -12. Inputs 3, 4, 6 and 7, input 0 and any unlisted value all give 0, so a caller cannot
    /// tell those inputs apart from the result alone.
    /// </summary>
    internal static CellValue6 MapToErrorCode(ErrorInput A_0) {
        switch (A_0) {
        case (ErrorInput)1: return (CellValue6)(-2);
        case (ErrorInput)2: return (CellValue6)(-3);
        // These four inputs share one return, so the cases stack with no body between them.
        case (ErrorInput)3:
        case (ErrorInput)4:
        case (ErrorInput)6:
        case (ErrorInput)7: return (CellValue6)0;
        case (ErrorInput)8: return (CellValue6)(-9);
        case (ErrorInput)5: return (CellValue6)(-6);
        case (ErrorInput)9: return (CellValue6)(-12);
        default: return (CellValue6)0;
        }
    }

    /// <summary>
    /// Maps inputs 2 through 49 one-to-one onto GDI+ hatch styles. Inputs 0, 1 and anything above
    /// 49 fall to the default Cross, which input 45 also yields, so Cross does not prove the input
    /// was 45.
    /// </summary>
    internal static System.Drawing.Drawing2D.HatchStyle MapToHatchStyle(FillPattern4 A_0) {
        switch (A_0) {
        case (FillPattern4)2: return System.Drawing.Drawing2D.HatchStyle.Percent05;
        case (FillPattern4)3: return System.Drawing.Drawing2D.HatchStyle.Percent10;
        case (FillPattern4)4:  return System.Drawing.Drawing2D.HatchStyle.Percent20;
        case (FillPattern4)5:  return System.Drawing.Drawing2D.HatchStyle.Percent30;
        case (FillPattern4)6:  return System.Drawing.Drawing2D.HatchStyle.Percent40;
        case (FillPattern4)7:  return System.Drawing.Drawing2D.HatchStyle.Percent50;
        case (FillPattern4)8:  return System.Drawing.Drawing2D.HatchStyle.Percent60;
        case (FillPattern4)9:  return System.Drawing.Drawing2D.HatchStyle.Percent70;
        case (FillPattern4)10: return System.Drawing.Drawing2D.HatchStyle.Percent75;
        case (FillPattern4)11: return System.Drawing.Drawing2D.HatchStyle.Percent80;
        case (FillPattern4)12: return System.Drawing.Drawing2D.HatchStyle.Percent90;
        // The order is not numeric by percentage here: 12 gives Percent90 and 13 gives Percent25,
        // so a range check on the input cannot stand in for a comparison of densities.
        case (FillPattern4)13: return System.Drawing.Drawing2D.HatchStyle.Percent25;
        case (FillPattern4)14: return System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal;
        case (FillPattern4)15: return System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal;
        case (FillPattern4)16: return System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal;
        case (FillPattern4)17: return System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
        case (FillPattern4)18: return System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal;
        case (FillPattern4)19: return System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal;
        case (FillPattern4)20: return System.Drawing.Drawing2D.HatchStyle.LightVertical;
        case (FillPattern4)21: return System.Drawing.Drawing2D.HatchStyle.LightHorizontal;
        case (FillPattern4)22: return System.Drawing.Drawing2D.HatchStyle.NarrowVertical;
        case (FillPattern4)23: return System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal;
        case (FillPattern4)24: return System.Drawing.Drawing2D.HatchStyle.DarkVertical;
        case (FillPattern4)25: return System.Drawing.Drawing2D.HatchStyle.DarkHorizontal;
        case (FillPattern4)26: return System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal;
        case (FillPattern4)27: return System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal;
        case (FillPattern4)28: return System.Drawing.Drawing2D.HatchStyle.DashedVertical;
        case (FillPattern4)29: return System.Drawing.Drawing2D.HatchStyle.DashedHorizontal;
        case (FillPattern4)30: return System.Drawing.Drawing2D.HatchStyle.SmallConfetti;
        case (FillPattern4)31: return System.Drawing.Drawing2D.HatchStyle.LargeConfetti;
        case (FillPattern4)32: return System.Drawing.Drawing2D.HatchStyle.ZigZag;
        case (FillPattern4)33: return System.Drawing.Drawing2D.HatchStyle.Wave;
        case (FillPattern4)34: return System.Drawing.Drawing2D.HatchStyle.DiagonalBrick;
        case (FillPattern4)35: return System.Drawing.Drawing2D.HatchStyle.HorizontalBrick;
        case (FillPattern4)36: return System.Drawing.Drawing2D.HatchStyle.Weave;
        case (FillPattern4)37: return System.Drawing.Drawing2D.HatchStyle.Plaid;
        case (FillPattern4)38: return System.Drawing.Drawing2D.HatchStyle.Divot;
        case (FillPattern4)39: return System.Drawing.Drawing2D.HatchStyle.DottedGrid;
        case (FillPattern4)40: return System.Drawing.Drawing2D.HatchStyle.DottedDiamond;
        case (FillPattern4)41: return System.Drawing.Drawing2D.HatchStyle.Shingle;
        case (FillPattern4)42: return System.Drawing.Drawing2D.HatchStyle.Trellis;
        case (FillPattern4)43: return System.Drawing.Drawing2D.HatchStyle.Sphere;
        case (FillPattern4)44: return System.Drawing.Drawing2D.HatchStyle.SmallGrid;
        case (FillPattern4)45: return System.Drawing.Drawing2D.HatchStyle.Cross;
        case (FillPattern4)46: return System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard;
        case (FillPattern4)47: return System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard;
        case (FillPattern4)48: return System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond;
        case (FillPattern4)49: return System.Drawing.Drawing2D.HatchStyle.SolidDiamond;
        default:                             return System.Drawing.Drawing2D.HatchStyle.Cross;
        }
    }

    /// <summary>
    /// Maps 1 through 10 onto a shuffled set of 1 through 10, for example 1 to 7 and 2 to 10, and
    /// anything else to 0. MapCodeToKind reverses this exactly, so a round trip through both
    /// returns the starting value for 0 through 10, and any other value comes back as 0.
    /// </summary>
    internal static Alignment3 MapKindToCode(CellFormatKind A_0) {
        switch (A_0) {
        case (CellFormatKind)1:  return (Alignment3)7;
        case (CellFormatKind)2:  return (Alignment3)10;
        case (CellFormatKind)3:  return (Alignment3)2;
        case (CellFormatKind)4:  return (Alignment3)9;
        case (CellFormatKind)5:  return (Alignment3)1;
        case (CellFormatKind)6:  return (Alignment3)8;
        case (CellFormatKind)7:  return (Alignment3)3;
        case (CellFormatKind)8:  return (Alignment3)6;
        case (CellFormatKind)9:  return (Alignment3)4;
        case (CellFormatKind)10: return (Alignment3)5;
        default: return (Alignment3)0;
        }
    }

    /// <summary>
    /// Inverse of MapKindToCode: for example, 7 gives 1 here because MapKindToCode sends 1 to 7. If
    /// one table changes, the other must change with it to keep round trips exact.
    /// </summary>
    internal static CellFormatKind MapCodeToKind(Alignment3 A_0) {
        switch (A_0) {
        case (Alignment3)1:  return (CellFormatKind)5;
        case (Alignment3)2:  return (CellFormatKind)3;
        case (Alignment3)3:  return (CellFormatKind)7;
        case (Alignment3)4:  return (CellFormatKind)9;
        case (Alignment3)5:  return (CellFormatKind)10;
        case (Alignment3)6:  return (CellFormatKind)8;
        case (Alignment3)7:  return (CellFormatKind)1;
        case (Alignment3)8:  return (CellFormatKind)6;
        case (Alignment3)9:  return (CellFormatKind)4;
        case (Alignment3)10: return (CellFormatKind)2;
        default: return (CellFormatKind)0;
        }
    }

    /// <summary>
    /// Identity for 0 through 5; any other value gives 0, the same as input 0.
    /// </summary>
    internal static SpanResult MapToSpanResult(ColumnKind A_0) {
        switch (A_0) {
		case (ColumnKind)0: return (SpanResult)0;
        case (ColumnKind)1: return (SpanResult)1;
        case (ColumnKind)2: return (SpanResult)2;
        case (ColumnKind)3: return (SpanResult)3;
        case (ColumnKind)4: return (SpanResult)4;
        case (ColumnKind)5: return (SpanResult)5;
        default: return (SpanResult)0;
        }
    }

    /// <summary>
    /// Any nonzero input, negative values included, gives 1; only 0 gives 0.
    /// </summary>
    internal static FlagResult MapToFlagResult(OrientationKind A_0) {
        return (A_0 != (OrientationKind)0 ? (FlagResult)1 : (FlagResult)0);
    }

    /// <summary>
    /// Shifts each listed value up by one, so 0 gives 1, 1 gives 2 and 2 gives 3. Unlisted values
    /// give 1, the same result as input 0, so output 0 is never produced.
    /// </summary>
    internal static AxisScale2 MapToModeResult(DateBase A_0) {
        switch (A_0) {
        case (DateBase)0: return (AxisScale2)1;
        case (DateBase)1: return (AxisScale2)2;
        case (DateBase)2: return (AxisScale2)3;
        default: return (AxisScale2)1;
        }
    }

    /// <summary>
    /// Identity for 0 through 2; anything else collapses to 0.
    /// </summary>
    internal static AnchorMode MapToStateResult(ChartDataKind A_0) {
        switch (A_0) {
        case (ChartDataKind)0: return (AnchorMode)0;
        case (ChartDataKind)1: return (AnchorMode)1;
        case (ChartDataKind)2: return (AnchorMode)2;
        default: return (AnchorMode)0;
        }
    }

    /// <summary>
    /// Keeps 1 and 2 unchanged; 0 and every unlisted value give 0.
    /// </summary>
    internal static LabelPosition2 MapToPairResult(Alignment4 A_0) {
        switch (A_0) {
        case (Alignment4)1: return (LabelPosition2)1;
        case (Alignment4)2: return (LabelPosition2)2;
        default: return (LabelPosition2)0;
        }
    }

    /// <summary>
    /// Holds the same ten pairs and the same 0 default as MapKindToCode, so MapCodeToKind inverts
    /// this table as well. An edit to one of the two tables leaves them out of step unless it is
    /// applied to both.
    /// </summary>
    internal static Alignment3 MapKindToCodeAlt(CellFormatKind A_0) {
        switch (A_0) {
        case (CellFormatKind)1:  return (Alignment3)7;
        case (CellFormatKind)2:  return (Alignment3)10;
        case (CellFormatKind)3:  return (Alignment3)2;
        case (CellFormatKind)4:  return (Alignment3)9;
        case (CellFormatKind)5:  return (Alignment3)1;
        case (CellFormatKind)6:  return (Alignment3)8;
        case (CellFormatKind)7:  return (Alignment3)3;
        case (CellFormatKind)8:  return (Alignment3)6;
        case (CellFormatKind)9:  return (Alignment3)4;
        case (CellFormatKind)10: return (Alignment3)5;
        default: return (Alignment3)0;
        }
    }

    /// <summary>
    /// Identity for 0 through 72. Any other value gives 14, which is also the result for input 14,
    /// so callers cannot detect an out-of-range input from the output.
    /// </summary>
    internal static TokenKind MapToLargeResult(TokenKind5 A_0) {
        switch (A_0) {
        case (TokenKind5)0:  return (TokenKind)0;
        case (TokenKind5)1:  return (TokenKind)1;
        case (TokenKind5)2:  return (TokenKind)2;
        case (TokenKind5)3:  return (TokenKind)3;
        case (TokenKind5)4:  return (TokenKind)4;
        case (TokenKind5)5:  return (TokenKind)5;
        case (TokenKind5)6:  return (TokenKind)6;
        case (TokenKind5)7:  return (TokenKind)7;
        case (TokenKind5)8:  return (TokenKind)8;
        case (TokenKind5)9:  return (TokenKind)9;
        case (TokenKind5)10: return (TokenKind)10;
        case (TokenKind5)11: return (TokenKind)11;
        case (TokenKind5)12: return (TokenKind)12;
        case (TokenKind5)13: return (TokenKind)13;
        case (TokenKind5)14: return (TokenKind)14;
        case (TokenKind5)15: return (TokenKind)15;
        case (TokenKind5)16: return (TokenKind)16;
        case (TokenKind5)17: return (TokenKind)17;
        case (TokenKind5)18: return (TokenKind)18;
        case (TokenKind5)19: return (TokenKind)19;
        case (TokenKind5)20: return (TokenKind)20;
        case (TokenKind5)21: return (TokenKind)21;
        case (TokenKind5)22: return (TokenKind)22;
        case (TokenKind5)23: return (TokenKind)23;
        case (TokenKind5)24: return (TokenKind)24;
        case (TokenKind5)25: return (TokenKind)25;
        case (TokenKind5)26: return (TokenKind)26;
        case (TokenKind5)27: return (TokenKind)27;
        case (TokenKind5)28: return (TokenKind)28;
        case (TokenKind5)29: return (TokenKind)29;
        case (TokenKind5)30: return (TokenKind)30;
        case (TokenKind5)31: return (TokenKind)31;
        case (TokenKind5)32: return (TokenKind)32;
        case (TokenKind5)33: return (TokenKind)33;
        case (TokenKind5)34: return (TokenKind)34;
        case (TokenKind5)35: return (TokenKind)35;
        case (TokenKind5)36: return (TokenKind)36;
        case (TokenKind5)37: return (TokenKind)37;
        case (TokenKind5)38: return (TokenKind)38;
        case (TokenKind5)39: return (TokenKind)39;
        case (TokenKind5)40: return (TokenKind)40;
        case (TokenKind5)41: return (TokenKind)41;
        case (TokenKind5)42: return (TokenKind)42;
        case (TokenKind5)43: return (TokenKind)43;
        case (TokenKind5)44: return (TokenKind)44;
        case (TokenKind5)45: return (TokenKind)45;
        case (TokenKind5)46: return (TokenKind)46;
        case (TokenKind5)47: return (TokenKind)47;
        case (TokenKind5)48: return (TokenKind)48;
        case (TokenKind5)49: return (TokenKind)49;
        case (TokenKind5)50: return (TokenKind)50;
        case (TokenKind5)51: return (TokenKind)51;
        case (TokenKind5)52: return (TokenKind)52;
        case (TokenKind5)53: return (TokenKind)53;
        case (TokenKind5)54: return (TokenKind)54;
        case (TokenKind5)55: return (TokenKind)55;
        case (TokenKind5)56: return (TokenKind)56;
        case (TokenKind5)57: return (TokenKind)57;
        case (TokenKind5)58: return (TokenKind)58;
        case (TokenKind5)59: return (TokenKind)59;
        case (TokenKind5)60: return (TokenKind)60;
        case (TokenKind5)61: return (TokenKind)61;
        case (TokenKind5)62: return (TokenKind)62;
        case (TokenKind5)63: return (TokenKind)63;
        case (TokenKind5)64: return (TokenKind)64;
        case (TokenKind5)65: return (TokenKind)65;
        case (TokenKind5)66: return (TokenKind)66;
        case (TokenKind5)67: return (TokenKind)67;
        case (TokenKind5)68: return (TokenKind)68;
        case (TokenKind5)69: return (TokenKind)69;
        case (TokenKind5)70: return (TokenKind)70;
        case (TokenKind5)71: return (TokenKind)71;
        case (TokenKind5)72: return (TokenKind)72;
        default: return (TokenKind)14;
        }
    }

    /// <summary>
    /// Identity for 0 through 3; unlisted values give 2, the same as input 2.
    /// </summary>
    internal static FlagKind MapToTripleResult(LevelKind A_0) {
        switch (A_0) {
        case (LevelKind)0: return (FlagKind)0;
        case (LevelKind)1: return (FlagKind)1;
        case (LevelKind)2: return (FlagKind)2;
        case (LevelKind)3: return (FlagKind)3;
        default: return (FlagKind)2;
        }
    }

    /// <summary>
    /// Identity for 0 through 4; unlisted values give 1, the same as input 1.
    /// </summary>
    internal static LabelMode MapToQuadResult(CellDataType3 A_0) {
        switch (A_0) {
        case (CellDataType3)0: return (LabelMode)0;
        case (CellDataType3)1: return (LabelMode)1;
        case (CellDataType3)2: return (LabelMode)2;
        case (CellDataType3)3: return (LabelMode)3;
        case (CellDataType3)4: return (LabelMode)4;
        default: return (LabelMode)1;
        }
    }

    /// <summary>
    /// 1 gives 0 and 2 gives 2. Input 0 and every other value share the default 1, so this table
    /// only tells the two listed inputs apart from the rest.
    /// </summary>
    internal static AlignmentKind2 MapToSwitchResult(CellAlignment2 A_0)
    {
        switch (A_0)
        {
            case (CellAlignment2)1: return (AlignmentKind2)0;
            case (CellAlignment2)2: return (AlignmentKind2)2;
            default: return (AlignmentKind2)1;
        }
    }

    /// <summary>
    /// Adds one to each input from 0 through 7, giving 1 through 8. The result 0 appears only for
    /// unlisted inputs, so it marks a value outside the table.
    /// </summary>
    internal static LabelPosition MapToOctetResult(AlignmentKind4 A_0) {
        switch (A_0) {
        case (AlignmentKind4)0: return (LabelPosition)1;
        case (AlignmentKind4)1: return (LabelPosition)2;
        case (AlignmentKind4)2: return (LabelPosition)3;
        case (AlignmentKind4)3: return (LabelPosition)4;
        case (AlignmentKind4)4: return (LabelPosition)5;
        case (AlignmentKind4)5: return (LabelPosition)6;
        case (AlignmentKind4)6: return (LabelPosition)7;
        case (AlignmentKind4)7: return (LabelPosition)8;
        default: return (LabelPosition)0;
        }
    }

    /// <summary>
    /// Many-to-one: inputs 4, 5 and 6 all give 2, as do unlisted values, while 2 gives 5, 3 gives 4
    /// and 7 gives 3. Inputs 0 and 1 pass through unchanged. Because several inputs meet at 2, no
    /// reverse table can recover the input.
    /// </summary>
    internal static SeptetResult MapToSeptetResult(ValueKind7 A_0) {
        switch (A_0) {
        case (ValueKind7)0: return (SeptetResult)0;
        case (ValueKind7)1: return (SeptetResult)1;
        case (ValueKind7)2: return (SeptetResult)5;
        case (ValueKind7)3: return (SeptetResult)4;
        case (ValueKind7)4: return (SeptetResult)2;
        case (ValueKind7)5: return (SeptetResult)2;
        case (ValueKind7)6: return (SeptetResult)2;
        case (ValueKind7)7: return (SeptetResult)3;
        default: return (SeptetResult)2;
        }
    }

    /// <summary>
    /// Identity for 0 through 9; unlisted values give 1, the same as input 1.
    /// </summary>
    internal static TextAlignment MapToNonetResult(LineStyle3 A_0) {
        switch (A_0) {
        case (LineStyle3)0: return (TextAlignment)0;
        case (LineStyle3)1: return (TextAlignment)1;
        case (LineStyle3)2: return (TextAlignment)2;
        case (LineStyle3)3: return (TextAlignment)3;
        case (LineStyle3)4: return (TextAlignment)4;
        case (LineStyle3)5: return (TextAlignment)5;
        case (LineStyle3)6: return (TextAlignment)6;
        case (LineStyle3)7: return (TextAlignment)7;
        case (LineStyle3)8: return (TextAlignment)8;
        case (LineStyle3)9: return (TextAlignment)9;
        default: return (TextAlignment)1;
        }
    }

    /// <summary>
    /// Identity for 0 through 3; unlisted values give 2, the same as input 2.
    /// </summary>
    internal static ValueKind8 MapToQuartetResult(PaperSizeKind A_0) {
        switch (A_0) {
        case (PaperSizeKind)0: return (ValueKind8)0;
        case (PaperSizeKind)1: return (ValueKind8)1;
        case (PaperSizeKind)2: return (ValueKind8)2;
        case (PaperSizeKind)3: return (ValueKind8)3;
		default: return (ValueKind8)2;
        }
    }

    /// <summary>
    /// Identity for 0 through 3; any other value gives 0.
    /// </summary>
    internal static BorderStyle8 MapToTrioResult(FillMode A_0) {
        switch (A_0) {
        case (FillMode)0: return (BorderStyle8)0;
        case (FillMode)1: return (BorderStyle8)1;
        case (FillMode)2: return (BorderStyle8)2;
        case (FillMode)3: return (BorderStyle8)3;
        default: return (BorderStyle8)0;
        }
    }

    /// <summary>
    /// Identity for 0 through 5; any other value gives 0.
    /// </summary>
    internal static SeriesKind MapToSextetResult(CellInfo2 A_0) {
        switch (A_0) {
        case (CellInfo2)0: return (SeriesKind)0;
        case (CellInfo2)1: return (SeriesKind)1;
        case (CellInfo2)2: return (SeriesKind)2;
        case (CellInfo2)3: return (SeriesKind)3;
        case (CellInfo2)4: return (SeriesKind)4;
        case (CellInfo2)5: return (SeriesKind)5;
        default: return (SeriesKind)0;
        }
    }

    /// <summary>
    /// Rotates the first three inputs: 0 gives 1, 1 gives 2 and 2 gives 0, while 3 stays 3.
    /// Unlisted values give 1, the same as input 0.
    /// </summary>
    internal static AlignmentKind2 MapToDuoResult(ValueKind4 A_0) {
        switch (A_0) {
        case (ValueKind4)0: return (AlignmentKind2)1;
        case (ValueKind4)1: return (AlignmentKind2)2;
        case (ValueKind4)2: return (AlignmentKind2)0;
        case (ValueKind4)3: return (AlignmentKind2)3;
        default: return (AlignmentKind2)1;
        }
    }

    /// <summary>
    /// Keeps 0, 1 and 5 through 7 unchanged and reorders the middle: 2 gives 4, 3 gives 2 and 4
    /// gives 3. Unlisted values give 6, the same as input 6.
    /// </summary>
    internal static SheetKind MapToSenaryResult(FillType2 A_0)
    {
        switch (A_0)
        {
            case (FillType2)0:  return (SheetKind)0;
            case (FillType2)1:  return (SheetKind)1;
            case (FillType2)2:  return (SheetKind)4;
            case (FillType2)3:  return (SheetKind)2;
            case (FillType2)4:  return (SheetKind)3;
            case (FillType2)5:  return (SheetKind)5;
            case (FillType2)6:  return (SheetKind)6;
            case (FillType2)7:  return (SheetKind)7;
            default:          return (SheetKind)6;
        }
    }

    /// <summary>
    /// Returns the same enum type as MapToSenaryResult but from a different input type and with a
    /// different spread, for example 2 gives 10 and 7 gives 12. Input 0 is not listed, so 0 and
    /// every other unlisted value give 6, the same as input 5.
    /// </summary>
    internal static SheetKind MapToDenaryResult(ArgumentKind A_0) {
        switch (A_0) {
        case (ArgumentKind)1: return (SheetKind)0;
        case (ArgumentKind)2: return (SheetKind)10;
        case (ArgumentKind)3: return (SheetKind)1;
        case (ArgumentKind)4: return (SheetKind)9;
        case (ArgumentKind)5: return (SheetKind)6;
        case (ArgumentKind)6: return (SheetKind)8;
        case (ArgumentKind)7: return (SheetKind)12;
        case (ArgumentKind)8: return (SheetKind)11;
        default: return (SheetKind)6;
        }
    }

    /// <summary>
    /// Returns the input plus one for 0 through 2, so 2 gives 3. Both -1 and 0 give 1, and unlisted
    /// values also give 1, so the result is at least 1 and at most 3.
    /// </summary>
    internal static int MapSignToCount(ColorMode2 A_0) {
        switch (A_0) {
        case (ColorMode2)0:
        case (ColorMode2)(-1): return 1;
        case (ColorMode2)1: return 2;
        case (ColorMode2)2: return 3;
        default: return 1;
        }
    }

    /// <summary>
    /// Identity for 0 through 4; any other value gives 0.
    /// </summary>
    internal static BandResult MapToBandResult(BandInput A_0) {
        switch (A_0) {
        case (BandInput)0: return (BandResult)0;
        case (BandInput)1: return (BandResult)1;
        case (BandInput)2: return (BandResult)2;
        case (BandInput)3: return (BandResult)3;
        case (BandInput)4: return (BandResult)4;
        default:          return (BandResult)0;
        }
    }

    /// <summary>
    /// Rotates four values: 0 gives 1, 1 gives 2, 2 gives 3 and 3 wraps to 0. Unlisted values give
    /// 2, the same result as input 1.
    /// </summary>
    internal static AnchorPoint MapToRingResult(BlockKind A_0) {
        switch (A_0) {
        case (BlockKind)0: return (AnchorPoint)1;
        case (BlockKind)1: return (AnchorPoint)2;
        case (BlockKind)2: return (AnchorPoint)3;
        case (BlockKind)3: return (AnchorPoint)0;
        default: return (AnchorPoint)2;
        }
    }

    /// <summary>
    /// Uses the same rotation as MapToRingResult, with 3 wrapping to 0, but unlisted values give 1
    /// here, the result of input 0, not 2.
    /// </summary>
    internal static BorderStyle6 MapToGateResult(ChartAxisType A_0) {
        switch (A_0) {
        case (ChartAxisType)0: return (BorderStyle6)1;
        case (ChartAxisType)1: return (BorderStyle6)2;
        case (ChartAxisType)2: return (BorderStyle6)3;
        case (ChartAxisType)3: return (BorderStyle6)0;
        default:         return (BorderStyle6)1;
        }
    }

    /// <summary>
    /// Identity for 1 through 5; input 0 and every unlisted value give 0.
    /// </summary>
    internal static ArrowEnd MapToLevelResult(DataFormatKind A_0) {
        switch (A_0) {
        case (DataFormatKind)1: return (ArrowEnd)1;
        case (DataFormatKind)2: return (ArrowEnd)2;
        case (DataFormatKind)3: return (ArrowEnd)3;
        case (DataFormatKind)4: return (ArrowEnd)4;
        case (DataFormatKind)5: return (ArrowEnd)5;
        default:         return (ArrowEnd)0;
        }
    }

    /// <summary>
    /// Identity for 0 through 2; any other value gives 0.
    /// </summary>
    internal static ArrowTail MapToTierResult(Rotation2 A_0) {
        switch (A_0) {
        case (Rotation2)0: return (ArrowTail)0;
        case (Rotation2)1: return (ArrowTail)1;
        case (Rotation2)2: return (ArrowTail)2;
        default:         return (ArrowTail)0;
        }
    }

    /// <summary>
    /// Identity for 0 through 2; any other value gives 0.
    /// </summary>
    internal static ArrowHead MapToStepResult(Alignment2 A_0) {
        switch (A_0) {
        case (Alignment2)0: return (ArrowHead)0;
        case (Alignment2)1: return (ArrowHead)1;
        case (Alignment2)2: return (ArrowHead)2;
        default: return (ArrowHead)0;
        }
    }

    /// <summary>
    /// Identity for 1 through 5; input 0 and every unlisted value give 0.
    /// </summary>
    internal static ZoomMode2 MapToRankResult(AttributeKind2 A_0)
    {
        switch (A_0) {
        case (AttributeKind2)1: return (ZoomMode2)1;
        case (AttributeKind2)2: return (ZoomMode2)2;
        case (AttributeKind2)3: return (ZoomMode2)3;
        case (AttributeKind2)4: return (ZoomMode2)4;
        case (AttributeKind2)5: return (ZoomMode2)5;
        default:         return (ZoomMode2)0;
        }
    }

    /// <summary>
    /// Swaps 1 and 2 and keeps 0 and 3. Unlisted values give 1, which is also the result of input
    /// 2.
    /// </summary>
    internal static ShiftResult MapToShiftResult(FillMode2 A_0) {
        switch (A_0) {
        case (FillMode2)0: return (ShiftResult)0;
        case (FillMode2)1: return (ShiftResult)2;
        case (FillMode2)2: return (ShiftResult)1;
        case (FillMode2)3: return (ShiftResult)3;
        default: return (ShiftResult)1;
        }
    }

    /// <summary>
    /// Identity for 0 through 4. Only unlisted values give 5, so a result of 5 always marks an
    /// input outside the table.
    /// </summary>
    internal static PhaseResult MapToPhaseResult(PathShapeKind A_0) {
        switch (A_0) {
        case (PathShapeKind)0: return (PhaseResult)0;
        case (PathShapeKind)1: return (PhaseResult)1;
        case (PathShapeKind)2: return (PhaseResult)2;
        case (PathShapeKind)3: return (PhaseResult)3;
        case (PathShapeKind)4: return (PhaseResult)4;
        default:         return (PhaseResult)5;
        }
    }

    /// <summary>
    /// Inputs 0, 1 and 2 all give 0, 3 gives 2, and 4 through 8 pass through unchanged. Unlisted
    /// values give 7, the same as input 7. Outputs 1 and 3 are never produced.
    /// </summary>
    internal static ImageFitMode MapToSlotResult(RecordKind2 A_0) {
        switch (A_0) {
        case (RecordKind2)0: return (ImageFitMode)0;
        case (RecordKind2)1: return (ImageFitMode)0;
        case (RecordKind2)2: return (ImageFitMode)0;
        case (RecordKind2)3: return (ImageFitMode)2;
        case (RecordKind2)4: return (ImageFitMode)4;
        case (RecordKind2)5: return (ImageFitMode)5;
        case (RecordKind2)6: return (ImageFitMode)6;
        case (RecordKind2)7: return (ImageFitMode)7;
        case (RecordKind2)8: return (ImageFitMode)8;
        default: return (ImageFitMode)7;
        }
    }

    /// <summary>
    /// Identity for 1 through 3; input 0 and every unlisted value give 0.
    /// </summary>
    internal static PaperSize3 MapToTokenResult(TextAlignment4 A_0)
    {
        switch (A_0)
        {
            case (TextAlignment4)1: return (PaperSize3)1;
            case (TextAlignment4)2: return (PaperSize3)2;
            case (TextAlignment4)3: return (PaperSize3)3;
            default:        return (PaperSize3)0;
        }
    }

    /// <summary>
    /// Keeps 1 and 2 unchanged; input 0 and every unlisted value give 0.
    /// </summary>
    internal static FlagPairResult MapToFlagPairResult(ColorKind2 A_0)
    {
        switch (A_0)
        {
            case (ColorKind2)1: return (FlagPairResult)1;
            case (ColorKind2)2: return (FlagPairResult)2;
            default:        return (FlagPairResult)0;
        }
    }

    /// <summary>
    /// Adds one to each input from 0 through 3, so 3 gives 4. The result 0 comes only from unlisted
    /// inputs.
    /// </summary>
    internal static ChannelResult MapToChannelResult(PageSetupKind2 A_0) {
        switch (A_0) {
        case (PageSetupKind2)0: return (ChannelResult)1;
        case (PageSetupKind2)1: return (ChannelResult)2;
        case (PageSetupKind2)2: return (ChannelResult)3;
        case (PageSetupKind2)3: return (ChannelResult)4;
        default: return (ChannelResult)0;
        }
    }

    /// <summary>
    /// Identity for 0 through 5. Only unlisted values give 6, which is therefore distinct from
    /// every listed result.
    /// </summary>
    internal static BlockResult MapToBlockResult(CellKind6 A_0) {
        switch (A_0) {
        case (CellKind6)0: return (BlockResult)0;
        case (CellKind6)1: return (BlockResult)1;
        case (CellKind6)2: return (BlockResult)2;
        case (CellKind6)3: return (BlockResult)3;
        case (CellKind6)4: return (BlockResult)4;
        case (CellKind6)5: return (BlockResult)5;
        default: return (BlockResult)6;
        }
    }

    /// <summary>
    /// Identity for 0 through 3. Unlisted values give 3, so 3 is both the result for input 3 and
    /// the result for any value outside the table.
    /// </summary>
    internal static ObjectType MapToWindowResult(RotationAngle A_0) {
        switch (A_0) {
        case (RotationAngle)0: return (ObjectType)0;
        case (RotationAngle)1: return (ObjectType)1;
        case (RotationAngle)2: return (ObjectType)2;
        case (RotationAngle)3: return (ObjectType)3;
        default: return (ObjectType)3;
        }
    }
}
