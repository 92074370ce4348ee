/*
 * Builds a paired argument from two points by passing both straight to PairedArgumentBase, adding
 * nothing else.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;


internal class PairedArgumentAdapter : PairedArgumentBase {
    internal PairedArgumentAdapter(DoublePoint first, DoublePoint second): base(first, second) {}
}
