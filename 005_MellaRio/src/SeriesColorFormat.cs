/*
 * Holds a series' color in a ColorRecord plus a ResultCode binding. The DisplayColor and Binding
 * setters may call ᜃ(true) on host.ᜆ() and OR a bit chosen by kind into its ᜰ() value, while
 * AssignBinding and CopyFrom change state without doing so. Equality checks compare bindings first
 * and look at colors only for a non-default binding.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using sysdrawingcolor = System.Drawing.Color;


#endregion

[Serializable]
internal class SeriesColorFormat
{
	private ControlHost host;

	internal ColorRecord colors;

	private AccessFlags kind;

	private ResultCode binding;


	internal SeriesColorFormat(ControlHost owner)
	{
		host = owner;
		colors = new ColorRecord(false);
		colors.ᜁ(true);
	}

	internal SeriesColorFormat(ControlHost owner, AccessFlags accessKind)
	{
		host = owner;
		colors = new ColorRecord(false);
		colors.ᜁ(true);
		kind = accessKind;
	}

	public sysdrawingcolor DisplayColor
	{
		get
		{
			// When ᜁ() is true the getter yields Black without consulting the series.
			if (colors.ᜁ())
			{
				return sysdrawingcolor.Black;
			}
			return colors.ᜂ(host.ᜆ().ᜫ().ᝄ());
		}
		set
		{
			// Black is not stored as ARGB; it takes the same ᜁ(true) path as values CharHelper.ᜅ
			// accepts.
			if (CharHelper.ᜅ(value) || value == sysdrawingcolor.Black)
			{
				colors.ᜁ(true);
			}
			else
			{
				colors.ᜀ(ColorChannel.ᜂ, value.ToArgb());
			}
			colors.ᜀ();
			if (!host.ᜆ().spz())
			{
				host.ᜆ().ᜃ(true);
			}
			uint flag;
			// Kinds map to single bits 1<<24 through 1<<31, e.g. AccessFlags.ᜅ gives 67108864 =
			// 1<<26; other kinds leave the flags unchanged.
			switch (kind)
			{
			case AccessFlags.ᜃ:
				flag = 16777216u;
				break;
			case AccessFlags.ᜄ:
				flag = 33554432u;
				break;
			case AccessFlags.ᜅ:
				flag = 67108864u;
				break;
			case AccessFlags.ᜀ:
				flag = 134217728u;
				break;
			case AccessFlags.ᜆ:
				flag = 268435456u;
				break;
			case AccessFlags.ᜂ:
				flag = 536870912u;
				break;
			case AccessFlags.ᜁ:
				flag = 1073741824u;
				break;
			case AccessFlags.ᜇ:
				flag = 2147483648u;
				break;
			default:
				return;
			}
			ChartSeries series = host.ᜆ();
			series.ᜀ(series.ᜰ() | flag);
		}
	}

	internal AccessFlags Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	public ResultCode Binding
	{
		get
		{
			return binding;
		}
		set
		{
			// Stored before the null check, so the value survives when no series is attached.
			binding = value;
			ChartSeries series = host.ᜆ();
			if (series == null)
			{
				return;
			}
			series.ᜃ(true);
			uint flag;
			switch (kind)
			{
			case AccessFlags.ᜃ:
				flag = 16777216u;
				break;
			case AccessFlags.ᜄ:
				flag = 33554432u;
				break;
			case AccessFlags.ᜅ:
				flag = 67108864u;
				break;
			case AccessFlags.ᜀ:
				flag = 134217728u;
				break;
			case AccessFlags.ᜆ:
				flag = 268435456u;
				break;
			case AccessFlags.ᜂ:
				flag = 536870912u;
				break;
			case AccessFlags.ᜁ:
				flag = 1073741824u;
				break;
			case AccessFlags.ᜇ:
				flag = 2147483648u;
				break;
			default:
				return;
			}
			series.ᜀ(series.ᜰ() | flag);
		}
	}

	internal void AssignBinding(ResultCode value)
	{
		binding = value;
	}

	internal void CopyFrom(SeriesColorFormat other)
	{
		// Copied as-is unless the channel is ColorChannel.ᜃ and the two series' ᜫ() objects
		// differ; then it is resolved against the source's ᜫ().ᝄ() and stored under
		// ColorChannel.ᜂ.
		if (other.colors.ᜆ() != ColorChannel.ᜃ || ReferenceEquals(other.host.ᜆ().ᜫ(), host.ᜆ().ᜫ()))
		{
			colors.ᜁ(other.colors);
		}
		else
		{
			colors.ᜀ(ColorChannel.ᜂ, other.colors.ᜀ(other.host.ᜆ().ᜫ().ᝄ()));
		}
		binding = other.binding;
	}

	internal bool IsStyleEqual(SeriesColorFormat other, Workbook2 sourceBook, Workbook2 targetBook)
	{
		if (binding != other.binding)
		{
			return false;
		}
		if (binding == default(ResultCode))
		{
			return true;
		}
		// Styles match when colors.ᜀ returns false.
		return !colors.ᜀ(other.colors, sourceBook, targetBook);
	}

	internal bool IsStyleEquivalent(SeriesColorFormat other)
	{
		if (binding != other.binding)
		{
			return false;
		}
		if (binding == default(ResultCode))
		{
			return true;
		}
		return !colors.ᜀ(other.colors);
	}
}
