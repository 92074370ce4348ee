/*
 * Partial helper class whose private constructor stops code outside the class from creating
 * instances.
 */
namespace Spire.Presentation {
    internal partial class SharedHelpers {
        private SharedHelpers() {
        }
    }
}
