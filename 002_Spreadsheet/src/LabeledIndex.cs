/*
 * Pairs a string label with an integer index, and the index is 1 when only a label is given.
 */
using System;
using System.Windows.Forms;

internal class LabeledIndex
{
    public int Index;
    public string Label;

    public LabeledIndex(string label)
    {
        this.Label = label;
        this.Index = 1;
    }

    public LabeledIndex(string label, int index)
    {
        this.Label = label;
        this.Index = index;
    }
}
