/*
 * Turns a dictionary entry into its trimmed string, giving an empty string for a null value.
 */
using System;
using System.Collections;
using System.Xml.Schema;
using System.Xml.Serialization;
internal partial class HtmlTextParser : ElementHandler
{
    private string GetTrimmedValue(IDictionary dictionary,string key)
    {
        if(dictionary[key]==null)
        {
            return "";
        }
        // A value that is only whitespace trims to empty, so it falls through to the final return.
        if(dictionary[key].ToString().Trim()!="")
        {
            return dictionary[key].ToString().Trim();
        }
        return "";
    }
}
