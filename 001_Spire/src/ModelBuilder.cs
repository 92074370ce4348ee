/*
 * Splits a network into regions of cells separated by links whose auiu() is true, found with an
 * iterative flood fill. Build first runs ComputeComponentCount, which labels regions by nesting
 * depth, counts the odd-depth ones and calls Propagator.bccj on even-depth links and cells. A
 * count of at most one puts eps() into a one-entry Layer. Otherwise cells are relabelled by
 * connectivity, and each region becomes a Binding that goes through the same pass.
 */
using System.Collections.Generic;

internal sealed class ModelBuilder
{
    private Network network;

    public ModelBuilder(Network network)
    {
        this.network = network;
    }

    public Layer Build()
    {
        int count;
        Layer layer = this.BuildSingleLayer(out count);
        if (count <= 1)
        {
            return layer;
        }
        return this.BuildLayers(count);
    }

    private Layer BuildSingleLayer(out int count)
    {
        // ComputeComponentCount labels cells and runs Propagate as side effects, so the network
        // changes even when a single layer results.
        count = this.ComputeComponentCount();
        if (count <= 1)
        {
            Layer layer = new Layer(1);
            layer.aoxa(this.network.eps());
            return layer;
        }
        return null;
    }

    /// <summary>
    /// Labels start, then crosses each of a cell's three links that is not a boundary into
    /// neighbours still labelled -1, labelling them before the push so no cell is pushed twice; any
    /// other label stops the fill, so reachable cells must already hold -1.
    /// </summary>
    private void MarkComponent(Cell4 start, int component)
    {
        Table stack = new Table(this.network.ept().awth());
        Cell4 current = start;
        current.awtp(component);
        // pending counts pushed cells not yet popped and drops by one per scanned cell. Example:
        // start pushes two (2), drops to 1 and pops one, which pushes none, drops to 0 and pops
        // the other; the next drop gives -1 and ends the loop.
        int pending = 0;
        while (true)
        {
            for (int i = 0; i < 3; i++)
            {
                if (current.awtp()[i].auiu())
                {
                    continue;
                }
                Cell4 neighbor = current.awtp()[i].auiv(current);
                if (neighbor == null || neighbor.awtr() != -1)
                {
                    continue;
                }
                neighbor.awtp(component);
                stack.advj(neighbor);
                pending++;
            }
            pending--;
            if (pending < 0)
            {
                break;
            }
            current = stack.advj();
        }
        start.awtp(component);
    }

    private Layer BuildLayers(int count)
    {
        int cellCount = this.network.ept().awth();
        for (int i = 0; i < cellCount; i++)
        {
            this.network.ept().awth(i).awtp(-1);
        }
        // All labels were cleared to -1 above so depth labels don't block the fill; each cell
        // still at -1 starts a new region, numbered from 0, and CollectNodes and CollectLinks
        // index their count-sized lists by these labels.
        int component = 0;
        for (int i = 0; i < cellCount; i++)
        {
            if (this.network.ept().awth(i).awtr() != -1)
            {
                continue;
            }
            this.MarkComponent(this.network.ept().awth(i), component);
            component++;
        }
        Bucket buckets = this.CollectNodes(count);
        RowSet rows = this.CollectLinks(count);
        Layer layer = new Layer(count);
        for (int i = 0; i < count; i++)
        {
            // Each region's Node and link list form a Binding, whose ComputeComponentCount is run
            // only for its labelling and propagation; the returned count is discarded.
            Binding binding = new Binding(buckets.afod(i), rows.udd(i));
            ModelBuilder builder = new ModelBuilder(binding);
            builder.ComputeComponentCount();
            layer.aoxa(binding);
        }
        return layer;
    }

