/*
 * Pairs a CellKind owner with a string label, both set once by the constructor and held as plain
 * fields after that.
 */
using System.Xml.Serialization;
using Spire.Presentation.Packaging;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class LabeledOwner
{
	internal LabeledOwner(CellKind A_0, string A_1)
	{
		this.owner = A_0;
		this.label = A_1;
	}
	// Fields
	internal string label;
	internal CellKind owner;
}
