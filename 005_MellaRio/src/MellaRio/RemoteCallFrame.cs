/*
 * Subclass of PivotCacheFieldCollection that adds no members and only forwards its constructor
 * arguments.
 */
namespace MellaRio
{
    using System.Runtime.CompilerServices;

    internal class RemoteCallFrame : PivotCacheFieldCollection
    {
        /// <summary>
        /// The explicit cast throws InvalidCastException if the factory does not implement
        /// IWorkbookApplication.
        /// </summary>
        internal RemoteCallFrame(ExcelObjectFactory factory, object owner) : base((IWorkbookApplication) factory, owner)
        {
        }
    }
}
