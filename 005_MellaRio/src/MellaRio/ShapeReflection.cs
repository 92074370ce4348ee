using System;
using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio
{
    /// <summary>
    /// Represents shape reflection effect.
    /// </summary>
    public class ShapeReflection : XlsObject, ICloneParent, IReflectionEffect
    {
        /// <summary>
        /// Values other than EffectFormat are ignored and the previous state stays. The reflection
        /// effect is taken from the format's own effect list, so the properties below write into
        /// that object directly.
        /// </summary>
        internal void Attach(object value)
        {
            if (value is EffectFormat)
            {
                this.reflectionData = value as EffectFormat;
                this.reflectionEffect = this.reflectionData.GetEffectList().GetReflection();
            }
        }
        internal EffectFormat reflectionData;
        private XlsWorkbook workbook;
        private ReflectionEffectData reflectionEffect;

        internal ShapeReflection(object parent) : base(parent)
        {
        }

        /// <summary>
        /// Implementation of Clone.
        /// </summary>
        /// <param name="parent">Parent.</param>
        /// <returns>Returns the cloned instance.</returns>
        public object Clone(object parent)
        {
            // A parent is required because the clone is attached to it.
            if (parent == null)
                throw new ArgumentNullException("parent");

            // MemberwiseClone shares references. reflectionData is cleared so the copy never
            // points at the source's format. If the source has no data, the clone keeps the
            // source's reflectionEffect reference.
            ShapeReflection reflection = (ShapeReflection)this.MemberwiseClone();
            reflection.SetParent(parent);
            reflection.reflectionData = null;

            if (this.reflectionData != null)
            {
                // A separate format with the same owner and kind is built and filled by CopyFrom.
                // The reflection is fetched from the copy afterwards, so edits to the clone do not
                // reach the source.
                reflection.reflectionData = new EffectFormat(reflection.workbook.bookData, this.reflectionData.owner, this.reflectionData.formatKind);
                reflection.reflectionData.CopyFrom(this.reflectionData);
                reflection.reflectionEffect = reflection.reflectionData.GetEffectList().GetReflection();
            }

            return reflection;
        }

        /// <summary>
        /// Gets or sets the blur radius.
        /// </summary>
        public int Blur
        {
            // Every property reads and writes reflectionEffect directly, so they throw until
            // Attach or Clone has set it.
            get { return this.reflectionEffect.blurRadius; }
            set { this.reflectionEffect.blurRadius = value; }
        }

        /// <summary>
        /// Gets or sets the direction.
        /// </summary>
        public double Direction
        {
            get { return this.reflectionEffect.direction; }
            set { this.reflectionEffect.direction = value; }
        }

        /// <summary>
        /// Gets or sets the distance of the reflection from the source object. Distance is measured in points. 
        /// </summary>
        public int Distance
        {
            // If the stored distance has a fraction, the cast drops it: 2.7 reads back as 2, and a
            // set followed by a get can differ.
            get { return (int)this.reflectionEffect.distance; }
            set { this.reflectionEffect.distance = value; }
        }

        /// <summary>
        /// Gets or sets the angle of the fade direction.
        /// </summary>
        public double FadeDirection
        {
            get { return this.reflectionEffect.fadeDirection; }
            set { this.reflectionEffect.fadeDirection = value; }
        }

        /// <summary>
        /// Gets or sets a flag that specifies whether the reflection rotates with the source object.
        /// </summary>
        public bool RotWithShape
        {
            get { return this.reflectionEffect.rotateWithShape; }
            set { this.reflectionEffect.rotateWithShape = value; }
        }

        /// <summary>
        /// Gets or sets the size of the reflection.
        /// </summary>
        public int Size
        {
            get { return this.reflectionEffect.size; }
            set { this.reflectionEffect.size = value; }
        }

        /// <summary>
        /// Gets or sets the transparency level of the reflection.
        /// </summary>
        public int Transparency
        {
            get { return this.reflectionEffect.transparency; }
            set { this.reflectionEffect.transparency = value; }
        }
    }
}
