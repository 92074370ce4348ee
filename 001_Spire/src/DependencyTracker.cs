/*
 * Builds a Document and a Renderer from one RenderOptions; both accessors return null until
 * Initialize has run.
 */
using System.Runtime.CompilerServices;

internal sealed class DependencyTracker
{
	private Document document;

	private Renderer renderer;

	private RenderOptions options;

	[SpecialName]
	public Document Document()
	{
		return this.document;
	}

	[SpecialName]
	internal Renderer Renderer()
	{
		return this.renderer;
	}

	public DependencyTracker(RenderOptions options)
	{
		this.options = options;
	}

	public void Initialize(CellPair pair)
	{
		Config config = this.options.GetConfig();
		Metadata metadata = this.options.GetMetadata();
		LayoutPreparer preparer = new LayoutPreparer(this.options);
		preparer.Prepare(pair);
		this.document = new Document(config, this.options.GetSettings(), metadata);
		this.renderer = new Renderer(this.options);
		// Rendering starts inside Initialize, after the pair is prepared and the Document is
		// built.
		this.Renderer().Run();
	}
}
