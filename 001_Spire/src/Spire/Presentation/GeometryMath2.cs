// GeometryMath2: the guide formula operators of the preset shapes (the same seventeen that FormulaTerm evaluates),
// as functions the shape classes call; angles in 60,000ths of a degree. Written from its callers, under the names
// they use. GeometryFormulas is the same class under another name (see GlobalUsings.cs). GuideCollection (and
// GuideBuilder) holds a shape's adjust values by name, which a shape class fills with its defaults.
using System;
using System.Collections.Generic;

namespace Spire.Presentation
{
    internal static class GeometryMath2
    {
        private const double RadiansPerUnit = Math.PI / 180d / 60000d;

        internal static double MulDiv(double x, double y, double z) { return x * y / z; }
        internal static double MultiplyDivide(double x, double y, double z) { return x * y / z; }
        internal static double AddSub(double x, double y, double z) { return x + y - z; }
        internal static double AddSubtract(double x, double y, double z) { return x + y - z; }
        internal static double PlusMinus(double x, double y, double z) { return x + y - z; }
        internal static double AddDiv(double x, double y, double z) { return (x + y) / z; }
        internal static double AddDivide(double x, double y, double z) { return (x + y) / z; }
        internal static double IfElse(double x, double y, double z) { return x > 0d ? y : z; }
        internal static double Condition(double x, double y, double z) { return x > 0d ? y : z; }
        internal static double Pin(double x, double y, double z) { return y < x ? x : (y > z ? z : y); }
        internal static double Mod(double x, double y, double z) { return Math.Sqrt(x * x + y * y + z * z); }
        internal static double Sin(double x, double angle) { return x * Math.Sin(angle * RadiansPerUnit); }
        internal static double Sine(double x, double angle) { return x * Math.Sin(angle * RadiansPerUnit); }
        internal static double Cos(double x, double angle) { return x * Math.Cos(angle * RadiansPerUnit); }
        internal static double Cosine(double x, double angle) { return x * Math.Cos(angle * RadiansPerUnit); }
        internal static double ArcTan(double x, double y) { return Math.Atan2(y, x) / RadiansPerUnit; }
        internal static double ArcTan2(double x, double y) { return Math.Atan2(y, x) / RadiansPerUnit; }
        internal static double Cat2(double x, double y, double z) { return x * Math.Cos(Math.Atan2(z, y)); }
        internal static double Sat2(double x, double y, double z) { return x * Math.Sin(Math.Atan2(z, y)); }
        internal static double SinAtan2(double x, double y, double z) { return x * Math.Sin(Math.Atan2(z, y)); }

        // The operators under the obfuscated names the ShapeBase3 presets call (each read from its uses there).
        internal static double ᜅ(double x, double y, double z) { return AddSub(x, y, z); }
        internal static double ᜆ(double x, double y, double z) { return MulDiv(x, y, z); }
        internal static double ᜇ(double x, double y, double z) { return Pin(x, y, z); }
        internal static double ᜄ(double x, double y, double z) { return AddDiv(x, y, z); }
        internal static double ᜁ(double x, double angle) { return Sin(x, angle); }
        internal static double ᜁ(double x, double y, double z) { return Mod(x, y, z); }
        internal static double ᜂ(double x, double angle) { return Cos(x, angle); }
        internal static double ᜃ(double x, double y) { return ArcTan(x, y); }
        internal static double ᜃ(double x, double y, double z) { return IfElse(x, y, z); }
        internal static double ᜂ(double x, double y, double z) { return Cat2(x, y, z); }
        internal static double ᜀ(double x, double y, double z) { return Sat2(x, y, z); }

        // The same operators under the names the PresetGeometry presets call (each read from its uses there).
        internal static double enl(double x, double y, double z) { return Pin(x, y, z); }
        internal static double enm(double x, double y, double z) { return MulDiv(x, y, z); }
        internal static double enn(double x, double y, double z) { return AddSub(x, y, z); }
        internal static double eno(double x, double y, double z) { return AddDiv(x, y, z); }
        internal static double enp(double x, double y) { return ArcTan(x, y); }
        internal static double enp(double x, double y, double z) { return IfElse(x, y, z); }
        internal static double enq(double x, double angle) { return Cos(x, angle); }
        internal static double enq(double x, double y, double z) { return Cat2(x, y, z); }
        internal static double enr(double x, double angle) { return Sin(x, angle); }

        internal class GuideCollection
        {
            private readonly Dictionary<string, double> values = new Dictionary<string, double>();

            internal void Add(string name, double value) { values[name] = value; }
            internal void Set(string name, double value) { values[name] = value; }
            internal void SetValue(string name, double value) { values[name] = value; }
            internal void ᜀ(string name, double value) { values[name] = value; }

            // An adjust value by its name: the preset's default unless the shape sets it; 0 for a name never set.
            internal double ᜀ(string name) { double value; return values.TryGetValue(name, out value) ? value : 0d; }
            internal double GetValue(string name) { return ᜀ(name); }
            internal double Value(string name) { return ᜀ(name); }
            internal double Get(string name) { return ᜀ(name); }
            internal double __n5feceb66ffc86f38d952786c(string name) { return ᜀ(name); }
        }

        internal class GuideBuilder : GuideCollection
        {
            internal void AddAdjust(string name, double value) { Add(name, value); }
            internal void __n5feceb66ffc86f38d952786c(string name, double value) { Add(name, value); }
        }
    }
}
