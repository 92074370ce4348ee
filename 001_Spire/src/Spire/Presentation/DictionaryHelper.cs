/*
 * A static holder whose private constructor blocks instances; Apply accepts an IDictionary and
 * leaves it unchanged.
 */
using System.Collections;

namespace Spire.Presentation {
    internal class DictionaryHelper {
        public static void Apply(IDictionary dictionary) {
        }

        private DictionaryHelper() {
        }
    }
}
