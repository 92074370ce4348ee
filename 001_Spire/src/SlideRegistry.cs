/*
 * Maps names to slides in a Hashtable. Null or empty names are skipped, a repeated name overwrites
 * the earlier slide, and Find gives null for an unknown name.
 */
using System.Collections;

#pragma warning disable 1591

internal class SlideRegistry
	{
		public void Register(string A_0, Spire.Presentation.IActiveSlide A_1)
		{
            
			if (A_0 != null && A_0 != "")
				slides[A_0] = A_1;
		}

		public Spire.Presentation.IActiveSlide Find(string A_0)
		{
			return (Spire.Presentation.IActiveSlide) slides[A_0];
		}

		private Hashtable slides = new Hashtable();
	}