    /// <summary>
    /// Gives each path one PathNode child per distinct region among its transform's cells, stored
    /// at that region's index in a new count-sized children array and added to that region's Node;
    /// the other entries stay null.
    /// </summary>
    private Bucket CollectNodes(int count)
    {
        Bucket buckets = new Bucket(count);
        for (int i = 0; i < count; i++)
        {
            buckets.afof(new Node());
        }
        List<int> components = new List<int>();
        int pathCount = this.network.epp().auif();
        for (int i = 0; i < pathCount; i++)
        {
            components.Clear();
            int cellCount = this.network.epp().auih(i).GetTransform().awth();
            for (int j = 0; j < cellCount; j++)
            {
                int cellComponent = this.network.epp().auih(i).GetTransform().awth(j).awtr();
                if (components.IndexOf(cellComponent) != -1)
                {
                    continue;
                }
                components.Add(cellComponent);
            }
            int found = components.Count;
            this.network.epp().auih(i).SetChildren(new PathNode[count]);
            for (int j = 0; j < found; j++)
            {
                Node node = buckets.afod(components[j]);
                PathNode child;
                this.network.epp().auih(i).GetChildren()[components[j]] = child = new PathNode(this.network.epp().auih(i));
                node.auih(child);
            }
        }
        return buckets;
    }

    private RowSet CollectLinks(int count)
    {
        RowSet rows = new RowSet(count);
        for (int i = 0; i < count; i++)
        {
            rows.udf(new NodeStyle());
        }
        int linkCount = this.network.epq().auij();
        for (int i = 0; i < linkCount; i++)
        {
            if (!this.network.epq().auil(i).auiu())
            {
                continue;
            }
            Pair link = this.network.epq().auil(i);
            Cell4 first = link.auit()[0];
            Cell4 second = link.auit()[1];
            // A link between two regions goes to both rows, e.g. labels 0 and 2 fill rows 0 and 2;
            // with both sides in one region, or only one side present, it goes to that single row.
            if (first != null && second != null && first.awtr() != second.awtr())
            {
                this.AddLink(rows, link, first.awtr());
                this.AddLink(rows, link, second.awtr());
            }
            else if (first != null)
            {
                this.AddLink(rows, link, first.awtr());
            }
            else if (second != null)
            {
                this.AddLink(rows, link, second.awtr());
            }
        }
        return rows;
    }

    /// <summary>
    /// Needs CollectNodes to have made children for this region on both endpoint paths; links whose
    /// ends are IsNear each other are dropped.
    /// </summary>
    private void AddLink(RowSet rows, Pair link, int component)
    {
        PathNode from = link.auis()[0].GetChildren()[component];
        PathNode to = link.auis()[1].GetChildren()[component];
        if (from.IsNear(to))
        {
            return;
        }
        rows.udd(component).auik(new Pair(from, to));
    }

    /// <summary>
    /// Propagate reads the parity of the labels CountComponents leaves, so this order is required;
    /// -1 means epu() is null.
    /// </summary>
    private int ComputeComponentCount()
    {
        if (this.network.epu() == null)
        {
            return -1;
        }
        int count = this.CountComponents();
        this.Propagate();
        return count;
    }

