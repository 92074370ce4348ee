internal partial class ExpressionNode
{
    /// <summary>
    /// Holds the node's own text until Serialize runs, then holds the serialized result.
    /// </summary>
    internal string Text;
    /// <summary>
    /// Every element must be an spr2320, because Serialize casts each one and any other type throws
    /// InvalidCastException.
    /// </summary>
    internal System.Collections.ArrayList Children;

    internal ExpressionNode(string text, System.Collections.ArrayList children)
    {
        this.Text = text;
        this.Children = children;
    }

    /// <summary>
    /// Each matching child is serialized by looking up child.uka in nodes; a key with no entry
    /// yields null and throws NullReferenceException.
    /// </summary>
    internal string Serialize(System.Collections.Hashtable nodes)
    {
        // Leaf nodes, and nodes already serialized, return Text unchanged.
        if (this.Children == null || this.Children.Count == 0)
        {
            return this.Text;
        }

        string firstSection = null;
        string secondSection = null;
        string thirdSection = null;
        // Counts the matched children; a child that passes both the check below and the first
        // check after it adds 3 by itself.
        int sectionWeight = 0;

        for (int index = 0; index < this.Children.Count; index++)
        {
            spr2320 child = (spr2320)this.Children[index];

            if (child.ujz.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
            {
                firstSection = ((ExpressionNode)nodes[child.uka]).Serialize(nodes);
                sectionWeight++;
            }

            if (child.ujz.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
            {
                firstSection = ((ExpressionNode)nodes[child.uka]).Serialize(nodes);
                sectionWeight += 2;
            }
            else if (child.ujz.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
            {
                secondSection = ((ExpressionNode)nodes[child.uka]).Serialize(nodes);
                sectionWeight++;
            }
            else if (child.ujz.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
            {
                thirdSection = ((ExpressionNode)nodes[child.uka]).Serialize(nodes);
                sectionWeight++;
            }
        }

        // Sections are joined with ';' in first, second, third order, and null sections are
        // skipped.
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        if (firstSection != null)
        {
            builder.Append(firstSection);
        }

        if (secondSection != null)
        {
            if (builder.Length != 0)
            {
                builder.Append(';');
            }

            builder.Append(secondSection);
        }

        if (thirdSection != null)
        {
            if (builder.Length != 0)
            {
                builder.Append(';');
            }

            builder.Append(thirdSection);
        }

        // Any non-empty result gets a trailing ';'; for example, sections "a" and "b" become
        // "a;b;".
        if (builder.Length != 0)
        {
            builder.Append(';');
        }

        // A weight of 3 or more appends '@' in place of the node's own text.
        if (sectionWeight >= 3)
        {
            builder.Append('@');
        }
        else
        {
            builder.Append(this.Text);
        }

        // Clearing Children makes later calls take the leaf path and return this cached string.
        this.Text = builder.ToString();
        this.Children = null;
        return this.Text;
    }
}
