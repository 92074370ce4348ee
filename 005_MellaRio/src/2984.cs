/*
 * Solves two root-finding problems on top of ScalarFunction. BondYieldSolver looks for the yield
 * at which BondPricing.Price matches a target price, using a central-difference slope.
 * CashFlowSeries looks for the rate at which discounted flows plus an undiscounted initial value
 * sum to zero, using an analytic slope. Each class supplies its function and derivative, calls the
 * inherited FindRoot, and reads its status to return either the rate or an error value.
 * CashFlowSeries stores its inputs inside ComputeRate, so Npv and Derivative depend on that call
 * having been made first.
 */
using System;

internal class BondYieldSolver : ScalarFunction
{
    private DateTime firstDate;

    private DateTime secondDate;

    private DateTime thirdDate;

    private DateTime fourthDate;

    private double couponRate;

    private int firstOption;

    private int secondOption;

    private int thirdOption;

    private double targetPrice;

    private double step;

    public BondYieldSolver(DateTime firstDate, DateTime secondDate, DateTime thirdDate, DateTime fourthDate, double couponRate, int firstOption, int secondOption, int thirdOption, double targetPrice, double step)
    {
        this.firstDate = firstDate;
        this.secondDate = secondDate;
        this.thirdDate = thirdDate;
        this.fourthDate = fourthDate;
        this.couponRate = couponRate;
        this.firstOption = firstOption;
        this.secondOption = secondOption;
        this.thirdOption = thirdOption;
        this.targetPrice = targetPrice;
        this.step = step;
    }

    internal object Solve(double guess)
    {
        int status = 0;
        // Tolerance is 1E-07 with at most 20 iterations, and only status 0 hands back the root.
        object result = this.FindRoot(guess, 1E-07, 20, out status);
        if (status == 0)
        {
            return result;
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 18);
    }

    public override double Derivative(double yield)
    {
        // Central difference: the change in Residual between yield-step and yield+step, divided by
        // 2·step; for example, step 0.001 samples at yield-0.001 and yield+0.001.
        return (this.Residual(yield + this.step) - this.Residual(yield - this.step)) / (2.0 * this.step);
    }

    public override double Residual(double yield)
    {
        // Zero exactly when the computed price equals targetPrice.
        return this.targetPrice - (double)BondPricing.Price(this.firstDate, this.secondDate, this.thirdDate, this.fourthDate, this.couponRate, yield, this.firstOption, this.secondOption, this.thirdOption);
    }
}

internal class CashFlowSeries : ScalarFunction
{
    private double initialValue;

    private double[] flows;

    public CashFlowSeries()
    {
    }

    internal object ComputeRate(double initialValue, double[] flows, double guess)
    {
        this.initialValue = initialValue;
        this.flows = flows;
        double total = initialValue;
        int index = 0;
        while (index < flows.Length)
        {
            total += flows[index];
            index++;
        }
        // At rate 0 every discount factor is 1, so Npv equals this total, and a zero total means 0
        // is already a root.
        if (total == 0.0)
        {
            return 0.0;
        }
        if (total > 0.0 && guess < 0.0)
        {
            guess = 0.1;
        }
        int status = 1;
        double rate = this.FindRoot(guess, 1E-05, 60, out status);
        // Status 2 triggers one more search, started from half the original guess.
        if (status == 2)
        {
            rate = this.FindRoot(guess / 2.0, 1E-05, 60, out status);
        }
        if (status != 0)
        {
            return CalcError.Num;
        }
        // A rate below -1 makes 1+rate negative, so such a root is rejected.
        if (rate + 1.0 < 0.0)
        {
            return CalcError.Num;
        }
        return rate;
    }

    public override double Derivative(double rate)
    {
        double result = 0.0;
        // The derivative of flows[i]/(1+r)^(i+1) is -(i+1)·flows[i]/(1+r)^(i+2), which is why the
        // factor starts at (1+r)^2 for index 0.
        double discount = (1.0 + rate) * (1.0 + rate);
        int index = 0;
        while (index < this.flows.Length)
        {
            result -= (index + 1) * this.flows[index] / discount;
            discount *= 1.0 + rate;
            index++;
        }
        return result;
    }

    public override double Npv(double rate)
    {
        // initialValue is not discounted, while flows[i] is divided by (1+r)^(i+1); for example,
        // flows {110} at rate 0.1 gives initialValue + 100.
        double result = this.initialValue;
        double discount = 1.0 + rate;
        int index = 0;
        while (index < this.flows.Length)
        {
            result += this.flows[index] / discount;
            discount *= 1.0 + rate;
            index++;
        }
        return result;
    }
}
