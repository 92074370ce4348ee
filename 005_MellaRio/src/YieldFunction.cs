/*
 * Wraps FinancialFunctions.ComputePrice as a one-variable function for the inherited NewtonExact
 * solver. Its root is the value at which the computed price equals mPriceTarget. Evaluate supplies
 * the function, Derivative supplies a central-difference slope, and SolveYield runs the solver
 * from a guess.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class YieldFunction : NumericFunction
{
    private DateTime mBaseCouponDate;
    private DateTime mSetDate;
    private double mRate;
    private int mPeriodicity;
    private int mBaseType;
    private int mDayCountType;
    private double mPriceTarget;
    private double mStep;

    public YieldFunction(DateTime baseCouponDate, DateTime setDate, double rate, int periodicity, int baseType, int dayCountType, double priceTarget, double step)
    {
        mBaseCouponDate = baseCouponDate;
        mSetDate = setDate;
        mRate = rate;
        mPeriodicity = periodicity;
        mBaseType = baseType;
        mDayCountType = dayCountType;
        mPriceTarget = priceTarget;
        mStep = step;
    }

    public override double Derivative(double Value)
    {
        // Central difference: with step 0.001 this is (f(v+0.001) - f(v-0.001)) / 0.002, which
        // costs two price evaluations.
        return (Evaluate(Value + mStep) - Evaluate(Value - mStep)) / (2.0 * mStep);
    }

    public override double Evaluate(double Value)
    {
        // The argument is passed as ComputePrice's fourth parameter, and the target is subtracted
        // so a match gives zero.
        return (double)FinancialFunctions.ComputePrice(mBaseCouponDate, mSetDate, mRate, Value, mPeriodicity, mBaseType, mDayCountType) - mPriceTarget;
    }

    internal object SolveYield(double guess)
    {
        int error = 0;
        object value_exact;
        value_exact = NewtonExact(guess, 1e-7, 20, out error);
        if (error == 0)
        {
            return value_exact;
        }
        // A nonzero error code yields this string result instead of a number.
        return RecordTableEnumerator.GetString("", 15);
    }
}
