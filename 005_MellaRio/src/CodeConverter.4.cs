internal partial class CodeConverter {
    /// <summary>
    /// Converts text to ImportMode by exact, case-sensitive ordinal string equality against five
    /// fixed tokens, tested in order. The first match returns its member, and any other text raises
    /// FormulaException with ErrorCode.InvalidValue.
    /// </summary>
    internal static ImportMode ParseImportMode(string value) {
        // Null gets the same error code and message as an unrecognised token, so callers see a
        // single failure kind for both.
        if (value == null) {
            throw new FormulaException(
                ErrorCode.InvalidValue,
                spr5706.amag.amaw(53));
        }
        // Tokens are compared whole, so extra whitespace or any other difference in the text means
        // no match and execution falls through to the throw at the end.
        if (value == "-3136601749961926321") {
            return ImportMode.Insert;
        }
        if (value == "1854351701") {
            return ImportMode.None;
        }
        if (value == "-1894621961687643054") {
            return ImportMode.Merge;
        }
        if (value == "3383283066779827439") {
            return ImportMode.Replace;
        }
        if (value == "-1016216956760247860") {
            return ImportMode.Append;
        }
        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }

    /// <summary>
    /// Turns a LineStyle into text by returning the string that spr5706.amag.amaw gives for a fixed
    /// index per member. Only the four listed members are handled.
    /// </summary>
    internal static string FormatLineStyle(LineStyle value) {
        switch (value) {
            case LineStyle.Solid:
                return spr5706.amag.amaw(26);
            case LineStyle.Dash:
                return spr5706.amag.amaw(32);
            case LineStyle.Dot:
                return spr5706.amag.amaw(38);
            case LineStyle.DashDot:
                return spr5706.amag.amaw(32);
        }

        // Any value outside the four cases, such as an integer cast to LineStyle, ends here
        // instead of producing text.
        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }

    /// <summary>
    /// Converts text back to LineStyle by the same strict exact-match scheme as ParseImportMode.
    /// Several tokens here also appear in the other parsers, so what a token means depends on which
    /// parser receives it.
    /// </summary>
    internal static LineStyle ParseLineStyle(string value) {
        if (value == null) {
            throw new FormulaException(
                ErrorCode.InvalidValue,
                spr5706.amag.amaw(53));
        }
        if (value == "1147502836031189239") {
            return LineStyle.Solid;
        }
        if (value == "-3136601749961926321") {
            return LineStyle.Dash;
        }
        if (value == "1854351701") {
            return LineStyle.Dot;
        }
        if (value == "-1894621961687643054") {
            return LineStyle.DashDot;
        }
        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }

    /// <summary>
    /// Formats a FillPattern from a fixed amaw index per member. An undefined enum value falls
    /// through to the throw.
    /// </summary>
    internal static string FormatFillPattern(FillPattern value) {
        switch (value) {
            case FillPattern.None:
                return spr5706.amag.amaw(9);
            case FillPattern.Solid:
                return spr5706.amag.amaw(20);
            case FillPattern.Hatched:
                return spr5706.amag.amaw(14);
            case FillPattern.Gradient:
                return spr5706.amag.amaw(9);
        }

        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }

    /// <summary>
    /// Strict parse of four fill-pattern tokens. Null and any unmatched text both throw
    /// FormulaException with ErrorCode.InvalidValue.
    /// </summary>
    internal static FillPattern ParseFillPattern(string value) {
        if (value == null) {
            throw new FormulaException(
                ErrorCode.InvalidValue,
                spr5706.amag.amaw(53));
        }
        if (value == "768487899") {
            return FillPattern.None;
        }
        if (value == "-6567751930937922771") {
            return FillPattern.Solid;
        }
        if (value == "1854351701") {
            return FillPattern.Hatched;
        }
        if (value == "-1894621961687643054") {
            return FillPattern.Gradient;
        }
        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }

    /// <summary>
    /// Produces text for Ascending and Descending only. Every other SortOrder value reaches the
    /// throw below.
    /// </summary>
    internal static string FormatSortOrder(SortOrder value) {
        switch (value) {
            case SortOrder.Ascending:
                return "";
            case SortOrder.Descending:
                return spr5706.amag.amaw(8);
        }

        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }

    /// <summary>
    /// Strict parse of three sort-order tokens. It accepts exactly one token per member and throws
    /// for null or anything else.
    /// </summary>
    internal static SortOrder ParseSortOrder(string value) {
        if (value == null) {
            throw new FormulaException(
                ErrorCode.InvalidValue,
                spr5706.amag.amaw(53));
        }
        if (value == "6622845463235264728") {
            return SortOrder.Ascending;
        }
        if (value == "-8981342775430097728") {
            return SortOrder.Descending;
        }
        if (value == "-109174390559039771") {
            return SortOrder.Custom;
        }
        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }

    /// <summary>
    /// Only On yields an amaw string here. Off and Auto return the same literal, and an undefined
    /// value throws.
    /// </summary>
    internal static string FormatZoomMode(TriStateOption value) {
        switch (value) {
            case TriStateOption.Off:
                return "";
            case TriStateOption.On:
                return spr5706.amag.amaw(35);
            case TriStateOption.Auto:
                return "";
        }

        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }

    /// <summary>
    /// Strict parse for the tri-state zoom mode. Null and unknown text throw, unlike the lenient
    /// ParseZoomText below.
    /// </summary>
    internal static TriStateOption ParseZoomMode(string value) {
        if (value == null) {
            throw new FormulaException(
                ErrorCode.InvalidValue,
                spr5706.amag.amaw(53));
        }
        if (value == "5777180236389956814") {
            return TriStateOption.Off;
        }
        if (value == "-3136601749961926321") {
            return TriStateOption.On;
        }
        if (value == "-2691918441801890009") {
            return TriStateOption.Auto;
        }
        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }

    /// <summary>
    /// Same shape as FormatZoomMode, but with a different amaw index for On and no exception path.
    /// </summary>
    internal static string FormatZoomText(TriStateOption value) {
        switch (value) {
            case TriStateOption.Off:
                return "";
            case TriStateOption.On:
                return spr5706.amag.amaw(2);
            case TriStateOption.Auto:
                return "";
        }

        // An undefined TriStateOption ends here with the literal, so this formatter never throws.
        return "";
    }

    /// <summary>
    /// Lenient counterpart to ParseZoomMode. Null and unmatched tokens both return Off instead of
    /// throwing, so callers always receive a value.
    /// </summary>
    internal static TriStateOption ParseZoomText(string value) {
        if (value == null) {
            return TriStateOption.Off;
        }
        if (value == "5777180236389956814") {
            return TriStateOption.Off;
        }
        if (value == "1854351701") {
            return TriStateOption.On;
        }
        if (value == "6622845463235264728") {
            return TriStateOption.Auto;
        }
        // Falling back to Off means an unrecognised token cannot be told apart from the explicit
        // Off token.
        return TriStateOption.Off;
    }

    /// <summary>
    /// Formats a DataRelation from a fixed amaw index per member. Values outside the four cases
    /// throw.
    /// </summary>
    internal static string FormatDataRelation(DataRelation value) {
        switch (value) {
            case DataRelation.Hairline:
                return spr5706.amag.amaw(23);
            case DataRelation.Thin:
                return spr5706.amag.amaw(44);
            case DataRelation.Medium:
                return spr5706.amag.amaw(17);
            case DataRelation.Thick:
                return spr5706.amag.amaw(44);
        }

        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }

    /// <summary>
    /// Classifies a numeric string into one of four bands. It parses the string with
    /// ParseInvariantInt, then tests ascending exclusive upper bounds in order, so the first bound
    /// the number falls under decides the band.
    /// </summary>
    internal static DataRelation ClassifyDataRelation(string value) {
        // Any failure to parse comes from ParseInvariantInt; this method adds no checks of its
        // own.
        int width = ParseInvariantInt(value);
        // For example, 3175 gives Hairline while 3176 moves on to Thin. Zero and negative numbers
        // also land here.
        if (width < 3176) {
            return DataRelation.Hairline;
        }
        // For example, 12700 is still Thin, while 12701 continues to the Medium test.
        if (width < 12701) {
            return DataRelation.Thin;
        }
        // For example, 25400 is Medium.
        if (width < 25401) {
            return DataRelation.Medium;
        }
        // Reached by 25401 and every larger int, so no input is rejected at this stage.
        return DataRelation.Thick;
    }

    /// <summary>
    /// Maps each of the 19 members Color0 through Color18 to a fixed amaw index. Several members
    /// share an index, so the returned text alone does not identify the member.
    /// </summary>
    internal static string FormatColorPalette(ColorPalette value) {
        switch (value) {
            case ColorPalette.Color0:
                return spr5706.amag.amaw(7);
            case ColorPalette.Color1:
                return spr5706.amag.amaw(46);
            case ColorPalette.Color2:
                return spr5706.amag.amaw(24);
            case ColorPalette.Color3:
                return spr5706.amag.amaw(46);
            case ColorPalette.Color4:
                return spr5706.amag.amaw(24);
            case ColorPalette.Color5:
                return spr5706.amag.amaw(33);
            case ColorPalette.Color6:
                return spr5706.amag.amaw(33);
            case ColorPalette.Color7:
                return spr5706.amag.amaw(5);
            case ColorPalette.Color8:
                return spr5706.amag.amaw(47);
            case ColorPalette.Color9:
                return spr5706.amag.amaw(22);
            case ColorPalette.Color10:
                return spr5706.amag.amaw(22);
            case ColorPalette.Color11:
                return spr5706.amag.amaw(33);
            case ColorPalette.Color12:
                return spr5706.amag.amaw(25);
            case ColorPalette.Color13:
                return spr5706.amag.amaw(25);
            case ColorPalette.Color14:
                return spr5706.amag.amaw(33);
            case ColorPalette.Color15:
                return spr5706.amag.amaw(5);
            case ColorPalette.Color16:
                return spr5706.amag.amaw(33);
            case ColorPalette.Color17:
                return spr5706.amag.amaw(33);
            case ColorPalette.Color18:
                return spr5706.amag.amaw(33);
        }

        // Any ColorPalette value beyond the 19 listed cases throws FormulaException with
        // ErrorCode.InvalidValue.
        throw new FormulaException(
            ErrorCode.InvalidValue,
            spr5706.amag.amaw(53));
    }
}
