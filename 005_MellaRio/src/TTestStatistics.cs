/*
 * Builds two-sample t statistics and degrees of freedom for paired, pooled-variance or Welch
 * tests, selected by type 1, 2 or 3, and hands them with the tail count to NumericFunctions2.ᜀ.
 * The helpers read every stride-th element of an array starting at index 0. They keep running
 * means rather than raw sums.
 */
using System;

#region 统计类

internal class TTestStatistics
{
    #region 常用方法

    /// <summary>
    /// Running mean: for 2, 4, 6 the estimate goes 2, 3, 4; a count of 0 returns 0.
    /// </summary>
    internal static double Mean(double[] values, int stride, int count)
    {
        double result = 0;
        for (int i = 0; i < count; i++)
            result += (values[i * stride] - result) / (i + 1);
        return result;
    }
    /// <summary>
    /// Weights each sample variance by its n-1; with two values in total the divisor is zero and
    /// the result is infinite or NaN.
    /// </summary>
    internal static double PooledVariance(double[] values1, int stride1, int count1, double[] values2, int stride2, int count2)
    {
        double v1 = Variance(values1, stride1, count1); double v2 = Variance(values2, stride2, count2);
        return ((count1 - 1) * v1 + (count2 - 1) * v2) / (count1 + count2 - 2);
    }
    internal static double Variance(double[] values, int stride, int count)
    {
        double dAvg = Mean(values, stride, count);
        return SampleVariance(values, stride, count, dAvg);
    }
    /// <summary>
    /// Scales the mean squared deviation by n/(n-1): for 2, 4, 6 with mean 4 that is 8/3 * 3/2 = 4.
    /// </summary>
    internal static double SampleVariance(double[] values, int stride, int count, double mean)
    {
        return MeanSquaredDeviation(values, stride, count, mean) * ((double)count / (double)(count - 1));
    }
    internal static double MeanSquaredDeviation(double[] values, int stride, int count, double mean)
    {
        double result = 0;
        for (int i = 0; i < count; i++)
        {
            double v = values[i * stride] - mean;
            result += (v * v - result) / (i + 1);
        }
        return result;
    }

    #endregion 常用方法

    #region 统计检验

    internal static object PooledTStatistic(double[] values1, int stride1, int count1, double[] values2, int stride2, int count2)
    {
        double mean1 = Mean(values1, stride1, count1);
        double mean2 = Mean(values2, stride2, count2);
        double pooled = PooledVariance(values1, stride1, count1, values2, stride2, count2);
        // The denominator is the pooled standard error sqrt(s²(1/n1+1/n2)), and the statistic is
        // returned boxed as object.
        double t = (mean1 - mean2) / Math.Sqrt(pooled * (1d / count1 + 1d / count2));
        return t;
    }

    internal static object WelchTStatistic(double mean1, double mean2, double variance1, double variance2, int count1, int count2)
    {
        double t = (mean1 - mean2) / Math.Sqrt(variance1 / count1 + variance2 / count2);
        return t;
    }

    internal static object WelchDegreesOfFreedom(double variance1, int count1, double variance2, int count2)
    {
        double a = variance1 / count1; double b = variance2 / count2;
        // Welch–Satterthwaite approximation; the result may be fractional.
        double df = (a + b) * (a + b) / (a * a / (count1 - 1) + b * b / (count2 - 1));
        return df;
    }

    internal static object PairedTStatistic(double[] values1, double[] values2)
    {
        double v4 = 0; double v5 = 0; double v6 = 0;
        int n = values1.Length;
        for (int i = 0; i < n; i++)
        {
            v6 = values1[i] - values2[i];
            v4 += v6; v5 += v6 * v6;
        }
        // With d the pairwise differences, (nΣd²-(Σd)²)/(n²(n-1)) is s²/n, so this is
        // mean(d)/(s/√n); for d = 1, 2, 3 that is 2/(1/√3) ≈ 3.464. Only its magnitude is
        // returned.
        double v7 = v4 / (n * Math.Sqrt((n * v5 - v4 * v4) / ((double)n * n * (n - 1))));
        return Math.Abs(v7);
    }

    internal static object ComputeTTest(double[] values1, double[] values2, int tails, int type)
    {
        bool flag;
        double degrees = 0;
        object t;
        if (type == 1)
        {
            // Paired differences need equal lengths.
            if (values1.Length != values2.Length)
                return ErrorValue.ᜂ;
            t = PairedTStatistic(values1, values2);
            degrees = values1.Length - 1;
        }
        else if (type == 2)
        {
            t = PooledTStatistic(values1, 1, values1.Length, values2, 1, values2.Length);
            degrees = values1.Length + values2.Length - 2;
        }
        else if (type == 3)
        {
            double v1 = Variance(values1, 1, values1.Length); double v2 = Variance(values2, 1, values2.Length);
            double m1 = Mean(values1, 1, values1.Length); double m2 = Mean(values2, 1, values2.Length);
            t = WelchTStatistic(m1, m2, v1, v2, values1.Length, values2.Length);
            // The Welch degrees come back boxed, hence the unboxing cast.
            degrees = (double)WelchDegreesOfFreedom(v1, values1.Length, v2, values2.Length);
        }
        else
            return ErrorValue.ᜅ;
        double result = NumericFunctions2.ᜀ((double)t, degrees, tails, out flag);
        return result;
    }

    #endregion 统计检验
}

#endregion 统计类
