/*
 * Holds the evaluator's settings, its lazily created tables and a few numeric helpers. Names and
 * the short-name index ahey are kept in step: every route that adds or replaces names also
 * refreshes ahey through ResolveNameKey. Cache and GetSortedKeys read the per-thread
 * EngineRegistry looked up for formulaEngine, so evaluators sharing that context share those
 * tables. Several statics treat zero as "unset" and fall back to a default on the next read. The
 * statistical helpers build cumulative binomial sums and a chi-square style integral, and FindRoot
 * inverts that integral by repeated stepping.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable {

    /// <summary>
    /// When the thread context reports a sheet reference, the table is stored on that shared
    /// context; otherwise the per-instance valueCache is used. Both are created on first request.
    /// </summary>
    public Hashtable Cache() {
        if (this.HasSheetReference()) {
            // HasSheetReference returned true just above, so a context exists here.
            EngineRegistry context = this.GetThreadContext(this.formulaEngine);
            if (context.ahnw == null)
                context.ahnw = new Hashtable();
            return context.ahnw;
        }
        if (this.valueCache == null)
            this.valueCache = new Hashtable();
        return this.valueCache;
    }

    public bool IsBusy() {
        return this.isBusy;
    }
    
    public void IsBusy(bool value) {
        this.isBusy = value;
    }

    /// <summary>
    /// Without a context for formulaEngine the answer is false, which sends Cache to the
    /// per-instance table.
    /// </summary>
    internal bool HasSheetReference() {
        EngineRegistry context = this.GetThreadContext(this.formulaEngine);
        if (context != null)
            return context.ahns;
        return false;
    }

    public int Depth() {
        return this.CellCount;
    }

    public void Depth(int value) {
        // A positive value also switches IsEnabled on, but zero or a negative value never switches
        // it off.
        this.CellCount = value;
        if (this.CellCount > 0)
            this.IsEnabled(true);
    }

    public double Precision() {
        return this.precision;
    }

    public void Precision(double value) {
        this.precision = value;
    }

    private Hashtable GetLookupTable() {
        if (this.lookupTable == null)
            this.lookupTable = new Hashtable();
        return this.lookupTable;
    }
    
    public Exception LastError2() {
        return this.LastError;
    }

    public Hashtable Bindings() {
        return this.ResultCache;
    }

    public bool IsSuspended2() {
        return this.IsSuspended;
    }
    
    public void IsSuspended2(bool value) {
        this.IsSuspended = value;
    }

    public int Revision() {
        return this.revision;
    }

    public void Revision(int value) {
        this.revision = value;
    }

    public static int RecursionLimit() {
        // Zero counts as unset, so assigning 0 through the setter makes the next read return 50
        // again.
        if (FormulaEvaluator5.recursionLimit == 0)
            FormulaEvaluator5.recursionLimit = 50;
        return FormulaEvaluator5.recursionLimit;
    }

    public static void RecursionLimit(int value) {
        FormulaEvaluator5.recursionLimit = value;
    }

    public Hashtable Names() {
        // Both tables are created together, so ahey is never missing while names exists.
        if (this.names == null) {
            this.names = new Hashtable();
            this.ahey = new Hashtable();
        }
        return this.names;
    }

    public void Names(Hashtable value) {
        // Assigning null here makes RebuildResolvedNames call Names(), which creates fresh empty
        // tables.
        this.names = value;
        this.RebuildResolvedNames();
    }
    
    private void RebuildResolvedNames() {
        if (this.ahey == null)
            this.ahey = new Hashtable();
        // The index is cleared before rebuilding so it holds no short names from the previous
        // table.
        this.ahey.Clear();
        foreach (object key in this.Names().Keys)
            this.ResolveNameKey((string)key);
    }

    private void ResolveNameKey(string key) {
        string shortName;
        int separatorIndex;
        // For "SHEET1!RATE" this stores "RATE" with the same value; keys without '!' are skipped,
        // and when two keys share the text after their first '!', the one processed first keeps
        // the slot.
        if ((separatorIndex = key.IndexOf('!')) > -1 && !this.ahey.ContainsKey(shortName = key.Substring(separatorIndex + 1)))
            this.ahey.Add(shortName, this.Names()[key]);
    }

    public static char ListSeparator() {
        // '\0' means unset, so the separator defaults to a comma.
        if (FormulaEvaluator5.listSeparator == '\0')
            FormulaEvaluator5.listSeparator = ',';
        return FormulaEvaluator5.listSeparator;
    }

    public static void ListSeparator(char value) {
        FormulaEvaluator5.listSeparator = value;
    }

    public static char DecimalSeparator() {
        if (FormulaEvaluator5.decimalSeparator == 0)
            FormulaEvaluator5.decimalSeparator = '.';
        return FormulaEvaluator5.decimalSeparator;
    }

    public static void DecimalSeparator(char value) {
        FormulaEvaluator5.decimalSeparator = value;
    }

    public string[] ErrorTexts() {
        if (this.errorTexts == null)
            this.errorTexts = new string[7]{spr1649.ahai, spr1649.ahaj, spr1649.ahak, spr1649.ahal, spr1649.ahai, spr1649.ahaj, spr1649.ahak};
        return this.errorTexts;
    }

    public void ErrorTexts(string[] value) {
        this.errorTexts = value;
    }

    public bool AllowCircular() {
        return this.rethrowErrors;
    }

    public void AllowCircular(bool value) {
        this.rethrowErrors = value;
    }

    public bool IsLocked() {
        return this.isLocked;
    }
    
    public void IsLocked(bool value) {
        this.isLocked = value;
    }

    public int ItemCount() {
        return this.columnTotal;
    }

    public void ItemCount(int value) {
        this.columnTotal = value;
    }

    private ArrayList GetSortedKeys() {
        // The sorted list is built once from the context's ahny keys; if the context or ahny is
        // missing it stays null and is retried on the next call, and later changes to ahny are not
        // picked up once it exists.
        if (this.DirtyCells == null) {
            EngineRegistry context = this.GetThreadContext(this.formulaEngine);
            if (context != null && context.ahny != null) {
                string[] array = new string[context.ahny.Keys.Count];
                context.ahny.Keys.CopyTo(array, 0);
                this.DirtyCells = new ArrayList(array);
                this.DirtyCells.Sort(new FormulaEvaluator5.KeyComparer());
            }
        }
        return this.DirtyCells;
    }

    public bool IsDirty() {
        return this.isDirty;
    }
    
    public void IsDirty(bool value) {
        this.isDirty = value;
    }

    public bool HasChanges() {
        return this.ValidateQuotes;
    }

    public void HasChanges(bool value) {
        this.ValidateQuotes = value;
    }

    public bool IsComplete() {
        return this.ahea;
    }
    
    public void IsComplete(bool value) {
        this.ahea = value;
    }

    public bool IsEnabled() {
        return this.ahec;
    }
    
    public void IsEnabled(bool value) {
        this.ahec = value;
    }

    public bool IsNested() {
        return this.ahel;
    }

    public void IsNested(bool value) {
        this.ahel = value;
    }

    public bool IsVolatile() {
        return this.ahem;
    }

    public void IsVolatile(bool value) {
        this.ahem = value;
    }

    public bool IsFrozen() {
        return this.ahen;
    }

    public void IsFrozen(bool value) {
        this.ahen = value;
    }

    public string KeyPrefix() {
        // The getter rebuilds ahep from spr1649.ahai and the current list separator on every read,
        // so a value passed to the setter lasts only until the next read.
        this.ahep = spr1649.ahai + FormulaEvaluator5.ListSeparator();
        return this.ahep;
    }
    
    public void KeyPrefix(string value) {
        this.ahep = value;
    }

    public bool IsFinalized() {
        return this.isFinalized;
    }
    
    public void IsFinalized(bool value) {
        this.isFinalized = value;
    }

    public bool TryAddEntry(string name, FormulaEvaluator5.Evaluator evaluator) {
        // Names are uppercased with the invariant culture, so "sum" and "SUM" land on one key; an
        // existing binding is left untouched and false is returned.
        name = name.ToUpper(CultureInfo.InvariantCulture);
        if (this.Bindings()[name] == null) {
            this.Bindings().Add(name, evaluator);
            return true;
        }
        return false;
    }

    public bool TryAddName(string name, string formula) {
        name = name.ToUpper(CultureInfo.InvariantCulture);
        if (this.Names()[name] == null) {
            this.Names().Add(name, formula);
            // Only this key is indexed, so the whole index is not rebuilt for each added name.
            this.ResolveNameKey(name);
            return true;
        }
        return false;
    }

    private void AddDependency(string cell) {
        string key = this.ahag;
        EngineRegistry context = this.GetThreadContext(this.formulaEngine);
        // When ahnx is set, a key without a sheet qualifier gets the engine's prefix from ahnt, so
        // identical cell names from different engines stay apart.
        if (context.ahnx != null && key.IndexOf('!') == -1)
            key = context.ahnt[this.formulaEngine] as string + key;
        if (!this.ahfj().ContainsKey(key))
            this.ahfj().Add(key, new Hashtable());
        // The inner table keeps each dependent cell once per key, however often it is recorded.
        if (!((Hashtable)this.ahfj()[key]).ContainsKey(cell))
            ((Hashtable)this.ahfj()[key]).Add(cell, cell);
    }

    internal void NormalizeName(ref string name) {
        // A name wrapped in '\x0092' with no '\x0092' inside is first passed through Evaluate;
        // afterwards one pair of enclosing ahed[0] characters is stripped, and the length check
        // keeps a single character from counting as both ends.
        if (name.Length > 1 && name[0] == '\x0092' && name[name.Length - 1] == '\x0092' && name.Substring(1, name.Length - 2).IndexOf('\x0092') == -1)
            name = this.Evaluate(name);
        if (name.Length > 1 && name[0] == this.ahed[0] && name[name.Length - 1] == this.ahed[0])
            name = name.Substring(1, name.Length - 2);
    }
    
    /// <summary>
    /// Sums P(X=k) for k = 0..successes, starting from (1-p)^n and moving on by the ratio
    /// p/(1-p)·(n-k)/(k+1). Example n=2, p=0.5, successes=1: term 0.25, sum 0.25; next term
    /// 0.25·1·2/1 = 0.5, sum 0.75.
    /// </summary>
    private double ComputeBinomialSum(int trials, int successes, double probability) {
        double coefficient = 1.0;
        double complement = 1.0 - probability;
        double sum = 0.0;
        double term = coefficient * Math.Pow(complement, trials);
        // An initial term of zero, as when p=1 or (1-p)^n underflows, yields NaN instead of a
        // misleading sum.
        if (term == 0.0)
            return double.NaN;
        for (int k = 0; k <= successes; k++) {
            sum += term;
            term = term * probability / complement * (trials - k) / (k + 1);
            if (double.IsInfinity(term))
                return double.NaN;
            if (double.IsNaN(term))
                return double.NaN;
        }
        return sum;
    }

    private bool IsApproximatelyEqual(double actual, double expected) {
        // Relative error is used when expected exceeds Tolerance in magnitude, absolute error
        // otherwise, which avoids dividing by a value near zero; e.g. expected 1000, actual 1000.5
        // gives 0.0005.
        if (Math.Abs(expected) > this.Tolerance)
            return Math.Abs((actual - expected) / expected) < this.precision;
        return Math.Abs(actual - expected) < this.precision;
    }

    private double IntegrateGaussian(double upperBound, double degreesOfFreedom) {
        double exponent = degreesOfFreedom / 2.0;
        // factor is 1/(2^(k/2)·Γ(k/2)), with Γ taken as exp(LogGamma); after the decrement the
        // integrand is x^(k/2-1)·e^(-x/2), the chi-square density form over [0, upperBound].
        double factor = 1.0 / (Math.Pow(2.0, exponent) * Math.Exp(this.LogGamma(exponent)));
        exponent--;
        double lower = 0.0;
        double upper = upperBound;
        double center = (lower + upper) / 2.0;
        double halfWidth = (upper - lower) / 2.0;
        double sum = 0.0;
        for (int index = 0; index < FormulaEvaluator5.maxIterations; index++) {
            double offset = FormulaEvaluator5.integrationNodes[index] * halfWidth;
            // Each node is evaluated at both center+offset and center-offset with one weight, and
            // the sum is scaled by halfWidth afterwards to map onto the interval.
            sum += FormulaEvaluator5.integrationWeights[index] * (Math.Pow(center + offset, exponent) * Math.Exp(-(center + offset) / 2.0) + Math.Pow(center - offset, exponent) * Math.Exp(-(center - offset) / 2.0));
        }
        sum = factor * sum * halfWidth;
        return sum;
    }
    
    /// <summary>
    /// Seeks x where 1 - IntegrateGaussian(x) matches target to a relative 1e-7: a value above
    /// target moves x right by step, otherwise step halves and x moves left, clamped so x stays
    /// non-negative.
    /// </summary>
    private double FindRoot(double target, double degreesOfFreedom) {
        double x = target;
        double step = x / 2.0;
        double value = 0.0;
        double epsilon = 1E-07;
        int iteration = 100;
        int restarts = 3;
        // iteration starts at 100 so the loop is entered; a break leaves it below 100 and ends the
        // search, while exhausting 100 steps halves x and retries, giving -1 after three failed
        // attempts.
        while (iteration == 100) {
            if (restarts <= 0)
                return -1.0;
            restarts--;
            x /= 2.0;
            step = x / 2.0;
            for (iteration = 0; iteration < 100; iteration++) {
                value = 1.0 - this.IntegrateGaussian(x, degreesOfFreedom);
                if (Math.Abs((value - target) / target) < epsilon)
                    break;
                if (value > target)
                    x += step;
                else {
                    step /= 2.0;
                    if (x - step < 0.0)
                        step = x / 2.0;
                    x -= step;
                }
            }
        }
        return x;
    }
}
