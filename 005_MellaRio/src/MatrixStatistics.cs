/*
 * Computes least-squares regression tables, simple line fits, correlations, determinants and basic
 * matrix operations on jagged double arrays. The two table builders form normal equations and
 * solve them with SolveEquations. They then rebuild fitted values and use Transpose,
 * MultiplyMatrices and InvertMatrix on a design matrix to get coefficient standard errors. The
 * results go into a five-row object table whose coefficients run from the last X column to the
 * first, with the constant last. SolveEquations and Determinant overwrite the matrix passed in,
 * and several routines treat magnitudes below 5e-14 as zero.
 */
using System;
using System.Collections;


/// <summary>
/// 矩阵运算与回归统计的辅助方法
/// </summary>
class MatrixStatistics
{
    #region 返回回归方程的系数,R2,F

    /// <summary>
    /// 返回回归方程的系数,R2,F
    /// </summary>
    /// <param name="aryY">因变量</param>
    /// <param name="aryX">自变量</param>
    /// <returns>aryReturn[0]，回归方程系数向量(最后一项为常数项)
    /// aryReturn[1]，系数的标准误差
    /// aryReturn[2]，R2 与 y 估计值的标准误差
    /// aryReturn[3]，F 统计量与自由度
    /// aryReturn[4]，回归平方和与残差平方和</returns>
    internal static object[][] ComputeRegressionTable(double[] aryY, double[][] aryX)
    {
        // Each of the five rows has k + 1 cells, but rows 2 to 4 only fill cells 0 and 1, so their
        // remaining cells stay null.
        object[][] aryReturn = new object[5][];
        int n = aryY.Length;
        int k = aryX[0].Length;
        double dSSResid = 0;
        double dSSReg = 0;
        double dMeanY = 0;
        int i, j, iRow;

        for (i = 0; i < 5; i++)
        {
            aryReturn[i] = new object[k + 1];
        }

        #region 求自变量各列的均值

        // Column means are used to center X, which removes the constant term from the linear
        // system so that only the k slopes are solved for.
        double[] aryMeanX = new double[k];
        for (j = 0; j < k; j++)
        {
            double dSum = 0;
            for (iRow = 0; iRow < n; iRow++)
            {
                dSum += aryX[iRow][j];
            }
            aryMeanX[j] = dSum / n;
        }
        #endregion

        #region 求因变量的均值

        for (iRow = 0; iRow < n; iRow++)
        {
            dMeanY += aryY[iRow];
        }
        dMeanY /= n;
        #endregion

        #region 求离差矩阵 X'X

        // These are deviation cross-products, Σ(x_i − mean_i)(x_j − mean_j), giving a symmetric
        // k×k matrix.
        double[][] aryXX = new double[k][];
        for (i = 0; i < k; i++)
        {
            aryXX[i] = new double[k];
            for (j = 0; j < k; j++)
            {
                double dSum = 0;
                for (iRow = 0; iRow < n; iRow++)
                {
                    dSum += (aryX[iRow][i] - aryMeanX[i]) * (aryX[iRow][j] - aryMeanX[j]);
                }
                aryXX[i][j] = dSum;
            }
        }
        #endregion

        #region 求 X'Y

        double[] aryXY = new double[k];
        for (i = 0; i < k; i++)
        {
            aryXY[i] = 0;
            for (iRow = 0; iRow < n; iRow++)
            {
                aryXY[i] += (aryX[iRow][i] - aryMeanX[i]) * (aryY[iRow] - dMeanY);
            }
        }
        #endregion

        #region 求回归方程系数

        // SolveEquations overwrites its argument, so the centered cross-products and X'Y are
        // copied into a fresh k×(k+1) augmented matrix.
        double[][] aryA = new double[k][];
        for (i = 0; i < k; i++)
        {
            aryA[i] = new double[k + 1];
            for (j = 0; j < k; j++)
            {
                aryA[i][j] = aryXX[i][j];
            }
            aryA[i][k] = aryXY[i];
        }
        double[] aryB = SolveEquations(aryA);

        //统计末尾为零的系数个数
        int iZeroCount = 0;
        // Counts zero slopes from the last column backwards until the first nonzero one; each
        // counted slope is treated as a dropped column. For example, slopes [1.5, 0, 0] give 2,
        // while [0, 2, 0] give 1.
        for (i = aryB.Length - 1; i >= 0; i--)
        {
            if (aryB[i] != 0)
            {
                break;
            }
            iZeroCount++;
        }

        // The constant follows from the means: a = meanY − Σ b_j·meanX_j. For example, meanY 5,
        // one slope 2 and meanX 1.5 give 2.
        double dConst = dMeanY;
        for (i = 0; i < aryMeanX.Length; i++)
        {
            dConst -= aryB[i] * aryMeanX[i];
        }
        // Coefficients are stored in reverse column order, so cell 0 holds the slope of the last X
        // column and cell k holds the constant.
        for (i = 0; i < k; i++)
        {
            aryReturn[0][i] = aryB[k - i - 1];
        }
        aryReturn[0][k] = dConst;
        #endregion

