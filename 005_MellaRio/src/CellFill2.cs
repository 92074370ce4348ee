/*
 * Describes a cell fill with a ratio, a transparency amount and a theme color. Ratio is stored in
 * thousandths, and transparency in thousandths of a percent. Opacity and Percent are both derived
 * from the single rawAmount field, so setting either one changes the other. Color is rebuilt on
 * every call from the owning list's context, with Effects attached as its theme.
 */
using System;

internal class CellFill2
{
    #region 成员变量
    private ColorList2 colorList;
    private int ratio;
    internal ThemeColor Effects;
    /// <summary>
    /// The default of 100000 gives Percent 100, which makes Opacity 0.
    /// </summary>
    private int rawAmount=100000;
    #endregion

    #region 构造函数
    internal CellFill2(ColorList2 recTab)
    {
        colorList=recTab;
        Effects = new ThemeColor(true);
    }
    #endregion

    #region 属性
    /// <summary>
    /// 比例
    /// </summary>
    public double Ratio
    {
        get
        {
            return ratio / 1000.0;
        }
        set
        {
            // Rounds half up to the nearest thousandth, so 0.2505 becomes 251 and reads back as
            // 0.251.
            ratio = (int)(value * 1000 + 0.5);
        }
    }

    /// <summary>
    /// 颜色
    /// </summary>
    /// <value>The color.</value>
    public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor Color
    {
        get
        {

            EvaluationContext color = colorList.Owner.Context;
            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor cc = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(color);
            cc.Theme = Effects;
            return cc;
        }
    }

    /// <summary>
    /// 透明度
    /// </summary>
    /// <value>The transparency.</value>
    internal int RawAmount
    {
        get
        {
            return rawAmount;
        }
        set
        {
            rawAmount = value;
        }
    }

    /// <summary>
    /// 透明度 百分比
    /// </summary>
    /// <value>The transparent percent.</value>
    internal int Percent
    {
        get
        {
            // Integer division drops the remainder, so a RawAmount of 25999 reads back as 25.
            return rawAmount / 1000;
        }
        set
        {
            rawAmount = value * 1000;
        }
    }

    /// <summary>
    /// Gets or sets the opacity.
    /// </summary>
    /// <value>The opacity.</value>
    public double Opacity
    {
        get
        {
            return Math.Round((100 - Percent) / 100.00, 2);

        }
        set
        {
            if (value > 1)
            {
                throw new RecordException(ErrorCode.InvalidArgument, "无效的参数{0}");
            }
            else if (value < 0)
            {
                throw new RecordException(ErrorCode.InvalidArgument, "无效的参数{0}");
            }
            // Opacity 0.75 gives 100 - 75 = 25, stores RawAmount 25000, and reads back as (100 -
            // 25) / 100 = 0.75.
            int a = 100 - (int)(value * 100);
            Percent = a;
        }
    }

    #endregion

    /// <summary>
    /// Copies rawAmount, ratio and the Effects contents, but keeps this instance's own colorList.
    /// </summary>
    internal void CopyFrom(CellFill2 fs)
    {
        this.rawAmount = fs.rawAmount;
        this.Effects.CopyFrom(fs.Effects);
        this.ratio = fs.ratio;
    }

}
