/*
 * Maps the function name in a formula node to the method that evaluates it, and returns that
 * method's result as an object. Many names share one handler and are told apart by a flag or small
 * integer, or by the handler reading the name from the node again. A few constant-like names are
 * answered inline: TODAY, NOW, PI, NA, TRUE, FALSE and RAND. Any name not listed goes to an
 * external functionResolver. Its result is then normalised: error text becomes an error value, int
 * becomes double, a flat array becomes one row, and a CellRange2 is evaluated over its area.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Static, so every FormulaEvaluator instance and thread draws from this one generator.
    /// System.Random is not safe for concurrent use, which is why the RAND branch locks on it.
    /// </summary>
    private static readonly Random randomGenerator = new Random();

    /// <summary>
    /// Returns whatever the chosen handler yields, such as a double, bool, DateTime, string, array
    /// or FormulaError. The node and cell are passed on unchanged to every handler. The resolver
    /// branch calls cell.GetWorksheet() before any null check, so a name that reaches that branch
    /// needs a non-null cell.
    /// </summary>
    private object EvaluateFunction(FormulaNode node, Cell cell)
    {
        // The name is read once here. Some handlers below also get node.GetName() again or an
        // explicit name, so the name must stay the same during one evaluation.
        string text = node.GetName();
        // A C# string switch compares exactly and is case-sensitive. A name that differs only in
        // case, or carries a prefix not listed, falls through to the resolver branch.
        switch (text)
        {
            // Every name in this group goes to one handler without its name being passed.
            // EvaluateBuiltinFunction can only tell them apart by reading the name from node.
            // Adding a name here therefore also needs a matching case inside that handler.
            case "BIN2DEC":
            case "BIN2HEX":
            case "BIN2OCT":
            case "DEC2BIN":
            case "DEC2HEX":
            case "DEC2OCT":
            case "OCT2BIN":
            case "OCT2DEC":
            case "OCT2HEX":
            case "BESSELI":
            case "BESSELJ":
            case "BESSELK":
            case "BESSELY":
            case "DELTA":
            case "GESTEP":
            case "ERF":
            case "ERFC":
            case "RADIANS":
            case "DEGREES":
            case "QUOTIENT":
            case "FACT":
            case "FACTDOUBLE":
            case "PERMUT":
            case "COMBIN":
            case "SQRTPI":
            case "RANDBETWEEN":
            case "ROMAN":
            case "EVEN":
            case "ODD":
            case "LOG":
            case "LOGINV":
            case "LOGNORMDIST":
            case "CRITBINOM":
            case "HYPGEOMDIST":
            case "NEGBINOMDIST":
            case "STANDARDIZE":
            case "WEIBULL":
            case "CONFIDENCE":
            case "FISHER":
            case "FISHERINV":
            case "DURATION":
            case "MDURATION":
            case "PRICE":
            case "PRICEMAT":
            case "PRICEDISC":
            case "YIELD":
            case "YIELDMAT":
            case "YIELDDISC":
            case "TBILLEQ":
            case "TBILLPRICE":
            case "TBILLYIELD":
            case "DOLLARDE":
            case "DOLLARFR":
            case "CUMIPMT":
            case "CUMPRINC":
            case "COUPNUM":
            case "COUPDAYBS":
            case "COUPDAYS":
            case "COUPDAYSNC":
            case "COUPNCD":
            case "COUPPCD":
            case "ODDFPRICE":
            case "ODDFYIELD":
            case "ODDLPRICE":
            case "ODDLYIELD":
            case "NOMINAL":
            case "EFFECT":
            case "AMORLINC":
            case "AMORDEGRC":
            case "INTRATE":
            case "RECEIVED":
            case "DISC":
            case "ISPMT":
                return EvaluateBuiltinFunction(node, cell);
            // The trailing integer is the only argument that separates this group from IMSUB and
            // IMDIV, which pass 2. Within each group the callee must choose by name.
            case "HEX2BIN":
            case "HEX2DEC":
            case "HEX2OCT":
            case "IMABS":
            case "IMAGINARY":
            case "IMARGUMENT":
            case "IMCONJUGATE":
            case "IMCOS":
            case "IMEXP":
            case "IMLN":
            case "IMLOG10":
            case "IMLOG2":
            case "IMPOWER":
            case "IMREAL":
            case "IMSIN":
            case "IMSQRT":
                return EvaluateComplexFunction(node, cell, 1);
            case "IMSUB":
            case "IMDIV":
                return EvaluateComplexFunction(node, cell, 2);
            case "IMSUM":
            case "IMPRODUCT":
                // IMSUM and IMPRODUCT use the aggregate handler with the integer 255 rather than
                // the fixed-count complex handler above.
                return EvaluateComplexAggregate(node, cell, 255);
            case "MIRR":
            case "ZTEST":
            case "PERCENTRANK":
            case "TRIMMEAN":
                // These four names share one handler with the integer 1; the seven names below use
                // the same handler with 2.
                return EvaluateStatisticalArrayFunction(node, cell, 1);
            case "SLOPE":
            case "COVAR":
            case "INTERCEPT":
            case "STEYX":
            case "SUMXMY2":
            case "SUMX2MY2":
            case "SUMX2PY2":
                return EvaluateStatisticalArrayFunction(node, cell, 2);
            case "VAR":
            case "VARP":
            case "SKEW":
            case "SUMSQ":
            case "KURT":
            case "HARMEAN":
            case "MULTINOMIAL":
            case "DEVSQ":
                // The four booleans give three combinations in this switch: true,true,true,false
                // for this group; false,false,true,false for the STDEVA group; and all false for
                // AVEDEV. Names in one group differ only by name inside EvaluateStatistic.
                return EvaluateStatistic(node, cell, true, true, true, false);
            case "STDEVA":
            case "STDEVPA":
            case "VARA":
            case "VARPA":
                return EvaluateStatistic(node, cell, false, false, true, false);
            case "AVEDEV":
                return EvaluateStatistic(node, cell, false, false, false, false);
            case "DAVERAGE":
            case "DCOUNT":
            case "DGET":
            case "DMAX":
            case "DMIN":
            case "DPRODUCT":
            case "DSTDEV":
            case "DSTDEVP":
            case "DSUM":
            case "DVAR":
            case "DVARP":
                // All database functions use one handler. Only DCOUNTA passes true, so that flag
                // is the single difference between it and DCOUNT at this level.
                return EvaluateDatabaseFunction(node, cell, false);
            case "DCOUNTA":
                return EvaluateDatabaseFunction(node, cell, true);
            case "ISTEXT":
            case "ISNONTEXT":
            case "ISEVEN":
            case "ISODD":
            case "ISLOGICAL":
            case "TYPE":
            case "ERROR.TYPE":
            case "N":
                // These information functions share one handler, which must read the name to pick
                // the test.
                return EvaluateInformation(node, cell);
            case "CHITEST":
            case "MMULT":
                // CHITEST and MMULT pass 2, MINVERSE and MDETERM pass 1, and MCORRELS calls an
                // overload with no integer at all.
                return EvaluateMatrixFunction(node, cell, 2);
            case "MINVERSE":
            case "MDETERM":
                return EvaluateMatrixFunction(node, cell, 1);
            case "MCORRELS":
                return EvaluateMatrixFunction(node, cell);
            // The date and time parts are selected by index: DAY 0, MONTH 1, YEAR 2, SECOND 3,
            // MINUTE 4, HOUR 5. For example, HOUR reaches EvaluateDatePart with 5. A new part must
            // use an index the handler accepts.
            case "DAY":
                return EvaluateDatePart(node, cell, 0);
            case "MONTH":
                return EvaluateDatePart(node, cell, 1);
            case "YEAR":
                return EvaluateDatePart(node, cell, 2);
            case "SECOND":
                return EvaluateDatePart(node, cell, 3);
            case "MINUTE":
                return EvaluateDatePart(node, cell, 4);
            case "HOUR":
                return EvaluateDatePart(node, cell, 5);
            // ROUND, ROUNDUP and ROUNDDOWN share one handler and are told apart only by 0, 1 and
            // -1.
            case "ROUND":
                return EvaluateLookupOrMatch(node, cell, 0);
            case "ROUNDUP":
                return EvaluateLookupOrMatch(node, cell, 1);
            case "ROUNDDOWN":
                return EvaluateLookupOrMatch(node, cell, -1);
            case "MEDIAN":
            case "LCM":
            case "GCD":
            case "GAMMALN":
                return EvaluateSeriesFunction(node, cell);
            case "COUNTIF":
            case "SUMIF":
            case "AVERAGEIF":
            // The "_xlfn." forms are accepted beside the plain names and go to the same handler.
            // Each prefixed spelling must be listed, because the switch does not strip prefixes.
            case "_xlfn.AVERAGEIF":
                return EvaluateConditionalAggregate(node, cell);
            case "SUMIFS":
            case "_xlfn.SUMIFS":
                return EvaluateSumIfs(node, cell);
            case "COUNTIFS":
            case "_xlfn.COUNTIFS":
                return EvaluateCountIfs(node, cell);
            case "AVERAGEIFS":
            case "_xlfn.AVERAGEIFS":
                return EvaluateAverageIfs(node, cell);
            case "IFERROR":
            case "_xlfn.IFERROR":
                return EvaluateIfError(node, cell);
            case "IFNA":
            case "_xlfn.IFNA":
                return EvaluateIfNa(node, cell);
            case "DOLLAR":
            case "USDOLLAR":
                return EvaluateDollarFormat(node, cell);
            case "ROWS":
            case "COLUMNS":
                // ROWS and COLUMNS share a handler, as do ROW and COLUMN below, so each handler
                // must read the name to choose the dimension.
                return EvaluateArrayLength(node, cell);
            case "ROW":
            case "COLUMN":
                return EvaluateRowOrColumn(node, cell);
            case "AVERAGE":
            case "AVERAGEA":
                return EvaluateAverage(node, cell);
            case "XIRR":
            case "XINTZINSFUSS":
                // Each name in this pair, and in the XNPV and YEARFRAC pairs below, shares one
                // handler with its alternate spelling.
                return EvaluateCorrelation3(node, cell);
            case "XNPV":
            case "XKAPITALWERT":
                return EvaluateNetPresentValue2(node, cell);
            case "YEARFRAC":
            case "BRTEILJAHRE":
                return EvaluateYearFrac(node, cell);
            case "ACCRINT":
            case "ACCRINTM":
                return EvaluateAccruedInterest(node, cell);
            case "ACOS":
                return EvaluateAcos(node, cell);
            case "QUARTILE":
                return EvaluateArithmeticOperator(node, cell);
            case "GROWTH":
                return EvaluateGrowth(node, cell);
            case "MID":
                // The B variants of MID, LEFT, RIGHT, REPLACE, SEARCH, LEN and FIND pass true to
                // the same handler as the plain name, which passes false.
                return EvaluateMid(node, cell, false);
            case "MIDB":
                return EvaluateMid(node, cell, true);
            case "FREQUENCY":
                return EvaluateCorrelation2(node, cell);
            case "PRODUCT":
                return EvaluateProduct(node, cell);
            case "ATAN":
                return EvaluateAtan(node, cell);
            case "SIGN":
                return EvaluateSign(node, cell);
            case "TANH":
                return EvaluateTanh(node, cell);
            case "MIN":
                return EvaluateMin(node, cell);
            case "LEFT":
                return EvaluateLeft(node, cell, false);
            case "LEFTB":
                return EvaluateLeft(node, cell, true);
            case "FDIST":
                return EvaluateNumericTripleFunction(node, cell);
            case "NETWORKDAYS":
                return EvaluateNetworkDays(node, cell);
            case "STDEV":
                return EvaluateSampleStandardDeviation(node, cell);
            case "MAX":
                return EvaluateMax(node, cell);
            case "SUBSTITUTE":
                return EvaluateSubstitute(node, cell);
            case "RIGHT":
                return EvaluateRight(node, cell, false);
            case "RIGHTB":
                return EvaluateRight(node, cell, true);
            case "SUM":
                return EvaluateSum(node, cell);
            case "TAN":
                return EvaluateTan(node, cell);
            case "NORMINV":
                return EvaluateBetaInverse(node, cell);
            case "TINV":
                return EvaluateNumericPairFunction(node, cell);
            case "TIME":
                return EvaluateTime(node, cell);
            case "TODAY":
                // TODAY returns today's local date at midnight as a DateTime rather than a serial
                // number. NOW below returns the local date and time. Both read the clock on each
                // evaluation, so results change between recalculations.
                return DateTime.Today;
            case "VALUE":
                return EvaluateNumberValue(node, cell);
            case "PI":
                // This is the double value of π, the same as Math.PI.
                return 3.141592653589793;
            case "NUMBERSTRING":
                return EvaluateParenthesized(node, cell);
            case "MROUND":
                return EvaluateMRound2(node, cell);
            case "LINEST":
                return EvaluateLinestMatrix(node, cell);
            case "COSH":
                return EvaluateCosh(node, cell);
            case "NA":
                // NA returns the error value directly instead of throwing, so it flows through
                // callers like any other result.
                return FormulaError.NotAvailable;
            case "REPLACE":
                return EvaluateReplace(node, cell, false);
            case "REPLACEB":
                return EvaluateReplace(node, cell, true);
            case "TTEST":
                return EvaluateTTest(node, cell);
            case "BINOMDIST":
                return EvaluateBondPrice2(node, cell);
            case "DB":
                return EvaluateCouponValue(node, cell);
            case "CODE":
                return EvaluateFirstCharacter(node, cell);
            case "CHIINV":
                return EvaluateNumericPairFunctionC(node, cell);
            case "SEARCH":
                return SearchText(node, cell, false);
            case "SEARCHB":
                return SearchText(node, cell, true);
            case "NPER":
                return EvaluateBondDuration(node, cell);
            case "SYD":
                return EvaluateRankStatistic(node, cell);
            case "PV":
                return EvaluateBondPrice(node, cell);
            case "WEEKNUM":
                return EvaluateWeekday(node, cell);
            case "MATCH":
                return EvaluateDelegated(node, cell);
            case "COS":
                return EvaluateCos(node, cell);
            case "ACOSH":
                return EvaluateAcosh(node, cell);
            case "TRUNC":
                return EvaluateTruncate(node, cell);
            case "ADDRESS":
                return EvaluateAddress(node, cell);
            case "SLN":
                return EvaluateStandardScore(node, cell);
            case "EXPONDIST":
                return EvaluateBondDiscount(node, cell);
            case "SINH":
                return EvaluateSinh(node, cell);
            case "LOG10":
                return EvaluateLog10(node, cell);
            case "SERIESSUM":
                return EvaluateLookup(node, cell);
            case "TRUE":
                // TRUE and FALSE are answered without evaluating arguments and are returned as
                // boxed bools.
                return true;
            case "FALSE":
                return false;
            case "CEILING":
                return EvaluateCeiling(node, cell);
            case "SUMPRODUCT":
                return EvaluateArgumentArray(node, cell);
            case "EXACT":
                return EvaluateEquals(node, cell);
            case "PPMT":
                return EvaluateBetaDistribution(node, cell);
            case "LEN":
                return EvaluateLen(node, cell, false);
            case "LENB":
                return EvaluateLen(node, cell, true);
            case "COMPLEX":
                return EvaluateRateWithBase(node, cell);
            case "IF":
                return EvaluateIf(node, cell);
            case "EOMONTH":
                return EvaluateDate(node, cell);
            case "IPMT":
                return EvaluateDistributionFunction(node, cell);
            case "TRANSPOSE":
                return EvaluateTranspose(node, cell);
            case "NPV":
                return EvaluateNetPresentValue(node, cell);
            case "TDIST":
                return EvaluateIntegerTripleFunction(node, cell);
            case "FIXED":
                return EvaluateRound(node, cell);
            case "SIN":
                return EvaluateSin(node, cell);
            case "LN":
                return EvaluateLn(node, cell);
            case "NORMSINV":
                return EvaluateFisherInverse(node, cell);
            case "ISBLANK":
                return EvaluateIsBlank(node, cell);
            case "CELL":
                return EvaluateCellInfo(node, cell);
            case "ASINH":
                return EvaluateAsinh(node, cell);
            case "MOD":
                return EvaluateMod(node, cell);
            case "CHIDIST":
                return EvaluateNumericPairFunctionB(node, cell);
            case "ABS":
                return EvaluateAbs(node, cell);
            case "BETADIST":
                return EvaluateDistributionCumulative(node, cell);
            case "DDB":
                return EvaluateDdb(node, cell);
            case "VLOOKUP":
                // The lookup evaluators are static and get this instance so they can evaluate
                // arguments through it.
                return VLookupEvaluator.Evaluate(this, node, cell);
            case "HLOOKUP":
                return HLookupEvaluator.Evaluate(this, node, cell);
            case "MINA":
                return EvaluateMin2(node, cell);
            case "LOGEST":
                return EvaluateLogRegression(node, cell);
            case "CORREL":
                return EvaluateCorrelation(node, cell);
            case "GAMMAINV":
                return EvaluateDepreciationSumOfYears(node, cell);
            case "TRIM":
                return EvaluateTrim(node, cell);
            case "ISERR":
                return EvaluateIsErrorLike(node, cell);
            case "RSQ":
                return EvaluateSumProductSquared(node, cell);
            case "SQRT":
                return EvaluateSqrt(node, cell);
            case "FV":
                return EvaluateDepreciationDdb(node, cell);
            case "OR":
                return EvaluateLogicalAnd(node, cell);
            case "DATEVALUE":
                return EvaluateDateValue(node, cell);
            case "GETPIVOTDATA":
                // GETPIVOTDATA has its own route and does not go through the functionResolver
                // branch below.
                return InvokeCustomFunction(node, cell);
            case "SUBTOTAL":
                return EvaluateSubtotal(node, cell);
            case "TEXT":
                return EvaluateText(node, cell);
            case "SMALL":
                return EvaluateLargeOrSmall(node, cell, true);
            case "LARGE":
                return EvaluateLargeOrSmall(node, cell, false);
            case "ISNA":
                return EvaluateIsNa(node, cell);
            case "POWER":
                return EvaluateAdd(node, cell);
            case "ISREF":
                return EvaluateIsReference(node, cell);
            case "CHOOSE":
                return EvaluateChoose(node, cell);
            case "FVSCHEDULE":
                return EvaluateNpv(node, cell);
            case "AND":
                return EvaluateAnd(node, cell);
            case "HYPERLINK":
                return JoinText(node, cell);
            case "NORMSDIST":
                return EvaluateFisher(node, cell);
            case "LOWER":
                return EvaluateCase(node, cell, false);
            case "UPPER":
                return EvaluateCase(node, cell, true);
            case "STDEVP":
                return EvaluatePopulationStandardDeviation(node, cell);
            case "REGRESSN":
                return EvaluateRegressionStatistics(node, cell);
            case "EDATE":
                // Both branches pass the function's own name: EDATE through node.GetName(), which
                // is "EDATE" here, and WORKDAY as a literal. The shared handler branches on that
                // string.
                return EvaluateEdateOrWorkday(node, cell, node.GetName());
            case "WORKDAY":
                return EvaluateEdateOrWorkday(node, cell, "WORKDAY");
            case "LOOKUP":
                return LookupValue(node, cell);
            case "FLOOR":
                return EvaluateMRound(node, cell);
            case "RAND":
                // One shared generator is used for every call, so successive values come from a
                // single sequence.
                lock (randomGenerator)
                {
                    // NextDouble gives a value in [0, 1). The return happens inside the lock,
                    // which is released as control leaves the block.
                    return randomGenerator.NextDouble();
                }
            case "COUNT":
                return EvaluateCount(node, cell);
            case "NORMDIST":
                return EvaluateBetaDistribution2(node, cell);
            case "RANK":
                return EvaluateRankOfValue(node, cell);
            case "CHAR":
                return EvaluateChar(node, cell);
            case "NOW":
                return DateTime.Now;
            case "RATE":
                return EvaluateFinancialFunction(node, cell);
            case "NOT":
                return EvaluateNot(node, cell);
            case "COUNTBLANK":
                return EvaluateIsBlank2(node, cell);
            case "ATANH":
                return EvaluateAtanh(node, cell);
            case "ISNUMBER":
                return EvaluateIsNumber(node, cell);
            case "INDEX":
                return EvaluateIndex(node, cell);
            case "GEOMEAN":
                return EvaluateGeometricMean(node, cell);
            case "COUNTA":
                return EvaluateCountA(node, cell);
            case "CONVERT":
                return EvaluateBaseConversion(node, cell);
            case "DATEDIF":
                return EvaluateDateDif(node, cell);
            case "FIND":
                return EvaluateFind(node, cell, false);
            case "FINDB":
                return EvaluateFind(node, cell, true);
            case "EXP":
                return EvaluateExp(node, cell);
            case "BETAINV":
                return EvaluateDistributionDensity(node, cell);
            case "GAMMADIST":
                return EvaluateDepreciationLinear(node, cell);
            case "DATE":
                return EvaluateTripleArgument(node, cell);
            case "WEEKDAY":
                return EvaluateWeekNum(node, cell);
            case "ASIN":
                return EvaluateAsin(node, cell);
            case "IRR":
                return EvaluateStatisticalTest(node, cell);
            case "ISERROR":
                return EvaluateErrorCheck(node, cell);
            case "ATAN2":
                return EvaluateAtan2(node, cell);
            case "POISSON":
                return EvaluateBinomialDistribution(node, cell);
            case "TREND":
                return EvaluateTrend(node, cell);
            case "PERCENTILE":
                return EvaluateComparisonOperator(node, cell);
            case "OFFSET":
                return EvaluateOffset(node, cell);
            case "T":
                return EvaluateTextValue(node, cell);
            case "FORECAST":
                return EvaluateLinearInterpolation(node, cell);
            case "PEARSON":
                return EvaluateSumProduct(node, cell);
            case "PROB":
                return EvaluateWeightedSeries(node, cell);
            case "REPT":
                return EvaluateRepeatText(node, cell);
            case "INDIRECT":
                return EvaluateRound2(node, cell);
            case "VDB":
                return EvaluateSecurityPrice(node, cell);
            case "MODE":
                return EvaluateNumericConversion(node, cell);
            case "MAXA":
                return EvaluateMaxA(node, cell);
            case "INT":
                return EvaluateCoercedFirst(node, cell);
            case "AREAS":
                return EvaluateArraySize(node, cell);
            case "PROPER":
                return EvaluateProperCase(node, cell);
            case "PMT":
                return EvaluateBondYield(node, cell);
            case "CONCATENATE":
                return EvaluateConcatenate2(node, cell);
            case "FINV":
                return EvaluateNumericTripleFunctionB(node, cell);
            case "TIMEVALUE":
                return EvaluateTimeValue(node, cell);
            case "DAYS360":
                return EvaluateRoundingFunction(node, cell);
            case "CLEAN":
                return EvaluateTextConversion(node, cell);
            default:
                {
                    // With no resolver configured, any unlisted name evaluates to an invalid-name
                    // error value.
                    if (functionResolver == null)
                    {
                        return FormulaError.InvalidName;
                    }
                    // The resolver gets two positional lists. arguments holds the evaluated child
                    // values. contextItems holds, in this order, the Context, the workbook, the
                    // cell, the references list and the tracker. Keep that order when adding
                    // items.
                    ArrayList arguments = new ArrayList();
                    ArrayList contextItems = new ArrayList();
                    contextItems.Add(Context);
                    contextItems.Add(cell.GetWorksheet().GetWorkbook());
                    contextItems.Add(cell);
                    ArrayList references = new ArrayList();
                    ReferenceTracker tracker = new ReferenceTracker();
                    // One call fills arguments, references and tracker together. references and
                    // tracker are added to contextItems afterwards, but being the same objects,
                    // they would carry the same contents if added earlier.
                    CollectChildResults(node, cell, arguments, references, tracker);
                    contextItems.Add(references);
                    contextItems.Add(tracker);
                    // The resolver is called with the node's name, not a cached copy, so it sees
                    // the exact spelling that missed every case above.
                    object obj = functionResolver.Invoke(node.GetName(), arguments, contextItems);
                    // A null result skips all conversion and is returned as null.
                    if (obj != null)
                    {
                        if (obj is string)
                        {
                            bool flag = false;
                            // Text that the converter recognises as an error code comes back as
                            // the error value. Any other string keeps its original value and is
                            // returned as text at the end.
                            object result = ErrorCodeConverter.FromText((string)obj, out flag);
                            if (flag)
                            {
                                return result;
                            }
                        }
                        else if (obj is int)
                        {
                            // An int result is widened to double, so a resolver returning 3 yields
                            // 3.0. Other numeric types are not converted here and pass through as
                            // they are.
                            double num = (double)(int)obj;
                            obj = num;
                        }
                        else if (obj is object[])
                        {
                            object[] array = (object[])obj;
                            // An object[][] is itself an object[] through array covariance, so
                            // this check stops an already jagged result from being wrapped twice.
                            // A flat {1, 2, 3} becomes {{1, 2, 3}}: one row of three values.
                            if (!(array is object[][]))
                            {
                                obj = new object[1][]
                                {
                                    array
                                };
                            }
                        }
                        else if (obj is CellRange2)
                        {
                            // A range result is not returned as is. Its area's start and end rows
                            // and columns, its workbook, and whether the cell is a shared-formula
                            // master (false for a null cell) go to an overload of
                            // EvaluateFunction. That overload's result replaces obj.
                            CellRange2 range = (CellRange2)obj;
                            CellArea2 area = range.Area();
                            obj = EvaluateFunction(node, range.Workbook(), cell, area.StartRow, area.EndRow, area.StartColumn, area.EndColumn, cell != null && cell.IsSharedFormulaMaster(), true);
                        }
                    }
                    // Returns the resolver's result after any conversion above. Results of other
                    // types are returned unchanged.
                    return obj;
                }
        }
    }
}
