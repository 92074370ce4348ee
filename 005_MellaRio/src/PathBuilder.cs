/*
 * Makes a Source2 for the workbook and, when its file item has a location, sets Path to that
 * location plus a separator and a new GUID.
 */
using System;
internal class PathBuilder
{
internal Source2 Source;
internal string Path;
public PathBuilder(Workbook3 workbook)
{
Source=new Source2(workbook);
if(workbook.afnw()!=null)
{
FileItem item=workbook.afnw();
if(item.kun()!=null)
{
Path=item.kun();
char lastChar=Path[Path.Length-1];
if(lastChar!='/'&&lastChar!='\\')
{
Path=Path+'/';
}
Path=Path+""+System.Guid.NewGuid();
}
if(item is DirectoryItem)
{
DirectoryItem directory=(DirectoryItem)workbook.afnw();
}
}
}
}
