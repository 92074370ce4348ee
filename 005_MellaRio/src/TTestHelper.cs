using System;

internal class TTestHelper
{
    /// <summary>
    /// T statistic of two samples with equal variance, based on the pooled variance.
    /// </summary>
    internal static object TwoSampleTStatistic(double[] sample1, int stride1, int count1, double[] sample2, int stride2, int count2)
    {
        double mean1 = TTestHelper.Mean(sample1, stride1, count1);
        double mean2 = TTestHelper.Mean(sample2, stride2, count2);
        double pooledVariance = TTestHelper.PooledVariance(sample1, stride1, count1, sample2, stride2, count2);
        return (mean1 - mean2) / System.Math.Sqrt(pooledVariance * (1.0 / count1 + 1.0 / count2));
    }

    /// <summary>
    /// The first argument and second argument are array of sample. Two arrays should have the same length.
    /// Returns the absolute T statistic of the paired samples.
    /// </summary>
    internal static object PairedTStatistic(double[] sample1, double[] sample2)
    {
        double sum = 0.0;
        double sumSquares = 0.0;
        double difference = 0.0;
        double length = (double)sample1.Length;
        for (int i = 0; i < (int)length; i++)
        {
            difference = sample1[i] - sample2[i];
            sum = sum + difference;
            sumSquares = sumSquares + difference * difference;
        }

        return System.Math.Abs(sum / (length * System.Math.Sqrt((length * sumSquares - sum * sum) / (length * length * (length - 1.0)))));
    }

    /// <summary>
    /// Abstract the common code of two sample T test functions.
    /// </summary>
    internal static object ZStatistic(double mean1, double mean2, double variance1, double variance2, int count1, int count2)
    {
        return (object)((mean1 - mean2) / System.Math.Sqrt(variance1 / (double)count1 + variance2 / (double)count2));
    }

    /// <summary>
    /// This parameter is the degrees of freedom based on Type 3.
    /// </summary>
    internal static object WelchDegreesOfFreedom(double variance1, int count1, double variance2, int count2)
    {
        return (variance1 / (double)count1 + variance2 / (double)count2) * (variance1 / (double)count1 + variance2 / (double)count2) / (variance1 / (double)count1 * (variance1 / (double)count1) / (double)(count1 - 1) + variance2 / (double)count2 * (variance2 / (double)count2) / (double)(count2 - 1));
    }

    /// <summary>
    /// Returns the running mean of the samples taken at the given stride.
    /// </summary>
    internal static double Mean(double[] values, int stride, int count)
    {
        double mean = 0.0;
        for (int i = 0; i < count; ++i)
            mean = mean + (values[i * stride] - mean) / (double)(i + 1);
        return mean;
    }

    /// <summary>
    /// Pooled variance of two samples.
    /// </summary>
    internal static double PooledVariance(double[] sample1, int stride1, int count1, double[] sample2, int stride2, int count2)
    {
        double variance1 = TTestHelper.Variance(sample1, stride1, count1);
        double variance2 = TTestHelper.Variance(sample2, stride2, count2);
        return ((double)(count1 - 1) * variance1 + (double)(count2 - 1) * variance2) / (double)(count1 + count2 - 2);
    }

    /// <summary>
    /// Variance of samples.
    /// </summary>
    internal static double Variance(double[] values, int stride, int count)
    {
        double mean = TTestHelper.Mean(values, stride, count);
        return TTestHelper.UnbiasedVariance(values, stride, count, mean);
    }

    /// <summary>
    /// Unbiased variance of samples around the given mean.
    /// </summary>
    internal static double UnbiasedVariance(double[] values, int stride, int count, double mean)
    {
        // The mean of the squared deviations is scaled by n / (n - 1) to give the sample variance.
        // Example: 1, 3 gives 1 * 2 = 2. A count of 1 makes the factor infinite, so the result is
        // NaN.
        return TTestHelper.SumSquaredDeviations(values, stride, count, mean) * ((double)count / (double)(count - 1));
    }

    /// <summary>
    /// Running mean of the squared deviations from the given mean.
    /// </summary>
    internal static double SumSquaredDeviations(double[] values, int stride, int count, double mean)
    {
        double result = 0.0;
        for (int i = 0; i < count; ++i)
        {
            double deviation = values[i * stride] - mean;
            result = result + (deviation * deviation - result) / (double)(i + 1);
        }
        return result;
    }

    /// <summary>
    /// Test based on sample type. 1 represents paired sample, 2 represents samples with equal variance, 3 represents samples with unequal variance.
    /// </summary>
    internal static object TTest(double[] sample1, double[] sample2, int tails, int type)
    {
        bool flag = false;
        double degreesOfFreedom = 0.0;
        object statistic;
        if (type == 1)
        {
            if (sample1.Length != sample2.Length)
                return (object)FormulaError.Value;
            statistic = TTestHelper.PairedTStatistic(sample1, sample2);
            degreesOfFreedom = (double)sample1.Length - 1.0;
        }
        else if (type == 2)
        {
            statistic = TTestHelper.TwoSampleTStatistic(sample1, 1, sample1.Length, sample2, 1, sample2.Length);
            degreesOfFreedom = (double)sample1.Length + (double)sample2.Length - 2.0;
        }
        else
        {
            if (type != 3)
                return (object)FormulaError.Num;
            double variance1 = TTestHelper.Variance(sample1, 1, sample1.Length);
            double variance2 = TTestHelper.Variance(sample2, 1, sample2.Length);
            double mean1 = TTestHelper.Mean(sample1, 1, sample1.Length);
            double mean2 = TTestHelper.Mean(sample2, 1, sample2.Length);
            statistic = TTestHelper.ZStatistic(mean1, mean2, variance1, variance2, sample1.Length, sample2.Length);
            degreesOfFreedom = (double)TTestHelper.WelchDegreesOfFreedom(variance1, sample1.Length, variance2, sample2.Length);
        }
        return DistributionFunctions.ComputeStudentTTailProbability((double)statistic, degreesOfFreedom, tails, out flag);
    }
}
