// GraphicsUtils stands in the code under a second name too, ErrorLogger, whose callers use these names for
// its members; they join GraphicsUtils here.
using System;
using System.Drawing;

namespace Spire.Presentation
{
    internal partial class GraphicsUtils
    {
        internal static void Log(Exception exception) { LogException(exception); }
        internal static void Handle(Exception exception) { LogException(exception); }
        internal static void aepy(Exception exception) { LogException(exception); }
        internal static void aeqe(Exception exception) { LogException(exception); }
        internal static void ᜀ(Exception exception) { LogException(exception); }
        internal static void ᜀ(byte[] data, byte value) { FillBytes(data, value); }
        internal static int Clamp(int value, int min, int max) { return ClampInt(value, min, max); }
        internal static float Clamp(float value, float min, float max) { return ClampFloat(value, min, max); }
        internal static double Clamp(double value, double min, double max) { return ClampDouble(value, min, max); }
        internal static Color ToColor(uint rgb) { return ColorFromRgb(rgb); }
    }
}
