/*
 * Turns a pattern into literal segments split at '@' and renders a value by writing the value's
 * text between each pair of segments, so pattern "a@b" with text "xy" gives "axyb". Parsing must
 * run before any formatting, because it fills the segments, their total length and the marker
 * tables the formatting reads. Quoted runs and backslash-escaped characters become literals, and
 * bracketed runs are skipped. A '*' or '_' marker records a position that is later mapped onto the
 * output. FormatText and AppendSegment share the write cursor akhe and the marker cursor akhf,
 * which FormatText resets on each call.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;

internal partial class ExtendedHandler
	: HandlerBase
{
	
	internal ExtendedHandler(FormatContext A_0, string A_1)
		: base(A_0, A_1)
	{
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] GetOffsets()
	{
		return akhd;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetTotalLength()
	{
		return akha;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSingleSegment()
	{
		// Parsing always adds at least one segment, so this is true only when the pattern holds no
		// '@'.
		return akgz.Length < 2;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2)
	{
		ArrayList vArList;
		ArrayList vArList2;
		ArrayList vArList3;
		ArrayList vArList4;
		StringBuilder vStrBuilder;
		
		vArList = new ArrayList(3);
		vArList2 = null;
		vArList3 = null;
		vArList4 = null;
		vStrBuilder = new StringBuilder(A_2 - A_1);
		while (A_1 < A_2)
		{
			char vChr;
			
			vChr = A_0[A_1];
			switch (vChr)
			{
				case '"':
					A_1++; // Skip '"'
					// An unclosed quote copies up to the end; the closing quote is skipped by the
					// increment after the switch.
					while (A_1 < A_2 && A_0[A_1] != '"')
					{
						vStrBuilder.Append(A_0[A_1]);
						A_1++;
					} // while
					break;
				case '[':
					A_1 = CultureLocator.urx(A_0, A_1, A_2, null, true);
					// Continue skips the increment, because the returned index is already the next
					// position to read.
					continue;
				case '\\':
					A_1++;
					if (A_1 < A_2)
					{
						vStrBuilder.Append(A_0[A_1]);
					} // if
					break;
				case '@':
					// Empty text before an '@' is stored as null, so "@@" yields three null
					// segments and renders "x" as "xx".
					if (vStrBuilder.Length > 0)
					{
						vArList.Add(vStrBuilder.ToString());
						vStrBuilder.Length = 0;
					} // if
					else
					{
						vArList.Add(null);
					} // else
					break;
				case '*':
				case '_':
					// A marker needs a following character, which it consumes; a marker at the end
					// is dropped.
					if (A_1 + 1 < A_2)
					{
						if (vArList2 == null)
						{
							vArList2 = new ArrayList(3);
							vArList3 = new ArrayList(3);
							vArList4 = new ArrayList(3);
						} // if
						// Stores the index of the segment being built and the offset within it;
						// the index never decreases, which AppendSegment relies on.
						vArList2.Add(vArList.Count);
						vArList3.Add(vStrBuilder.Length);
						vArList4.Add(FormatPart.rnf(A_0[A_1] == '*', vStrBuilder.Length, A_0[A_1 + 1]));
						A_1++;
					} // if
					break;
				default:
					vStrBuilder.Append(vChr);
					break;
			} // switch
			A_1++;
		} // while
		
		if (vStrBuilder.Length > 0)
		{
			vArList.Add(vStrBuilder.ToString());
		} // if
		else
		{
			vArList.Add(null);
		} // else
		
		akgz = new char[vArList.Count][];
		akha = 0;
		for (int i = 0; i < akgz.Length; i++)
		{
			object vObj;
			
			vObj = vArList[i];
			if (vObj != null)
			{
				akgz[i] = ((string)vObj).ToCharArray();
				akha += akgz[i].Length;
			} // if
		} // for
		
		if (vArList2 != null)
		{
			akhd = new int[vArList4.Count];
			akhb = new int[akhd.Length];
			akhc = new int[akhd.Length];
			for (int j = 0; j < akhd.Length; j++)
			{
				akhb[j] = (int) vArList2[j];
				akhc[j] = (int) vArList3[j];
				akhd[j] = (int) vArList4[j];
			} // for
		} // if
	}

	public override FormatPart __n5feceb66ffc86f38d952786c(ExportOptions A_0, System.TypeCode A_1, object A_2)
	{
		return __n5feceb66ffc86f38d952786c(A_0, A_1, A_2, false);
	}

	internal FormatPart __n5feceb66ffc86f38d952786c(ExportOptions A_0, System.TypeCode A_1, object A_2, bool A_3)
	{
		FormatPart rNFmla;
		
		rNFmla = base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
		
		// Formats only when the base call leaves the part pending.
		if (rNFmla.rni() == PartKind.Pending)
		{
			System.TypeCode typeCode;
			
			typeCode = A_1;
			
			switch (typeCode)
			{
				case System.TypeCode.Double:
					FormatNumber(A_0, (double) A_2, rNFmla, A_3);
					break;
				case System.TypeCode.Boolean:
					FormatText(A_0, ((bool) A_2).ToString().ToUpper(), rNFmla, A_3);
					break;
				case System.TypeCode.DateTime:
					__n5feceb66ffc86f38d952786c((DateTime) A_2);
					FormatText(A_0, __n5feceb66ffc86f38d952786c((DateTime) A_2), rNFmla, A_3);
					break;
				case System.TypeCode.Int32:
					FormatNumber(A_0, (double) (int) A_2, rNFmla, A_3);
					break;
				case System.TypeCode.Decimal:
				case System.TypeCode.String:
				default:
					FormatText(A_0, A_2.ToString(), rNFmla, A_3);
					break;
			} // switch
		} // if
		
		return rNFmla;
	}
	
	private void FormatNumber(ExportOptions A_0, double A_1, FormatPart A_2, bool A_3)
	{
		string vStr;
		
		if (IsSingleSegment())
		{
			FormatSingleSegment(A_2, A_1 < 0);
			return ;
		} // if
		
		// With more than one segment, a number is written as plain text instead of being placed
		// between segments.
		vStr = A_3 ? "" : ((HandlerBase) CultureLocator.urx().ron()).__n5feceb66ffc86f38d952786c(A_0, TypeCode.Double, A_1).rnj();
		SetPlainText(A_2, vStr);
	}
	
	private void FormatText(ExportOptions A_0, string A_1, FormatPart A_2, bool A_3)
	{
		char[] vArChr;
		char[] vArChr2;
		
		if (IsSingleSegment())
		{
			if (A_3)
				FormatSingleSegment(A_2, false);
			else
				SetPlainText(A_2, A_1);
			return ;
		} // if
		
		if (akhd != null)
		{
			A_2.rnf(akhd);
		} // if
		
		vArChr = A_1.ToCharArray();
		// Room for every literal plus one copy of the text per gap: for "a@b" and "xy", 2 + 2*1 =
		// 4.
		vArChr2 = new char[akha + vArChr.Length * (akgz.Length - 1)];
		akhe = 0;
		akhf = 0;
		AppendSegment(vArChr2, 0, A_2);
		for (int i = 1; i < akgz.Length; i++)
		{
			System.Array.Copy(vArChr, 0, vArChr2, akhe, vArChr.Length);
			akhe += vArChr.Length;
			AppendSegment(vArChr2, i, A_2);
		} // for
		
		A_2.rnf(PartKind.Text, vArChr2);
	}
	
	private void SetPlainText(FormatPart A_0, string A_1)
	{
		A_0.rnf((int[]) null);
		A_0.rnf(Color.Empty);
		A_0.rnf(PartKind.Text, A_1);
	}
	
	private void FormatSingleSegment(FormatPart A_0, bool A_1)
	{
		char[] vArChr;
		
		if (akhd != null)
		{
			A_0.rnf(akhd);
			for (int i = 0; i < akhd.Length; i++)
			{
				// A negative value gets a leading '-', so every recorded offset moves right by
				// one: "12" with offset 1 becomes "-12" with offset 2.
				A_0.rnf(i, A_1 ? 1 + akhc[i] : akhc[i]);
			} // for
		} // if
		vArChr = akgz[0] != null ? akgz[0] : new char[0];
		if (A_1)
		{
			char[] vArChr2;
			
			vArChr2 = new char[vArChr.Length + 1];
			System.Array.Copy(vArChr, 0, vArChr2, 1, vArChr.Length);
			vArChr2[0] = '-';
			vArChr = vArChr2;
		} // if
		A_0.rnf(PartKind.Text, vArChr);
	}
	
	private void AppendSegment(char[] A_0, int A_1, FormatPart A_2)
	{
		char[] vArChr;
		
		if (akhd != null)
		{
			// Applies, in order, the markers that belong to segment A_1 and turns each one into an
			// output position. For "a@bc" with a marker after "b" and text "xy", segment 1 starts
			// at akhe = 3, so the marker lands at 3 + 1 = 4.
			while (akhf < akhb.Length && akhb[akhf] == A_1)
			{
				A_2.rnf(akhf, akhe + akhc[akhf]);
				akhf++;
			} // while
		} // if
		
		vArChr = akgz[A_1];
		// A null segment adds no characters.
		if (vArChr != null)
		{
			System.Array.Copy(vArChr, 0, A_0, akhe, vArChr.Length);
			akhe += vArChr.Length;
		} // if
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public override PartKind __n5feceb66ffc86f38d952786c()
	{
		return PartKind.Text;
	}

	public override void __n5feceb66ffc86f38d952786c(CultureSettings A_0)
	{
	}
}
