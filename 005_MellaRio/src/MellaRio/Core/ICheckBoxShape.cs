/*
 * Adds a check state to the text box shape contract.
 */
namespace MellaRio.Core
{
    public interface ICheckBoxShape : ITextBoxShape
    {
        CheckState CheckState { get; set; }
    }
}
