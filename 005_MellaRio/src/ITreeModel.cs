/*
 * Tree contract that exposes a root, a child list, an owner and a method to add a child.
 */
using System.Collections.Generic;

internal interface ITreeModel
{
    // Methods
    TreeRoot GetRoot();
    IList<TreeNode> GetChildren();
    ItemOwner GetOwner();
    void AddChild(TreeNode node);
}
