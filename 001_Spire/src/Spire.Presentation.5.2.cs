internal sealed partial class SlideShapeConverter
{
	/// <summary>
	/// Scans the master slide's shapes in order and returns true at the first shape whose
	/// placeholder index equals index. Shapes with no placeholder are skipped, and an empty
	/// collection returns false.
	/// </summary>
	internal static bool ContainsPlaceholderIndex(uint index, MasterSlide slide)
	{
		System.Collections.IEnumerator enumerator = slide.Shapes.GetEnumerator();
		
		
		
		// The finally block disposes the enumerator on the early return as well as after a full
		// scan.
		try
		{
			while (enumerator.MoveNext())
			{
				Spire.Presentation.IShape
				    shape = (Spire.Presentation.IShape)enumerator.Current;
				
				if (shape.Placeholder != null && index == shape.Placeholder.Index)
				{
					return true;
				}
			}
		}
		finally
		{
			System.IDisposable
			    disposable = enumerator as System.IDisposable;
			
			
			
			if (disposable != null)
				disposable.Dispose();
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Runs the same scan as the master-slide overload, but over a layout slide's shapes.
	/// </summary>
	internal static bool ContainsPlaceholderIndex(uint index, LayoutSlide slide)
	{
		System.Collections.IEnumerator enumerator = slide.Shapes.GetEnumerator();
		
		
		
		try
		{
			while (enumerator.MoveNext())
			{
				Spire.Presentation.IShape
				    shape = (Spire.Presentation.IShape)enumerator.Current;
				
				if (shape.Placeholder != null && index == shape.Placeholder.Index)
				{
					return true;
				}
			}
		}
		finally
		{
			System.IDisposable
			    disposable = enumerator as System.IDisposable;
			
			
			
			if (disposable != null)
				disposable.Dispose();
		}
		
		return false;
	}
	internal class LoadState
	{
		internal PresentationDocument2 LayoutInfo;
		
		/// <summary>
		/// These dictionaries and the list below are created when the object is built, so callers
		/// can use them without a null check.
		/// </summary>
		public System.Collections.IDictionary ShapeMap = new System.Collections.Hashtable();
		public System.Collections.IDictionary TextMap = new System.Collections.Hashtable();
		
		internal System.Text.Encoding TextEncoding = System.Text.Encoding.Default;
		
		internal System.Collections.ArrayList PendingItems = new System.Collections.ArrayList();
		internal System.Collections.IDictionary ResourceMap = new System.Collections.Hashtable();
		
		/// <summary>
		/// Maps a uint slide index to its entry. Only RegisterSlide adds to it, and both getters
		/// read it.
		/// </summary>
		private System.Collections.IDictionary slideEntries = new System.Collections.Hashtable
		                    ();
		
		internal Brush2 MasterRef;
		
		internal Brush2 NotesMasterRef;
		
		internal DocumentProperties ThemeData;
		
		internal ErrorHandler Settings;
		
		internal GroupRecord
		    Style;
		
		internal System.Guid[] ColorSchemeIds;
		
		public Spire.Presentation.TextFont[] Fonts;
		
		internal PresentationPart FirstElements;
		
		
		internal PresentationPart LastElements;
		
		
		internal void RegisterSlide(uint index, Spire.Presentation.ActiveSlide.j
		    entry)
		{
			// Hashtable.Add throws ArgumentException for a key that is already present, so each
			// index can be registered only once.
			slideEntries.Add(index, entry);
		}
		
		
		/// <summary>
		/// An index that was never registered returns null, because the Hashtable indexer gives
		/// null for a missing key.
		/// </summary>
		internal Spire.Presentation.ActiveSlide.j GetSlideEntry(uint index)
		{
			return (Spire.Presentation.ActiveSlide.j)slideEntries[index];
		}
		
		
		internal Spire.Presentation.ActiveSlide GetSlide(uint index)
		{
			Spire.Presentation.ActiveSlide.j
			    entry = (Spire.Presentation.ActiveSlide.j)slideEntries[index];
			
			// Checking for a missing entry here keeps an unknown index from causing a null
			// dereference on the next line.
			if (entry == null)
				return null;
			return entry.bue;
		}
	}
}



/// <summary>
/// ApplyLayout must run before RenderElement, because RenderElement branches on the RenderState and
/// ElementId that ApplyLayout sets.
/// </summary>
internal class SlideFormatter
{
	internal RenderStage RenderState;
	
	internal Spire.Presentation.Drawing.EffectDag Effects;
	
	internal Spire.Presentation.Drawing.ColorFormat Color;
	
	internal uint ElementId;
	
	private static readonly System.String[] ElementNames;
	
	internal SlideFormatter(Spire.Presentation.IActiveSlide slide)
	{
		Effects = new Spire.Presentation.Drawing.EffectDag(slide);
		Color = new Spire.Presentation.Drawing.ColorFormat(slide);
	}
	
	
	
	internal void ApplyLayout(XmlElementNode element)
	{
		XmlElementNode
		    child = element.FindChild(ElementNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", 0));
		
		
		
		// These are reset first so that a call that finds no matching child does not keep state
		// from an earlier call.
		ElementId = 0;
		
		RenderState = RenderStage.None;
		
		// The branch depends on the child's local name. A name that matches neither comparison
		// leaves RenderState at None.
		if (child != null)
		{
			if (child.LocalName == Spire.Presentation.Collections.TextLineFormatCollection.b("", 1))
			{
				RenderState = RenderStage.Effect;
				
				Effects.bezk(child);
			}
			else
			{
				if (child.LocalName == Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
				{
					RenderState = RenderStage.Color;
					
					Color.bfad(child, false);
					
					// The value returned by child.dcl, with 0 passed as the last argument, is cast
					// to uint and kept for RenderElement.
					ElementId = (uint)child.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (long)0);
				}
			}
		}
	}
	
	
	
	internal void RenderElement(XmlElementNode element)
	{
		XmlElementNode
		    child;
		
		
		// In the None case nothing is written. In the Color and Effect cases, the node returned by
		// element.dcl is passed to the formatter that ApplyLayout filled.
		switch (RenderState)
		{
		
		case RenderStage.None:
		
		break;
		
		
		case RenderStage.Color:
		
		
		child = element.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), Spire.Presentation.Collections.TextLineFormatCollection.b("", 0));
		
		Color.bfaf(child, null, false);
		
		// The ElementId captured in ApplyLayout is written onto the same child node that Color has
		// just filled.
		child.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (long)ElementId);
		
		break;
		
		case RenderStage.Effect:
		
		
		Effects.bezl(element.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), Spire.Presentation.Collections.TextLineFormatCollection.b("", 0)));
		
		
		break;
		
		}
	}
	
	
	static SlideFormatter()
	{
		// These are the two local names that FindChild searches for in ApplyLayout.
		ElementNames = new System.String[] {
		    Spire.Presentation.Collections.TextLineFormatCollection.b("", 6),
		    Spire.Presentation.Collections.TextLineFormatCollection.b("", 5) };
	}
}
