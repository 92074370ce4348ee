/// <summary>
/// Picks one of several formatting rules for a value by testing conditions in order, falls back to
/// a separate rule when none match, and hands rendering to the chosen rule. Integers and doubles
/// are tested directly. Dates are first turned into a number by the base class. Other types go
/// through condition checks that also take a value from CultureProvider. Each conditions entry
/// belongs to the rule at the same index, so conditions needs at least as many entries as rules.
/// Empty and built-in-name results are written into the shared gfj object.
/// </summary>
internal class NumericOperand : CharScanner {
    private FormulaResolver[] rules;
    private Condition[] conditions;
    private FormulaResolver fallback;

    internal NumericOperand(FormatContext context, FormulaResolver[] rules, Condition[] conditions, FormulaResolver fallback) : base(context, "") {
        this.rules = rules;
        this.conditions = conditions;
        this.fallback = fallback;
    }
    protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int start, int length) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal Condition[] Conditions() {
        return conditions;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal FormulaResolver[] Rules() {
        return rules;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal FormulaResolver Fallback() {
        return fallback;
    }
    /// <summary>
    /// Zero stays zero, and with fewer than two rules the value passes through unchanged. Otherwise
    /// a positive value uses the first rule and a negative one the second, and only number,
    /// fraction or scientific kinds change the value.
    /// </summary>
    internal double __n5feceb66ffc86f38d952786c(double value) {
        if (value == 0d) {
            return 0d;
        }
        if (rules.Length < 2) {
            return value;
        }
        FormulaResolver resolver = ((value > 0d) ? rules[0] : rules[1]);
        switch (resolver.__n81b8a03f97e8787c53fe1a86()) {
            case ValueKind3.Number:
            case ValueKind3.Fraction:
            case ValueKind3.Scientific:
                return ((Comparable)(object)resolver).jyj(value);
        }
        return value;
    }
    public override FormatResult __n5feceb66ffc86f38d952786c(FormatContext2 context, global::System.TypeCode typeCode, object value) {
        switch (typeCode) {
            case global::System.TypeCode.Int32:
                return FormatDouble(context, (double)(int)value);
            case global::System.TypeCode.Double:
                return FormatDouble(context, (double)value);
            case global::System.TypeCode.DateTime:
                return FormatDate(context, (global::System.DateTime)value);
            case global::System.TypeCode.String:
                // A built-in name is returned as its own text without consulting any rule. Other
                // strings fall through to rule matching below.
                if (OleDateConverter.IsBuiltinName((string)value)) {
                    gfj.afvx();
                    gfj.afvy(ValueKind3.Text, value.ToString());
                    return gfj;
                }
                break;
        }
        FormulaResolver resolver = MatchValue(context, typeCode, value);
        if (resolver == null) {
            return EmptyResult();
        }
        // With exactly three rules plus a fallback, a text rule is called with its extra flag set
        // to true. Every other case uses the resolver's plain call.
        if (rules.Length == 3 && fallback != null && resolver.__n81b8a03f97e8787c53fe1a86() == ValueKind3.Text) {
            return ((Formatter)(object)resolver).__n5feceb66ffc86f38d952786c(context, typeCode, value, true);
        }
        return resolver.__n5feceb66ffc86f38d952786c(context, typeCode, value);
    }
    /// <summary>
    /// The first condition that holds wins, so rule order decides which rule applies when
    /// conditions overlap.
    /// </summary>
    internal FormulaResolver MatchDouble(FormatContext2 context, double value) {
        for (int i = 0; i < rules.Length; i++) {
            if (conditions[i].gfe(value)) {
                return rules[i];
            }
        }
        return fallback;
    }
    internal FormulaResolver MatchDate(FormatContext2 context, global::System.DateTime value) {
        double num = base.__n5feceb66ffc86f38d952786c(value);
        for (int i = 0; i < rules.Length; i++) {
            if (conditions[i].gfe(num)) {
                return rules[i];
            }
        }
        return fallback;
    }
    internal FormulaResolver MatchValue(FormatContext2 context, global::System.TypeCode typeCode, object value) {
        switch (typeCode) {
            case global::System.TypeCode.Int32:
                return MatchDouble(context, (double)(int)value);
            case global::System.TypeCode.Double:
                return MatchDouble(context, (double)value);
            case global::System.TypeCode.DateTime:
                return MatchDate(context, (global::System.DateTime)value);
            case global::System.TypeCode.Boolean:
            case global::System.TypeCode.String:
                if (fallback != null) {
                    return fallback;
                }
                break;
        }
        // Booleans and strings reach this loop only when there is no fallback, and other type
        // codes always reach it.
        for (int i = 0; i < rules.Length; i++) {
            if (conditions[i].gfe(typeCode, value, CultureProvider.afwo().ohs())) {
                return rules[i];
            }
        }
        return fallback;
    }
    private FormatResult FormatWith(FormulaResolver resolver, FormatContext2 context, global::System.TypeCode typeCode, object value) {
        if (resolver.__n81b8a03f97e8787c53fe1a86() == ValueKind3.Text) {
            return ((Formatter)(object)resolver).__n5feceb66ffc86f38d952786c(context, typeCode, value, true);
        }
        return resolver.__n5feceb66ffc86f38d952786c(context, typeCode, value);
    }
    private FormatResult FormatDate(FormatContext2 context, global::System.DateTime value) {
        double num = base.__n5feceb66ffc86f38d952786c(value);
        FormulaResolver resolver = MatchDouble(context, num);
        if (resolver == null) {
            return EmptyResult();
        }
        // A non-date rule formats the day number as a Double, so a date matched to a numeric rule
        // prints as that number.
        if (resolver.__n81b8a03f97e8787c53fe1a86() != ValueKind3.Date) {
            return FormatWith(resolver, context, global::System.TypeCode.Double, num);
        }
        return ((CellReference)(object)resolver).__n5feceb66ffc86f38d952786c(context, value, num, true);
    }
    private FormatResult FormatDouble(FormatContext2 context, double value) {
        for (int i = 0; i < rules.Length; i++) {
            if (conditions[i].gfe(value)) {
                // A matched rule receives the absolute value, so -3 formats as 3 under it. Only
                // the fallback gets the signed value.
                return FormatWith(rules[i], context, global::System.TypeCode.Double, value >= 0.0 ? value : -value);
            }
        }
        if (fallback == null) {
            return EmptyResult();
        }
        return FormatWith(fallback, context, global::System.TypeCode.Double, value);
    }
    /// <summary>
    /// Clears and refills the same gfj object on each call, so every returned result is one shared
    /// instance that the next call overwrites.
    /// </summary>
    private FormatResult EmptyResult() {
        gfj.afvx();
        gfj.afvy(ValueKind3.Text, "");
        return gfj;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override ValueKind3 __nef2d127de37b942baad06145() {
        return ValueKind3.Conditional;
    }
    public override void __n5feceb66ffc86f38d952786c(FormatSettings settings) {
        // Passes the settings to each rule in turn, then to the fallback when there is one.
        for (int i = 0; i < rules.Length; i++) {
            FormulaResolver resolver = rules[i];
            resolver.__nda4ea2a5506f2693eae190d9(settings);
        }
        if (fallback != null) {
            fallback.__nda4ea2a5506f2693eae190d9(settings);
        }
    }
}
