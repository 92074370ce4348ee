/*
 * Holds the settings for saving a document: format kind, an enabled flag, metadata, password,
 * font, compression, image and encryption switches, conformance level, security, title, creator
 * and linearization. Subclasses choose the format kind in their constructors. The text options and
 * security objects are created on first read. CopySettingsFrom carries only part of these settings
 * over to another options object.
 */
using LanvoDex;
using LanvoDex.Security;
using MellaRio;

internal class SaveOptions
{
	/// <summary>
	/// Set by subclass constructors or SetFormatKind.
	/// </summary>
	protected OpcodeKind2 formatKind;

	/// <summary>
	/// Starts as true; read and written by GetEnabled/SetEnabled and by the IsActive accessors of
	/// DefaultWriteOptions.
	/// </summary>
	internal bool Active = true;

	private TextSaveOptions textOptions;

	private bool includeMetadata;

	private string password;

	private bool embedFonts;

	private bool compress;

	private bool optimizeImages;

	private bool encryptContent;

	private PdfConformanceLevel conformanceLevel;

	private PdfSecurity security;

	internal string Title;

	internal string Creator;

	internal bool Linearize;

	internal SaveOptions()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public OpcodeKind2 GetFormatKind()
	{
		return formatKind;
	}

	internal void SetFormatKind(OpcodeKind2 value)
	{
		formatKind = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetEnabled()
	{
		return Active;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnabled(bool value)
	{
		Active = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal TextSaveOptions GetTextOptions()
	{
		// Created on first read, so this getter never returns null unless SetTextOptions stored
		// null, which is then replaced on the next read.
		if (textOptions == null)
		{
			textOptions = new TextSaveOptions();
		}
		return textOptions;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTextOptions(TextSaveOptions value)
	{
		textOptions = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIncludeMetadata()
	{
		return includeMetadata;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIncludeMetadata(bool value)
	{
		includeMetadata = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetPassword()
	{
		return password;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPassword(string value)
	{
		// Both null and "" clear the password, so a stored password is either null or non-empty.
		if (value != null && !(value == ""))
		{
			password = value;
		}
		else
		{
			password = null;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetEmbedFonts()
	{
		return embedFonts;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEmbedFonts(bool value)
	{
		embedFonts = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetCompress()
	{
		return compress;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCompress(bool value)
	{
		compress = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetOptimizeImages()
	{
		return optimizeImages;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOptimizeImages(bool value)
	{
		optimizeImages = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetEncryptContent()
	{
		return encryptContent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEncryptContent(bool value)
	{
		encryptContent = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfConformanceLevel GetConformanceLevel()
	{
		return conformanceLevel;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetConformanceLevel(PdfConformanceLevel value)
	{
		conformanceLevel = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfSecurity GetSecurity()
	{
		// Created on first read; there is no setter, so callers change the returned object itself.
		if (security == null)
		{
			security = new PdfSecurity();
		}
		return security;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetTitle()
	{
		return Title;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string value)
	{
		Title = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetCreator()
	{
		return Creator;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCreator(string value)
	{
		Creator = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetLinearize()
	{
		return Linearize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLinearize(bool value)
	{
		Linearize = value;
	}

	/// <summary>
	/// Copies only linearization, password, metadata, the enabled flag, creator and title; format
	/// kind, text options, fonts, compression, images, encryption, conformance and security keep
	/// this object's values. A null source changes nothing.
	/// </summary>
	internal void CopySettingsFrom(SaveOptions source)
	{
		if (source != null)
		{
			Linearize = source.Linearize;
			// Copies the field directly, skipping SetPassword, which is fine because the source
			// value is already null or non-empty.
			password = source.password;
			includeMetadata = source.includeMetadata;
			Active = source.Active;
			Creator = source.Creator;
			Title = source.Title;
		}
	}
}
