/*
 * An empty internal class with a parameterless public constructor and no state.
 */
using System.CodeDom;
using System.Runtime.CompilerServices;

namespace VBTrans.SearchType
{
    internal class SearchForCodeCompileUnit
    {
        public SearchForCodeCompileUnit()
        {
        }
    }
}
