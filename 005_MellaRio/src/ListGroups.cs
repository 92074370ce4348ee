/*
 * Holds four untyped ArrayList collections, named pending cells, rows, names and styles, each
 * created empty with the instance. Callers must cast items they read, since any object can be
 * added.
 */
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Collections;
using System.Xml.Schema;
using System.Data.Common;
using System.Xml.XPath;

internal class ListGroups{
// Fields
internal System.Collections.ArrayList PendingCells=new System.Collections.ArrayList();
internal System.Collections.ArrayList PendingRows=new System.Collections.ArrayList();
internal System.Collections.ArrayList PendingNames=new System.Collections.ArrayList();
internal System.Collections.ArrayList PendingStyles=new System.Collections.ArrayList();
// Constructors
public ListGroups():base(){
}
}
