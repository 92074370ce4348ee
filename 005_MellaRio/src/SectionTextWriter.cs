internal partial class SectionTextWriter:FormatToken
{
internal SectionTextWriter(FormatContext A_0,string A_1,string A_2,bool A_3):base(A_0,A_1,A_2)
{
// With A_3 false, useAlternate depends on CultureHelper.auot for 2052, using A_0.adju() or, when
// that is 0, A_0.adjv().moe().
formatter=(new SectionFormatFactory(A_0,A_3?SectionTemplates.rsy():SectionTemplates.rsx(),false));
if (!A_3)
{
if (CultureHelper.auot(2052,A_0.adju()==0?A_0.adjv().moe():A_0.adju()))
{
useAlternate=true;
return ;
}
}
useAlternate=false;
}
protected override void __n5feceb66ffc86f38d952786c(FormatSource A_0,System.DateTime A_1,double A_2,System.Text.StringBuilder A_3)
{
FormatWriter localDate = formatter.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, false);
char[] sb = localDate.adjh();
// Null or empty output appends nothing, and in alternate mode only the last character is appended.
if (sb == null || sb.Length < 1)
{
return;
}
if (useAlternate)
{
A_3.Append(sb[sb.Length - 1]);
return;
}
A_3.Append(sb);
}
}
