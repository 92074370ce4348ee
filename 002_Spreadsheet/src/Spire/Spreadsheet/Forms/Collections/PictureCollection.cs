using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;

namespace Spire.Spreadsheet.Forms.Collections
{
    /// <summary>
    /// Represents a collection of <see cref="T:MellaRio.Forms.CellPicture"/> object.
    /// </summary>
    public class PictureCollection : CellObjectCollection
    {
        internal PictureCollection(Worksheet2 sheet) : base(sheet)
        {
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.CellPicture"/> object with
        /// the specified cell column and row index.
        /// </summary>
        /// <param name="row">The row index of the cell one based.</param>
        /// <param name="col">The column index of the cell one based.</param>
        /// <returns>Interface object of type <see cref="T:MellaRio.Forms.CellPicture"/></returns>
        public ICellPicture this[int row, int col]
        {
            get
            {
                return (CellPictureObject)FindCell(row, col);
            }
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.CellPicture"/> object with the
        /// specified cell range name.
        /// </summary>
        /// <param name="rangeName">The cell range name.</param>
        /// <returns>Interface object of type <see cref="T:MellaRio.Forms.CellPicture"/>.</returns>
        public ICellPicture this[string rangeName]
        {
            get
            {
                int row;
                int col;
                CellReferenceConverter.ParseCellReference(rangeName, out row, out col);
                return this[row, col];
            }
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.CellPicture"/> object with
        /// the specified cell column and row index and loads the image from specified file.
        /// </summary>
        /// <param name="row">The row index of the cell one based.</param>
        /// <param name="col">The column index of the cell one based.</param>
        /// <param name="fileName">The string image file name.</param>
        public void AddPicture(int row, int col, string fileName)
        {
            CellPictureObject picture = this[row, col] as CellPictureObject;
            uint key = CellKey.Pack(row, col);
            if (cells.Contains(key))
                RemoveAt(row, col);
            picture = new CellPictureObject(owner, row, col, Image.FromFile(fileName), true);
			
            cells.Add(key, picture);
            owner.RefreshFormulaCalculationSync().Invalidate();
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.CellPicture"/> object with
        /// the specified cell column and row index and loads the image from specified image.
        /// </summary>
        /// <param name="row">The row index of the cell one based.</param>
        /// <param name="col">The column index of the cell one based.</param>
        /// <param name="image"><see cref="T:System.Drawing.Image"/></param>
        public void AddPicture(int row, int col, Image image)
        {
            CellPictureObject picture = this[row, col] as CellPictureObject;

            uint key = CellKey.Pack(row, col);
            if (cells.Contains(key))
                RemoveAt(row, col);
            picture = new CellPictureObject(owner, row, col, image, true);
            cells.Add(key, picture);
            owner.RefreshFormulaCalculationSync().Invalidate();
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.CellPicture"/> object with
        /// the specified cell column and row index and loads the image from specified image.
        /// </summary>
        /// <param name="row">The row index of the cell one based.</param>
        /// <param name="col">The column index of the cell one based.</param>
        /// <param name="stream"><see cref="T:System.IO.Stream"/></param>
        public void AddPicture(int row, int col, Stream stream)
        {
            CellPictureObject picture = this[row, col] as CellPictureObject;
            uint key = CellKey.Pack(row, col);
            if (cells.Contains(key))
                RemoveAt(row, col);
            picture = new CellPictureObject(owner, row, col, Image.FromStream(stream), true);
            cells.Add(key, picture);
            owner.RefreshFormulaCalculationSync().Invalidate();
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.CellPicture"/> object with
        /// the specified cell range name and loads the image from specified file.
        /// </summary>
        /// <param name="rangeName">The cell range name.</param>
        /// <param name="fileName">The string image file name.</param>
        public void Picture(string rangeName, string fileName)
        {
            int row;
            int col;
            CellReferenceConverter.ParseCellReference(rangeName, out row, out col);
            AddPicture(row, col, fileName);
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.CellPicture"/> object with
        /// the specified cell range name and loads the image from specified stream.
        /// </summary>
        /// <param name="rangeName">The cell range name.</param>
        /// <param name="stream"><see cref="T:System.IO.Stream"/></param>
        public void AddPicture(string rangeName, Stream stream)
        {
            int row;
            int col;
            CellReferenceConverter.ParseCellReference(rangeName, out row, out col);
            AddPicture(row, col, stream);
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.CellPicture"/> object with
        /// the specified cell range name and loads the image from specified image.
        /// </summary>
        /// <param name="rangeName">The cell range name.</param>
        /// <param name="image"><see cref="T:System.Drawing.Image"/></param>
        public void AddPicture(string rangeName, Image image)
        {
            int row;
            int col;
            CellReferenceConverter.ParseCellReference(rangeName, out row, out col);
            AddPicture(row, col, image);
        }

        internal void ReplacePictureFromFile(int row, int col, int width, int height, string fileName)
        {
            CellPictureObject picture = this[row, col] as CellPictureObject;

            uint key = CellKey.Pack(row, col);

            if (cells.Contains(key))               
                RemoveAt(row, col);

            picture = new CellPictureObject(owner, row, col, Image.FromFile(fileName), false);
            picture.SetWidth(width);
            picture.SetHeight(height);
            cells.Add(key, picture);
            owner.RefreshFormulaCalculationSync().Invalidate();
        }

        internal void ReplacePictureFromStream(int row, int col, int width, int height, Stream stream)
        {
            CellPictureObject picture = this[row, col] as CellPictureObject;
            uint key = CellKey.Pack(row, col);

            if (cells.Contains(key))
                RemoveAt(row, col);
            picture = new CellPictureObject(owner, row, col, Image.FromStream(stream), false);
            picture.SetWidth(width);
            picture.SetHeight(height);
            cells.Add(key, picture);
            owner.RefreshFormulaCalculationSync().Invalidate();
        }

        internal void ReplacePictureFromBytes(int row, int col, int width, int height, int offsetX, int offsetY, ImageFormat format, byte[] data, int imageWidth, int imageHeight)
        {
            CellPictureObject picture = this[row, col] as CellPictureObject;

            uint key = CellKey.Pack(row, col);

            if (cells.Contains(key))
                RemoveAt(row, col);

            picture = new CellPictureObject(owner, row, col, format, data);
            picture.SetWidth(width);
            picture.SetHeight(height);
            picture.SetOffsetX(offsetX);
            picture.SetOffsetY(offsetY);
            picture.imageWidth = imageWidth;
            picture.imageHeight = imageHeight;
            cells.Add(key, picture);
            owner.RefreshFormulaCalculationSync().Invalidate();
        }
    }
}
