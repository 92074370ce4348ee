/*
 * Turns a signed fraction of a day into a zero-padded count of whole units, using a units-per-day
 * factor picked in the constructor.
 */
using System;
using System.Text;
internal partial class TimeUnitFormatter:Fragment
{
internal TimeUnitFormatter(FormatContext A_0,string A_1,string A_2,int A_3,int A_4)
:base(A_0,A_1,A_2) 
 {
minDigits = A_4; 
int index = A_3; 
// Code 1 gives 1440, 0 gives 24 and 2 gives 86400; any other code leaves 1.
switch(index) 
 { 
case(1) : 
unitsPerDay = 1440.0; 
return;
 
case(0) : 
unitsPerDay = 24; 
return;
 
case(2) : 
unitsPerDay = 86400; 
return;
 
default: 
break;
 } 
{
 unitsPerDay = 1;
}
 }
[System.Runtime.CompilerServices.SpecialName]
public override bool ShowsSign() 
 {
return true;
 }
 
[System.Runtime.CompilerServices.SpecialName]
public override bool IsLiteral() 
 {
return false;
 }
 
protected override void Format(FormatSpec A_0,DateTime A_1,double A_2,StringBuilder A_3) 
 { 
int num;
string str;
int length;
    // Only the 86400 factor rounds half away from zero; smaller factors round to the millisecond,
    // then truncate, so 0.75 at 24 gives 18.
    if (unitsPerDay > 72000)
    {
        if (A_2 < 0)
            num = (int)((A_2 * unitsPerDay) - (0.5));
        else
            num = (int)((A_2 * unitsPerDay) + (0.5));
    }
    else
    {
        num = (int)((Math.Round(A_2 * 86400000, 0) / 86400000) * unitsPerDay);
    }
int val = Math.Abs(num);
str = val.ToString();
    if (num < 0)
        A_3.Append('-');
length = str.Length; 
    // Padding follows the sign, so -5 with minDigits 3 prints -005.
    while (length < minDigits)
{   
A_3.Append('0'); 
    length++; 
}
    A_3.Append(str); 
 } 
} 
