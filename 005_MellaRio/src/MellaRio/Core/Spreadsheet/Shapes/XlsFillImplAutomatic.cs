using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Shapes;
using System.IO;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    /// <summary>
    /// Represents fill formatting for automatically formatted shapes.
    /// </summary>
    class XlsFillImplAutomatic : XlsShapeFill, IShapeFill, IGradient
    {
        /// <summary>
        /// Creates a new instance of the XlsFillImplAutomatic class.
        /// </summary>
        /// <param name="application"><see cref="MellaRio.Core.Application"/></param>
        /// <param name="owner">Owner of the object.</param>
        internal XlsFillImplAutomatic(Application application, object owner)
            : base(application, owner)
        {
            fkt = (XlsMsoDrawing)BiffRecordFactory.GetRecord(TBIFFRecord.ChartGelFrame);
            m_bIsShapeFill = false;
        }


        /// <summary>
        /// Creates a new instance of the XlsFillImplAutomatic class.
        /// </summary>
        /// <param name="application"><see cref="MellaRio.Core.Application"/></param>
        /// <param name="owner">Owner of the object.</param>
        /// <param name="fkt">MsoDrawing.</param>
        internal XlsFillImplAutomatic(Application application, object owner, XlsMsoDrawing fkt)
            : base(application, owner)
        {
            if (fkt == null)
                throw new ArgumentNullException("fkt");

            this.fkt = fkt;

            m_bIsShapeFill = false;

            ParseFill();
        }


        private void ParseFill()
        {
            IList items = fkt.Items;
            for (int i = 0, len = items.Count; i < len; i++)
            {
                ParseOption(items[i] as XlsMsoDrawing.Group);
            }

            XlsMsoDrawing.Group pictureData = ParsePictureData;
            if (pictureData == null)
                return;

            ParsePictureOrUserDefinedTexture(m_fillType == MellaRio.ShapeFillType.Picture);
        }

        /// <summary>
        /// Serializes fill records into the list.
        /// </summary>
        /// <param name="records">List to add records to.</param>
        [CLSCompliant(false)]
        public void Serialize(IList<IRecordStorage> records)
        {
            if ((Parent as XlsInteriorImpl).IsAutomaticFormat)
                return;

            if (Visible)
            {
                fkt.AddAutomatic();
                XlsMsoOptionCollection options = new XlsMsoOptionCollection(fkt.Items);
                SerializeFillOptions(options);

                IList<BiffRecordRaw> list = ((XlsMsoDrawing)fkt.Clone()).Records;
                for (int i = 0, len = list.Count; i < len; i ++ )
                {
                    records.Add(list[i]);
                }
            }
        }


        #region Overrides of XlsShapeFill

        /// <summary>
        /// Gets or sets first rotation color. 
        /// </summary>
        public override double FirstColor
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets or sets second rotation color.
        /// </summary>
        public override double SecondColor
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override MellaRio.OColor ForeGroundColorObject
        {
            get { return (Parent as XlsInteriorImpl).ForeGroundColorObject; }
        }
        public override MellaRio.OColor BackGroundColorObject
        {
            get { return (Parent as XlsInteriorImpl).BackGroundColorObject; }
        }

        /// <summary>
        /// Indicates if fill visible.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return (Parent as XlsInteriorImpl).Pattern != ExcelPatternType.None;
            }
            set
            {
                XlsInteriorImpl interior = Parent as XlsInteriorImpl;
                interior.IsAutomaticFormat = false;

                if (!value)
                {
                    interior.Pattern = ExcelPatternType.None;
                }
                else if (interior.Pattern == ExcelPatternType.None)
                {
                    interior.Pattern = ExcelPatternType.Solid;
                }
            }
        }

        /// <summary>
        /// Sets picture for this fill.
        /// </summary>
        /// <param name="options">Options to add the picture to.</param>
        /// <returns>Returns serialized picture information.</returns>
        [CLSCompliant(false)]
        internal override XlsMsoOptions SetPicture(XlsMsoOptions options)
        {
            if (options == null)
                throw new ArgumentNullException("image");

            MemoryStream _stream = new MemoryStream();
            m_picture.Save(_stream, m_picture.RawFormat);
            byte[] data = _stream.GetBuffer();
            byte[] result = new byte[data.Length + 25];
            byte[] header = new byte[] { 0xA0, 0x46, 0x1D, 0xF0 };

            int len = data.Length;
            try
            {
                byte[] tempArr = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(_stream);
                tempArr.CopyTo(result, 8);
            }
            catch (System.InvalidOperationException)
            {
                byte[] tempArr = new System.Security.Cryptography.MACTripleDES().ComputeHash(_stream);
                tempArr.CopyTo(result, 8);
            }

            result[24] = 0xFF;
            data.CopyTo(result, 25);
            BitConverter.GetBytes(len + 17).CopyTo(result, 4);
            header.CopyTo(result, 0);

            XlsShape.SerializeOption(options, MsoOptions.PatternTexture, 0, result, true);

            return options;
        }

        /// <summary>
        /// Sets picture to BSE.
        /// </summary>
        /// <param name="image">Image to set.</param>
        /// <param name="name">Name of the image.</param>
        /// <returns>Returns picture index.</returns>
        protected override int SetPictureToBse(Image image, string name)
        {
            return 0;
        }

        /// <summary>
        /// Serializes transparency.
        /// </summary>
        /// <param name="options">Options to serialize.</param>
        /// <returns>Returns serialized options.</returns>
        [CLSCompliant(false)]
        internal override XlsMsoOptions SerializeTransparency(XlsMsoOptions options)
        {
            return options;
        }

        /// <summary>
        /// Changes Visible property of interior.
        /// </summary>
        protected override void ChangeVisible()
        {
            if (!(Parent as XlsInteriorImpl).IsAutomaticFormat)
            {
                if (!(Parent is XlsChartFrameFormat))
                {
                    return;
                }
            }

            Visible = true;
        }


        #endregion
    }
}