        // When every slope is zero, a fixed table is returned: R2 is 1, the F cell holds
        // FormulaToken2.InvalidNumber, the degrees of freedom are n − k and both sums of squares
        // are 0.
        if (iZeroCount == aryB.Length)
        {
            for (i = 0; i < k; i++)
            {
                aryReturn[1][i] = 0d;
            }
            aryReturn[2][0] = 1d;
            aryReturn[2][1] = 0d;
            aryReturn[3][0] = FormulaToken2.InvalidNumber;
            aryReturn[3][1] = (double)(n - k);
            aryReturn[4][0] = 0d;
            aryReturn[4][1] = 0d;
            return aryReturn;
        }

        #region 求估计值及平方和

        // Fitted values are read back from the reversed row 0: index k − j − 1 maps to the slope
        // of X column j.
        double[] aryEstimate = new double[n];
        for (iRow = 0; iRow < n; iRow++)
        {
            aryEstimate[iRow] = 0;
            for (j = 0; j < k; j++)
            {
                aryEstimate[iRow] += (double)aryReturn[0][k - j - 1] * aryX[iRow][j];
            }
            aryEstimate[iRow] += (double)aryReturn[0][k];
        }
        // Residuals are measured against the fitted values, and the regression sum of squares is
        // measured around the mean of Y.
        for (iRow = 0; iRow < n; iRow++)
        {
            dSSResid += (aryY[iRow] - aryEstimate[iRow]) * (aryY[iRow] - aryEstimate[iRow]);
            dSSReg += (dMeanY - aryEstimate[iRow]) * (dMeanY - aryEstimate[iRow]);
        }
        #endregion

        // The degrees of freedom get one back for each trailing zero slope: n = 10, k = 3 and one
        // zero give 10 − 3 − 1 + 1 = 7.
        double evneLin = n - k - 1 + iZeroCount;
        double dVariance = dSSResid / evneLin;
        aryReturn[2][1] = Math.Sqrt(dVariance);

        #region 求系数的标准误差

        // The design matrix puts a column of ones first, so (D'D)⁻¹ is (k+1)×(k+1), with diagonal
        // entry 0 belonging to the constant.
        double[][] aryDesign = new double[aryX.Length][];
        for (iRow = 0; iRow < aryX.Length; iRow++)
        {
            aryDesign[iRow] = new double[aryX[iRow].Length + 1];
            for (j = 0; j < aryX[iRow].Length + 1; j++)
            {
                if (j != 0)
                {
                    aryDesign[iRow][j] = aryX[iRow][j - 1];
                }
                else
                {
                    aryDesign[iRow][j] = 1;
                }
            }
        }
        double[][] aryDesignT = Transpose(aryDesign);
        double[][] aryProduct = MultiplyMatrices(aryDesignT, aryDesign);
        double[][] aryInverse = InvertMatrix(aryProduct);
        // If the inverse is null, row 1 is left unset. Otherwise each standard error is
        // sqrt(diag·variance), stored at the reversed index; with k = 2, diagonal 0 goes to cell 2
        // (the constant) and diagonal 1 goes to cell 1.
        if (aryInverse != null)
        {
            for (i = 0; i < aryInverse.Length; i++)
            {
                for (j = 0; j < aryInverse[i].Length; j++)
                {
                    if (i == j)
                    {
                        aryReturn[1][aryInverse.Length - i - 1] = Math.Sqrt(aryInverse[i][j] * dVariance);
                    }
                }
            }
        }
        #endregion

        #region 方差分析

        // The numerator degrees of freedom exclude the dropped columns, so F = (SSReg / (k -
        // zeros)) / (SSResid / evneLin).
        aryReturn[3][0] = dSSReg / (k - iZeroCount) / dVariance;
        // Cell 1 of row 3 carries the residual degrees of freedom computed above, so F = 12 with 6
        // df is reported for, say, n = 10, k = 3 and no zero slopes.
        aryReturn[3][1] = evneLin;
        aryReturn[4][0] = dSSReg;
        aryReturn[4][1] = dSSResid;
        // R2 = SSReg / (SSReg + SSResid); for example, SSReg 8 and SSResid 2 give 0.8.
        aryReturn[2][0] = dSSReg / (dSSReg + dSSResid);
        #endregion
        return aryReturn;
    }
    #endregion

    #region 返回不含常数项的回归方程的系数,R2,F

