/*
 * Renders a record to a drawing group: a style built from the record's shape data becomes the
 * export context, and an export at the default resolution yields the canvas. The owner's settings
 * choose which of two helper pairs builds and applies that style.
 */
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class BitmapConverter
{
    internal static DrawingGroup ConvertToImageData(IExportContext A_0)
    {
        {
            int _v24569 = ExportRunner.DefaultResolution;
            // The direct cast throws InvalidCastException unless Run returns an EmfCanvas here.
            var _v21426 = (EmfCanvas)ExportRunner.Run(_v24569, 1, 1, ImageFormat.Bmp, null, null, A_0);
            return _v21426.GetCanvas();
        }
    }

    internal static DrawingGroup RenderToImageData(RecordBase A_0)
    {
        {
            var _v16427 = CreateExportContext(A_0);
            return ConvertToImageData(_v16427);
        }
    }

    static private IExportContext CreateExportContext(RecordBase A_0)
    {
        if (A_0.GetOwner().GetSettings().IsRecordStyleMode())
        {
            var _v15428 = RecordHelper.CreateStyleSource(A_0.GetShapeData());
            var _v9541 = new ShapeStyle(_v15428);
            RecordHelper.ApplyStyle(A_0, _v9541);
            return _v9541;
        }
        else
        {
            var _v17428 = CacheHelper.CreateStyleSource(A_0.GetShapeData());
            var _v20553 = new ShapeStyle2(_v17428);
            CacheHelper.ApplyStyle(A_0, _v20553);
            return _v20553;
        }
    }
}
