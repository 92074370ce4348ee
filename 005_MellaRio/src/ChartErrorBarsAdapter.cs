/*
 * Exposes one chart series' error bars, in either the X or the Y direction, through
 * IChartErrorBars. Almost every member reads or writes the ErrorBar2 record held in errorBarsData.
 * Border, shadow and 3D format objects are built on first access and then cached. Range properties
 * turn stored reference text into a range on the chart's worksheet. Delete and CopyWith act on the
 * owning series rather than on the record alone.
 */
using MellaRio;
using MellaRio.Charts;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;

internal class ChartErrorBarsAdapter : MellaRio.Core.Spreadsheet.XlsObject, IChartErrorBars
{
    public const int DefaultLimit = 1;
    public const int MaxLimit = 0xa;
    /// <summary>
    /// The constructor does not assign this field, yet every interface member except Delete
    /// dereferences it, so it must be set before use; CopyWith assigns it for the copy it returns.
    /// </summary>
    internal ErrorBar2 errorBarsData;
    internal XlsChartBorder border;
    private XlsChartShape chartShape;
    private XlsChartSerie series;
    private bool isYDirection;
    internal Format3D format3D;
    internal ChartShadow shadow;

    /// <summary>
    /// The parent is cast with `as`, so anything other than an XlsChartSerie leaves series null and
    /// the next line throws NullReferenceException. isY decides which of the series' two error-bar
    /// flags Delete clears.
    /// </summary>
    internal ChartErrorBarsAdapter(object parent, bool isY) : base(parent)
    {
        this.series = parent as XlsChartSerie;
        this.chartShape = this.series.InnerChart;
        this.isYDirection = isY;
    }

    IChartBorder IChartErrorBars.Border
    {
        get
        {
            // The border is created once and cached, so later reads return the same object and the
            // method_0 binding to errorBarsData runs only on the first read.
            if (this.border == null)
            {
                this.border = new ChartBorder(this.chartShape);
                this.border.method_0(this.errorBarsData);
            }
            return this.border;
        }
    }

    ErrorBarIncludeType IChartErrorBars.Include
    {
        get
        {
            return ChartEnumMapper.ConvertToErrorBarInclude(this.errorBarsData.Direction);
        }
        set
        {
            this.errorBarsData.Direction = ChartEnumMapper.ConvertFromErrorBarInclude(value);
        }
    }
    public bool GetShadowVisible()
    {
        return this.errorBarsData.FillSettings.method_26();
    }
    public bool GetShadowBlurred()
    {
        return this.errorBarsData.FillSettings.method_32();
    }
    public bool GetIsYDirection()
    {
        return this.isYDirection;
    }
    bool IChartErrorBars.HasCap
    {
        get
        {
            return this.errorBarsData.HasEndCap;
        }
        set
        {
            this.errorBarsData.HasEndCap = value;
        }
    }

    ErrorBarType IChartErrorBars.Type
    {
        get
        {
            return ChartEnumMapper.ToErrorBarType(this.errorBarsData.ErrorBarType);
        }
        set
        {
            this.errorBarsData.ErrorBarType = ChartEnumMapper.ToInternalErrorBarType(value);
        }
    }

    double IChartErrorBars.NumberValue
    {
        get
        {
            return this.errorBarsData.Amount;
        }
        set
        {
            this.errorBarsData.Amount = value;
        }
    }

    IXLSRange IChartErrorBars.PlusRange
    {
        get
        {
            string text = this.errorBarsData.PlusReferenceText;
            // With no stored reference text the property returns null rather than trying to
            // resolve an empty address.
            if (text == null)
            {
                return null;
            }
            // The text is resolved on the worksheet of the chart shape the series belongs to.
            return (this.chartShape.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet).Range[text];
        }
        set
        {
            // The setter stores only the range's global address, and a null value throws here.
            this.errorBarsData.SetPlusReference(value.RangeGlobalAddress);
        }
    }

    IXLSRange IChartErrorBars.MinusRange
    {
        get
        {
            string text = this.errorBarsData.MinusReferenceText;
            if (text == null)
            {
                return null;
            }
            return (this.chartShape.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet).Range[text];
        }
        set
        {
            this.errorBarsData.SetMinusReference(value.RangeGlobalAddress);
        }
    }

    MellaRio.Core.Interfaces.IShadow IChartErrorBars.Shadow
    {
        get
        {
            // The same lazy caching as Border applies, but the shadow takes this adapter as its
            // parent and binds to FillSettings rather than to the record itself.
            if (this.shadow == null)
            {
                this.shadow = new ChartShadow(this);
                this.shadow.method_0(this.errorBarsData.FillSettings);
            }
            return this.shadow;
        }
    }

    MellaRio.Core.Interfaces.IFormat3D IChartErrorBars.Chart3DOptions
    {
        get
        {
            if (this.format3D == null)
            {
                this.format3D = new Format3D(this);
                this.format3D.method_0(this.errorBarsData.FillSettings);
            }
            return this.format3D;
        }
    }

    void IChartErrorBars.Delete()
    {
        // Only the flag for this adapter's direction is cleared, so the other direction's error
        // bars stay on the series.
        if (this.isYDirection)
        {
            this.series.HasErrorBarsY = false;
            return;
        }
        this.series.HasErrorBarsX = false;
    }

    [Obsolete("the method is not implemented")]
    public ChartErrorBarsAdapter CopyWith(object parentObject, Dictionary<string, string> names)
    {
        if (parentObject == null)
        {
            throw new ArgumentNullException("parent");
        }
        // The type is checked before the cast, so the `as` cast below cannot yield null.
        if (!(parentObject is XlsChartSerie))
        {
            throw new ArgumentNullException("Parent object cannot be found.");
        }
        XlsChartSerie parent = parentObject as XlsChartSerie;
        // The copy gets a fresh ErrorBar2, built from the new parent's class2075_0 and then filled
        // from this record. The cached border, shadow and 3D format are not carried over, so the
        // copy rebuilds them from its own data when they are first read.
        ChartErrorBarsAdapter result = new ChartErrorBarsAdapter(parent, this.isYDirection);
        ErrorBar2 copy = new ErrorBar2(parent.class2075_0, this.isYDirection);
        copy.CopyFrom(this.errorBarsData);
        result.errorBarsData = copy;
        return result;
    }
}