    /// <summary>
    /// 返回不含常数项的回归方程的系数,R2,F
    /// </summary>
    /// <param name="aryY">因变量</param>
    /// <param name="aryX">自变量</param>
    /// <returns>与 ComputeRegressionTable 相同的结果表，常数项为 0</returns>
    internal static object[][] ComputeWeightedTable(double[] aryY, double[][] aryX)
    {
        // Uses the same table layout as ComputeRegressionTable, with the constant cell fixed at 0.
        object[][] aryReturn = new object[5][];
        int n = aryY.Length;
        int k = aryX[0].Length;
        double dSSResid = 0;
        double dSSReg = 0;
        double dMeanY = 0;
        int i, j, iRow;

        for (i = 0; i < 5; i++)
        {
            aryReturn[i] = new object[k + 1];
        }

        #region 求因变量的均值

        for (iRow = 0; iRow < n; iRow++)
        {
            dMeanY += aryY[iRow];
        }
        dMeanY /= n;
        #endregion

        #region 求 X'X

        // The cross-products are raw sums Σx_i·x_j without centering, because the fitted line is
        // forced through the origin.
        double[][] aryXX = new double[k][];
        for (i = 0; i < k; i++)
        {
            aryXX[i] = new double[k];
            for (j = 0; j < k; j++)
            {
                double dSum = 0;
                for (iRow = 0; iRow < n; iRow++)
                {
                    dSum += aryX[iRow][j] * aryX[iRow][i];
                }
                aryXX[i][j] = dSum;
            }
        }
        #endregion

        #region 求 X'Y

        double[] aryXY = new double[k];
        for (i = 0; i < k; i++)
        {
            aryXY[i] = 0;
            for (iRow = 0; iRow < n; iRow++)
            {
                aryXY[i] += aryY[iRow] * aryX[iRow][i];
            }
        }
        #endregion

        #region 求回归方程系数

        double[][] aryA = new double[k][];
        for (i = 0; i < k; i++)
        {
            aryA[i] = new double[k + 1];
            for (j = 0; j < k; j++)
            {
                aryA[i][j] = aryXX[i][j];
            }
            aryA[i][k] = aryXY[i];
        }
        // No trailing-zero count is taken here, so coefficients that the solver sets to zero do
        // not change the degrees of freedom or the F numerator.
        double[] aryB = SolveEquations(aryA);

        for (i = 0; i < k; i++)
        {
            aryReturn[0][i] = aryB[k - i - 1];
        }
        aryReturn[0][k] = 0d;
        #endregion

        #region 求估计值及平方和

        double[] aryEstimate = new double[n];
        for (iRow = 0; iRow < n; iRow++)
        {
            aryEstimate[iRow] = 0;
            for (j = 0; j < k; j++)
            {
                aryEstimate[iRow] += (double)aryReturn[0][k - j - 1] * aryX[iRow][j];
            }
            aryEstimate[iRow] += (double)aryReturn[0][k];
        }
        // The regression sum of squares is uncentered here: it sums the squared fitted values, not
        // their deviations from the mean of Y.
        for (iRow = 0; iRow < n; iRow++)
        {
            dSSResid += (aryY[iRow] - aryEstimate[iRow]) * (aryY[iRow] - aryEstimate[iRow]);
            dSSReg += aryEstimate[iRow] * aryEstimate[iRow];
        }
        #endregion

        // The degrees of freedom here are n - k, with no adjustment for zero coefficients. For
        // example, n = 10, k = 3 gives 7.
        double evneLin = n - k;
        double dVariance = dSSResid / evneLin;
        aryReturn[2][1] = Math.Sqrt(dVariance);

        #region 求系数的标准误差

        // The standard errors come from a design matrix of the X columns only, since the model
        // has no constant term.
        double[][] aryDesign = new double[aryX.Length][];
        for (iRow = 0; iRow < aryX.Length; iRow++)
        {
            aryDesign[iRow] = new double[aryX[iRow].Length];
            for (j = 0; j < aryX[iRow].Length; j++)
            {
                aryDesign[iRow][j] = aryX[iRow][j];
            }
        }
        double[][] aryDesignT = Transpose(aryDesign);
        double[][] aryProduct = MultiplyMatrices(aryDesignT, aryDesign);
        double[][] aryInverse = InvertMatrix(aryProduct);
        if (aryInverse != null)
        {
            for (i = 0; i < aryInverse.Length; i++)
            {
                for (j = 0; j < aryInverse[i].Length; j++)
                {
                    if (i == j)
                    {
                        aryReturn[1][aryInverse.Length - i - 1] = Math.Sqrt(aryInverse[i][j] * dVariance);
                    }
                }
            }
        }
        #endregion

        #region 方差分析

        aryReturn[3][0] = dSSReg / k / dVariance;
        aryReturn[3][1] = evneLin;
        aryReturn[4][0] = dSSReg;
        aryReturn[4][1] = dSSResid;
        aryReturn[2][0] = dSSReg / (dSSReg + dSSResid);
        #endregion
        return aryReturn;
    }
    #endregion

    #region public static double[] FitLine(double[], double[], bool)

