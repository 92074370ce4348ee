/*
 * Exposes a ColorScale2 object through the IIconSet interface by forwarding each property to its
 * numbered methods, converting icon set enums through ChartEnumMapper and passing the stored
 * conditional format to every wrapped criterion.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;

internal class XlsIconSetAdapter : IIconSet
{
	private ColorScale2 iconSetData;

	internal XlsConditionalFormat conditionalFormat;

	System.Collections.Generic.IList<MellaRio.ConditionValue> MellaRio.Core.IIconSet.IconCriteria
	{
		get
		{
			// A fresh list is built on every read, so adding or removing its entries leaves
			// iconSetData unchanged.
			System.Collections.Generic.IList<MellaRio.ConditionValue> list = new System.Collections.Generic.List<MellaRio.ConditionValue>();
			foreach (ArgumentValue item in iconSetData.method_4())
			{
				MellaRio.XlsConditionValue snapped = new MellaRio.XlsConditionValue(conditionalFormat, item);
				list.Add(new MellaRio.ConditionValue(snapped));
			}
			return list;
		}
	}

	MellaRio.IconSetType MellaRio.Core.IIconSet.IconSet
	{
		get
		{
			return ChartEnumMapper.ToIconSetType(iconSetData.method_5());
		}
		set
		{
			IconSetKind kind = ChartEnumMapper.ToIconSetKind(value);
			// method_6 is called only when the mapped kind differs, so assigning the current value
			// writes nothing.
			if (iconSetData.method_5() != kind)
			{
				iconSetData.method_6(kind);
			}
		}
	}

	bool MellaRio.Core.IIconSet.PercentileValues
	{
		get
		{
			return iconSetData.method_14();
		}
		set
		{
			iconSetData.method_15(value);
		}
	}

	bool MellaRio.Core.IIconSet.IsReverseOrder
	{
		get
		{
			return iconSetData.method_12();
		}
		set
		{
			iconSetData.method_13(value);
		}
	}

	bool MellaRio.Core.IIconSet.ShowIconOnly
	{
		get
		{
			// The stored flag is the inverse of ShowIconOnly in both directions.
			return !iconSetData.method_10();
		}
		set
		{
			iconSetData.method_11(!value);
		}
	}

	internal XlsIconSetAdapter(XlsConditionalFormat format, ColorScale2 data)
	{
		conditionalFormat = format;
		iconSetData = data;
	}
}
