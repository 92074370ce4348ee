/*
 * Adapts a DataBar2 record to the IDataBar interface and to a set of get/set pairs. Each property
 * forwards to an accessor method on that record, and ConditionalFormatEnumMapper converts enum
 * values in both directions. The wrapper holds no state beyond the record and the owning
 * conditional format. Reads therefore reflect the record's current contents, and writes change the
 * record directly. Border and negative-bar settings come back as new helper objects built around
 * this rule.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using ConditionalFormatting = MellaRio.Core.Spreadsheet.ConditionalFormatting;

internal partial class DataBarRule : System.ICloneable, MellaRio.Core.IDataBar
{
    private static readonly Color DefaultBarColor = Color.FromArgb(255, 99, 142, 198);

    internal DataBar2 dataBarRecord;

    internal XlsConditionalFormat conditionalFormat;

    internal DataBarRule(XlsConditionalFormat conditionalFormat, DataBar2 dataBarRecord)
    {
        this.conditionalFormat = conditionalFormat;
        this.dataBarRecord = dataBarRecord;
    }

    #region IDataBar Members

    IConditionValue MellaRio.Core.IDataBar.MinPoint
    {
        get
        {
            // A new condition-value wrapper is built on every read around what method_14 returns,
            // so two reads give distinct objects.
            return new MellaRio.XlsConditionValue(this.conditionalFormat, this.dataBarRecord.method_14());
        }
    }

    IConditionValue MellaRio.Core.IDataBar.MaxPoint
    {
        get
        {
            return new MellaRio.XlsConditionValue(this.conditionalFormat, this.dataBarRecord.method_15());
        }
    }

    Color MellaRio.Core.IDataBar.BarColor
    {
        get
        {
            // This interface colour uses the method_18/method_19 pair, which is separate from the
            // method_3/method_4 pair behind GetBarColor and SetBarColor.
            return this.dataBarRecord.method_18();
        }
        set
        {
            this.dataBarRecord.method_19(value);
        }
    }

    int MellaRio.Core.IDataBar.PercentMax
    {
        get
        {
            return this.dataBarRecord.method_24();
        }
        set
        {
            this.dataBarRecord.method_25(value);
        }
    }

    int MellaRio.Core.IDataBar.PercentMin
    {
        get
        {
            return this.dataBarRecord.method_22();
        }
        set
        {
            this.dataBarRecord.method_23(value);
        }
    }

    bool MellaRio.Core.IDataBar.ShowValue
    {
        get
        {
            return this.dataBarRecord.method_26();
        }
        set
        {
            this.dataBarRecord.method_27(value);
        }
    }

    internal DataBarRule Copy()
    {
        // The copy is shallow: it shares dataBarRecord and conditionalFormat with the original, so
        // an edit through either one changes the same record.
        return (DataBarRule)this.MemberwiseClone();
    }

    object ICloneable.Clone()
    {
        return this.Copy();
    }

    public override bool Equals(object obj)
    {
        DataBarRule other = obj as DataBarRule;
        // Returns false when obj is null or not a DataBarRule; otherwise the result is whatever
        // smethod_0 decides for this pair.
        return !DataBarRule.smethod_0(other, null) && DataBarRule.smethod_0(this, other);
    }

    public static bool IsNotEqual(DataBarRule left, DataBarRule right)
    {
        // Negates the same smethod_0 test that Equals uses.
        return !DataBarRule.smethod_0(left, right);
    }

    #endregion

    public Color GetBarColor()
    {
        return this.dataBarRecord.method_3();
    }

    public void SetBarColor(Color color)
    {
        this.dataBarRecord.method_4(color);
    }

    public ConditionalFormatting.DataBarAxisPosition GetAxisPosition()
    {
        // The record value is translated into the public axis-position enum, and SetAxisPosition
        // maps it back the other way.
        return ConditionalFormatEnumMapper.ToDataBarAxisPosition(this.dataBarRecord.method_5());
    }

    public void SetAxisPosition(ConditionalFormatting.DataBarAxisPosition axisPosition)
    {
        this.dataBarRecord.method_6(ConditionalFormatEnumMapper.ToDataBarAxisMode(axisPosition));
    }

    public ConditionalFormatting.DataBarBorder GetBorder()
    {
        // Each call returns a new DataBarBorder bound to this rule rather than a cached one.
        return new ConditionalFormatting.DataBarBorder(this);
    }

    public ConditionalFormatting.DataBarFillType GetFillType()
    {
        return ConditionalFormatEnumMapper.ToDataBarFillType(this.dataBarRecord.method_7());
    }

    public void SetFillType(ConditionalFormatting.DataBarFillType fillType)
    {
        this.dataBarRecord.method_8(ConditionalFormatEnumMapper.ToDataBarFillMode(fillType));
    }

    public ConditionalFormatting.TextDirectionType GetTextDirection()
    {
        return ConditionalFormatEnumMapper.ToTextDirectionType(this.dataBarRecord.method_9());
    }

    public void SetTextDirection(ConditionalFormatting.TextDirectionType textDirection)
    {
        this.dataBarRecord.method_10(ConditionalFormatEnumMapper.ToTextDirectionMode(textDirection));
    }

    public ConditionalFormatting.NegativeBarFormat GetNegativeBarFormat()
    {
        return new ConditionalFormatting.NegativeBarFormat(this);
    }
}
