/*
 * Pairs a MetaCharacterType with a style index and, for RtfFormatDateTime, a format string. The
 * fixed kinds and thirteen DateTime styles are created once in static fields and handed out
 * through properties and FromIndex. FromFormat and out-of-range indexes create new instances.
 * Equals, == and != compare by value over kind, index and format, so a new instance matches a
 * cached one with the same fields, and GetHashCode mixes the same three fields.
 */
using System;
using System.Runtime.CompilerServices;

internal class MetaCharacter
{
	private Spire.Presentation.MetaCharacterType characterType;
	/// <summary>
	/// Stays 0 for non-DateTime kinds, so they compare and hash as index 0.
	/// </summary>
	private int index;
	/// <summary>
	/// Set only by FromFormat; null on every other instance.
	/// </summary>
	private string format;
	private static MetaCharacter slideNumber = new MetaCharacter(Spire.Presentation.MetaCharacterType.SlideNumer);
	private static MetaCharacter header = new MetaCharacter(Spire.Presentation.MetaCharacterType.Header);
	private static MetaCharacter footer = new MetaCharacter(Spire.Presentation.MetaCharacterType.Footer);
	private static MetaCharacter genericDateTime = new MetaCharacter(Spire.Presentation.MetaCharacterType.GenericDateTime);
	/// <summary>
	/// Array position equals the index passed in, so dateTimeStyles[i] has index i, which FromIndex
	/// relies on.
	/// </summary>
	private static MetaCharacter[] dateTimeStyles = new MetaCharacter[] { new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 0), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 1), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 2), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 3), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 4), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 5), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 6), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 7), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 8), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 9), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 10), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 11), new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, 12) };

	private MetaCharacter(Spire.Presentation.MetaCharacterType kind)
	{
		this.characterType = kind;
	}

	private MetaCharacter(Spire.Presentation.MetaCharacterType kind, int styleIndex)
	{
		this.characterType = kind;
		this.index = styleIndex;
	}

	public static MetaCharacter SlideNumber
	{
		get
		{
			return slideNumber;
		}
	}

	public static MetaCharacter GenericDateTime
	{
		get
		{
			return genericDateTime;
		}
	}

	public static MetaCharacter Header
	{
		get
		{
			return header;
		}
	}

	public static MetaCharacter Footer
	{
		get
		{
			return footer;
		}
	}

	public static MetaCharacter DateTimeStyle0
	{
		get
		{
			return dateTimeStyles[0];
		}
	}

	public static MetaCharacter DateTimeStyle1
	{
		get
		{
			return dateTimeStyles[1];
		}
	}

	public static MetaCharacter DateTimeStyle2
	{
		get
		{
			return dateTimeStyles[2];
		}
	}

	public static MetaCharacter DateTimeStyle3
	{
		get
		{
			return dateTimeStyles[3];
		}
	}

	public static MetaCharacter DateTimeStyle4
	{
		get
		{
			return dateTimeStyles[4];
		}
	}

	public static MetaCharacter DateTimeStyle5
	{
		get
		{
			return dateTimeStyles[5];
		}
	}

	public static MetaCharacter DateTimeStyle6
	{
		get
		{
			return dateTimeStyles[6];
		}
	}

	public static MetaCharacter DateTimeStyle7
	{
		get
		{
			return dateTimeStyles[7];
		}
	}

	public static MetaCharacter DateTimeStyle8
	{
		get
		{
			return dateTimeStyles[8];
		}
	}

	public static MetaCharacter DateTimeStyle9
	{
		get
		{
			return dateTimeStyles[9];
		}
	}

	public static MetaCharacter DateTimeStyle10
	{
		get
		{
			return dateTimeStyles[10];
		}
	}

	public static MetaCharacter DateTimeStyle11
	{
		get
		{
			return dateTimeStyles[11];
		}
	}

	public static MetaCharacter DateTimeStyle12
	{
		get
		{
			return dateTimeStyles[12];
		}
	}

	/// <summary>
	/// Returns a new instance on each call; two results with equal text compare equal.
	/// </summary>
	public static MetaCharacter FromFormat(string formatText)
	{
		MetaCharacter result = new MetaCharacter(Spire.Presentation.MetaCharacterType.RtfFormatDateTime);
		result.format = formatText;
		return result;
	}

	public Spire.Presentation.MetaCharacterType CharacterType
	{
		get
		{
			return this.characterType;
		}
	}

	/// <summary>
	/// One-based for DateTime: style index 4 gives 5. Other kinds give 0, and so does
	/// FromIndex(-1).
	/// </summary>
	public int FieldNumber
	{
		get
		{
			if (this.characterType != Spire.Presentation.MetaCharacterType.DateTime)
			{
				return 0;
			}
			return (this.index + 1);
		}
	}

	public string FormatTextValue
	{
		get
		{
			if (this.characterType != Spire.Presentation.MetaCharacterType.RtfFormatDateTime)
			{
				return null;
			}
			return this.format;
		}
	}

	/// <summary>
	/// Indexes 0 to 12 return the shared instance; 13 or -1 build a new DateTime instance each
	/// call.
	/// </summary>
	internal static MetaCharacter FromIndex(int styleIndex)
	{
		if ((styleIndex < 0) || (styleIndex >= dateTimeStyles.Length))
		{
			return new MetaCharacter(Spire.Presentation.MetaCharacterType.DateTime, styleIndex);
		}
		return dateTimeStyles[styleIndex];
	}

	/// <summary>
	/// A null or non-MetaCharacter argument gives false; the null test goes through the overloaded
	/// ==, which checks references first.
	/// </summary>
	public override bool Equals(object obj)
	{
		MetaCharacter other = obj as MetaCharacter;
		if ((!(other == null) && (this.characterType == other.CharacterType)) && (this.index == other.index))
		{
			return (this.format == other.format);
		}
		return false;
	}

	/// <summary>
	/// Kind sits in the upper bits, with index and format hash XORed in: DateTimeStyle2 gives
	/// (DateTime &lt;&lt; 16) ^ 2.
	/// </summary>
	public override int GetHashCode()
	{
		int hash = ((int) this.characterType) << 0x10;
		hash ^= this.index;
		if (this.format != null)
		{
			hash ^= this.format.GetHashCode();
		}
		return hash;
	}

	/// <summary>
	/// Two nulls are equal and one null is not; otherwise the same three-field test as Equals.
	/// </summary>
	public static bool operator ==(MetaCharacter left, MetaCharacter right)
	{
		if (object.ReferenceEquals(left, null))
		{
			return object.ReferenceEquals(right, null);
		}
		if (object.ReferenceEquals(right, null))
		{
			return false;
		}
		if ((left.characterType == right.characterType) && (left.index == right.index))
		{
			return (left.format == right.format);
		}
		return false;
	}

	public static bool operator !=(MetaCharacter left, MetaCharacter right)
	{
		return !(left == right);
	}
}
