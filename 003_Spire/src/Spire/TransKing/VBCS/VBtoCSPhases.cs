/*
 * Phase numbers run from ERROR at zero to FINAL_CODE_GEN at six; START and LEXICAL share one, so
 * ToString may give either name.
 */
namespace Spire.TransKing.VBCS
{
    internal enum VBtoCSPhases
    {
        ERROR = 0,
        LEXICAL = 1,
        START = 1,
        SYNTACTIC = 2,
        SEMANTIC = 3,
        INTERMEDIATE_CODE_GEN = 4,
        OPTIMIZE = 5,
        FINAL_CODE_GEN = 6
    }
}
