/*
 * Pairs a grid host with a rectangular region, both given at construction.
 */
using System.Drawing;

class RegionSelection
{
    public GridHost Host;
    public Rectangle Bounds;

    public RegionSelection(GridHost host, Rectangle bounds)
    {
        Host = host;
        Bounds = bounds;
    }
}
