/// <summary>
/// Holds a two-operand expression node with an operator code and a cell format, building its
/// operands either from a parsed binary node or from two given values. Each operand is converted
/// with the same context and format, and a null input leaves its slot null. Specialize and Resolve
/// return the node itself when a base-class flag equals 1; otherwise they build a copy with the
/// same operator and format, passing the index to each non-null operand.
/// </summary>
internal class BinaryOperation : ContainerNode {
    private byte opCode;
    private CellFormat8 format;

    public BinaryOperation(BinaryNode node, EvalContext context, CellFormat8 format) : base(context, BuildOperands(node.First(), node.Second(), context, format)) {
        this.format = format;
        opCode = node.__n535fa30d7e25dd8a49f15367();
    }

    public BinaryOperation(byte opCode, CellValue6 left, CellValue6 right, EvalContext context, CellFormat8 format) : base(context, BuildOperands(left, right, context, format)) {
        this.format = format;
        this.opCode = opCode;
    }

    private BinaryOperation(byte opCode, EvalContext context, BuildResult left, BuildResult right, CellFormat8 format) : base(context, new BuildResult[] { left, right }) {
        this.format = format;
        this.opCode = opCode;
    }

    /// <summary>
    /// Slot 0 is always the left operand and slot 1 the right, and Specialize and Resolve rely on
    /// that order; a null value leaves its slot null.
    /// </summary>
    private static BuildResult[] BuildOperands(CellValue6 left, CellValue6 right, EvalContext context, CellFormat8 format) {
        BuildResult[] operands = new BuildResult[2];
        if (left != null) {
            operands[0] = left.__n5feceb66ffc86f38d952786c(context, format);
        }
        if (right != null) {
            operands[1] = right.__n5feceb66ffc86f38d952786c(context, format);
        }
        return operands;
    }

    public override NodeKind3 Kind() {
        return NodeKind3.Binary;
    }

    public override BuildResult Specialize(int index) {
        if (gtu == 1) {
            return this;
        }
        // The private constructor takes already-built operands, so the copy's operands are not
        // built a second time.
        return new BinaryOperation(opCode, gtz, gua[0] == null ? null : gua[0].Specialize(index), gua[1] == null ? null : gua[1].Specialize(index), format);
    }

    public override BuildResult Resolve(int index) {
        if (gtv == 1) {
            return this;
        }
        return new BinaryOperation(opCode, gtz, gua[0] == null ? null : gua[0].Resolve(index), gua[1] == null ? null : gua[1].Resolve(index), format);
    }
}
