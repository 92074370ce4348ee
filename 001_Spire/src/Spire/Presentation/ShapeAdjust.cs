// ShapeAdjust: one adjust value (an "av" guide) of a shape's geometry: its name and its value, and whether it only
// holds the preset's default, so that a writer leaves it out. Written from its callers, which name the same
// name and flag under several names.
using System.Globalization;

namespace Spire.Presentation
{
    internal class ShapeAdjust
    {
        private string name;
        private long rawValue;
        private bool isDefault;

        /// <summary>A preset's adjust with its default value.</summary>
        internal ShapeAdjust(string name, long value)
        {
            this.name = name;
            rawValue = value;
            isDefault = true;
        }

        /// <summary>An adjust read from a file: the formula text ends with the value ("val 25000").</summary>
        internal ShapeAdjust(string name, string formula)
        {
            this.name = name;
            string text = (formula ?? "").Trim();
            int space = text.LastIndexOf(' ');
            long.TryParse(space >= 0 ? text.Substring(space + 1) : text, NumberStyles.Integer, CultureInfo.InvariantCulture, out rawValue);
        }

        internal ShapeAdjust(ShapeAdjust source)
        {
            name = source.name;
            rawValue = source.rawValue;
            isDefault = source.isDefault;
        }

        internal string Name { get { return name; } set { name = value; } }
        internal string AdjustName { get { return name; } }
        internal string GuideName { get { return name; } }
        internal string InternalName { get { return name; } }
        internal string ReferenceName { get { return name; } }
        internal string acgc { get { return name; } set { name = value; } }
        internal string afdj { get { return name; } }
        internal string afhm { get { return name; } }
        internal string bzl { get { return name; } }
        internal string bzr { get { return name; } }

        /// <summary>The value; setting it makes the adjust one that is written.</summary>
        internal long RawValue
        {
            get { return rawValue; }
            set { rawValue = value; isDefault = false; }
        }

        internal float Value
        {
            get { return rawValue; }
            set { RawValue = (long)value; }
        }

        /// <summary>True while the adjust holds the preset's default and is left out when written.</summary>
        internal bool IsDefault { get { return isDefault; } set { isDefault = value; } }
        internal bool IsExcluded { get { return isDefault; } set { isDefault = value; } }
        internal bool acgg { get { return isDefault; } set { isDefault = value; } }
        internal bool bzs { get { return isDefault; } set { isDefault = value; } }
        internal bool bzx { get { return isDefault; } set { isDefault = value; } }
        internal bool ᜂ { get { return isDefault; } set { isDefault = value; } }
    }
}
