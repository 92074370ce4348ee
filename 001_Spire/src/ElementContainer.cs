/*
 * Holds a group of shapes and the chart nodes registered with it, and derives two cached views of
 * its Label children. One view keeps the children with a numeric Value. The other keeps the
 * lowest-ranked child for each row, key and column. Both views are built on first request and
 * reused after that, and Find looks up a paragraph spacing entry in the group by property.
 */
using System.Collections.Generic;

internal class ElementContainer : Element2
{
    private Group2 group;
    private List<ChartNode2> nodes;
    private Label[] filteredItems;
    private Label[] items;

    public override string Label()
    {
        return string.Empty;
    }

    public Label[] Items()
    {
        // The array is built once, and later calls return the same array even if the children
        // change.
        if( items == null )
        {
            List<Label> list = new List<Label>();
            foreach( Label current in this.Children() )
            {
                if( !double.IsNaN( current.Value() ) )
                {
                    list.Add( current );
                }
            }
            items = list.ToArray();
        }
        return items;
    }

    public Label[] FilteredItems()
    {
        if( filteredItems == null )
        {
            List<Label> list = new List<Label>();
            foreach( Label current in this.Children() )
            {
                if( double.IsNaN( current.Rank() ) )
                {
                    continue;
                }
                // Children with equal Row, Key and Column collapse to one entry that keeps the
                // lower Rank, and on a tie the earlier child stays. For example, ranks 3 then 1
                // for the same cell leave only the rank 1 child, placed in the first child's slot.
                bool flag = false;
                for( int i = 0; i < list.Count; i++ )
                {
                    Label existing = list[i];
                    if( existing.Row() == current.Row() && existing.Key() == current.Key() && existing.Column() == current.Column() )
                    {
                        flag = true;
                        if( current.Rank() < existing.Rank() )
                        {
                            list[i] = current;
                        }
                        break;
                    }
                }
                if( !flag )
                {
                    list.Add( current );
                }
            }
            filteredItems = list.ToArray();
        }
        return filteredItems;
    }

    public Group2 Shapes()
    {
        return group;
    }

    public ElementContainer( Group2 group )
    {
        this.group = group;
        nodes = new List<ChartNode2>();
    }

    public override void Register( ChartNode2 node, ChartItem2 item )
    {
        nodes.Add( node );
        node.Engine( this );
    }

    public ParagraphSpacing2 Find( ShapeProperty property )
    {
        ParagraphSpacing2 result = null;
        foreach( ParagraphSpacing2 current in group )
        {
            if( current.Property == property )
            {
                result = current;
                break;
            }
        }
        // Returns null when no entry in the group has the requested property.
        return result;
    }
}
