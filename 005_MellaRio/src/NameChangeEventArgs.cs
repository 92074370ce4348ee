/*
 * Carries a name's old and new values for a change event; both are publicly readable but settable
 * only within the assembly.
 */
using System;
internal class NameChangeEventArgs : System.EventArgs
{
    private string oldName;
    private string newName;
    public string OldName
    {
        get
        {
            return this.oldName;
        }
        internal set
        {
            this.oldName = value;
        }
    }
    public string NewName
    {
        get
        {
            return this.newName;
        }
        internal set
        {
            this.newName = value;
        }
    }
}
