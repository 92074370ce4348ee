// BlackWhiteMode: written from its callers (this fragment holds no definition of it). BlackWhiteModeConverter reads
// and writes the mode as the index of its name in a table of 11 hidden names, so a mode is its index. The callers
// name only None, the value a field holds until a mode is read (0), and write the mode only when it is not None.
// Which name of the table None stands for, and the other ten names, cannot be read from the callers.
namespace Spire.Presentation.Drawing
{
    public enum BlackWhiteMode
    {
        None = 0
    }
}
