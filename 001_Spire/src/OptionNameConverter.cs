/*
 * Converts between OptionKind values and names held in a static two-entry NameTable. FromName
 * casts the name's table index through sbyte to OptionKind, and ToName reads the name stored at
 * the enum's numeric value.
 */
using System;using System.Drawing;using Spire.Presentation.Collections;using Spire.Presentation.Drawing;using Spire.Presentation.Drawing.Animation;using Spire.Presentation.Drawing.DataModel.Animation;using Spire.Presentation.Drawing.DataModel.Interface;
internal class OptionNameConverter
{
static readonly NameTable names;
static OptionNameConverter()
{
var values=new string[2];
values[0]=TextLineFormatCollection.b("",14);
values[1]=TextLineFormatCollection.b("",14);
names=new NameTable(values);
}
internal static OptionKind FromName(string name)
{
return(OptionKind)(sbyte)names.IndexOf(name);
}
internal static string ToName(OptionKind value)
{
return names.NameAt((int)(sbyte)value);
}
}
