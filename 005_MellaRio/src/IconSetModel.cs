internal partial class IconSetModel : MellaRio.Core.IIconSet, System.ICloneable
{
    private MellaRio.IConditionValue[] criteria;
    /// <summary>
    /// Built on demand from the length of criteria, one FormatIcon per criterion with its index;
    /// stays null until Icons is read while criteria is set.
    /// </summary>
    private MellaRio.IConditionalFormatIcon[] icons;
    private MellaRio.IconSetType iconSet;
    private bool percentileValues;
    private bool reverseOrder;
    private bool showIconOnly;

    public IconSetModel()
    {
    }

    /// <summary>
    /// Returns null while no criteria exist; reading IconCriteria or setting IconSet first makes
    /// icons available here.
    /// </summary>
    internal System.Collections.Generic.IList<MellaRio.IConditionalFormatIcon> Icons
    {
        get
        {
            if (icons == null && criteria != null)
            {
                CreateIcons(criteria.Length);
            }
            return icons;
        }
    }

    private void CreateIcons(int count)
    {
        icons = new MellaRio.IConditionalFormatIcon[count];
        for (int index = 0; index < count; index++)
        {
            FormatIcon icon = new FormatIcon(__n6b86b273ff34fce19d6b804e(), index);
            icons[index] = icon;
        }
    }

    public IconSetModel DeepClone()
    {
        // MemberwiseClone copies every field, so the clone shares the icons array; only criteria
        // gets a fresh array of slq copies, which requires each element to be a ConditionValue.
        IconSetModel clone = (IconSetModel)MemberwiseClone();
        if (criteria != null)
        {
            int length = criteria.Length;
            clone.criteria = new ConditionValue[length];
            for (int index = 0; index < length; index++)
            {
                clone.criteria[index] = (criteria[index] as ConditionValue).slq();
            }
        }
        return clone;
    }

    object System.ICloneable.Clone()
    {
        return DeepClone();
    }

    System.Collections.Generic.IList<MellaRio.IConditionValue> MellaRio.Core.IIconSet.IconCriteria
    {
        get
        {
            // Criteria are created lazily on first read, from the current icon set.
            if (criteria == null)
            {
                InitializeCriteria();
            }
            return criteria;
        }
    }

    MellaRio.IconSetType MellaRio.Core.IIconSet.IconSet
    {
        get
        {
            return iconSet;
        }
        set
        {
            // Setting the current value again keeps existing criteria; any other value replaces
            // them with the default percent thresholds.
            if (iconSet == value)
            {
                return;
            }
            iconSet = value;
            InitializeCriteria();
        }
    }

    bool MellaRio.Core.IIconSet.PercentileValues
    {
        get
        {
            return percentileValues;
        }
        set
        {
            percentileValues = value;
        }
    }

    bool MellaRio.Core.IIconSet.IsReverseOrder
    {
        get
        {
            return reverseOrder;
        }
        set
        {
            reverseOrder = value;
        }
    }

    bool MellaRio.Core.IIconSet.ShowIconOnly
    {
        get
        {
            return showIconOnly;
        }
        set
        {
            showIconOnly = value;
        }
    }

    private void InitializeCriteria()
    {
        string setName = iconSet.ToString();
        int count;
        // The threshold count comes from a prefix of the enum name, with None treated as three;
        // names matching no prefix throw.
        if (setName.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            || iconSet == MellaRio.IconSetType.None)
        {
            count = 3;
        }
        else if (setName.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
        {
            count = 4;
        }
        else if (setName.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
        {
            count = 5;
        }
        else
        {
            throw new System.InvalidOperationException();
        }
        criteria = new ConditionValue[count];
        for (int index = 0; index < count; index++)
        {
            // Evenly spaced thresholds from 0: three gives 0, 33 (33.3) and 67 (66.7), four gives
            // 0, 25, 50, 75, and five gives 0, 20, 40, 60, 80.
            int percent = (int)System.Math.Round((double)(index * 100) / (double)count);
            // Each threshold is stored as a Percent-type ConditionValue holding the number as
            // text.
            ConditionValue value = new ConditionValue(MellaRio.ConditionValueType.Percent, percent.ToString());
            criteria[index] = value;
        }
    }
}