    /// <summary>
    /// 求一元线性回归的斜率与截距
    /// </summary>     
    /// <param name="aryY">因变量</param>
    /// <param name="aryX">自变量</param>   
    /// <param name="blnConst">是否包含常数项</param>
    /// <returns>aryReturn[0]为斜率，aryReturn[1]为截距</returns>
    public static double[] FitLine(double[] aryY, double[] aryX, Boolean blnConst)
    {
        double[] aryReturn = new double[2];
        double dblSumXY = 0;
        double dblSumX2 = 0;

        // With a constant, the slope is Sxy/Sxx, where Sxy = Σxy − n·meanX·meanY and Sxx = Σx² −
        // n·meanX².
        if (blnConst == true)
        {
            double dblSumY = 0, dblSumX = 0;
            double dblAvgY, dblAvgX;
            for (int i = 0; i < aryX.Length; i++)
            {
                dblSumX2 += aryX[i] * aryX[i];
                dblSumXY += aryX[i] * aryY[i];
                dblSumY += aryY[i];
                dblSumX += aryX[i];
            }
            dblAvgY = dblSumY / aryY.Length;
            dblAvgX = dblSumX / aryX.Length;

            // If Sxy and Sxx are both zero, for example when every x is equal, the slope becomes 0
            // and the intercept falls back to the mean of Y.
            if (dblSumXY - aryX.Length * dblAvgX * dblAvgY != 0
                || dblSumX2 - aryX.Length * dblAvgX * dblAvgX != 0)
            {
                // For x = [1,2,3] and y = [2,4,6]: Sxy = 28 − 24 = 4 and Sxx = 14 − 12 = 2, giving
                // slope 2 and intercept 4 − 2·2 = 0.
                aryReturn[0] = (dblSumXY - aryX.Length * dblAvgX * dblAvgY) / (dblSumX2 - aryX.Length * dblAvgX * dblAvgX);
            }
            else
            {
                aryReturn[0] = 0;
            }
            aryReturn[1] = dblAvgY - aryReturn[0] * dblAvgX;
            return aryReturn;
        }

        // Without a constant, the slope is Σxy/Σx² and the intercept is 0; for example, x = [1,2]
        // and y = [2,4] give 10/5 = 2.
        for (int i = 0; i < aryY.Length; i++)
        {
            dblSumXY += aryY[i] * aryX[i];
            dblSumX2 += aryX[i] * aryX[i];
        }
        aryReturn[0] = dblSumXY / dblSumX2;
        aryReturn[1] = 0;
        return aryReturn;
    }
    #endregion

    #region static double[] SolveEquations(double[][])

    /// <summary>
    /// 求解线性方程组的解向量
    /// </summary>   
    /// <param name="aryY">线性方程组的增广矩阵</param>   
    /// <returns>方程组的解</returns>
    static double[] SolveEquations(double[][] aryY)
    {
        // Expects an n×(n+1) augmented matrix [A | b] and overwrites it in place during
        // elimination.
        if (aryY == null)
            return null;
        int i, j, k;
        int iNum, iNum1;
        int m;
        double[] aryN;
        double d, t;
        double l;

        iNum = aryY.Length;
        iNum1 = aryY[0].Length;

        aryN = new double[iNum];

        //列主元消去
        for (k = 0; k < iNum; k++)
        {
            // Partial pivoting: the row at or below k with the largest magnitude in column k
            // becomes the pivot row, and d keeps its value.
            m = k;
            d = aryY[k][k];
            for (i = k + 1; i < iNum; i++)
            {
                if (Math.Abs(d) < Math.Abs(aryY[i][k]))
                {
                    d = aryY[i][k];
                    m = i;
                }
            }

            // The whole row is swapped, including the right-hand-side column, so the equations
            // stay intact.
            if (k != m)
            {
                for (j = 0; j < iNum1; j++)
                {
                    t = aryY[k][j];
                    aryY[k][j] = aryY[m][j];
                    aryY[m][j] = t;
                }
            }

            // If d is zero, every entry below it in column k is also zero, so each of those rows
            // hits the skip and no division by d happens.
            for (i = k + 1; i < iNum; i++)
            {
                if (aryY[i][k] == 0)
                {
                    continue;
                }
                l = -(aryY[i][k] / d);
                for (j = k; j < iNum1; j++)
                {
                    aryY[i][j] = aryY[i][j] + aryY[k][j] * l;
                    // Results below 5e-14 are snapped to exactly zero, so rounding leftovers from
                    // dependent rows show up as zero pivots during back substitution.
                    if (Math.Abs(aryY[i][j]) < 5e-14)
                    {
                        aryY[i][j] = 0;
                    }
                }
            }
        }

        //回代求解
        for (k = iNum - 1; k >= 0; k--)
        {
            // The last row has no already-solved unknowns, so its value is just the right-hand
            // side divided by the pivot.
            if (k == iNum - 1)
            {
                if (Math.Abs(aryY[k][k]) < 5e-14)
                {
                    aryN[k] = 0;
                }
                else
                {
                    aryN[k] = aryY[k][iNum1 - 1] / aryY[k][k];
                }
            }
            else if (Math.Abs(aryY[k][k]) < 5e-14)
            {
                // A near-zero pivot sets that unknown to 0, which treats it as a free variable;
                // this is how dependent X columns end up with zero coefficients.
                aryN[k] = 0;
            }
            else
            {
                t = 0;
                // The sum runs over the already-solved unknowns k+1 to n−1; column iNum1 − 1 is
                // the right-hand side and is excluded.
                for (j = k + 1; j < iNum1 - 1; j++)
                {
                    t += aryY[k][j] * aryN[j];
                }
                aryN[k] = (aryY[k][iNum1 - 1] - t) / aryY[k][k];
            }
        }
        return aryN;
    }
    #endregion

