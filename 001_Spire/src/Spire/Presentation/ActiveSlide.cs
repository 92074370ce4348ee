namespace Spire.Presentation
{
    /// <summary>
    /// The base of the document's slides (slide, layout, master, notes master), written from its callers.
    /// Its subclasses in the fragment come from several versions of the code and override the load, save,
    /// theme and color-map steps with parameter and return types that the fragment does not hold
    /// (LoadContext, SaveContext, Theme, ...); those steps are not declared here yet. Its presentation (Parent)
    /// is the PresentationContext its subclasses' constructors hand to the base.
    /// Callers that only pass a slide along (the picture effects) need no more than the type.
    /// </summary>
    public abstract partial class ActiveSlide
    {
        private uint slideId;
        private readonly PresentationContext parent;

        internal ActiveSlide()
        {
        }

        internal ActiveSlide(PresentationContext parent)
        {
            this.parent = parent;
        }

        /// <summary>The presentation the slide belongs to.</summary>
        internal PresentationContext Parent
        {
            get { return parent; }
        }

        /// <summary>The slide's unique id in the presentation (the id of its sldId / sldLayoutId entry).</summary>
        public uint SlideID
        {
            get { return slideId; }
        }

        /// <summary>The slide's name.</summary>
        public string Name { get; set; }

        internal void SetSlideUniqueID(uint id)
        {
            slideId = id;
        }
    }
}
