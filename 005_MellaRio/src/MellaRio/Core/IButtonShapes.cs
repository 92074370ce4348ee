/*
 * Button shapes looked up by index or by name, where AddButton creates one from a row, column,
 * height and width.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core
{
    public interface IButtonShapes
    {
        int Count { get; }

        IButtonShape this[int index] { get; }

        IButtonShape this[string name] { get; }

        IButtonShape AddButton(int rowNumber, int column, int height, int width);
    }
}