    #region internal static double[][] InvertMatrix(double[][])

    /// <summary>
    /// 求矩阵的逆矩阵
    /// </summary>
    /// <param name="aryX">方阵</param>
    /// <returns>如果矩阵可逆，返回它的逆矩阵，否则返回null</returns>
    internal static double[][] InvertMatrix(double[][] aryX)
    {
        int i, j, k, l;
        double[][] aryA;
        int iRowC, iColC;
        double[][] aryY;
        double dTemp;
        double dMax;

        //构造增广矩阵 [A | E]
        aryY = new double[aryX.Length][];
        // Builds the n×2n matrix [A | I]; the size is taken from row 0, so A must be square.
        for (i = 0; i < aryY.Length; i++)
        {
            aryY[i] = new double[aryX[0].Length + aryX[0].Length];
            for (j = 0; j < aryY[i].Length; j++)
            {
                if (j < aryX[0].Length)
                {
                    aryY[i][j] = aryX[i][j];
                }
                else if (j == i + aryX[0].Length)
                {
                    aryY[i][j] = 1;
                }
            }
        }

        iRowC = aryY.Length;
        iColC = aryY[0].Length;

        //列主元消元成上三角阵
        for (k = 1; k <= iRowC; k++)
        {
            // Partial pivoting on column k − 1 (k is 1-based in this loop) over the rows from k −
            // 1 down.
            dMax = Math.Abs(aryY[k - 1][k - 1]);
            l = k - 1;
            for (i = k - 1; i < iRowC; i++)
            {
                if (Math.Abs(aryY[i][k - 1]) > dMax)
                {
                    dMax = Math.Abs(aryY[i][k - 1]);
                    l = i;
                }
            }

            if (l != k - 1)
            {
                for (j = 0; j < iColC; j++)
                {
                    dTemp = aryY[k - 1][j];
                    aryY[k - 1][j] = aryY[l][j];
                    aryY[l][j] = dTemp;
                }
            }

            for (i = k; i < iRowC; i++)
            {
                // A pivot that is exactly zero after the swap returns null, but this is only
                // checked when rows remain below it.
                if (aryY[k - 1][k - 1] == 0)
                {
                    return null;
                }
                dTemp = aryY[i][k - 1] / aryY[k - 1][k - 1];
                for (j = 0; j < iColC; j++)
                {
                    aryY[i][j] -= dTemp * aryY[k - 1][j];
                }
            }
        }

        //自下而上消元成对角阵
        for (k = iRowC - 2; k >= 0; k--)
        {
            // Backward pass: pivot k + 1 clears column k + 1 in every row above it, from row k up
            // to row 0.
            for (i = k; i >= 0; i--)
            {
                if (aryY[k + 1][k + 1] == 0)
                {
                    return null;
                }
                // A nonzero pivot below 5e-14 is not used for elimination; the factor is set to 0,
                // so the rows above are left unchanged.
                if (Math.Abs(aryY[k + 1][k + 1]) < 5e-14)
                {
                    dTemp = 0;
                }
                else
                {
                    dTemp = aryY[i][k + 1] / aryY[k + 1][k + 1];
                }
                for (j = 0; j < iColC; j++)
                {
                    aryY[i][j] -= dTemp * aryY[k + 1][j];
                }
            }
        }

        //每一行除以主对角元素
        for (i = 0; i < iRowC; i++)
        {
            // Each row is divided by its diagonal; a row whose diagonal is below 5e-14 is zeroed
            // instead, so a near-singular input can give a result with zero rows rather than null.
            dTemp = aryY[i][i];
            if (Math.Abs(dTemp) < 5e-14)
            {
                for (j = 0; j < iColC; j++)
                {
                    aryY[i][j] = 0;
                }
            }
            else
            {
                for (j = 0; j < iColC; j++)
                {
                    aryY[i][j] /= dTemp;
                }
            }
        }

        // The right half of the reduced matrix is copied out as the inverse.
        aryA = new double[aryX.Length][];
        for (i = 0; i < iRowC; i++)
        {
            aryA[i] = new double[iRowC];
            for (j = 0; j < iRowC; j++)
            {
                aryA[i][j] = aryY[i][j + iRowC];
            }
        }
        return aryA;
    }
    #endregion

