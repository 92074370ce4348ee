/*
 * Holds a DataSource by storing a clone of each value assigned to it. Clone passes the stored
 * source back through the setter, which clones it once more.
 */
using System;

internal sealed class LinkedItem : CloneableItem
{
    private DataSource source;

    [System.Runtime.CompilerServices.SpecialName]
    public DataSource Item() { return source; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Item(DataSource value) { if (object.ReferenceEquals(value, source)) return; else if (value == null) throw new ArgumentNullException("value"); source = value.Clone(); }
    public LinkedItem(DataSource source) {
        Item(source);
    }
    public override CloneableItem Clone() { return new LinkedItem(source); }
}
