namespace Spire.Presentation.Drawing
{
    /// <summary>
    /// Represents an inner shadow effect.
    /// </summary>
    public class InnerShadowEffect : IEffectBuilder
    {
        private int _type;
        internal double m_blurRadius;
        internal float DirectionValue;
        private byte[] m_unknown7;
        private long m_offset;
        internal double m_distance;
        internal ColorFormat m_color = new ColorFormat((IActiveSlide)null, KnownColors.Black);
        
        public InnerShadowEffect()
        {
            
        }

        internal InnerShadowEffect(ElementNode node)
        {
            ReadFrom(node);
        }

        /// <summary>
        /// Reads the effect from the specified node.
        /// </summary>
        /// <param name="node">The node.</param>
        internal void ReadFrom(ElementNode node)
        {
            m_blurRadius = node.DoubleAttribute("", "", 0d);
            DirectionValue = node.ReadFloatAttribute("", "", 0f);
            m_distance = node.DoubleAttribute("", "", 0d);
            m_color.ReadFrom(node, true);
        }

        /// <summary>
        /// Writes the effect to the specified node.
        /// </summary>
        /// <param name="node">The node.</param>
        internal void WriteTo(ElementNode node)
        {
            node.DoubleAttribute("", "", m_blurRadius, 0d);
            node.WriteFloatAttribute("", "", DirectionValue, 0f);
            node.DoubleAttribute("", "", m_distance, 0d);
            m_color.WriteTo(node, null, false);
        }

        /// <summary>
        /// Gets the blur radius.
        /// </summary>
        /// <value>The blur radius.</value>
        public double BlurRadius
        {
            get { return m_blurRadius; }
            set { m_blurRadius = value; }
        }

        /// <summary>
        /// Gets the direction.
        /// </summary>
        /// <value>The direction.</value>
        public float Direction
        {
            get { return DirectionValue; }
            set { DirectionValue = value; }
        }

        /// <summary>
        /// Gets the distance.
        /// </summary>
        /// <value>The distance.</value>
        public double Distance
        {
            get { return m_distance; }
            set { m_distance = value; }
        }

        /// <summary>
        /// Gets the color format.
        /// </summary>
        /// <value>The color format.</value>
        public ColorFormat ColorFormat
        {
            get { return m_color; }
        }

        #region IEffectBuilder Members

        EffectNode IEffectBuilder.GetEffectNode(ActiveSlide slide, ColorFormat.ColorAdjuster styleColor)
        {
            return new InnerShadowNode(m_blurRadius, 
                DirectionValue, 
                m_distance, 
                m_color.GetProcessedColor(slide, styleColor));
        }
        #endregion
    }
}
