/*
 * Pairs a LineStyle3 kind, which starts as None, with an integer index.
 */
using System;

internal class NodeInfo {
    internal LineStyle3 Kind = LineStyle3.None;
    internal int Index;
}
