/*
 * Serialises a column block into record 343. The theme goes at offset 0, integer fields at 16 to
 * 28, a flag byte at 32, six llm values at 36 to 56 and an optional value at 60. Up to three
 * optional strings follow from offset 64.
 */
using System;
using System.Text;
internal class SheetRecordHeader : RecordBase
{
internal SheetRecordHeader(ColumnBlock column)
{gkz=343;
// 88 covers the 64 fixed bytes plus six four-byte 0xFF slots when no string is present. Each
// present string adds two bytes per character.
int num=88;
byte []array=new byte[]
{
byte.MaxValue,byte.MaxValue,byte.MaxValue,byte.MaxValue
};
 if(column.lmj() != null)
 {
  num+=column.lmj().Length*2;
 }
 if(column.lnf() != null)
 {
  num+=column.lnf().Length*2;
 }
 if(column.lng() != null)
 {
  num+=column.lng().Length*2;
 }
 gky=new byte[num];
byte b=0;
 BiffStringWriter.awdn(CreateTheme(column),gky,0);
 int value=NumberConverter.pyy(column.lml());
 Array.Copy(BitConverter.GetBytes(value),0,gky,16,4);
 Array.Copy(BitConverter.GetBytes(column.llp()),0,gky,20,4);
 int num2=column.lmo();
 // A value of -1 is stored as 1.
 if(num2 == -1)
 {
  num2=1;
 }
 Array.Copy(BitConverter.GetBytes(num2),0,gky,24,4);
 if(column.lmp())
 {
  b |= 1;
 int num3;
  // This is written only when lmp() is set, and counts of 1 or less become 1. Otherwise bytes 28
  // to 31 stay zero.
  if(column.lnv() <= 1)
  {
   num3=1;
  }
  else
  {
   num3=column.lnv();
  }
  Array.Copy(BitConverter.GetBytes(num3),0,gky,28,4);
 }
 if(column.lmr())
 {
  b |= 2;
 }
 if(column.lmd())
 {
  b |= 16;
 }
 if(column.lmn())
 {
  b |= 8;
 }
 gky[32]=b;
 Array.Copy(BitConverter.GetBytes(column.llm[0]),0,gky,36,4);
 Array.Copy(BitConverter.GetBytes(column.llm[1]),0,gky,40,4);
 Array.Copy(BitConverter.GetBytes(column.llm[2]),0,gky,44,4);
 Array.Copy(BitConverter.GetBytes(column.llm[3]),0,gky,48,4);
 Array.Copy(BitConverter.GetBytes(column.llm[4]),0,gky,52,4);
 Array.Copy(BitConverter.GetBytes(column.llm[5]),0,gky,56,4);
 // Offset 60 stays zero when lnb() returns -1.
 if(column.lnb() != -1)
 {
  Array.Copy(BitConverter.GetBytes(column.lnb()),0,gky,60,4);
 }
int num4=64;
 if(column.lmj() != null)
 {
  // num4 advances past each string written, so later fields follow it directly.
  BiffStringWriter.awdn(gky,ref num4,column.lmj());
 }
 else
 {
  Array.Copy(array,0,gky,num4,4);
  num4+=4;
 }
 if(column.lnf() != null)
 {
  BiffStringWriter.awdn(gky,ref num4,column.lnf());
 }
 else
 {
  Array.Copy(array,0,gky,num4,4);
  num4+=4;
 }
 if(column.lng() != null)
 {
  BiffStringWriter.awdn(gky,ref num4,column.lng());
 }
 else
 {
  Array.Copy(array,0,gky,num4,4);
  num4+=4;
 }
 // Three trailing 0xFF placeholders always end the body.
 Array.Copy(array,0,gky,num4,4);
 num4+=4;
 Array.Copy(array,0,gky,num4,4);
 num4+=4;
 Array.Copy(array,0,gky,num4,4);
 num4+=4;
}
/// <summary>
/// Copies four column values into the ArrowTheme that is written at offset 0.
/// </summary>
private ArrowTheme CreateTheme(ColumnBlock column)
{
return new ArrowTheme
{
pjc=column.llr(),
pje=column.llt(),
pjd=column.lls(),
pjf=column.llv()
};
}
}
