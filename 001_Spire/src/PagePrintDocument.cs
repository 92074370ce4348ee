/*
 * Prints either a shape host's pages or a presentation's slides as scaled bitmaps, one per printed
 * page. The constructor used sets isPresentation, and every later step uses it to pick the source.
 * OnBeginPrint sets the one-based currentPage and lastPage from the printer's range. Each
 * OnPrintPage call then fits the source size to the page, renders page currentPage, draws it and
 * moves to the next page until it passes lastPage.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using Spire.Presentation.Collections;

internal class PagePrintDocument : PrintDocument
{
	private readonly bool isPresentation;

	private readonly IShapeHost shapeHost;

	private readonly IPresentationHost presentationHost;

	private int currentPage;

	private int lastPage;

	public PagePrintDocument(IShapeHost host)
	{
		if (host == null)
		{
			throw new ArgumentNullException(TextLineFormatCollection.b("풧뚩النᝫ悭忯ἱ恳뿵쳷쏹濻᯽广", 13));
		}
		shapeHost = host;
		isPresentation = false;
	}

	public PagePrintDocument(IPresentationHost host)
	{
		if (host == null)
		{
			throw new ArgumentNullException(TextLineFormatCollection.b("풧뚩النᝫ悭忯ἱ恳뿵쳷쏹濻᯽广", 19));
		}
		presentationHost = host;
		isPresentation = true;
	}

	protected override void OnBeginPrint(PrintEventArgs args)
	{
		base.OnBeginPrint(args);
		switch (PrinterSettings.PrintRange)
		{
		case PrintRange.AllPages:
			currentPage = 1;
			lastPage = ((!isPresentation) ? shapeHost.swa().ᜃ() : presentationHost.vyw().Count);
			return;
		case PrintRange.SomePages:
			currentPage = PrinterSettings.FromPage;
			lastPage = PrinterSettings.ToPage;
			return;
		}
		// Selection, CurrentPage or any other range ends printing here with an exception.
		throw new InvalidOperationException(TextLineFormatCollection.b("装얩巩齫摭亯相䃱䏳䋵康䇹剻䣽奿䐱佳嗵孷䋹巻䏽娿䔱孳䧵孷䇹䧻䏽娿䔱", 6));
	}

	protected override void OnPrintPage(PrintPageEventArgs args)
	{
		base.OnPrintPage(args);
		Rectangle bounds = args.PageSettings.Bounds;
		// Bounds are in hundredths of an inch, so multiplying by the DPI and dividing by 100 gives
		// device dots: 850 at 600 DPI is 5100.
		float pageWidth = bounds.Width * args.PageSettings.PrinterResolution.X / 100f;
		float pageHeight = bounds.Height * args.PageSettings.PrinterResolution.Y / 100f;
		float width;
		float height;
		if (isPresentation)
		{
			width = presentationHost.ᜢ().Size.Width;
			height = presentationHost.ᜢ().Size.Height;
		}
		else
		{
			width = shapeHost.ᜟ().Width;
			height = shapeHost.ᜟ().Height;
		}
		float aspectRatio = width / height;
		// The smaller ratio marks the side that limits the fit: a 960×540 source on an 850×1100
		// page at 600 DPI gives 5.3 against 12.2, so width becomes 850 and height about 478.
		if (pageWidth / width < pageHeight / height)
		{
			width = args.PageSettings.Bounds.Width;
			height = width / aspectRatio;
		}
		else
		{
			height = args.PageSettings.Bounds.Height;
			width = height * aspectRatio;
		}
		RectangleF area = new RectangleF(0f, 0f, width - args.PageSettings.HardMarginX * 2.5f, height - args.PageSettings.HardMarginY * 2.5f);
		Image image;
		if (isPresentation)
		{
			// Pages are one-based, so the slide index is currentPage minus one.
			image = (presentationHost.vyw()[currentPage - 1] as PresentationSlide).RenderToBitmap(2f, 2f);
		}
		else
		{
			image = shapeHost.ᜀ(currentPage).ᜀ(2.0, 2.0);
		}
		args.Graphics.DrawImage(image, area);
		currentPage++;
		args.HasMorePages = currentPage <= lastPage;
	}

	protected override void OnQueryPageSettings(QueryPageSettingsEventArgs args)
	{
		base.OnQueryPageSettings(args);
	}
}
