/*
 * Registers the evaluator's handler delegates. RegisterHandlers replaces ResultCache with a new
 * empty Hashtable, then walks a fixed array of Evaluator methods and passes each one to
 * TryAddEntry, paired with a key from RecordTableEnumerator.b. The array order is the order of the
 * TryAddEntry calls, so inserting or reordering entries changes that call sequence.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Because it is virtual, a derived evaluator can override it to register a different set.
    /// Calling it again drops the reference to the previous ResultCache before any handlers are
    /// re-added.
    /// </summary>
    public virtual void RegisterHandlers()
    {
        // keySeed is the same second argument to RecordTableEnumerator.b for every handler, so
        // changing it affects every key computation at once.
        const int keySeed = 15;
        // ResultCache is assigned before the loop, so it starts empty each time registration runs,
        // whatever an earlier call cached.
        ResultCache = new Hashtable();

        // A method may appear more than once, as Power, Average and RoundToPrecision each do.
        // Every occurrence causes its own TryAddEntry call, so removing one occurrence removes
        // exactly one call.
        Evaluator[] handlers = new Evaluator[]
        {
            SumValues, Average, EvaluateMaximum, ComputeMin, Pi, GetSign,
            Power, Power, AllTrue, EvaluateOr, ResolveSheetName, ValidateReference,
            GetDefaultText, GetNullText, EvaluateReference, EvaluateFormula, EvaluateLeftCharacters, TrimAffix,
            CountTrimmedLength, ResolveToken, MultiplyValues, DecodeValue, ComputeModulo, FormatFloored,
            SumArrayProduct, Average, FormatScaledNumber, BuildReferenceString, ParseCellRange, LookupPosition2,
            CompareRangeValues, FindSubstringIndex, ReadColumnIndex, ChooseArgument, FormatCurrency, FormatWithPrecision,
            LowercaseInput, ToUpperCase, TrimQuotedText, FormatDateValue, ExtractQuotedText, NormalizeReference,
            Substitute, CharFromCode, EvaluateContainsPrefix, EvaluateIsNumber, EvaluateLogicalEqual, EvaluateStartsWithPrefix,
            EvaluateStartsWithCode, EvaluateIsBlank, EvaluateNotNumeric, EvaluateNot, Acos, Asin,
            Atan, ComputeCosine, Sine, ComputeHyperbolicCosine, HyperbolicSine, ComputeHyperbolicTangent,
            RoundToPrecision, ComputeFloor, RoundToStep, EvaluateLogBase, EvaluateLog10, ApplyExponential,
            SquareRoot, Abs, ComputeTangent, FixedDecliningDepreciation, ComputeWeightedTotal, EvaluatePayment,
            ComputeAmortizedValue, ComputeInternalRate, EvaluateXirr, ComputeProRatedReturn, CompoundAnnualGrowth, ComputeLogRate,
            ParseRangeAndSum, PresentValue, YieldSpread, CalculateRate, CalculateInternalRate, Standardize,
            ComputeRatioStatistic, ComputeWeightedStatistic, GetRandomNumber, Acosh, Asinh, Atanh,
            Atan2, ComputeRoundedQuotient, RadiansToDegrees, ParseAndNormalize, ComputeSeriesSum, EvaluateLog,
            ComputeSignedValue, ToRadians, RoundToPrecision, RoundHalfAwayFromZero, RoundValue, SumIf,
            SumOfSquares, SumSquareDifferences, ComputeSumOfSquaredNorms, SumSquaredDeltas, BuildDate, DaysSinceBaseDate,
            DayOfMonth, DaysBetween360, ExtractHour, ParseMinute, GetSecond, ParseMonth,
            CurrentOADate, ParseTimeFraction, ParseTimeOfDayFraction, GetTodayDateSerial, EvaluateWeekDay, EvaluateYear,
            AverageDeviation, Variance, EvaluateLogValue, EvaluatePeriods, EvaluateFutureValue, EvaluateGeometricMean,
            EvaluateHarmonicMean, ComputeCombinationRatio, ComputeIntercept, BinomialDistribution, ComputeComplement, ComputeDistance,
            ChiSquareTest, EvaluateSeries, ValidateAndCompute, AppendTerminatorAndEvaluate, ConvertAndFormatRate, ComputeZScore,
            ComputeCorrelation, ComputeSumOfValues, CountValues, CountIf, LookupPosition, Covariance,
            ComputeAnnuity, StandardDeviation, ComputeExponentialDecay, ComputeCompositeProbability, ApplyThreeParamFunction, ComputeFisherTransform,
            ComputeHyperbolicTangent2, ComputeLinearFit, ComputeKurtosis, ComputePercentile, EvaluateLogTransform, EvaluateExp,
            ComputeMax, ComputeMedian, ComputeMinOfColumn, ComputeMode, ComputeFromThreeArgs, Forecast,
            Percentile, PercentRank, Product, Poisson, SumProduct, FormatQuarterValue,
            CountMatchingEntries, SquareValue, Skew, Slope, KthSmallest, ZScore,
            SumSquaredDeviations, SumSquaredDeviationsFromList, PopulationStdDev, PopulationStdDevFromList, StandardErrorOfEstimate, ComputePercentile2,
            ComputeMean, ComputeMeanFromText, ComputeScaledMean, ComputeScaledMeanFromText, EvaluateWeibull, EvaluateZTest
        };

        // The loop visits elements in array order, with exactly one TryAddEntry call per element
        // and no filtering or skipping.
        foreach (Evaluator handler in handlers)
        {
            // Whatever TryAddEntry returns is discarded, and the loop moves straight on to the
            // next handler.
            this.TryAddEntry(RecordTableEnumerator.b("", keySeed), handler);
        }
    }
}
