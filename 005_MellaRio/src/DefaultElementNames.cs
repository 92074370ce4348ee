/*
 * Supplies ElementNames text values. Each property except NullText returns RecordTableEnumerator.b
 * called with an empty string and its own numeric argument, and NullText returns null.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class DefaultElementNames : ElementNames
{
    public System.String DefaultText
    {
        get { return RecordTableEnumerator.b("", 12); }
    }


    public System.String TitleText
    {
        get { return RecordTableEnumerator.b("", 10); }
    }


    public System.String HeaderText
    {
        get { return RecordTableEnumerator.b("", 9); }
    }
    
    
    public System.String FooterText
    {
        get { return RecordTableEnumerator.b("", 6); }
    }
    
    
    public System.String EmptyText
    {
        get { return RecordTableEnumerator.b("", 0); }
    }
    
    
    public System.String MessageText
    {
        get { return RecordTableEnumerator.b("", 19); }
    }



    public System.String PromptText
    {
        get { return RecordTableEnumerator.b("", 8); }
    }
    
    public System.String NullText
    {
        // No lookup is made here, so callers reading NullText must handle null.
        get { return null; }
    }
}
