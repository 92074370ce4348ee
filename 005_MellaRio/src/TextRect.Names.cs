/// <summary>TextRect's corners under the names PresetShape5 reads them by.</summary>
internal partial struct TextRect
{
	internal System.Drawing.Point auvz { get { return Start; } }

	internal System.Drawing.Point auwa { get { return End; } }
}
