/*
 * Range checks for shape parameters, plus an assertion that only runs in debug builds.
 */
using System.Diagnostics;

using literal = Spire.Presentation.Collections.TextLineFormatCollection;

static partial class Guard
{
    /// <summary>
    /// Accepts 0 up to, but not including, 21600000, which is a full turn in 60000ths of a degree;
    /// 21600000 itself is rejected.
    /// </summary>
    public static bool IsValidAngle(double value)
    {
        if (value < 0)
        {
            return false;
        }

        if (value >= 21600000)
        {
            return false;
        }

        return true;
    }

    public static bool IsValidPercent(double value)
    {
        if (value < 0)
        {
            return false;
        }

        if (value > 100)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The Conditional attribute removes calls, and the evaluation of their arguments, from
    /// non-DEBUG builds, so this can only throw in a debug build.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            throw new PresentationException2(literal.GetString("", 15) + message);
        }
    }
}
