/*
 * Holds a CellReference4 given at construction, along with an integer flag that starts at zero.
 */
namespace MellaRio
{
    internal class ContextWrapper
    {
        internal CellReference4 context;
        internal int flag;

        internal ContextWrapper(CellReference4 reference)
        {
            context = reference;
        }
    }
}
