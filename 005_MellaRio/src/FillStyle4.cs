/*
 * Holds a fill colour and opacity through getter and setter methods that share a name, and decides
 * whether two fills would look the same.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class FillStyle4
    {
        private Color tint;
        public Color Tint()
        {
            return tint;
        }
        public void Tint(Color A_0)
        {
            tint = A_0;
        }
        private float opacity;
        public float Opacity()
        {
            return opacity;
        }
        public void Opacity(float A_0)
        {
            opacity = A_0;
        }

        /// <summary>
        /// Compares opacity exactly, then the alpha, red, green and blue channels one by one. Two
        /// colours with equal ARGB values therefore match even when one is a named colour, which
        /// Color.Equals would treat as different.
        /// </summary>
        internal bool SameAppearance(FillStyle4 A_0)
        {
            if (Opacity() != A_0.Opacity())
            {
                return false;
            }
            if (Tint().A != A_0.Tint().A)
            {
                return false;
            }
            if (Tint().R != A_0.Tint().R)
            {
                return false;
            }
            if (Tint().G != A_0.Tint().G)
            {
                return false;
            }
            return Tint().B == A_0.Tint().B;
        }
    }
