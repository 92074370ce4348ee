/*
 * Holds the settings of an icon set: its set type, a list of percent thresholds and three display
 * flags. The threshold list is built from the set type on first read and rebuilt whenever the type
 * changes. DeepCopy gives a copy its own threshold array.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;

internal partial class IconSetModel : IIconSet, ICloneable
{
    private IConditionValue[] iconCriteria;
    private IconSetType iconSetType;
    private bool percentileValues;
    private bool isReverseOrder;
    private bool showIconOnly;

    public IconSetModel DeepCopy()
    {
        // MemberwiseClone copies the flags and set type, but the copy still shares the criteria
        // array until it is replaced below.
        IconSetModel to = (IconSetModel)MemberwiseClone();

        if (iconCriteria != null)
        {
            int count = iconCriteria.Length;
            to.iconCriteria = new ColorConditionBase[count];
            for (int i = 0; i < count; i++)
            {
                // Each element must be a ColorConditionBase; otherwise the as cast yields null and
                // the call throws.
                to.iconCriteria[i] = (iconCriteria[i] as ColorConditionBase).rqe();
            }
        }
        return to;
    }

    object ICloneable.Clone()
    {
        return DeepCopy();
    }

    IList<IConditionValue> IIconSet.IconCriteria
    {
        get
        {
            if (iconCriteria == null)
            {
                UpdateCriteria();
            }
            return iconCriteria;
        }
    }

    IconSetType IIconSet.IconSet
    {
        get { return iconSetType; }
        set
        {
            // Setting the same type returns early, so the existing criteria are kept rather than
            // reset.
            if (iconSetType == value)
            {
                return;
            }
            iconSetType = value;
            UpdateCriteria();
        }
    }

    bool IIconSet.PercentileValues
    {
        get { return percentileValues; }
        set { percentileValues = value; }
    }

    bool IIconSet.IsReverseOrder
    {
        get { return isReverseOrder; }
        set { isReverseOrder = value; }
    }

    bool IIconSet.ShowIconOnly
    {
        get { return showIconOnly; }
        set { showIconOnly = value; }
    }

    private void UpdateCriteria()
    {
        string typeName = iconSetType.ToString();
        int count = 0;

        // The icon count comes from the prefix of the enum name, and None is treated as three
        // icons.
        if (typeName.StartsWith("3Items") || iconSetType == IconSetType.None)
        {
            count = 3;
        }
        else if (typeName.StartsWith("4TrafficLights"))
        {
            count = 4;
        }
        else if (typeName.StartsWith("5Arrows"))
        {
            count = 5;
        }
        else
        {
            // Any other type throws, so both the setter and a first read of IconCriteria fail for
            // it.
            throw new InvalidOperationException();
        }

        iconCriteria = new ColorConditionBase[count];
        for (int i = 0; i < count; i++)
        {
            // Thresholds split 0 to 100 evenly: count 3 gives 0, 33, 67 and count 4 gives 0, 25,
            // 50, 75.
            int percent = (int)Math.Round((double)(i * 100) / (double)count);
            ColorConditionBase condition = new ColorConditionBase(ConditionValueType.Percent, percent.ToString());
            iconCriteria[i] = condition;
        }
    }

    public IconSetModel()
    {
    }
}
