namespace MellaRio.Core.Parser.Biff_Records
{
	/// <summary>How a laid-out record field is stored (see FieldLayoutAttribute).</summary>
	internal enum TFieldType
	{
		Integer,
		Bit,
		Float,
		String,
		String16Bit,
		StringNBit,
		OEMString,
		OEMString16Bit
	}
}
