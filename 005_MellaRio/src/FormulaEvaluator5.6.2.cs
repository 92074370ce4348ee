using System;
using System.Globalization;
using System.Linq;

partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// 倍率法による期間ごとの減価償却額。
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string ComputeWeightedTotal(string A_0)
    {
        string[] name1 = SplitArguments(A_0);
        int count = name1.GetLength(0);
        if (count == 5 || count == 4)
        {
            double data;
            double mean;
            double sigma;
            double name2;
            double name3 = 2.0;

            double stepdata;
            double total;

            //最終値
            double resultdata = 0.0;

            for (int i = 0; i < count; i++)
            {
                name1[i] = ParseToken(name1[i]);
            }

            //格納
            if (!double.TryParse(name1[0], NumberStyles.Any, null, out data))
            {
                return ErrorMessages[DefaultIndex];
            }
            if (!double.TryParse(name1[1], NumberStyles.Any, null, out mean))
            {
                return ErrorMessages[DefaultIndex];
            }
            if (!double.TryParse(name1[2], NumberStyles.Any, null, out sigma))
            {
                return ErrorMessages[DefaultIndex];
            }
            if (!double.TryParse(name1[3], NumberStyles.Any, null, out name2))
            {
                return ErrorMessages[DefaultIndex];
            }
            if (count == 5)
            {
                if (!double.TryParse(name1[4], NumberStyles.Any, null, out name3))
                {
                    return ErrorMessages[DefaultIndex];
                }
            }

            stepdata = name3 / sigma;
            total = 0.0;

            for (int i = 1; i <= name2; i++)
            {
                if (i != sigma)
                {
                    resultdata = (data - total) * stepdata;
                }
                else
                {
                    resultdata = data - mean - total;
                }
                total += resultdata;
            }

            return resultdata.ToString();
        }

        return ErrorMessages[ahet];
    }

    /// <summary>
    /// ラジアン値を度に変換する。
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string RadiansToDegrees(string A_0)
    {
        double data;

        if (!double.TryParse(ParseToken(A_0), NumberStyles.Any, null, out data))
        {
            //値パースできなかったとき
            return ErrorMessages[DefaultIndex];
        }
        else
        {
            data = 180.0 * data / Math.PI;
        }

        return data.ToString();
    }

    /// <summary>
    /// 平均からの偏差の平方和。
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string StandardDeviation(string A_0)
    {
        double[] values = ParseArgumentValues(A_0);
        int count = values.GetLength(0);
        if (count > 0)
        {
            double mean = 0.0;
            for (int i = 0; i < count; i++)
            {
                mean += values[i];
            }
            mean /= count;

            double total = 0.0;
            for (int i = 0; i < count; i++)
            {
                double diff = values[i] - mean;
                total += diff * diff;
            }
            return total.ToString();
        }

        return ErrorMessages[ahet];
    }

    /// <summary>
    /// 値を通貨形式で表す。
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string FormatCurrency(string A_0)
    {
        string[] name1 = SplitArguments(A_0);
        string value = name1[0];
        string digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        if (name1.GetLength(0) == 2)
        {
            digits = name1[1];
        }

        value = ParseToken(value);
        digits = ParseToken(digits);

        double data;
        double.TryParse(value, NumberStyles.Any, null, out data);

        double decimals;
        if (!double.TryParse(digits, NumberStyles.Any, null, out decimals))
        {
            decimals = 2.0;
        }

        NumberFormatInfo format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
        format.CurrencyDecimalDigits = (int)decimals;
        return string.Format(format, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), data);
    }
}
