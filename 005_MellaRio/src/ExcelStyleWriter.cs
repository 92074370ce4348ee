/*
 * Describes a one-operand formula element with priority 20, whose evaluation divides its single
 * input by 100.
 */
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
internal class ExcelStyleWriter : StyleDescriptorBase
{
    public override byte DefaultPriority()
    {
        return 20;
    }
    public override void AppendText(StringBuilder A_0, FormulaContext A_1)
    {
        int num = 2;
        A_0.Append(CellsColor.b("", num));
    }
    public override int OperandCount()
    {
        return 1;
    }
    public override Token CreateStyle()
    {
        return tne();
    }
    public override double Evaluate(double A_0)
    {
        // For example, 50 evaluates to 0.5, and 0 stays 0.
        return A_0 / 100.0;
    }
}