    #region internal static double[][] Transpose(double[][])

    /// <summary>
    /// 求矩阵的转置矩阵
    /// </summary>
    /// <param name="aryX">矩阵</param>
    /// <returns>aryX的转置矩阵</returns>
    internal static double[][] Transpose(double[][] aryX)
    {
        if (aryX == null)
            return null;


        int iRowCount, iColCount;
        double[][] aryT;
        int iRowCnt, iColCnt;

        // The column count comes from row 0, so every row must be at least that long; an empty
        // outer array throws on the row 0 access.
        iRowCount = aryX.Length;
        iColCount = aryX[0].Length;
        aryT = new double[iColCount][];
        for (iRowCnt = 0; iRowCnt < iColCount; iRowCnt++)
        {
            aryT[iRowCnt] = new double[iRowCount];
        }
        iRowCnt = 0;
        while (iRowCnt < iColCount)
        {
            iColCnt = 0;
            while (iColCnt < iRowCount)
            {
                aryT[iRowCnt][iColCnt] = aryX[iColCnt][iRowCnt];
                iColCnt++;
            }
            iRowCnt++;
        }
        return aryT;
    }
    #endregion

    #region internal static object[][] TransposeObjects(object[][])

    /// <summary>
    /// 求对象矩阵的转置矩阵
    /// </summary>
    /// <param name="aryX">矩阵</param>
    /// <returns>aryX的转置矩阵</returns>
    internal static object[][] TransposeObjects(object[][] aryX)
    {
        if (aryX == null)
            return null;


        int iRowCount, iColCount;
        object[][] aryT;
        int iRowCnt, iColCnt;

        // Cell references are copied as they are, so the transposed table shares its cell objects
        // with the input.
        iRowCount = aryX.Length;
        iColCount = aryX[0].Length;
        aryT = new object[iColCount][];
        for (iRowCnt = 0; iRowCnt < iColCount; iRowCnt++)
        {
            aryT[iRowCnt] = new object[iRowCount];
        }
        iRowCnt = 0;
        while (iRowCnt < iColCount)
        {
            iColCnt = 0;
            while (iColCnt < iRowCount)
            {
                aryT[iRowCnt][iColCnt] = aryX[iColCnt][iRowCnt];
                iColCnt++;
            }
            iRowCnt++;
        }
        return aryT;
    }
    #endregion

    #region internal static double[][] MultiplyMatrices(double[][], double[][])

    /// <summary>
    /// 求两个矩阵的乘积
    /// </summary>
    /// <param name="aryX">左矩阵</param>
    /// <param name="aryY">右矩阵</param>
    /// <returns>aryX * aryY，任一矩阵为null时返回null</returns>
    internal static double[][] MultiplyMatrices(double[][] aryX, double[][] aryY)
    {
        if (aryX == null)
            return null;
        if (aryY == null)
            return null;

        int iRowCount, iInner, iColCount;
        double[][] aryR;
        int i, j, k;

        // The inner size comes from aryX[0].Length, so aryY needs at least that many rows; the
        // result is aryX.Length × aryY[0].Length.
        iRowCount = aryX.Length;
        iInner = aryX[0].Length;
        iColCount = aryY[0].Length;
        aryR = new double[iRowCount][];
        for (i = 0; i < iRowCount; i++)
        {
            aryR[i] = new double[iColCount];
        }
        for (i = 0; i < iRowCount; i++)
        {
            for (j = 0; j < iColCount; j++)
            {
                aryR[i][j] = 0;
                for (k = 0; k < iInner; k++)
                {
                    aryR[i][j] += aryX[i][k] * aryY[k][j];
                }
            }
        }
        return aryR;
    }
    #endregion

    #region internal static double SumOfProducts(params double[][][])

    /// <summary>
    /// 求若干同维矩阵对应元素乘积之和
    /// </summary>
    /// <param name="aryArrays">矩阵组</param>
    /// <returns>对应元素乘积之和</returns>
    internal static double SumOfProducts(params double[][][] aryArrays)
    {
        double dbSum;
        int iRowCount, iColCount;
        int i, j, k;
        double dbProduct;

        dbSum = 0;
        // Dimensions come from the first matrix, and every cell is the product across all
        // matrices; for example, [1,2] and [3,4] give 1·3 + 2·4 = 11.
        iRowCount = aryArrays[0].Length;
        iColCount = aryArrays[0][0].Length;
        for (i = 0; i < iRowCount; i++)
        {
            for (j = 0; j < iColCount; j++)
            {
                dbProduct = 1;
                for (k = 0; k < aryArrays.Length; k++)
                {
                    dbProduct *= aryArrays[k][i][j];
                }
                dbSum += dbProduct;
            }
        }
        return dbSum;
    }
    #endregion

