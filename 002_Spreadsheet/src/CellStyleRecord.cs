/*
 * Holds one cell style as a name, a format string, an optional Color array and three 32-bit words
 * that pack many small flags and fields, each reached through a property that masks and shifts its
 * own bits. The static constructor fills the masks before any instance exists, and the instance
 * constructor seeds default bits. Copying goes through the copy constructor, Clone or CopyFrom,
 * and ISerializable writes and reads the same six values in the same order. IsSameStyle and Equals
 * apply different rules, so pick the one whose rules fit.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using Spire.Spreadsheet.Forms;

[Serializable]
internal class CellStyleRecord : ISerializable
{
  /// <summary>
  /// Set only by the constructors and read-only from outside; CopyFrom keeps the current owner, and
  /// serialization neither writes nor reads it, so a deserialized record has a null owner.
  /// </summary>
  private Spreadsheet owner;
  private string name;
  private string format;
  /// <summary>
  /// Layout: bits 0–5 are six flags, bits 6–7 are unused, bits 8–15 are PrimaryByte1, 16–19
  /// PrimaryNibble4, 20–23 PrimaryNibble5 and 24–31 PrimaryByte3.
  /// </summary>
  private uint primaryBits;
  private static uint PrimaryFlag0Mask;
  private static uint PrimaryFlag1Mask;
  private static uint PrimaryFlag2Mask;
  private static uint PrimaryFlag3Mask;
  private static uint PrimaryFlag4Mask;
  private static uint PrimaryFlag5Mask;
  private static uint PrimaryByte1Mask;
  private static uint PrimaryNibble4Mask;
  private static uint PrimaryNibble5Mask;
  private static uint PrimaryByte3Mask;
  /// <summary>
  /// Layout: bits 0–3 SecondaryNibble0, 4–5 SecondaryPair4, 6–7 unused, then four-bit fields at 8,
  /// 12, 16, 20 and 24; bits 28–31 are unused.
  /// </summary>
  private uint secondaryBits;
  private static uint SecondaryNibble0Mask;
  private static uint SecondaryPair4Mask;
  private static uint SecondaryNibble2Mask;
  private static uint SecondaryNibble3Mask;
  private static uint SecondaryNibble4Mask;
  private static uint SecondaryNibble5Mask;
  private static uint SecondaryNibble6Mask;
  /// <summary>
  /// Layout: bits 0–7 TertiaryByte0, 8–13 six flags, 14–25 the 12-bit TertiaryIndex, and 26–31
  /// unused.
  /// </summary>
  private uint tertiaryBits;
  private static uint TertiaryByte0Mask;
  private static uint TertiaryFlag8Mask;
  private static uint TertiaryFlag9Mask;
  private static uint TertiaryFlag10Mask;
  private static uint TertiaryFlag11Mask;
  private static uint TertiaryFlag12Mask;
  private static uint TertiaryFlag13Mask;
  private static uint TertiaryIndexMask;
  /// <summary>
  /// May be null; its length is not fixed here, and the copy, compare and serialize paths all
  /// handle a null array.
  /// </summary>
  public Color[] Colors;
  /// <summary>
  /// The eight slot constants hold 0 through 7, set in the static constructor; they are static but
  /// not readonly.
  /// </summary>
  public static int ColorSlot0;
  public static int ColorSlot1;
  public static int ColorSlot2;
  public static int ColorSlot3;
  public static int ColorSlot4;
  public static int ColorSlot5;
  public static int ColorSlot6;
  public static int ColorSlot7;
  /// <summary>
  /// 4095 is the largest value the 12-bit TertiaryIndex field can hold, so shifting it by 14 sets
  /// every index bit.
  /// </summary>
  private static int NoIndex;

  public Spreadsheet Owner
  {
    get
    {
      return this.owner;
    }
  }

  public string Name
  {
    get
    {
      return this.name;
    }
    set
    {
      this.name = value;
    }
  }

  public string Format
  {
    get
    {
      return this.format;
    }
    set
    {
      this.format = value;
    }
  }

  /// <summary>
  /// Starts with all three words zeroed and then sets two defaults; name, format and Colors stay
  /// null.
  /// </summary>
  public CellStyleRecord(Spreadsheet spreadsheet)
  {
    this.owner = spreadsheet;
    this.primaryBits = this.secondaryBits = this.tertiaryBits = 0U;
    // 1048576 is 1 << 20, so a new record reads PrimaryNibble5 as 1 and every other primary field
    // as 0.
    this.primaryBits |= 1048576U;
    // 4095 << 14 equals 67092480, the whole TertiaryIndex mask, so a new record reads
    // TertiaryIndex as 4095.
    this.tertiaryBits |= (uint) (CellStyleRecord.NoIndex << 14);
  }

  /// <summary>
  /// Makes an independent copy that shares the owner; the Color array is copied element by element
  /// into a new array, so later edits to either record's array do not show in the other.
  /// </summary>
  public CellStyleRecord(CellStyleRecord source)
  {
    this.owner = source.owner;
    this.name = source.name;
    this.format = source.format;
    this.primaryBits = source.primaryBits;
    this.secondaryBits = source.secondaryBits;
    this.tertiaryBits = source.tertiaryBits;
    // A null source array leaves Colors null on the copy.
    if (source.Colors == null)
      return;
    this.Colors = new Color[source.Colors.Length];
    for (int index = 0; index < this.Colors.Length; ++index)
      this.Colors[index] = source.Colors[index];
  }

  /// <summary>
  /// Overwrites every value except the owner with the source's values; passing a null source throws
  /// on the first read.
  /// </summary>
  public void CopyFrom(CellStyleRecord source)
  {
    this.name = source.name;
    this.format = source.format;
    this.primaryBits = source.primaryBits;
    this.secondaryBits = source.secondaryBits;
    this.tertiaryBits = source.tertiaryBits;
    if (source.Colors == null)
    {
      this.Colors = (Color[]) null;
    }
    else
    {
      // Reuses the existing array when its length already matches, so the target keeps its own
      // array and gets the source's colors copied into it.
      if (this.Colors == null || this.Colors.Length != source.Colors.Length)
        this.Colors = new Color[source.Colors.Length];
      for (int index = 0; index < this.Colors.Length; ++index)
        this.Colors[index] = source.Colors[index];
    }
  }

  public object Clone()
  {
    return (object) new CellStyleRecord(this);
  }

  /// <summary>
  /// Compares style content only: the owner and the TertiaryIndex bits are ignored, and colors are
  /// compared element by element, not by array identity.
  /// </summary>
  public bool IsSameStyle(object obj)
  {
    if (obj == (object) this)
      return true;
    if (obj == null)
      return false;
    CellStyleRecord other = obj as CellStyleRecord;
    if (other == null || this.primaryBits != other.primaryBits || this.secondaryBits != other.secondaryBits)
      return false;
    // Clears bits 14–25 on both sides first, so two records that differ only in TertiaryIndex
    // still match.
    if ((this.tertiaryBits & ~CellStyleRecord.TertiaryIndexMask) != (other.tertiaryBits & ~CellStyleRecord.TertiaryIndexMask))
      return false;
    if (this.format != other.format || this.name != other.name)
      return false;
    // Catches both arrays being null, or both being the same array, before the length check.
    if (this.Colors == other.Colors)
      return true;
    if (this.Colors == null || other.Colors == null || this.Colors.Length != other.Colors.Length)
      return false;
    for (int index = 0; index < this.Colors.Length; ++index)
    {
      if (!this.Colors[index].Equals((object) other.Colors[index]))
        return false;
    }
    return true;
  }

  /// <summary>
  /// Every bool flag here follows one pattern: clear its single mask bit, then OR in the same bit
  /// when true; the literal ORed in must stay equal to the mask set in the static constructor.
  /// </summary>
  public bool PrimaryFlag0
  {
    get
    {
      return (this.primaryBits & CellStyleRecord.PrimaryFlag0Mask) != 0U;
    }
    set
    {
      this.primaryBits &= ~CellStyleRecord.PrimaryFlag0Mask;
      this.primaryBits |= value ? 1U : 0U;
    }
  }

  public bool PrimaryFlag1
  {
    get
    {
      return (this.primaryBits & CellStyleRecord.PrimaryFlag1Mask) != 0U;
    }
    set
    {
      this.primaryBits &= ~CellStyleRecord.PrimaryFlag1Mask;
      this.primaryBits |= value ? 2U : 0U;
    }
  }

  public bool PrimaryFlag2
  {
    get
    {
      return (this.primaryBits & CellStyleRecord.PrimaryFlag2Mask) != 0U;
    }
    set
    {
      this.primaryBits &= ~CellStyleRecord.PrimaryFlag2Mask;
      this.primaryBits |= value ? 4U : 0U;
    }
  }

  public bool PrimaryFlag3
  {
    get
    {
      return (this.primaryBits & CellStyleRecord.PrimaryFlag3Mask) != 0U;
    }
    set
    {
      this.primaryBits &= ~CellStyleRecord.PrimaryFlag3Mask;
      this.primaryBits |= value ? 8U : 0U;
    }
  }

  public bool PrimaryFlag4
  {
    get
    {
      return (this.primaryBits & CellStyleRecord.PrimaryFlag4Mask) != 0U;
    }
    set
    {
      this.primaryBits &= ~CellStyleRecord.PrimaryFlag4Mask;
      this.primaryBits |= value ? 16U : 0U;
    }
  }

  public bool PrimaryFlag5
  {
    get
    {
      return (this.primaryBits & CellStyleRecord.PrimaryFlag5Mask) != 0U;
    }
    set
    {
      this.primaryBits &= ~CellStyleRecord.PrimaryFlag5Mask;
      this.primaryBits |= value ? 32U : 0U;
    }
  }

  /// <summary>
  /// Reads bits 8–15; for example primaryBits 0x00001A00 gives 0x1A, which is 26.
  /// </summary>
  public int PrimaryByte1
  {
    get
    {
      return (int) (this.primaryBits & CellStyleRecord.PrimaryByte1Mask) >> 8;
    }
    set
    {
      this.primaryBits &= ~CellStyleRecord.PrimaryByte1Mask;
      // The value is shifted and ORed without masking, so callers must pass 0–255 or higher bits
      // will also be set; the other int setters follow the same rule for their own widths.
      this.primaryBits |= (uint) (value << 8);
    }
  }

  public int PrimaryNibble4
  {
    get
    {
      return (int) (this.primaryBits & CellStyleRecord.PrimaryNibble4Mask) >> 16;
    }
    set
    {
      this.primaryBits &= ~CellStyleRecord.PrimaryNibble4Mask;
      this.primaryBits |= (uint) (value << 16);
    }
  }

  public int PrimaryNibble5
  {
    get
    {
      return (int) (this.primaryBits & CellStyleRecord.PrimaryNibble5Mask) >> 20;
    }
    set
    {
      this.primaryBits &= ~CellStyleRecord.PrimaryNibble5Mask;
      this.primaryBits |= (uint) (value << 20);
    }
  }

  public int PrimaryByte3
  {
    get
    {
      return (int) (this.primaryBits & CellStyleRecord.PrimaryByte3Mask) >> 24;
    }
    set
    {
      this.primaryBits &= ~CellStyleRecord.PrimaryByte3Mask;
      this.primaryBits |= (uint) (value << 24);
    }
  }

  /// <summary>
  /// Occupies bits 0–3, so no shift is needed; valid values are 0–15.
  /// </summary>
  public int SecondaryNibble0
  {
    get
    {
      return (int) (this.secondaryBits & CellStyleRecord.SecondaryNibble0Mask);
    }
    set
    {
      this.secondaryBits &= ~CellStyleRecord.SecondaryNibble0Mask;
      this.secondaryBits |= (uint) value;
    }
  }

  /// <summary>
  /// A two-bit field at bits 4–5, so only 0–3 fit.
  /// </summary>
  public int SecondaryPair4
  {
    get
    {
      return (int) (this.secondaryBits & CellStyleRecord.SecondaryPair4Mask) >> 4;
    }
    set
    {
      this.secondaryBits &= ~CellStyleRecord.SecondaryPair4Mask;
      this.secondaryBits |= (uint) (value << 4);
    }
  }

  public int SecondaryNibble2
  {
    get
    {
      return (int) (this.secondaryBits & CellStyleRecord.SecondaryNibble2Mask) >> 8;
    }
    set
    {
      this.secondaryBits &= ~CellStyleRecord.SecondaryNibble2Mask;
      this.secondaryBits |= (uint) (value << 8);
    }
  }

  public int SecondaryNibble3
  {
    get
    {
      return (int) (this.secondaryBits & CellStyleRecord.SecondaryNibble3Mask) >> 12;
    }
    set
    {
      this.secondaryBits &= ~CellStyleRecord.SecondaryNibble3Mask;
      this.secondaryBits |= (uint) (value << 12);
    }
  }

  public int SecondaryNibble4
  {
    get
    {
      return (int) (this.secondaryBits & CellStyleRecord.SecondaryNibble4Mask) >> 16;
    }
    set
    {
      this.secondaryBits &= ~CellStyleRecord.SecondaryNibble4Mask;
      this.secondaryBits |= (uint) (value << 16);
    }
  }

  public int SecondaryNibble5
  {
    get
    {
      return (int) (this.secondaryBits & CellStyleRecord.SecondaryNibble5Mask) >> 20;
    }
    set
    {
      this.secondaryBits &= ~CellStyleRecord.SecondaryNibble5Mask;
      this.secondaryBits |= (uint) (value << 20);
    }
  }

  public int SecondaryNibble6
  {
    get
    {
      return (int) (this.secondaryBits & CellStyleRecord.SecondaryNibble6Mask) >> 24;
    }
    set
    {
      this.secondaryBits &= ~CellStyleRecord.SecondaryNibble6Mask;
      this.secondaryBits |= (uint) (value << 24);
    }
  }

  /// <summary>
  /// Occupies the low byte with no shift; valid values are 0–255.
  /// </summary>
  public int TertiaryByte0
  {
    get
    {
      return (int) (this.tertiaryBits & CellStyleRecord.TertiaryByte0Mask);
    }
    set
    {
      this.tertiaryBits &= ~CellStyleRecord.TertiaryByte0Mask;
      this.tertiaryBits |= (uint) value;
    }
  }

  /// <summary>
  /// Bits 14–25 hold 0–4095; for example setting 5 ORs in 5 &lt;&lt; 14 = 81920, and reading masks
  /// and shifts it back to 5.
  /// </summary>
  public int TertiaryIndex
  {
    get
    {
      return (int) (this.tertiaryBits & CellStyleRecord.TertiaryIndexMask) >> 14;
    }
    set
    {
      this.tertiaryBits &= ~CellStyleRecord.TertiaryIndexMask;
      this.tertiaryBits |= (uint) (value << 14);
    }
  }

  /// <summary>
  /// The six tertiary flags sit at bits 8 through 13, directly between TertiaryByte0 and
  /// TertiaryIndex.
  /// </summary>
  public bool TertiaryFlag8
  {
    get
    {
      return (this.tertiaryBits & CellStyleRecord.TertiaryFlag8Mask) != 0U;
    }
    set
    {
      this.tertiaryBits &= ~CellStyleRecord.TertiaryFlag8Mask;
      this.tertiaryBits |= value ? 256U : 0U;
    }
  }

  public bool TertiaryFlag9
  {
    get
    {
      return (this.tertiaryBits & CellStyleRecord.TertiaryFlag9Mask) != 0U;
    }
    set
    {
      this.tertiaryBits &= ~CellStyleRecord.TertiaryFlag9Mask;
      this.tertiaryBits |= value ? 512U : 0U;
    }
  }

  public bool TertiaryFlag10
  {
    get
    {
      return (this.tertiaryBits & CellStyleRecord.TertiaryFlag10Mask) != 0U;
    }
    set
    {
      this.tertiaryBits &= ~CellStyleRecord.TertiaryFlag10Mask;
      this.tertiaryBits |= value ? 1024U : 0U;
    }
  }

  public bool TertiaryFlag11
  {
    get
    {
      return (this.tertiaryBits & CellStyleRecord.TertiaryFlag11Mask) != 0U;
    }
    set
    {
      this.tertiaryBits &= ~CellStyleRecord.TertiaryFlag11Mask;
      this.tertiaryBits |= value ? 2048U : 0U;
    }
  }

  public bool TertiaryFlag12
  {
    get
    {
      return (this.tertiaryBits & CellStyleRecord.TertiaryFlag12Mask) != 0U;
    }
    set
    {
      this.tertiaryBits &= ~CellStyleRecord.TertiaryFlag12Mask;
      this.tertiaryBits |= value ? 4096U : 0U;
    }
  }

  public bool TertiaryFlag13
  {
    get
    {
      return (this.tertiaryBits & CellStyleRecord.TertiaryFlag13Mask) != 0U;
    }
    set
    {
      this.tertiaryBits &= ~CellStyleRecord.TertiaryFlag13Mask;
      this.tertiaryBits |= value ? 8192U : 0U;
    }
  }

  /// <summary>
  /// Mixes the three words with multipliers 31 and 397 and then XORs in the owner and format hashes
  /// when they are present; for example bits 1, 2 and 0 with no owner or format give 1 ^ 62 ^ 0 =
  /// 63. Every input is also compared by Equals, so records equal under Equals hash alike, but
  /// records that match under IsSameStyle may differ in owner or index and so may not.
  /// </summary>
  public override int GetHashCode()
  {
    int hash = (int) this.primaryBits ^ (int) this.secondaryBits * 31 ^ (int) this.tertiaryBits * 397;
    if (this.owner != null)
      hash ^= this.owner.GetHashCode();
    if (this.format != null)
      hash ^= this.format.GetHashCode();
    return hash;
  }

  /// <summary>
  /// Stricter than IsSameStyle: the exact runtime type, the owner, all bits including
  /// TertiaryIndex, name and format must match.
  /// </summary>
  public override bool Equals(object obj)
  {
    if (obj == null || this.GetType() != obj.GetType())
      return false;
    CellStyleRecord other = (CellStyleRecord) obj;
    // The Color arrays are compared by reference here, so two distinct arrays holding the same
    // colors count as different.
    return this.owner.Equals((object) other.owner) && this.name.Equals(other.name) && this.format.Equals(other.format) && this.primaryBits == other.primaryBits && this.secondaryBits == other.secondaryBits && this.tertiaryBits == other.tertiaryBits && this.Colors == other.Colors;
  }

  /// <summary>
  /// Rebuilds a record from the values GetObjectData wrote, in the same order; the owner is not
  /// read, so it stays null.
  /// </summary>
  protected CellStyleRecord(SerializationInfo info, StreamingContext context)
  {
    string encoded = "입ᝉ燋ᩍ쩏ḑ镓暕螗ᙙ螛ḝ鵟";
    this.name = info.GetString(HeaderClickEventHandler.b(encoded, 11));
    this.format = info.GetString(HeaderClickEventHandler.b(encoded, 11));
    this.primaryBits = info.GetUInt32(HeaderClickEventHandler.b(encoded, 11));
    this.secondaryBits = info.GetUInt32(HeaderClickEventHandler.b(encoded, 11));
    this.tertiaryBits = info.GetUInt32(HeaderClickEventHandler.b(encoded, 11));
    this.Colors = (Color[]) info.GetValue(HeaderClickEventHandler.b(encoded, 11), typeof (Color[]));
  }

  /// <summary>
  /// Writes name, format, the three bit words and the Color array; the reading constructor must use
  /// matching keys, so change both together.
  /// </summary>
  public void GetObjectData(SerializationInfo info, StreamingContext context)
  {
    string encoded = "颳ⅵ螑ᑓ鱕槗뼙ꀛ틝븟荡橣ⱥ钧歩毭雯藱剳龵띷鑹Ộ우Ỽ뽿㟁꿃ᑅ睇畉죋릍탏顱헓肕ᥗ懙藛惝깟겡워㰤隦㢨峪潬纮橰净ᑲ䀴䄶㈸䬺匼Ⴞ慀䲂玄箆瑈薊㸌济廐陒댴덶扸鍺格셾ꁀ쉂겄ꅆ쩈삊컌춎ꍐꏒ႔ꅖ솘級磜谞章ឲᰴ收㈸貺迼쀾Ὰ揂劄뉆륈膊靌찎崐퉒柔硖놘㕚鍜蠞鸠ᩢ笤瘦󌧨";
    info.AddValue(HeaderClickEventHandler.b(encoded, 17), (object) this.name);
    info.AddValue(HeaderClickEventHandler.b(encoded, 17), (object) this.format);
    info.AddValue(HeaderClickEventHandler.b(encoded, 17), this.primaryBits);
    info.AddValue(HeaderClickEventHandler.b(encoded, 17), this.secondaryBits);
    info.AddValue(HeaderClickEventHandler.b(encoded, 17), this.tertiaryBits);
    info.AddValue(HeaderClickEventHandler.b(encoded, 17), (object) this.Colors);
  }

  /// <summary>
  /// Runs before the first instance is built, so the instance constructor already sees NoIndex as
  /// 4095 and the getters and setters see their masks.
  /// </summary>
  static CellStyleRecord()
  {
    CellStyleRecord.PrimaryFlag0Mask = 1U;
    CellStyleRecord.PrimaryFlag1Mask = 2U;
    CellStyleRecord.PrimaryFlag2Mask = 4U;
    CellStyleRecord.PrimaryFlag3Mask = 8U;
    CellStyleRecord.PrimaryFlag4Mask = 16U;
    CellStyleRecord.PrimaryFlag5Mask = 32U;
    CellStyleRecord.PrimaryByte1Mask = 65280U;
    CellStyleRecord.PrimaryNibble4Mask = 983040U;
    CellStyleRecord.PrimaryNibble5Mask = 15728640U;
    CellStyleRecord.PrimaryByte3Mask = 4278190080U;
    CellStyleRecord.SecondaryNibble0Mask = 15U;
    CellStyleRecord.SecondaryPair4Mask = 48U;
    CellStyleRecord.SecondaryNibble2Mask = 3840U;
    CellStyleRecord.SecondaryNibble3Mask = 61440U;
    CellStyleRecord.SecondaryNibble4Mask = 983040U;
    CellStyleRecord.SecondaryNibble5Mask = 15728640U;
    CellStyleRecord.SecondaryNibble6Mask = 251658240U;
    CellStyleRecord.TertiaryByte0Mask = (uint) byte.MaxValue;
    CellStyleRecord.TertiaryFlag8Mask = 256U;
    CellStyleRecord.TertiaryFlag9Mask = 512U;
    CellStyleRecord.TertiaryFlag10Mask = 1024U;
    CellStyleRecord.TertiaryFlag11Mask = 2048U;
    CellStyleRecord.TertiaryFlag12Mask = 4096U;
    CellStyleRecord.TertiaryFlag13Mask = 8192U;
    // 67092480 is 0x03FFC000, which covers bits 14 through 25.
    CellStyleRecord.TertiaryIndexMask = 67092480U;
    CellStyleRecord.ColorSlot0 = 0;
    CellStyleRecord.ColorSlot1 = 1;
    CellStyleRecord.ColorSlot2 = 2;
    CellStyleRecord.ColorSlot3 = 3;
    CellStyleRecord.ColorSlot4 = 4;
    CellStyleRecord.ColorSlot5 = 5;
    CellStyleRecord.ColorSlot6 = 6;
    CellStyleRecord.ColorSlot7 = 7;
    CellStyleRecord.NoIndex = 4095;
  }
}
