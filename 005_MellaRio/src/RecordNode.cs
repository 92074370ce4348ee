using System.Collections;

/// <summary>
/// A node of the record tree; each node may have a parent and children.
/// </summary>
internal class RecordNode {
    #region Members

    private Workbook2 workbook;
    private string name;

    internal string Caption;

    /// <summary>
    /// Parent node.
    /// </summary>
    private RecordNode parent;

    /// <summary>
    /// Child nodes.
    /// </summary>
    private ArrayList children;

    /// <summary>
    /// The binary data.
    /// </summary>
    private byte[] data;

    internal int Count;

    private OperandKind2 kind = OperandKind2.Expression;
    #endregion

    internal RecordNode() {
    }

    internal RecordNode(Workbook2 workbook) {
        this.workbook = workbook;
    }

    #region Methods
    /// <summary>
    /// True when the first byte of the data is the marker value.
    /// </summary>
    internal bool IsMarked {
        get {
            return this.data != null && this.data[0] == 22;
        }
    }

    internal void AddChild(RecordNode child) {
        if (this.children == null) {
            this.children = new ArrayList();
        }
        this.children.Add(child);
        child.parent = this;
    }

    internal void AddGroup(RecordNode[][] group) {
        if (this.children == null) {
            this.children = new ArrayList();
        }
        this.children.Add(group);
    }
    #endregion

    #region Propertys
    /// <summary>
    /// Gets or sets the node name.
    /// </summary>
    internal string Name {
        get {
            return name;
        }
        set {
            name = value;
        }
    }

    // The parent node.
    internal RecordNode Parent {
        get {
            return parent;
        }
        set {
            parent = value;
        }
    }

    //
    // Child nodes.
    //
    internal ArrayList Children {
        get {
            return children;
        }
        set {
            children = value;
        }
    }

    //
    // Binary data.
    //
    internal byte[] Data {
        get {
            return data;
        }
        set {
            data = value;
        }
    }

    //
    // Get or set the kind.
    //
    internal OperandKind2 Kind {
        get {
            return kind;
        }
        set {
            kind = value;
        }
    }
    #endregion
}