    #region internal static double[][] BuildPairwiseMatrix(double[][])

    /// <summary>
    /// 求方阵对应的相关矩阵
    /// </summary>
    /// <param name="aryX">方阵</param>
    /// <returns>r0(ij)</returns>
    internal static double[][] BuildPairwiseMatrix(double[][] aryX)
    {
        int i, j;
        int iCnt;
        double[][] arydbR, arytemp;
        iCnt = aryX[0].Length;
        arydbR = new double[iCnt][];
        // Transposing turns each column of aryX into a row, so whole columns can be passed to
        // PearsonCorrelation.
        arytemp = Transpose(aryX);
        //求列向量, 每一个列向量对应转置矩阵一行的所有元素
        for (i = 0; i < iCnt; i++)
        {

            arydbR[i] = new double[iCnt];
            // Self-correlation is set to 1 directly; every off-diagonal pair is computed twice,
            // once as (i,j) and once as (j,i).
            arydbR[i][i] = 1;
            for (j = 0; j < iCnt; j++)
            {
                if (j == i)
                {
                    continue;
                }
                // A constant column gives 0/0, which is NaN in double arithmetic, in every cell of
                // its row and column except the diagonal.
                arydbR[i][j] = MatrixStatistics.PearsonCorrelation(arytemp[i], arytemp[j]);//求相关系数
            }
        }
        return arydbR;
    }
    #endregion

    #region internal static object CorrelationOfLists(ArrayList,ArrayList)

    /// <summary>
    /// 求两个向量的相关系数
    /// </summary>
    /// <param name="aryX">参数一</param>
    /// <param name="aryY">参数二</param>
    /// <returns>r0，任一向量方差为零时返回错误值</returns>
    internal static object CorrelationOfLists(System.Collections.ArrayList aryX, System.Collections.ArrayList aryY)
    {
        double dr0 = 0;
        //求sij
        double StPr = 0, Stx2 = 0, Sty2 = 0;
        double avgX = 0, avgY = 0;
        int i, j;
        // Each element is unboxed with a (double) cast, so the lists must hold boxed doubles; any
        // other boxed type throws InvalidCastException. The loops run over aryX.Count, so aryY
        // must be at least as long.
        for (i = 0; i < aryX.Count; i++)
        {
            avgX += (double)aryX[i];
        }
        avgX /= aryX.Count;
        for (i = 0; i < aryY.Count; i++)
        {
            avgY += (double)aryY[i];
        }
        avgY /= aryY.Count;
        StPr = 0;
        Stx2 = 0;
        Sty2 = 0;
        for (j = 0; j < aryX.Count; j++)
        {
            StPr += ((double)aryX[j] - avgX) * ((double)aryY[j] - avgY);
            Stx2 += ((double)aryX[j] - avgX) * ((double)aryX[j] - avgX);
            Sty2 += ((double)aryY[j] - avgY) * ((double)aryY[j] - avgY);
        }
        // Zero variance in either list returns FormulaToken2.DivisionByZero instead of dividing.
        if (Stx2 == 0 || Sty2 == 0)
        {
            return FormulaToken2.DivisionByZero;
        }
        //求列相关系数

        StPr /= aryX.Count;
        // Dividing the covariance and both variances by n cancels out, so r equals Σdxdy /
        // sqrt(Σdx²·Σdy²).
        Stx2 /= aryX.Count;
        Sty2 /= aryX.Count;
        Stx2 = Math.Sqrt(Stx2);
        Sty2 = Math.Sqrt(Sty2);
        dr0 = StPr / Stx2 / Sty2;
        return dr0;
    }
    #endregion

    #region internal static double PearsonCorrelation(double[],double[])

    /// <summary>
    /// 求两个向量的相关系数
    /// </summary>
    /// <param name="aryX">参数一</param>
    /// <param name="aryY">参数二</param>
    /// <returns>r0</returns>
    internal static double PearsonCorrelation(double[] aryX, double[] aryY)
    {
        double dr0 = 0;
        //求sij
        double StPr = 0, Stx2 = 0, Sty2 = 0;
        double avgX = 0, avgY = 0;
        int i, j;
        // Follows the same deviation formula as CorrelationOfLists, with no zero-variance check,
        // so a constant input gives NaN.
        for (i = 0; i < aryX.Length; i++)
        {
            avgX += aryX[i];
        }
        avgX /= aryX.Length;
        for (i = 0; i < aryY.Length; i++)
        {
            avgY += aryY[i];
        }
        avgY /= aryY.Length;
        StPr = 0;
        Stx2 = 0;
        Sty2 = 0;
        for (j = 0; j < aryX.Length; j++)
        {
            StPr += (aryX[j] - avgX) * (aryY[j] - avgY);
            Stx2 += (aryX[j] - avgX) * (aryX[j] - avgX);
            Sty2 += (aryY[j] - avgY) * (aryY[j] - avgY);
        }
        //求列相关系数

        StPr /= aryX.Length;
        Stx2 /= aryX.Length;
        Sty2 /= aryX.Length;
        Stx2 = Math.Sqrt(Stx2);
        Sty2 = Math.Sqrt(Sty2);
        dr0 = StPr / Stx2 / Sty2;
        return dr0;
    }

