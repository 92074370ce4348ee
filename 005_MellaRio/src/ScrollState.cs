/// <summary>
/// A check box's or option button's state as the shape converters hand it to the shape they draw (the painters
/// read it back by the same names); in the order of System.Windows.Forms.CheckState, Mixed standing for Indeterminate.
/// </summary>
internal enum ScrollState
{
	Unchecked,
	Checked,
	Mixed
}
