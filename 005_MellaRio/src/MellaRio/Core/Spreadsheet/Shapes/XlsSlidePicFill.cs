/*
 * Represents a picture or texture fill for a slide frame and keeps its fill options in an option
 * template record. The second constructor reads options from a supplied template, while the first
 * starts from a factory-created one without parsing. SetPicture packs the current image into a
 * texture option blob on a shape record. Serialize clones the template's records into an output
 * list, unless the parent format is automatic or the fill is hidden. Colours and the filled state
 * are taken from the parent slide frame format, and scaling is not supported.
 */
using System;

using System.Collections;

using System.Collections.Generic;


using System.Drawing;

using System.Drawing.Imaging;

using System.IO;


using System.Security.Cryptography;

using System.Text;

using MellaRio.Core.Parser.Biff_Records;

using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

using MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoOptions;

using MellaRio.Core.Parser.Biff_Records.X12;

using MellaRio.Core.Spreadsheet.Shapes;

using MellaRio.Core.Spreadsheet;

using MellaRio.Core.IO;

using MellaRio;

using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Shapes

{
	/// <summary>

	/// Summary description for XlsSlidePicFill.

	/// </summary>

	internal partial class XlsSlidePicFill : XlsShapeFill, IShapeFill, IGradient

	{

		#region Contructor



		internal XlsSlidePicFill( XlsApplication application, object parent )

			: base( application, parent )

		{

			// Gets an empty template from the factory, so no options are parsed for a new fill.
			fkl = (MsoSlideFillTemplate)MsoFactory.GetRecord(TBIFFRecord.ChartGelFrame);

			m_bIsShapeFill = false;

		}



		/// <summary>

		/// Constructs the instance.

		/// </summary>

		/// <param name="application">Application object.</param>

		/// <param name="parent">Parent object.</param>

		/// <param name="fillTemplate">FillTemplate data.</param>

		internal XlsSlidePicFill( XlsApplication application, object parent, MsoSlideFillTemplate fillTemplate)

			: base(application, parent)

		{

			if (fillTemplate == null)

				throw new ArgumentNullException("fillTemplate");



			fkl = fillTemplate;

			m_bIsShapeFill = false;



			// Parsing only after the template is assigned lets the fill type and picture be read
			// from existing options.
			ParseData();

		}



		#endregion



		#region ParseData
		/// <summary>
		/// Parses the FKL data.
		/// </summary>

		private void ParseData()
		{
			IList records = fkl.GetRecords();
			int count = records.Count;
			for (int i = 0; i < count; i++)
			{
				// Records that are not option entries are passed as null by the as-cast.
				ParseRecord(records[i] as MsofbtOPT.FOPTE);
			}
			MsofbtOPT.FOPTE pictureData = ParsePictureData;

			if (pictureData == null)
				return;

			// The flag picks between the picture and the user-defined texture path, depending on
			// the fill type that the option entries just set.
			ParsePictureOrUserDefinedTexture(m_fillType == Xls.ShapeFillType.Picture);
		}
		#endregion



		#region Serialization/Deserialization



		#region Serialize



		/// <summary>

		/// Serializes the fill records into the list.

		/// </summary>

		/// <param name="stiList">List that receives the records.</param>

		[CLSCompliant(false)]

		public void Serialize(IList<IRecordStorage> stiList)

		{

			// An automatic format or a hidden fill writes no records, so stiList stays unchanged.
			if ((Parent as XlsSlideFrameFormat).IsAutomaticFormat)

				return;



			if (!Visible)

				return;



			// Parse runs before GetRecords so that the helper and the clone see the current option
			// values.
			fkl.Parse();

			HelpObjSetForObjHeader help = new HelpObjSetForObjHeader(fkl.GetRecords());

			Additional(help);

			// A clone is written, so later edits to the fill do not change records already added
			// to stiList.
			MsoSlideFillTemplate template = (MsoSlideFillTemplate)fkl.Clone();

			IList<BiffRecordRaw> vmlSlideFillSerializers = template.GetAllRecords();

			int count = vmlSlideFillSerializers.Count;

			for (int i = 0; i < count; i++)

			{

				stiList.Add((IRecordStorage)vmlSlideFillSerializers[i]);

			}

		}



		#endregion



		#endregion



		#region Attributes



		#region ScaleX



		[CLSCompliant(false)]
		public override double ScaleX
		{
			get
			{
				// Scaling has no meaning for this fill, so both accessors throw.
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}



		#endregion



		#region ScaleY



		[CLSCompliant(false)]
		public override double ScaleY
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		#endregion
		#region ForeGroundColor



		[CLSCompliant(false)]
		public override MellaRio.OColor ForeGroundColor
		{
			get
			{
				return (Parent as XlsSlideFrameFormat).ForeGroundColorObject;
			}
		}

		#endregion



		#region BackGroundColor







		[CLSCompliant(false)]

		public override MellaRio.OColor BackGroundColor

		{

			get

			{

				return (Parent as XlsSlideFrameFormat).BackGroundColorObject;

			}

		}



		#endregion


		#region IsFilled



		[CLSCompliant(false)]
		public override bool IsFilled
		{
			get
			{
				// Any pattern other than None counts as filled.
				return (Parent as XlsSlideFrameFormat).Pattern != ExcelPatternType.None;
			}
			set
			{
				XlsSlideFrameFormat format = Parent as XlsSlideFrameFormat;
				// An explicit change always turns off automatic formatting.
				format.IsAutomaticFormat = false;

				if (!value)
				{
					format.Pattern = ExcelPatternType.None;
				}
				else if (format.Pattern == ExcelPatternType.None)
				{
					// Only a None pattern becomes Solid, so an existing pattern is kept when set
					// to true.
					format.Pattern = ExcelPatternType.Solid;
				}
			}
		}

		#endregion



		#endregion

		#region TransparencySetted

		#region private
		protected override void ChangeVisible()
		{
			if (Parent is XlsSlideFrameFormat)
			{
				if (!(Parent as XlsSlideFrameFormat).IsAutomaticFormat)
				{
					// Only makes the fill visible and never hides it.
					Visible = true;
				}
			}
		}
		#endregion

		#region SetPicture


		/// <summary>

		/// Sets the picture to FKL.

		/// </summary>

		/// <param name="pShape">The shape record.</param>

		/// <returns>This object.</returns>

		[CLSCompliant(false)]
		internal override ShapeRecord SetPicture(ShapeRecord pShape)
		{
			if (pShape == null)
				throw new ArgumentNullException("pShape");

			ChangeVisible();

			MemoryStream memoryStream = new MemoryStream();
			m_picture.Save( memoryStream, m_picture.RawFormat);
			byte[] bp = memoryStream.GetBuffer();
			// Layout: bytes 0–3 come from ss, 4–7 hold the length, 8 onward the hash, byte 24 is
			// 0xff, and the image starts at 25. For a 100-byte buffer, xx is 125 bytes and the
			// length field is 117.
			byte[] xx = new byte[bp.Length + 25];
			byte[] ss = new byte[] { 0xA0, 0x46, 0x1D, 0xF0 };
			try
			{
				byte[] md5 = new MD5CryptoServiceProvider().ComputeHash(memoryStream);

				md5.CopyTo(xx, 8);
			}
			catch (InvalidOperationException)
			{
				// If the MD5 provider throws InvalidOperationException, a MACTripleDES hash fills
				// the same slot.
				byte[] md5 = new MACTripleDES().ComputeHash(memoryStream);
				md5.CopyTo(xx, 8);
			}

			xx[24] = 0xff;

			bp.CopyTo(xx, 25);

			BitConverter.GetBytes(bp.Length + 17).CopyTo(xx, 4);

			ss.CopyTo(xx, 0);

			// Stores the blob as the PatternTexture option on the shape record.
			XlsShape.SetOptionValue(pShape, MsoOptions.PatternTexture, 0, xx, true);



			return pShape;
		}

		/// <summary>

		/// Serializes the transparency; nothing is written for this fill.

		/// </summary>

		/// <param name="pShape">The shape record.</param>

		/// <returns>The same shape record.</returns>

		[CLSCompliant(false)]
		internal override ShapeRecord SerializeTransparency(ShapeRecord pShape)
		{
			// No transparency data is written for this fill.
			return pShape;
		}

		/// <summary>
		/// Adds picture to BSE storage.
		/// </summary>
		/// <param name="picture"></param>
		/// <param name="fileName"></param>
		/// <returns></returns>
		protected override int SetPictureToBse(Image picture, string fileName)
		{
			// Nothing is stored and 0 is always returned.
			return 0;
		}
		#endregion



		#endregion

	}

}
