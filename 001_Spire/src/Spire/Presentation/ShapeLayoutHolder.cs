/*
 * Keeps a LabelStyle and an Angles built from one ChartData and exposes each in two ways: through
 * an internal read-write property and through a public read-only view typed as ILineFormat or
 * IFillBrush. The IPageSource member returns the ILineFormat view, so assigning Adjustments also
 * changes what that member and Geometry return.
 */
namespace Spire.Presentation
{
    internal class ShapeLayoutHolder : IPageSource
    {
        private Angles textFormats;

        private LabelStyle adjustments;

        /// <summary>
        /// Both objects are created before either is configured. Each then receives the result of
        /// chartData.ᜅ(false).ᜁ with a different literal: 55 for the Angles and 40 for the
        /// LabelStyle.
        /// </summary>
        internal ShapeLayoutHolder(ChartData chartData)
        {
            this.adjustments = new LabelStyle(chartData);
            this.textFormats = new Angles(chartData);
            this.textFormats.ᜁ(chartData.ᜅ(false).ᜁ(55));
            this.adjustments.ᜁ(chartData.ᜅ(false).ᜁ(40));
        }

        internal LabelStyle Adjustments
        {
            get
            {
                return this.adjustments;
            }
            set
            {
                this.adjustments = value;
            }
        }

        public ILineFormat Geometry
        {
            get
            {
                return this.adjustments;
            }
        }

        ILineFormat IPageSource.ᜀ()
        {
            return this.Geometry;
        }

        internal Angles TextFormats
        {
            get
            {
                return this.textFormats;
            }
            set
            {
                this.textFormats = value;
            }
        }

        public IFillBrush Style
        {
            get
            {
                return this.textFormats;
            }
        }
    }
}
