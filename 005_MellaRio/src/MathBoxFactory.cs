/// <summary>
/// Creates the layout box for an equation node, choosing the LayoutBox subclass from the node
/// context's vmethod_34 kind and attaching it to the parent when one is given. Kinds const_0 and
/// const_1 get a plain box that inherits the parent's maxWidth; unlisted kinds also get a plain
/// box, but without that width.
/// </summary>
class MathBoxFactory
{
	internal static LayoutBox CreateBox(EquationNode node, LayoutBox parent)
	{
		LayoutBox box;
		switch (node.Context().vmethod_34())
		{
		case ElementKind.const_0:
		case ElementKind.const_1:
			box = new LayoutBox(node);
			if (parent != null)
			{
				box.SetMaxWidth(parent.GetMaxWidth());
			}
			break;
		case ElementKind.const_2:
			box = new FractionBox(node);
			break;
		case ElementKind.const_6:
			box = new GroupBox(node);
			break;
		case ElementKind.const_9:
			box = new RowLayout2(node);
			break;
		case ElementKind.const_10:
			box = new FractionLayout(node);
			break;
		case ElementKind.const_13:
			box = new InlineFractionLayout(node);
			break;
		case ElementKind.const_15:
			box = new BigOperatorLayout(node);
			break;
		case ElementKind.const_17:
			box = new LimitsLayout(node, true);
			break;
		case ElementKind.const_18:
			box = new LimitsLayout(node, false);
			break;
		case ElementKind.const_19:
			box = new TableLayout(node);
			break;
		case ElementKind.const_20:
			// Kind const_20 casts the parent to TableLayout, so it must be created under one.
			box = new MatrixRowLayout((TableLayout)parent, node);
			break;
		case ElementKind.const_21:
			box = new IntegralLayout(node);
			break;
		case ElementKind.const_23:
			box = new RadicalLayout(node);
			break;
		default:
			box = new LayoutBox(node);
			break;
		case ElementKind.const_26:
		case ElementKind.const_27:
		case ElementKind.const_28:
		case ElementKind.const_29:
			box = new ScriptPairLayout(node);
			break;
		}
		return Attach(parent, box);
	}

	private static LayoutBox Attach(LayoutBox parent, LayoutBox child)
	{
		if (parent != null)
		{
			parent.AddChild(child);
		}
		return child;
	}
}
