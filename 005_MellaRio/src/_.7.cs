/*
 * Private methods on the partial class sprᮦ, each taking a wt and an abs and returning an object.
 * Every method reads operands from the list that A_0.ᜃ() returns, passes each through ឫ with A_1,
 * and converts the result with bbc helpers into double[][], double[] or a scalar. The numbers then
 * go to ath, sprᲢ, sprᴸ, bny or bwk, and the method returns that result, null, or a bfg value. In
 * ᝇ, ᝃ, ᜂ and ᝅ a bfg produced at any step is returned at once, so one failing operand ends the
 * call. The methods keep no shared state.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.DefinedNameCollection;
using MellaRio.Core.Spreadsheet.Evaluation;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Base.Interface;
using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet.Charts;
using System.Drawing.Imaging;
using MellaRio.Base;
using MellaRio.Core.Spreadsheet.PivotTable;
using MellaRio.Core.Converter;
using MellaRio.Core.Spreadsheet.Collections.ConvertIntoPicture;
using MellaRio.Core.Converter.RestfulAPI;
using System.Web.UI.WebControls;
using MellaRio.Charts.Formatting;
using System.Xml.Schema;
using Microsoft.Win32;
using MellaRio;
using MellaRio.Core.Spreadsheet.FormatConditions;
using MellaRio.Core.Spreadsheet.Shapes.TwoDShapes;
using MellaRio.Core.Spreadsheet.Shapes.ThreeDShapes;
using MellaRio.Core.Spreadsheet.JsonConvert;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Shapes.OleObjects.VmlDrawing.Comment;
using System.Security.Cryptography;
using System.Runtime;
using LanvoDex.Table;
using MellaRio.Core.Spreadsheet.Worksheets;
using MellaRio.Core.Security;
using MellaRio.Core.XmldsigCore;
using MellaRio.Core.Spreadsheet.Shapes.ExcelChart;
using MellaRio.Core.Spreadsheet.Shapes.OleObjects.contentAreaShemas;
using MellaRio.Core.Spreadsheet.Shapes.OleObjects;
using MellaRio.Core.Spreadsheet.WebSaveOption;
using System.Windows.Forms;
using System.Linq;
using System.Web.UI;
using MellaRio.Core.Spreadsheet.Collections.NativeRecord;
using MellaRio.Core.Spreadsheet.Collections.NativeRecord.pivotTable;
using MellaRio.Core.Spreadsheet.FileFormat.NativeExtension;
using MellaRio.Core.Spreadsheet.QueryTable.TextImport;
using MellaRio.Core.Spreadsheet.QueryTable;
using System.Security.Policy;
using MellaRio.Core.GetOleData;
using MellaRio.Core.Converter.RestfulAPI.Models;

internal partial class sprᮦ
{
    /// <summary>
    /// Reads a matrix from the second operand and flattens it. It converts the first operand too
    /// and passes both to ath.ᜁ. It then builds a seven-row jagged array, each row chan2[0].Length
    /// wide; rows 1 and 2 fill every column and the other rows fill only column 0.
    /// </summary>
    private object ᝉ(wt A_0, abs A_1)
    {
        int col = 2;
        object aMatrixValue = ឫ((wt)A_0.ᜃ()[1], A_1);
        // A null or non-array second operand gives null rather than a bfg value.
        if (aMatrixValue == null)
        {
            return null;
        }
        if (!(aMatrixValue is System.Array))
        {
            return null;
        }
        // Flattening is row-major at index row * colCount + col1, so {{1,2,3},{4,5,6}} becomes
        // [1,2,3,4,5,6]. The first row's length sets colCount, so every row must be at least that
        // long or indexing throws.
        double[][] cdChanMat = (double[][])bbc.ᜅ(aMatrixValue, ((mpo).ᜧ()).mcx());
        double[] floatArray = cdChanMat[0];
        int rowCount = cdChanMat.Length;
        int colCount = floatArray.Length;
        double[] resultArr = new double[rowCount * colCount];
        for (int row = 0; row < rowCount; ++row)
        {
            double[] floatData = cdChanMat[row];
            for (int col1 = 0; col1 < colCount; ++col1)
            {
                resultArr[row * colCount + col1] = floatData[col1];
            }
        }

        // Unlike the second operand, the first is converted without a null or array check.
        double[][] chan2 = (double[][])bbc.ᜅ(ឫ((wt)A_0.ᜃ()[0], A_1), ((mpo).ᜧ()).mcx());
        object[][] arrayResult = ath.ᜁ(resultArr, chan2);
        object[][] ret = new object[7][];

        int colLength = chan2[0].Length;

        for (int i = 0; i < 7; i++)
        {
            if (i == 0)
            {
                ret[i] = new object[colLength];
                // Row 0 holds colLength as text between two values from b, and its other cells
                // stay null.
                ret[i][0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col) + colLength.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col);
            }
            else if (i == 1)
            {
                ret[i] = new object[colLength];
                for (int j = 0; j < colLength; j++)
                {
                    // Row 1 numbers the columns from 1, so colLength 3 gives labels built around
                    // 1, 2 and 3.
                    ret[i][j] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col) + (j + 1).ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col);
                }
            }
            else if (i == 2)
            {
                ret[i] = new object[colLength];
                for (int j = 0; j < colLength; j++)
                {
                    // Copies the first colLength entries of arrayResult[0] in reverse order; with
                    // colLength 3, ret[2] is [a[0][2], a[0][1], a[0][0]].
                    ret[i][j] = arrayResult[0][colLength - j - 1];
                }
            }
            else if (i == 3)
            {
                ret[i] = new object[colLength];
                ret[i][0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col);
            }
            else if (i == 4)
            {
                ret[i] = new object[colLength];
                // Reads the entry just past the reversed block, so arrayResult[0] needs at least
                // colLength + 1 entries.
                ret[i][0] = arrayResult[0][colLength];
            }
            else if (i == 5)
            {
                ret[i] = new object[colLength];
                ret[i][0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col);
            }
            else if (i == 6)
            {
                ret[i] = new object[colLength];
                // Needs arrayResult to have a third row with at least two entries.
                ret[i][0] = arrayResult[2][1];
            }
        }

        return ret;
    }
    /// <summary>
    /// Takes the natural log of every value in the first operand and passes the logs, with x data,
    /// to ath.ᜁ. It then applies Math.Exp to the first result row.
    /// </summary>
    private object ᝈ(wt A_0, abs A_1)
    {
        double[][] sampleDataPoints = null;
        object arg = ឫ((wt)A_0.ᜃ()[0], A_1);
        if (arg == null)
        {
            return null;
        }
        if (!(arg is System.Array))
        {
            return null;
        }
        double[][] matArg1 = (double[][])bbc.ᜅ(arg, ((mpo).ᜧ()).mcx());
        double[] dblArr1 = matArg1[0];
        int count = matArg1.Length;
        int dblArrcount = dblArr1.Length;
        double[] resultArr = new double[count * dblArrcount];
        for (int j = 0; j < count; ++j)
        {
            double[] temp = matArg1[j];
            for (int i = 0; i < dblArrcount; ++i)
            {
                resultArr[j * dblArrcount + i] = temp[i];
            }
        }

        int resultArrLength = resultArr.Length;
        for (int i = 0; i < resultArrLength; i++)
        {
            // Math.Log is undefined for zero or negatives, so one such value makes the whole call
            // return bfg.ᜅ; the log replaces each value in place.
            if (resultArr[i] <= 0)
            {
                return bfg.ᜅ;
            }
            else
            {
                resultArr[i] = Math.Log(resultArr[i]);
            }
        }

        if (A_0.ᜃ().Count > 1)
        {
            object arg1 = ឫ((wt)A_0.ᜃ()[1], A_1);
            sampleDataPoints = (double[][])bbc.ᜅ(arg1, ((mpo).ᜧ()).mcx());
        }
        // A single row whose length matches the value count goes through ath.ᜂ; other shapes are
        // used as converted.
        if (sampleDataPoints != null && sampleDataPoints.Length != 0)
        {
            if (sampleDataPoints.Length == 1 && sampleDataPoints[0].Length == resultArrLength)
            {
                sampleDataPoints = ath.ᜂ(sampleDataPoints);
            }
        }
        else
        {
            // Without x data, each value gets a one-element row holding its 1-based position:
            // three values give {{1},{2},{3}}.
            sampleDataPoints = new double[resultArrLength][];
            for (int i = 0; i < resultArrLength; ++i)
            {
                sampleDataPoints[i] = new double[] { i + 1 };
            }
        }

        object[][] ret = ath.ᜁ(resultArr, sampleDataPoints);
        for (int i = 0; i < ret[0].Length; i++)
        {
            // Exp undoes the earlier log on every entry of row 0, so each entry must be a boxed
            // double for the cast to succeed.
            ret[0][i] = Math.Exp((double)ret[0][i]);
        }

        // In rows 2 to 4, every cell from column 2 on is overwritten with the value b returns for
        // 16.
        for (int row = 2; row < 5; row++)
        {
            object[] line = ret[row];
            for (int col = 2; col < line.Length; col++)
            {
                line[col] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
        }

        return ret;

    }
    /// <summary>
    /// Converts the first two operands to double[] and the third to a scalar. It calls the
    /// three-argument sprᲢ.ᜀ overload, or the four-argument one when a fourth operand exists.
    /// </summary>
    private object ᝇ(wt A_0, abs A_1)
    {
        object argValue = ឫ((wt)A_0.ᜃ()[0], A_1);
        if (argValue == null)
        {
            return null;
        }
        object arg1 = bbc.ᜀ(argValue, A_1, ((mpo).ᜧ()).mcx(), true);
        if (arg1 is bfg)
        {
            return arg1;
        }
        double[] type = (double[])arg1;

        argValue = ឫ((wt)A_0.ᜃ()[1], A_1);
        if (argValue == null)
        {
            return null;
        }
        object intInterceptArg = bbc.ᜀ(argValue, A_1, ((mpo).ᜧ()).mcx(), true);
        if (intInterceptArg is bfg)
        {
            return intInterceptArg;
        }
        double[] type1 = (double[])intInterceptArg;

        object slopevalueobj = bbc.ᜁ(ឫ((wt)A_0.ᜃ()[2], A_1), ((mpo).ᜧ()).mcx());
        if (slopevalueobj is bfg)
        {
            return slopevalueobj;
        }
        double type2 = (double)slopevalueobj;
        if (A_0.ᜃ().Count <= 3)
        {
            return sprᲢ.ᜀ(type, type1, type2);
        }

        object predtype1 = bbc.ᜁ(ឫ((wt)A_0.ᜃ()[3], A_1), ((mpo).ᜧ()).mcx());
        if (predtype1 is bfg)
        {
            return predtype1;
        }
        double type3 = (double)predtype1;
        return sprᲢ.ᜀ(type, type1, type2, type3);
    }
    /// <summary>
    /// Passes the first operand's value straight to bny.ᜀ with no null or bfg check.
    /// </summary>
    private object ᝆ(wt A_0, abs A_1)
    {
        object aValueChk = ឫ((wt)A_0.ᜃ()[0], A_1);
        aValueChk = bny.ᜀ(aValueChk);
        return aValueChk;
    }
    /// <summary>
    /// A null value or an empty string gives bfg.ᜈ; a bfg value passes through unchanged.
    /// </summary>
    private object ᝅ(wt A_0, abs A_1)
    {
        object val = ឫ((wt)A_0.ᜃ()[0], A_1);
        if (val == null)
        {
            return bfg.ᜈ;
        }

        if (val is bfg)
        {
            return val;
        }
        string str = val.ToString();
        if (str.Length == 0)
        {
            return bfg.ᜈ;
        }

        // Returns the UTF-16 code of the first character as a double, so "Abc" gives 65.
        return (double)str[0];
    }
    /// <summary>
    /// Hands the first operand's value unchecked to bwk.ᜀ.
    /// </summary>
    private object ᝄ(wt A_0, abs A_1)
    {
        object val = ឫ((wt)A_0.ᜃ()[0], A_1);
        return bwk.ᜀ(val);
    }
    /// <summary>
    /// Needs two array operands and two integer options, and checks each value before the next
    /// operand is read.
    /// </summary>
    private object ᝃ(wt A_0, abs A_1)
    {
        object dataArg2 = ឫ((wt)A_0.ᜃ()[0], A_1);
        if (dataArg2 == null)
            return null;
        dataArg2 = bbc.ᜀ(dataArg2, A_1, ((mpo).ᜧ()).mcx(), true);
        if (dataArg2 is bfg)
            return dataArg2;
        double[] dataArg2Arr = (double[])dataArg2;

        object dataArg3 = ឫ((wt)A_0.ᜃ()[1], A_1);
        if (dataArg3 == null)
            return null;
        dataArg3 = bbc.ᜀ(dataArg3, A_1, ((mpo).ᜧ()).mcx(), true);
        if (dataArg3 is bfg)
            return dataArg3;
        double[] dataArg3Arg = (double[])dataArg3;

        object tailsArg = bbc.ᜁ(ឫ((wt)A_0.ᜃ()[2], A_1), ((mpo).ᜧ()).mcx());
        if (tailsArg is bfg)
            return tailsArg;
        int tails = (int)hr.ᜃ(tailsArg);
        // tails must be exactly 1 or 2 after the int cast; 3 or 0 gives bfg.ᜅ.
        if (tails != 1 && tails != 2)
            return bfg.ᜅ;

        object funcTypeArg = bbc.ᜁ(ឫ((wt)A_0.ᜃ()[3], A_1), ((mpo).ᜧ()).mcx());
        if (funcTypeArg is bfg)
            return funcTypeArg;
        int funcType = (int)hr.ᜃ(funcTypeArg);

        // Only funcType 1, 2 or 3 reaches sprᴸ.ᜀ; any other value gives bfg.ᜅ.
        switch (funcType)
        {
            case 1:
            case 2:
            case 3:
                return sprᴸ.ᜀ(dataArg2Arr, dataArg3Arg, tails, funcType);
            default:
                return bfg.ᜅ;
        }
    }
    /// <summary>
    /// Reads the first A_2 operands, so A_2 must not exceed the operand count, and stops at the
    /// first bfg. The text from A_0.ᜀ() then picks the matrix routine.
    /// </summary>
    private object ᜂ(wt A_0, abs A_1, int A_2)
    {
        string op = A_0.ᜀ();
        object[] array = new object[A_2];
        for (int i = 0; i < A_2; ++i)
        {
            wt t = (wt)A_0.ᜃ()[i];
            object ot = ឫ(t, A_1);
            ot = bbc.ᜄ(ot, mpo.ᜧ().mcx());
            if (ot is bfg)
            {
                return ot;
            }

            array[i] = ot;
        }

        // The casts need bbc.ᜄ to return double[][] for each operand; secondArray stays null when
        // A_2 is 1.
        double[][] firstArray = (double[][])array[0];
        double[][] secondArray = null;
        if (A_2 > 1)
        {
            secondArray = (double[][])array[1];
        }

        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            return sprᲢ.ᜀ(firstArray, secondArray);
        }
        else if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            if (firstArray == null)
            {
                return null;
            }
            // Only a square matrix reaches ath.ᜀ: 3×3 passes, while 2×3 gives bfg.ᜈ.
            if (firstArray.Length == firstArray[0].Length)
            {
                return ath.ᜀ(firstArray);
            }

            return bfg.ᜈ;
        }
        else if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            return bbc.ᜀ(ath.ᜃ(firstArray));
        }
        else if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            // The first matrix's column count must equal the second's row count, so 2×3 with 3×4
            // passes and 2×3 with 2×2 gives bfg.ᜈ.
            if (firstArray[0].Length == secondArray.Length)
            {
                return bbc.ᜀ(ath.ᜀ(firstArray, secondArray));
            }

            else
            {
                return bfg.ᜈ;
            }
        }

        else
        {
            // Any op that matches no branch gives null.
            return null;
        }
    }
}
