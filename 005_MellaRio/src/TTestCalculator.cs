/// <summary>
/// Computes paired, pooled-variance and Welch t statistics for two samples, then passes the
/// statistic and its degrees of freedom to a distribution helper and returns that helper's result.
/// The sample helpers read every stride-th array element, so stride 1 covers a whole array. Means
/// and squared deviations are kept as running averages rather than raw sums. Variance is the mean
/// squared deviation scaled by n/(n-1).
/// </summary>
internal class TTestCalculator
{
    internal static object TwoSampleTStatistic(double[] first, int firstStride, int firstCount, double[] second, int secondStride, int secondCount)
    {
        double firstMean = Mean(first, firstStride, firstCount);
        double secondMean = Mean(second, secondStride, secondCount);
        double pooled = PooledVariance(first, firstStride, firstCount, second, secondStride, secondCount);
        // Example: with means 3 and 1, pooled variance 2 and three items in each sample, the
        // result is 2 / sqrt(2 × 2/3) ≈ 1.73.
        double statistic = (firstMean - secondMean) / System.Math.Sqrt(pooled * (1d / firstCount + 1d / secondCount));
        return statistic;
    }

    internal static object WelchStatistic(double firstMean, double secondMean, double firstVariance, double secondVariance, int firstCount, int secondCount)
    {
        double statistic = (firstMean - secondMean) / System.Math.Sqrt(firstVariance / firstCount + secondVariance / secondCount);
        return statistic;
    }

    internal static object DegreesOfFreedom(double firstVariance, int firstCount, double secondVariance, int secondCount)
    {
        // This is the Welch–Satterthwaite approximation. Example: both variances 2 and both counts
        // 3 give (4/3)² / (2 × (2/3)² / 2) = 4.
        return (firstVariance / firstCount + secondVariance / secondCount) * (firstVariance / firstCount + secondVariance / secondCount) / (firstVariance / firstCount * (firstVariance / firstCount) / (firstCount - 1) + secondVariance / secondCount * (secondVariance / secondCount) / (secondCount - 1));
    }

    internal static double Mean(double[] values, int stride, int count)
    {
        double mean = 0.0;
        for (int i = 0; i < count; i++)
        {
            // Running mean: the values 2 and 4 give 2, then 2 + (4 − 2)/2 = 3. A count of zero
            // returns 0.
            mean += (values[i * stride] - mean) / (double)(i + 1);
        }
        return mean;
    }

    internal static double PooledVariance(double[] first, int firstStride, int firstCount, double[] second, int secondStride, int secondCount)
    {
        double firstVariance = Variance(first, firstStride, firstCount);
        double secondVariance = Variance(second, secondStride, secondCount);
        double result = ((double)(firstCount - 1) * firstVariance + (double)(secondCount - 1) * secondVariance) / (double)(firstCount + secondCount - 2);
        return result;
    }

    internal static double Variance(double[] values, int stride, int count)
    {
        double mean = Mean(values, stride, count);
        return UnbiasedVariance(values, stride, count, mean);
    }

    internal static double UnbiasedVariance(double[] values, int stride, int count, double mean)
    {
        double deviations = SumSquaredDeviations(values, stride, count, mean);
        // The helper returns the average of the squared deviations, so this scaling turns it into
        // sample variance. For 2 and 4 it gives 1 × 2/1 = 2. A count of 1 gives 0 × infinity,
        // which is NaN.
        return deviations * ((double)count / (double)(count - 1));
    }

    internal static double SumSquaredDeviations(double[] values, int stride, int count, double mean)
    {
        double result = 0.0;
        for (int i = 0; i < count; i++)
        {
            double deviation = values[i * stride] - mean;
            result += (deviation * deviation - result) / (double)(i + 1);
        }
        return result;
    }

    internal static object PairedTStatistic(double[] first, double[] second)
    {
        double sum = 0.0;
        double sumOfSquares = 0.0;
        int count = first.Length;
        for (int i = 0; i < count; i++)
        {
            double difference = first[i] - second[i];
            sum += difference;
            sumOfSquares += difference * difference;
        }
        // Dividing by n²(n−1) makes the square root the standard error of the mean difference, so
        // the statistic is the mean difference over that error. Differences 1 and 3 give 4 / (2 ×
        // 1) = 2. Only first.Length sets the count.
        double statistic = sum / (count * System.Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count * (count - 1))));
        return System.Math.Abs(statistic);
    }

    internal static object CompareSamples(double[] first, double[] second, int tails, int type)
    {
        object statistic;
        double degrees;
        bool flag;
        if (type == 1)
        {
            if (first.Length != second.Length)
            {
                // The paired test needs samples of equal length; otherwise the Value token is
                // returned before any arithmetic is done.
                return FormulaToken2.Value;
            }
            statistic = PairedTStatistic(first, second);
            degrees = (double)(first.Length - 1);
        }
        else if (type == 2)
        {
            statistic = TwoSampleTStatistic(first, 1, first.Length, second, 1, second.Length);
            degrees = (double)(first.Length + second.Length - 2);
        }
        else if (type == 3)
        {
            double firstVariance = Variance(first, 1, first.Length);
            double secondVariance = Variance(second, 1, second.Length);
            double firstMean = Mean(first, 1, first.Length);
            double secondMean = Mean(second, 1, second.Length);
            statistic = WelchStatistic(firstMean, secondMean, firstVariance, secondVariance, first.Length, second.Length);
            degrees = (double)DegreesOfFreedom(firstVariance, first.Length, secondVariance, second.Length);
        }
        else
        {
            // Any type other than 1, 2 or 3 returns the Num token.
            return FormulaToken2.Num;
        }
        // The tails argument is passed to the helper unchanged.
        double result = DistributionHelper.aozc((double)statistic, degrees, tails, out flag);
        return result;
    }
}
