/// <summary>
/// Writes the raster held in aprb to the stream apra in the format aprc, or hands it back as a
/// bitmap. When aprd.ju is set, EmfFactory.aprh first builds an EMF job over the raster's width and
/// height, and that job writes into a fresh MemoryStream held in apre. ScaleFromEmf then reads apre
/// back and redraws it as a new bitmap at aprd's DPI. When aprd.ju is not set, apqz's method runs
/// and the raster is used as it is. JPEG and TIFF output look up an encoder by MIME type and pass
/// one parameter to it. Other formats go through plain Bitmap.Save.
/// </summary>
internal class EmfRasterExporter : ExportBase
{
	/// <summary>
	/// A null settings argument is replaced by a default ConverterSetting, so every later read of
	/// aprd.ju can skip a null check.
	/// </summary>
	internal EmfRasterExporter(System.Drawing.Graphics graphics, System.Drawing.Bitmap rasterImage, System.Drawing.Imaging.ImageFormat rasterFormat, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings, System.IO.Stream rasterDataOutput, EmfProgress prolog)
		: base(graphics)
	{
		aprb = rasterImage;
		aprc = rasterFormat;
		if (settings == null)
		{
			aprd = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
		}
		else
		{
			aprd = settings;
		}
		apra = rasterDataOutput;
		// While apre is null, ScaleFromEmf returns its input unchanged.
		apre = null;
		apqz = prolog;
	}

	/// <summary>
	/// Returns without writing anything if the output stream or the raster is null. The finally
	/// block runs __n6b51d431df5d7f141cbececc even when the export throws.
	/// </summary>
	public override void __n4e07408562bedb8b60ce05c1()
	{
		MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting;
		EmfExportJob job;
		if (apra == null)
		{
			return;
		}
		if (aprb == null)
		{
			return;
		}
		try
		{
			if (aprd.ju)
			{
				// A new stream is made on each call; the EMF job writes the metafile here and
				// ScaleFromEmf later rewinds it and reads it.
				apre = new System.IO.MemoryStream();
				setting = null;
				job = EmfFactory.aprh(EmfFactory.aprf, aprb.Width, aprb.Height, System.Drawing.Imaging.ImageFormat.Emf, setting, apre, apqz);
				((EmfPageExporter)(object)job).avrs = true;
				job.__n4b227777d4dd1fc61c6f884f();
				SaveRaster(aprb, apra);
			}
			else
			{
				// aprd.ju is false on this path, so SaveRaster's call to ScaleFromEmf returns the
				// raster unchanged.
				apqz.__n6b86b273ff34fce19d6b804e();
				SaveRaster(aprb, apra);
			}
		}
		finally
		{
			__n6b51d431df5d7f141cbececc();
		}
	}

	/// <summary>
	/// Returns null for a null raster. On the non-EMF path it returns aprb itself, so the caller
	/// and the field share one object.
	/// </summary>
	public override System.Drawing.Bitmap __nd4735e3a265e16eee03f5971()
	{
		System.Drawing.Bitmap result;
		if (aprb == null)
		{
			return null;
		}
		try
		{
			MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting;
			EmfExportJob job;
			if (aprd.ju)
			{
				apre = new System.IO.MemoryStream();
				setting = null;
				job = EmfFactory.aprh(EmfFactory.aprf, aprb.Width, aprb.Height, System.Drawing.Imaging.ImageFormat.Emf, setting, apre, apqz);
				((EmfPageExporter)(object)job).avrs = true;
				job.__n4b227777d4dd1fc61c6f884f();
				result = ScaleFromEmf(aprb);
			}
			else
			{
				apqz.__n6b86b273ff34fce19d6b804e();
				result = aprb;
			}
		}
		finally
		{
			__n4fc82b26aecb47d2868c4efb();
		}
		return result;
	}

	/// <summary>
	/// Setting apqw to null after disposing it makes repeated calls do nothing.
	/// </summary>
	public override void __n6b86b273ff34fce19d6b804e()
	{
		if (apqw != null)
		{
			apqw.Dispose();
			apqw = null;
		}
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		if (aprb != null)
		{
			aprb.Dispose();
			aprb = null;
		}
		__n4fc82b26aecb47d2868c4efb();
	}

	/// <summary>
	/// JPEG and TIFF take their own encoder paths. Every other format is saved with aprc directly,
	/// and the scaled copy is disposed after writing.
	/// </summary>
	private void SaveRaster(System.Drawing.Bitmap image, System.IO.Stream output)
	{
		System.Drawing.Bitmap bitmap;
		if (aprc == System.Drawing.Imaging.ImageFormat.Jpeg)
		{
			SaveJpeg(image, output);
			return;
		}
		if (aprc == System.Drawing.Imaging.ImageFormat.Tiff)
		{
			SaveTiff(image, output);
			return;
		}
		bitmap = ScaleFromEmf(image);
		bitmap.Save(output, aprc);
		bitmap.Dispose();
	}

