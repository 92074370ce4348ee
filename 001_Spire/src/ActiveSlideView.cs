/*
 * Layout context over an ActiveSlide whose gmv returns the gms result as NodeChildren.
 */
using Spire.Presentation;
internal class ActiveSlideView : LayoutContext {
	internal ActiveSlideView(Spire.Presentation.ActiveSlide slide, SlideContext slideContext, LoadContext loadContext) : base(slide, slideContext, loadContext) {
	}
	[System.Runtime.CompilerServices.SpecialName]
	public NodeChildren gmv() {
		// Yields null, rather than throwing, when gms returns another type.
		return gms() as NodeChildren;
	}
}