    #endregion

    #region internal static object RawCorrelation(double[],double[])

    /// <summary>
    /// 求两向量的相关系数
    /// </summary>
    /// <param name="aryX">参数一</param>
    /// <param name="aryY">参数二</param>
    /// <returns>相关系数，无法计算时返回错误值</returns>
    internal static object RawCorrelation(double[] aryX, double[] aryY)
    {
        int i = 0;
        int iC = aryX.Length;
        double dbSumY = 0;
        double dbSumX = 0;
        double dbSumY2 = 0;
        double dbSumX2 = 0;
        double dbSumXY = 0;
        double dbt = 0;
        double dbParameter;

        // A single pass gathers the raw sums for the formula r = (nΣxy − ΣxΣy) / sqrt((nΣx² −
        // (Σx)²)(nΣy² − (Σy)²)).
        while (i < iC)
        {
            dbSumX += aryX[i];
            dbSumY += aryY[i];
            dbSumXY += aryX[i] * aryY[i];
            dbSumX2 += aryX[i] * aryX[i];
            dbSumY2 += aryY[i] * aryY[i];
            i++;
        }

        // For x = [1,2,3] and y = [2,4,6]: (42 − 36)·(168 − 144) = 144, whose square root is 12,
        // and the numerator is 84 − 72 = 12, so r = 1.
        dbt = Math.Sqrt((iC * dbSumX2 - dbSumX * dbSumX) * (iC * dbSumY2 - dbSumY * dbSumY));

        if (dbt != 0)
        {
            dbParameter = (iC * dbSumXY - dbSumX * dbSumY) / dbt;
            return dbParameter;
        }

        // A zero denominator, meaning either input has no variance, returns
        // FormulaToken2.DivisionByZero.
        return FormulaToken2.DivisionByZero;
    }

    #endregion

    #region internal static double Determinant(double[][])

    /// <summary>
    /// 返回矩阵的行列式
    /// </summary>
    /// <param name="dbXij">方阵</param>
    /// <returns>数组的行列式</returns>
    internal static double Determinant(double[][] dbXij)
    {
        int i, j, k;
        int iL;
        int iRow;
        double dbt;
        double dbV;

        // Gaussian elimination without row swaps overwrites dbXij in place; the determinant is the
        // product of the final diagonal.
        dbV = 1;
        //方阵dbXij的维数
        iL = dbXij[0].Length;

        //从第一行开始消去，使其余行中第J列为零
        for (j = 0; j < dbXij[0].Length - 1; j++)
        {
            // For a zero pivot, a lower row with a nonzero entry in column j is found instead of
            // swapping rows, because a swap would flip the sign.
            if (dbXij[j][j] == 0)
            {
                //找出第J列非零的一行RK
                iRow = -1;
                for (k = j + 1; k < iL; k++)
                {
                    if (dbXij[k][j] != 0)
                    {
                        iRow = k;
                        break;
                    }
                }
                // If no row below has a nonzero entry in column j, the matrix is singular and the
                // determinant is 0.
                if (iRow == -1)
                {
                    return 0;
                }

                //第J行减去这一行，使第J列主元非零
                for (i = j; i < dbXij[0].Length; i++)
                {
                    // Subtracting another row leaves the determinant unchanged. For example,
                    // [[0,1],[1,0]] becomes row 0 = [−1,1], then row 1 = [0,1], giving −1·1 = −1.
                    dbXij[j][i] = dbXij[j][i] - dbXij[iRow][i];
                }
            }
            // The factor is safe to use here because the pivot has just been made nonzero; cells
            // left of column j are already zero.
            for (i = j + 1; i < dbXij.Length; i++)
            {
                //消去第i行中第J列的元素
                dbt = dbXij[i][j] / dbXij[j][j];
                dbXij[i][j] = 0;
                for (k = j + 1; k < dbXij[0].Length; k++)
                {
                    dbXij[i][k] = dbXij[i][k] - dbt * dbXij[j][k];
                }
            }
        }
        // An unchecked zero in the last pivot simply makes the product, and so the determinant, 0.
        for (i = 0; i < dbXij.Length; i++)
        {
            dbV = dbV * dbXij[i][i];
        }
        return dbV;
    }
    #endregion
}