	private void SaveJpeg(System.Drawing.Bitmap image, System.IO.Stream output)
	{
		MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting = aprd;
		// Accepted quality runs from 0 to 100 inclusive; a value on either side throws the same
		// ArgumentOutOfRangeException.
		if (setting.JPEGQuality < 0)
		{
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\\u1be7\\u2970\\ucd3a\\ueb98\\ucf58\\uc81f\\uee49\\u8ed8\\u9e4e\\ub284\\u3718\\u5942\\u0c87\\u4c62\\uc311\\u3aaa\\u3dc6\\uf581\\ufe88\\u1ff5\\u06ba\\u50de\\ud45a\\u3951\\u01b7\\ucb40\\udbe8\\uc658\\udf26\\uc469\\ud025\\uf722\\u20bc\\u0f2a\\u276c\\ub626", 12));
		}
		if (setting.JPEGQuality <= 100)
		{
			// Casting to long selects the EncoderParameter overload that stores one long value.
			System.Drawing.Imaging.EncoderParameter val = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)setting.JPEGQuality);
			System.Drawing.Imaging.ImageCodecInfo imageCodecInfo = GetEncoderInfo(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\\u1be7\\u2970\\ucd3a\\ueb98\\ucf58\\uc81f\\uee49\\u8ed8\\u9e42\\ub284\\u3718\\u6131\\u2c60\\u4a81\\u7fae\\uc38a\\u055c\\u4eee\\ua97c\\u609d\\uef56\\uf9d4\\u0b01\\u50d3\\ueb23\\ufba2\\u5046\\uc971\\u8318\\u58f7\\u5533\\u2cbd\\uebe6\\ue828\\u6788\\u2600\\u31e3", 12));
			System.Drawing.Imaging.EncoderParameters val2 = new System.Drawing.Imaging.EncoderParameters(1);
			val2.Param[0] = val;
			System.Drawing.Bitmap bitmap = ScaleFromEmf(image);
			bitmap.Save(output, imageCodecInfo, val2);
			bitmap.Dispose();
			return;
		}
		throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\\u1be7\\u2970\\ucd3a\\ueb98\\ucf58\\uc81f\\uee49\\u8ed8\\u9e4e\\ub284\\u3718\\u5942\\u0c87\\u4c62\\uc311\\u3aaa\\u3dc6\\uf581\\ufe88\\u1ff5\\u06ba\\u50de\\ud45a\\u3951\\u01b7\\ucb40\\udbe8\\uc658\\udf26\\uc469\\ud025\\uf722\\u20bc\\u0f2a\\u276c\\ub626", 12));
	}

	private void SaveTiff(System.Drawing.Bitmap image, System.IO.Stream output)
	{
		// TIFF is always written with LZW compression as its single encoder parameter.
		System.Drawing.Imaging.ImageCodecInfo imageCodecInfo = GetEncoderInfo(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\\u1be7\\u2970\\ucd3a\\ueb98\\ucf58\\uc81f\\uee49\\u8ed8\\u9e42\\ub29c\\u3718\\u3139\\ufc1e\\ud6e3\\ua058\\uef50\\u2773\\uddaa\\u843b\\u7e9f\\uad50\\uff64\\u0acd\\u855a\\u85b6\\uc284\\u4de1\\u3920\\u6991\\u0ce5\\uf743\\u2bbf\\u9ed3\\u2a26", 0));
		System.Drawing.Imaging.Encoder compression = System.Drawing.Imaging.Encoder.Compression;
		System.Drawing.Imaging.EncoderValue encoderValue = System.Drawing.Imaging.EncoderValue.CompressionLZW;
		System.Drawing.Bitmap bitmap = ScaleFromEmf(image);
		System.Drawing.Imaging.EncoderParameters val = new System.Drawing.Imaging.EncoderParameters(1);
		System.Drawing.Imaging.EncoderParameter val2 = new System.Drawing.Imaging.EncoderParameter(compression, (long)(int)encoderValue);
		val.Param[0] = val2;
		bitmap.Save(output, imageCodecInfo, val);
		bitmap.Dispose();
	}

	/// <summary>
	/// Returns source when aprd.ju is unset or apre is null. Otherwise each side is the metafile
	/// size times the setting DPI over apqw's DPI, rounded by adding 0.5 and truncating. For
	/// example, 800 × 150 / 96 + 0.5 = 1250.5, which becomes 1250 pixels. In that case source is
	/// disposed and the caller owns the new bitmap.
	/// </summary>
	internal System.Drawing.Bitmap ScaleFromEmf(System.Drawing.Bitmap source)
	{
		MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting = aprd;
		System.IO.Stream stream = apre;
		if (setting.ju && stream != null)
		{
			stream.Seek(0L, System.IO.SeekOrigin.Begin);
			System.Drawing.Image emf = System.Drawing.Image.FromStream(stream);
			int num = (int)((float)emf.Width * setting.XDpi / apqw.DpiX + 0.5f);
			int num2 = (int)((float)emf.Height * setting.YDpi / apqw.DpiY + 0.5f);
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(num, num2, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			// Tags the bitmap with the target DPI, so saved files record the same resolution that
			// was used for sizing.
			bitmap.SetResolution((float)setting.XDpi, (float)setting.YDpi);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage((System.Drawing.Image)bitmap);
			try
			{
				graphics.DrawImage(emf, 0, 0, bitmap.Width, bitmap.Height);
			}
			finally
			{
				if (graphics != null)
				{
					((System.IDisposable)graphics).Dispose();
				}
			}
			// Closes apre after reading but leaves the field set.
			stream.Close();
			if (source != null)
			{
				source.Dispose();
			}
			return bitmap;
		}
		return source;
	}

	/// <summary>
	/// Scans the installed encoders in order and returns the first whose MimeType equals mimeType
	/// exactly, or null if none matches.
	/// </summary>
	private System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType)
	{
		System.Drawing.Imaging.ImageCodecInfo[] encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
		int num = 0;
		while (true)
		{
			if (num < encoders.Length)
			{
				if (encoders[num].MimeType == mimeType)
				{
					break;
				}
				num++;
				continue;
			}
			return null;
		}
		return encoders[num];
	}
}
