/*
 * Holds one gradient stop's visibility flag and position, and Clone copies both values into a new
 * instance. Visible defaults to true and position to zero.
 */
using System;
using System.Xml.Serialization;

namespace Spire.Presentation.Collections
{
    internal sealed class GradientStopData : CloneableItem
    {
        private bool visible = true;
        private double position;

        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
            }
        }

        public double Position
        {
            get
            {
                return position;
            }
            set
            {
                // Only negative values are rejected, so zero is a valid position and the stored
                // position never drops below zero.
                if (value < 0.0)
                {
                    throw new ArgumentOutOfRangeException(GradientStopDataCollection.b("", 18));
                }
                position = value;
            }
        }

        public override CloneableItem Clone()
        {
            GradientStopData gradientStopData = new GradientStopData();
            // Fields are copied directly instead of through the properties, so the position check
            // is skipped; the source value already passed it.
            gradientStopData.visible = visible;
            gradientStopData.position = position;
            return gradientStopData;
        }
    }
}
