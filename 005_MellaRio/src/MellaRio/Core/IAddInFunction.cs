/*
 * An Excel application object exposing only a read-only function name.
 */
namespace MellaRio.Core
{
    public interface IAddInFunction : IExcelApplication
    {
        string Name { get; }
    }
}
