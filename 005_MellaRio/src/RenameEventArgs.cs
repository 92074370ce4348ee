/*
 * Event data that carries an old name and a new name, which only code in the same assembly can
 * set.
 */
using System;

class RenameEventArgs : EventArgs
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
