/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Xml.Schema;
using System.Data.Common;
using System.Xml.XPath;

internal class DefaultRecord{
// Constructors
public DefaultRecord(){
}
}
