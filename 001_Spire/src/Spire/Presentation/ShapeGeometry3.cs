/*
 * Value records for shape geometry: ValuePair holds two longs, AdjustEntry holds a flag, six longs
 * and a ValuePair, and GuideDefinition holds a ValuePair plus an offset. Each record can be built
 * from ready numbers or from strings. Strings are turned into longs by ParseNumericValue, using
 * the dictionary and list passed to the constructor. Two enums follow: short-backed report codes
 * and a byte-backed flag set.
 */
namespace Spire.Presentation
{
	internal partial class ShapeGeometry3
	{
		internal class ValuePair
		{
			public long First;

			public long Second;

			/// <summary>
			/// Both strings are parsed against the same dictionary and list, First before Second.
			/// </summary>
			public ValuePair(string A_0, string A_1, System.Collections.IDictionary A_2, System.Collections.ArrayList A_3)
			{
				this.First = Spire.Presentation.ShapeGeometry3.ParseNumericValue(A_0, A_2, A_3);
				this.Second = Spire.Presentation.ShapeGeometry3.ParseNumericValue(A_1, A_2, A_3);
			}

			public ValuePair(long A_0, long A_1)
			{
				this.First = A_0;
				this.Second = A_1;
			}
		}

		internal class AdjustEntry
		{
			public bool Flag;

			public long Left;

			public long Top;

			public long Right;

			public long Bottom;

			public long Start;

			public long End;

			public Spire.Presentation.ShapeGeometry3.ValuePair Extent;

			public AdjustEntry(bool A_0, long A_1, long A_2, long A_3, long A_4, long A_5, long A_6, long A_7, long A_8)
			{
				this.Flag = A_0;
				this.Left = A_1;
				this.Top = A_2;
				this.Right = A_3;
				this.Bottom = A_4;
				this.Start = A_5;
				this.End = A_6;
				this.Extent = new Spire.Presentation.ShapeGeometry3.ValuePair(A_7, A_8);
			}

			/// <summary>
			/// Parses the strings in the order Left, Top, Right, Bottom, Start, End, then the two
			/// Extent values, all against the same dictionary and list. This matches the argument
			/// order of the numeric constructor.
			/// </summary>
			public AdjustEntry(bool A_0, string A_1, string A_2, string A_3, string A_4, string A_5, string A_6, string A_7, string A_8, System.Collections.IDictionary A_9, System.Collections.ArrayList A_10)
			{
				this.Flag = A_0;
				this.Left = Spire.Presentation.ShapeGeometry3.ParseNumericValue(A_1, A_9, A_10);
				this.Top = Spire.Presentation.ShapeGeometry3.ParseNumericValue(A_2, A_9, A_10);
				this.Right = Spire.Presentation.ShapeGeometry3.ParseNumericValue(A_3, A_9, A_10);
				this.Bottom = Spire.Presentation.ShapeGeometry3.ParseNumericValue(A_4, A_9, A_10);
				this.Start = Spire.Presentation.ShapeGeometry3.ParseNumericValue(A_5, A_9, A_10);
				this.End = Spire.Presentation.ShapeGeometry3.ParseNumericValue(A_6, A_9, A_10);
				this.Extent = new Spire.Presentation.ShapeGeometry3.ValuePair(A_7, A_8, A_9, A_10);
			}
		}

		internal class GuideDefinition
		{
			public Spire.Presentation.ShapeGeometry3.ValuePair Range;

			public long Offset;

			public GuideDefinition(string A_0, string A_1, string A_2, System.Collections.IDictionary A_3, System.Collections.ArrayList A_4)
			{
				this.Range = new Spire.Presentation.ShapeGeometry3.ValuePair(A_0, A_1, A_3, A_4);
				this.Offset = Spire.Presentation.ShapeGeometry3.ParseNumericValue(A_2, A_3, A_4);
			}

			public GuideDefinition(long A_0, long A_1, long A_2)
			{
				this.Range = new Spire.Presentation.ShapeGeometry3.ValuePair(A_0, A_1);
				this.Offset = A_2;
			}
		}

		/// <summary>
		/// Values are backed by short; 324 to 326 have no members.
		/// </summary>
		private enum ReportCode : short
		{
			Code320 = 320,
			Code321 = 321,
			Code322 = 322,
			Code323 = 323,
			Code327 = 327,
			Code328 = 328,
			Code329 = 329,
			Code330 = 330,
			Code331 = 331,
			Code332 = 332,
			Code333 = 333,
			Code334 = 334,
			Code335 = 335,
			Code336 = 336
		}

		/// <summary>
		/// Each option is a separate bit, so values combine; all five together make 0x1F, which
		/// fits in the byte backing.
		/// </summary>
		[System.Flags]
		internal enum GuideValue : byte
		{
			None = 0x0000,
			Option1 = 0x0001,
			Option2 = 0x0002,
			Option3 = 0x0004,
			Option4 = 0x0008,
			Option5 = 0x0010
		}
	}
}