    /// <summary>
    /// Seeds label 0 at the cell from auix() on the first link of epu().Links(); each flood started
    /// across a boundary from level L gets L + 1, and the result is how many floods landed on odd
    /// levels.
    /// </summary>
    private int CountComponents()
    {
        NodeStyle boundary = new NodeStyle();
        int linkCount = this.network.epq().auij();
        for (int i = 0; i < linkCount; i++)
        {
            if (this.network.epq().auil(i).auiu())
            {
                boundary.auik(this.network.epq().auil(i));
            }
        }
        Cell4 cell = this.network.epu().Links().auil(0).auix();
        int level = 0;
        int count = 0;
        this.MarkComponent(cell, level);
        RowSet levels = new RowSet();
        levels.udf(new NodeStyle());
        levels.udf(new NodeStyle());
        int boundaryCount = boundary.auij();
        for (int i = 0; i < boundaryCount; i++)
        {
            if (boundary.auil(i).auit()[0].awtr() == 0 || boundary.auil(i).auit()[1].awtr() == 0)
            {
                levels.udd(0).auik(boundary.auil(i));
            }
            else
            {
                levels.udd(1).auik(boundary.auil(i));
            }
        }
        // Example: regions nested 0 around 1 around 2 around 3 get labels 0 to 3, so the count is
        // 2. The loop stops at the first level with no boundary links.
        while (levels.udd(level).auij() > 0)
        {
            for (int i = 0; i < levels.udd(level).auij(); i++)
            {
                cell = this.FindUnassignedCell(levels, level, i);
                if (cell == null)
                {
                    continue;
                }
                this.MarkComponent(cell, level + 1);
                if ((level + 1) % 2 == 1)
                {
                    count++;
                }
            }
            // Waiting links that touch a region just labelled level + 1 stay at that level and the
            // rest move up one; appending one list per pass keeps index level + 2 valid.
            NodeStyle pending = levels.udd(level + 1);
            levels.udd(level + 1, new NodeStyle());
            levels.udf(new NodeStyle());
            for (int i = 0; i < pending.auij(); i++)
            {
                if (pending.auil(i).auit()[0].awtr() == level + 1 || pending.auil(i).auit()[1].awtr() == level + 1)
                {
                    levels.udd(level + 1).auik(pending.auil(i));
                }
                else
                {
                    levels.udd(level + 2).auik(pending.auil(i));
                }
            }
            level++;
        }
        return count;
    }

    /// <summary>
    /// Returns a side cell still at -1, the second side winning if both are; null means an earlier
    /// flood in this pass reached it.
    /// </summary>
    private Cell4 FindUnassignedCell(RowSet levels, int level, int index)
    {
        Cell4 result = null;
        if (levels.udd(level).auil(index).auit()[0].awtr() == -1)
        {
            result = levels.udd(level).auil(index).auit()[0];
        }
        if (levels.udd(level).auil(index).auit()[1].awtr() == -1)
        {
            result = levels.udd(level).auil(index).auit()[1];
        }
        return result;
    }

    /// <summary>
    /// First calls bccj with each non-boundary link whose existing side cells are all even, then
    /// with the even side cell of each two-sided boundary link.
    /// </summary>
    private void Propagate()
    {
        Queue<Pair> queue = new Queue<Pair>(this.network.epq().auij());
        for (int i = 0; i < this.network.epq().auij(); i++)
        {
            queue.Enqueue(this.network.epq().auil(i));
        }
        int queued = queue.Count;
        for (int i = 0; i < queued; i++)
        {
            Pair link = queue.Dequeue();
            if (link.auiu())
            {
                continue;
            }
            Cell4 first = link.auit()[0];
            Cell4 second = link.auit()[1];
            if (first != null && second != null)
            {
                if (first.awtr() % 2 == 0 && second.awtr() % 2 == 0)
                {
                    Propagator.bccj(this.network, link, false);
                }
            }
            else if (first != null)
            {
                if (first.awtr() % 2 == 0)
                {
                    Propagator.bccj(this.network, link, false);
                }
            }
            else if (second != null)
            {
                if (second.awtr() % 2 == 0)
                {
                    Propagator.bccj(this.network, link, false);
                }
            }
        }
        int linkCount = this.network.epq().auij();
        for (int i = 0; i < linkCount; i++)
        {
            Pair link = this.network.epq().auil(i);
            if (!link.auiu() || link.auit()[0] == null || link.auit()[1] == null)
            {
                continue;
            }
            // Example: a boundary between labels 0 and 1 passes the label-0 cell, one between 1
            // and 2 passes the label-2 cell, and when both sides are even only the first is
            // passed.
            if (link.auit()[0].awtr() % 2 == 0)
            {
                Propagator.bccj(this.network, link.auit()[0], true);
            }
            else if (link.auit()[1].awtr() % 2 == 0)
            {
                Propagator.bccj(this.network, link.auit()[1], true);
            }
        }
    }
}
