/// <summary>
/// Computes the present value of cash flows at a rate and its slope, and solves for the rate that
/// makes that value zero. The solving method must run first, because it stores the flows that the
/// other two read.
/// </summary>
internal class CashFlowValuation : ValuationBase {
    private double initialCashFlow;

    private double[] cashFlows;

    public CashFlowValuation() {
    }

    /// <summary>
    /// Each flow i adds -(i+1)·flow/(1+rate)^(i+2), so num2 starts at the squared factor.
    /// </summary>
    public override double ComputeDerivative(double rate) {
        double num = 0.0;
        double num2 = (1.0 + rate) * (1.0 + rate);

        for (int i = 0; i < cashFlows.Length; i++) {
            num -= (i + 1) * cashFlows[i] / num2;
            num2 *= 1.0 + rate;
        }

        return num;
    }

    /// <summary>
    /// The initial flow stays undiscounted and flow i is divided by (1+rate)^(i+1); at rate 0.1, a
    /// first flow of 110 adds 100.
    /// </summary>
    public override double __n5feceb66ffc86f38d952786c(double rate) {
        double num = initialCashFlow;
        double num2 = 1.0 + rate;

        for (int i = 0; i < cashFlows.Length; i++) {
            num += cashFlows[i] / num2;
            num2 *= 1.0 + rate;
        }

        return num;
    }

    internal object __n5feceb66ffc86f38d952786c(double initialFlow, double[] flows, double guess) {
        initialCashFlow = initialFlow;
        cashFlows = flows;
        double num = initialFlow;

        for (int i = 0; i < flows.Length; i++) {
            num += flows[i];
        }

        // Flows that total zero return 0 without solving.
        if (num == 0.0) {
            return 0.0;
        }

        if (num > 0.0 && guess < 0.0) {
            guess = 0.1;
        }

        int status = 1;
        double result = __n5feceb66ffc86f38d952786c(guess, 1E-05, 60, out status);

        // Status 2 retries once from half the guess.
        if (status == 2) {
            result = __n5feceb66ffc86f38d952786c(guess / 2.0, 1E-05, 60, out status);
        }

        if (status != 0) {
            return ErrorValue.Num;
        }

        if (result + 1.0 < 0.0) {
            return ErrorValue.Num;
        }

        return result;
    }
}
