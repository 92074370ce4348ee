/*
 * Pairs CodeDom compiler results with the compiler's output as one string.
 */
using System.CodeDom.Compiler;

namespace Spire.TransKing.VBCS
{
    public interface ICompilerResult
    {
        CompilerResults CompilerResults { get; }
        string CompilerOutput { get; }
    }
}
