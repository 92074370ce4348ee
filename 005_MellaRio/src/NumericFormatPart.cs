/*
 * Parses and renders a fraction number format made of an optional whole-number part, a numerator,
 * a slash and a denominator. The char-array override scans the pattern twice. The first pass finds
 * where the whole part ends and where the slash sits. The second builds a token for each section:
 * the whole part in igq, the numerator in igs and the denominator in igt, plus a whole-only form
 * in igr that is used when the fraction rounds away. The denominator is either a fixed number in
 * igw or, when igw is negative, a digit count that bounds the search in FindDenominator; the
 * rounding and writing overrides read these fields, so parsing must run first.
 */
using System;
using System.Collections;
using System.Text;

internal class NumericFormatPart:FormatToken2
{
internal NumericFormatPart(FormatContext A_0,string A_1):base(A_0,A_1)
{
}
internal override int[] GetSegmentIndexes()
{
// Stays null unless parsing collected segment indexes from at least one sub-token.
return igu;
}
protected override void __n5feceb66ffc86f38d952786c(char[] A_0,int A_1,int A_2)
{
// The pattern is first rewritten by igo into a fresh buffer, and all later parsing works on that
// copy, from index 0 to its length.
var bVar6 = new StringBuilder(A_2 - A_1);
igo(A_0,A_1,A_2,bVar6);
A_0 = bVar6.ToString().ToCharArray();
A_1 = 0;
A_2 = A_0.Length;
bVar6.Length = 0;
// First pass: iVar18 becomes the end of the whole-number digits once a gap separates them from
// later digits, and iVar19 the slash position; for "# ?/?" the '?' at index 2 sets iVar18 to 1,
// and the slash at 3 ends the scan with bVar22 true.
int iVar18 = -1;
int iVar19 = -1;
int iVar20 = -1;
bool bVar21 = false;
bool bVar22 = false;
bool bVar23 = false;
while (A_1 < A_2)
{
char cVar1 = A_0[A_1];
if (cVar1 == '#' || cVar1 == '0')
{
// A placeholder after a gap means the previous digit run was the whole part.
if (iVar20 > 0 && iVar20 < A_1)
{
iVar18 = iVar20;
bVar21 = false;
}
A_1++;
iVar20 = A_1;
}
else if (cVar1 == '/')
{
iVar19 = A_1;
// With no whole part before the slash, the first pass stops here.
if (iVar18 < 0)
{
bVar21 = false;
A_1 = A_2;
}
else if (bVar21)
{
bVar22 = true;
A_1 = A_2;
}
else
{
A_1++;
iVar20 = -1;
bVar23 = true;
// After this scan, bVar21 is set only when a '?' appears in the denominator before any '#' or '0'.
while (A_1 < A_2)
{
char cVar2 = A_0[A_1];
if (cVar2 == '#' || cVar2 == '0')
{
A_1++;
iVar20 = A_1;
if (!bVar22)
{
bVar23 = false;
}
}
else if (cVar2 == '?')
{
bVar22 = true;
A_1++;
iVar20 = A_1;
}
else if (iVar20 <= -1)
{
A_1 = CaseInsensitiveMatcher.ewd(A_0,A_1,A_2);
}
else if (cVar2 > '0' && cVar2 <= '9')
{
A_1++;
iVar20 = A_1;
}
else
{
A_1 = A_2;
}
}
if (bVar22 && bVar23)
{
bVar21 = true;
}
}
}
else if (cVar1 == '?')
{
if (iVar20 > 0 && iVar20 < A_1)
{
iVar18 = iVar20;
}
bVar21 = true;
A_1++;
iVar20 = A_1;
}
else
{
A_1 = CaseInsensitiveMatcher.ewd(A_0,A_1,A_2);
}
}
bool bVar24 = true;
bool bVar25 = false;
StringBuilder bVar7 = null;
bool bVar26 = true;
var aVar8 = new ArrayList();
iVar20 = -1;
A_1 = 0;
// Whole part: a '#' after the first '0' is written as '0'; bVar24 stays true only for one unbroken
// run of '#' or '0' with no '?', '_' or '*', so the part can become a LiteralToken.
if (iVar18 > -1)
{
bVar6.Length = 0;
while (A_1 < iVar18)
{
char cVar3 = A_0[A_1];
if (cVar3 == '#')
{
if (iVar20 > -1 && iVar20 < A_1)
{
bVar24 = false;
}
bVar6.Append(bVar25 ? '0' : '#');
iVar20 = A_1 + 1;
A_1++;
}
else if (cVar3 == '0')
{
if (iVar20 > -1 && iVar20 < A_1)
{
bVar24 = false;
}
bVar25 = true;
bVar6.Append('0');
iVar20 = A_1 + 1;
A_1++;
}
else if (cVar3 == '?')
{
bVar6.Append('?');
bVar24 = false;
iVar20 = A_1 + 1;
A_1++;
}
else if (cVar3 == '[')
{
A_1 = FormatUtil.adju(A_0,A_1,A_2,bVar6,false);
}
else if (cVar3 == '_' || cVar3 == '*')
{
bVar24 = false;
bVar6.Append(A_0[A_1]);
A_1++;
if (A_1 < A_2)
{
bVar6.Append(A_0[A_1]);
A_1++;
}
}
else
{
A_1 = ewc(A_0,A_1,A_2,bVar6);
}
}
// With padding, bVar7 starts a whole-only template: the whole part ending in '0' plus a space,
// then spaces or '_' pairs standing in for the fraction.
if (bVar22)
{
bVar7 = new StringBuilder(A_0.Length);
bVar7.Append(bVar6.ToString());
if (!bVar25)
{
bVar7[iVar18 - 1] = '0';
}
bVar7.Append(' ');
bVar26 = bVar24;
}
else if (!bVar25)
{
bVar6[iVar18 - 1] = '0';
}
if (bVar24)
{
igq = new LiteralToken(FormatUtil,bVar6.ToString());
}
else
{
var bVar9 = new ExpressionToken(FormatUtil,bVar6.ToString());
AddIndexes(bVar9.GetSegmentIndexes(),aVar8);
igq = bVar9;
igv = bVar9.GetSegmentIndexes();
}
}
bVar24 = true;
bVar25 = false;
bVar6.Length = 0;
iVar20 = -1;
// The numerator runs up to the slash, starting at iVar18, or at 0 when there is no whole part.
while (A_1 < iVar19)
{
char cVar4 = A_0[A_1];
if (cVar4 == '?')
{
bVar6.Append('?');
bVar24 = false;
if (bVar21)
{
bVar7.Append(' ');
}
iVar20 = bVar6.Length;
A_1++;
}
else if (cVar4 == '[')
{
A_1 = FormatUtil.adju(A_0,A_1,A_2,bVar6,false);
}
else if (cVar4 == '_' || cVar4 == '*')
{
bVar24 = false;
bVar6.Append(A_0[A_1]);
if (bVar21)
{
bVar26 = false;
bVar7.Append(A_0[A_1]);
}
A_1++;
if (A_1 < A_2)
{
bVar6.Append(A_0[A_1]);
if (bVar21)
{
bVar7.Append(A_0[A_1]);
}
A_1++;
}
}
else if (cVar4 == '#')
{
// A '#' before the first '0' is dropped; the marker -length-2 records where a '0' may later be
// inserted.
if (bVar25)
{
bVar6.Append('0');
}
else
{
iVar20 = -bVar6.Length - 2;
}
A_1++;
}
else if (cVar4 == '0')
{
bVar25 = true;
bVar6.Append('0');
if (bVar21)
{
bVar26 = false;
bVar7.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
}
A_1++;
}
else
{
if (bVar21)
{
bVar26 = false;
CopyQuoted(A_0,A_1,A_2,bVar7);
}
A_1 = ewc(A_0,A_1,A_2,bVar6);
}
}
// A numerator with no '0' gets one, either replacing the last '?' or inserted at the last dropped
// '#'; for "#/#" the marker is -2, so '0' goes in at index 0.
if (!bVar25)
{
if (iVar20 > 0)
{
bVar6[iVar20 - 1] = '0';
}
else if (iVar20 < -1)
{
bVar6.Insert(-iVar20 - 2,'0');
}
}
if (bVar24)
{
igs = new LiteralToken(FormatUtil,bVar6.ToString());
}
else
{
var bVar10 = new ExpressionToken(FormatUtil,bVar6.ToString());
AddIndexes(bVar10.GetSegmentIndexes(),aVar8);
igs = bVar10;
}
if (bVar21)
{
bVar7.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
}
bVar24 = true;
bVar25 = false;
bVar6.Length = 0;
iVar20 = -1;
// Denominator: digits 1-9, and any '0' after them, build a fixed value in igw, while iVar27 counts
// placeholders; for "/16" igw goes from 1 to 16, and for "/10" from 1 to 10.
igw = 0;
int iVar27 = 0;
A_1++;
while (A_1 < A_2)
{
char cVar5 = A_0[A_1];
if (cVar5 == '?')
{
if (iVar20 > -1 && iVar20 < A_1)
{
bVar6.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
}
else
{
bVar6.Append('?');
iVar27++;
bVar24 = false;
if (bVar22)
{
bVar7.Append(' ');
}
iVar20 = A_1 + 1;
}
A_1++;
}
else if (cVar5 == '[')
{
A_1 = FormatUtil.adju(A_0,A_1,A_2,bVar6,false);
}
else if (cVar5 == '_' || cVar5 == '*')
{
bVar24 = false;
bVar6.Append(A_0[A_1]);
if (bVar22)
{
bVar26 = false;
bVar7.Append(A_0[A_1]);
}
A_1++;
if (A_1 < A_2)
{
bVar6.Append(A_0[A_1]);
if (bVar22)
{
bVar7.Append(A_0[A_1]);
}
A_1++;
}
}
else if (cVar5 == '#')
{
if (iVar20 > -1 && iVar20 < A_1)
{
bVar6.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
}
else
{
bVar6.Append(bVar25 ? '0' : '#');
iVar27++;
iVar20 = A_1 + 1;
}
A_1++;
}
else if (cVar5 == '0')
{
if (iVar20 > -1 && iVar20 < A_1)
{
bVar6.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
}
else
{
bVar25 = true;
bVar6.Append('0');
iVar27++;
if (igw > 0)
{
igw *= 10;
}
iVar20 = A_1 + 1;
}
if (bVar22)
{
bVar26 = false;
bVar7.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
}
A_1++;
}
else if ((iVar20 < 0 || iVar20 == A_1) && cVar5 > '0' && cVar5 <= '9')
{
if (igw > 0)
{
igw = igw * 10 + (cVar5 - '0');
}
else
{
igw = cVar5 - '0';
}
bVar6.Append(cVar5);
iVar20 = A_1 + 1;
A_1++;
}
else
{
if (bVar22 && iVar20 > -1)
{
bVar26 = false;
CopyQuoted(A_0,A_1,A_2,bVar7);
}
A_1 = ewc(A_0,A_1,A_2,bVar6);
}
}
// A fixed denominator is kept as a parsed pattern; otherwise the placeholders become a literal or
// argument token.
if (igw != 0)
{
igt = new FormatPatternParser(FormatUtil,bVar6.ToString());
}
else
{
igt = CreateSegment(bVar24,bVar6,aVar8);
}
// A negative igw marks a variable denominator: "??" gives -2, so FindDenominator tries up to 99.
if (igw == 0)
{
igw = -iVar27;
}
if (aVar8.Count > 0)
{
igu = new int[aVar8.Count];
for (int iVar28 = 0;iVar28 < igu.Length;iVar28++)
{
igu[iVar28] = (int)aVar8[iVar28];
}
}
// Without padding, the whole-only form is the whole-part token itself, and stays unset when there
// is no whole part.
if (!bVar22)
{
if (igq != null)
{
igr = igq;
}
return;
}
if (bVar26)
{
igr = new LiteralToken(FormatUtil,bVar7.ToString());
return;
}
var bVar11 = new ExpressionToken(FormatUtil,bVar7.ToString());
igv = bVar11.GetSegmentIndexes();
igr = bVar11;
}
/// <summary>
/// Appends the literal at A_1 to the template as '_' plus character pairs, the number-format code
/// for a space as wide as that character. A quoted string gives one pair per character up to the
/// closing quote or the end, and a backslash escape gives one pair. A_1 is a copy, so the caller
/// advances separately through ewc.
/// </summary>
private void CopyQuoted(char[] A_0,int A_1,int A_2,StringBuilder A_3)
{
char cVar14 = A_0[A_1];
if (cVar14 == '"')
{
A_1++;
while (A_1 < A_2)
{
if (A_0[A_1] == '"')
{
A_1++;
return;
}
A_3.Append('_');
A_3.Append(A_0[A_1]);
A_1++;
}
return;
}
if (cVar14 == '\\')
{
A_3.Append('_');
A_1++;
if (A_1 < A_2)
{
A_3.Append(A_0[A_1]);
A_1++;
}
return;
}
A_3.Append('_');
A_3.Append(A_0[A_1]);
A_1++;
}
/// <summary>
/// Builds a LiteralToken when A_0 is true, otherwise an ArgumentToken whose indexes go into A_2,
/// and then empties the builder for reuse.
/// </summary>
private FormatToken2 CreateSegment(bool A_0,StringBuilder A_1,System.Collections.ArrayList A_2)
{
FormatToken2 bVar4;
if (A_0)
{
bVar4 = new LiteralToken(FormatUtil,A_1.ToString());
}
else
{
var bVar5 = new ArgumentToken(FormatUtil,A_1.ToString());
AddIndexes(bVar5.GetSegmentIndexes(),A_2);
bVar4 = bVar5;
}
A_1.Length = 0;
return bVar4;
}
/// <summary>
/// A null array adds nothing.
/// </summary>
private void AddIndexes(int[] A_0,System.Collections.ArrayList A_1)
{
if (A_0 == null)
{
return;
}
for (int iVar3 = 0;iVar3 < A_0.Length;iVar3++)
{
A_1.Add(A_0[iVar3]);
}
}
/// <summary>
/// Rounds to the nearest multiple of one over the denominator, mirrored for negatives; with igw 4,
/// 2.3 gives floor(9.2 + 0.5) / 4 = 2.25.
/// </summary>
protected override double __n5feceb66ffc86f38d952786c(double A_0)
{
if (A_0 == 0.0)
{
return 0.0;
}
bool bVar3 = A_0 < 0;
if (bVar3)
{
A_0 = -A_0;
}
int iVar5;
if (igw <= 0)
{
iVar5 = FindDenominator(A_0 - System.Math.Floor(A_0));
}
else
{
iVar5 = igw;
}
A_0 = System.Math.Floor(A_0 * iVar5 + 0.5) / iVar5;
if (bVar3)
{
return -A_0;
}
return A_0;
}
internal override void __n5feceb66ffc86f38d952786c(FormatSource A_0,double A_1,FormatWriter A_2)
{
var bVar4 = new StringBuilder();
bool bVar5 = A_1 < 0;
if (bVar5)
{
A_1 = -A_1;
}
// With a whole part, the value is cut to its fraction, and an exact whole number goes to the
// whole-only form.
double dVar6 = System.Math.Floor(A_1);
if (igq != null)
{
A_1 -= dVar6;
if (A_1 == 0)
{
WriteWholeOnly(A_0,bVar5 ? -dVar6 : dVar6,A_2,bVar4);
return;
}
}
double dVar7;
int iVar8;
if (igw > 0)
{
dVar7 = A_1 * igw;
// Numerators of 32767.5 or more are not written as a fraction; the writer gets A_0.alzl() instead.
if (dVar7 >= 32767.5)
{
A_2.adje(A_0.alzl());
return;
}
iVar8 = igw;
// A numerator rounding to 0 or to igw drops the fraction: 2.99 with /4 gives 3.96, which rounds to
// 4 and writes 3.
if (igq != null)
{
int iVar9 = (int)(dVar7 + 0.5);
if (iVar9 == 0)
{
WriteWholeOnly(A_0,bVar5 ? -dVar6 : dVar6,A_2,bVar4);
return;
}
if (iVar9 == igw)
{
WriteWholeOnly(A_0,bVar5 ? -dVar6 - 1 : dVar6 + 1,A_2,bVar4);
return;
}
}
}
else
{
// Without a whole part, zero or a fraction that rounds to 0 becomes 0/1, and one that rounds up to
// a whole becomes 1/1.
if (A_1 == 0)
{
dVar7 = 0;
iVar8 = 1;
}
else
{
iVar8 = FindDenominator(igq != null ? A_1 : A_1 - dVar6);
dVar7 = A_1 * iVar8;
}
int iVar9 = (int)(dVar7 + 0.5);
if (iVar9 == 0)
{
if (igq != null)
{
WriteWholeOnly(A_0,bVar5 ? -dVar6 : dVar6,A_2,bVar4);
return;
}
iVar8 = 1;
}
else if (iVar9 == iVar8)
{
if (igq != null)
{
WriteWholeOnly(A_0,bVar5 ? -dVar6 - 1 : dVar6 + 1,A_2,bVar4);
return;
}
dVar7 = 1;
iVar8 = 1;
}
}
int iVar10 = 0;
if (igu != null)
{
A_2.adje(igu);
}
// The sign goes before the whole part, and bVar5 is cleared so the numerator is not negated again;
// the offset in iVar10 is threaded through each call on the shared builder.
if (igq != null)
{
if (bVar5)
{
bVar4.Append('-');
}
iVar10 = __n5feceb66ffc86f38d952786c(A_2,((CaseInsensitiveMatcher)igq).__n5feceb66ffc86f38d952786c(A_0,TypeCode.Double,dVar6),bVar4,0);
bVar5 = false;
}
iVar10 = __n5feceb66ffc86f38d952786c(A_2,((CaseInsensitiveMatcher)igs).__n5feceb66ffc86f38d952786c(A_0,TypeCode.Double,bVar5 ? -dVar7 : dVar7),bVar4,iVar10);
bVar4.Append('/');
if (igt != null)
{
iVar10 = __n5feceb66ffc86f38d952786c(A_2,igt.__n5feceb66ffc86f38d952786c(A_0,TypeCode.Int32,iVar8),bVar4,iVar10);
}
A_2.adje(ValueKind.Text,bVar4.ToString().ToCharArray());
}
/// <summary>
/// Writes the igv indexes, then igr with the whole value, then the builder text as one Text value.
/// </summary>
private void WriteWholeOnly(FormatSource A_0,double A_1,FormatWriter A_2,System.Text.StringBuilder A_3)
{
A_2.adje(igv);
__n5feceb66ffc86f38d952786c(A_2,((CaseInsensitiveMatcher)igr).__n5feceb66ffc86f38d952786c(A_0,TypeCode.Double,A_1),A_3,0);
A_2.adje(ValueKind.Text,A_3.ToString().ToCharArray());
}
/// <summary>
/// Tries each denominator from 2 up to, but not including, 10 to the power -igw. It keeps the one
/// whose multiple of the fraction lies closest to an integer, and the smaller denominator wins
/// ties; 0.333 with one digit gives 3, since 0.999 is 0.001 from 1. It returns 2 when the range is
/// empty.
/// </summary>
private int FindDenominator(double A_0)
{
int iVar3 = (int)System.Math.Pow(10,-igw);
int iVar4 = 2;
double dVar5 = 1;
for (int iVar7 = 2;iVar7 < iVar3;iVar7++)
{
double dVar6 = A_0 * iVar7;
dVar6 -= System.Math.Floor(dVar6);
if (dVar6 >= 0.5)
{
dVar6 = 1 - dVar6;
}
if (dVar6 < dVar5)
{
dVar5 = dVar6;
iVar4 = iVar7;
}
}
return iVar4;
}
/// <summary>
/// Visits only the numerator and denominator tokens.
/// </summary>
public override void __n5feceb66ffc86f38d952786c(FormatVisitor A_0)
{
igs.__n4523540f1504cd17100c4835(A_0);
igt.__n4523540f1504cd17100c4835(A_0);
}
}
