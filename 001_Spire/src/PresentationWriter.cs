/*
 * Wraps a PartContext opened from a stream or file and saves it. Only the Odp format is accepted,
 * and every other format throws. A save records the target file's extension in packagePath, builds
 * a new Archive, marks an ElementTable over it as modified and writes the archive to the stream.
 * The path overloads create or overwrite the file and dispose it afterwards.
 */
using System;
using System.IO;

internal partial class PresentationWriter
{
	private const string OdpExtension = ".odp";

	private PartContext reader;

	private string packagePath;

	public PresentationWriter(Stream stream)
	{
		packagePath = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
		reader = new PartContext(stream);
	}

	public PresentationWriter(string path)
	{
		Stream stream = null;
		packagePath = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);
		try
		{
			// The file is opened read-only with shared reads, and the finally block closes it
			// after the PartContext is built, even if building it throws.
			stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			SetReader(new PartContext(stream));
		}
		finally
		{
			if (stream != null)
			{
				stream.Close();
			}
		}
	}

	internal void SetReader(PartContext context)
	{
		reader = context;
		// Besides storing the context, SetReader copies its zxj value into cwv.
		cwv = context.zxj;
	}

	public void Save(Stream stream, OutputFormat format)
	{
		Save(stream, format, null);
	}

	public void Save(string path, OutputFormat format)
	{
		using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
		{
			Save(stream, format, null);
		}
	}

	public void Save(string path, OutputFormat format, FillStyleBase style)
	{
		using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
		{
			Save(stream, format, style);
		}
	}

	public void Save(Stream stream, OutputFormat format, FillStyleBase style)
	{
		if (format == OutputFormat.Odp)
		{
			SaveAsPackage(stream);
			return;
		}
		// Any format other than Odp ends here with an exception.
		throw new XmlSerializationException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 15));
	}

	public void SaveAsPackage(Stream stream)
	{
		UpdatePackagePath(stream);
		using (Archive archive = new Archive())
		{
			MarkAsStreamed(new ElementTable(archive));
			archive.__n0b918943df0962bc7a1824c0(stream);
		}
	}

	internal void MarkAsStreamed(ElementTable table)
	{
		table.IsModified = true;
	}

	private void UpdatePackagePath(Stream stream)
	{
		// A stream that is not a FileStream leaves packagePath at its constructor value.
		FileStream fileStream = stream as FileStream;
		if (fileStream != null)
		{
			PackagePath2 = Path.GetExtension(fileStream.Name).ToLower();
		}
	}

	internal string PackagePath2
	{
		get
		{
			return packagePath;
		}
		set
		{
			string prefix = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
			// The setter makes sure the stored value begins with the prefix: a value that already
			// has it is kept as is, and any other value, such as "x", becomes the prefix followed
			// by "x".
			if (value.StartsWith(prefix))
			{
				packagePath = value;
				return;
			}
			packagePath = prefix + value;
		}
	}
}
