/*
 * Resolves a FormatThreeD into plain bevel, extrusion, contour, camera, light-rig and material
 * values, which the getter properties expose. Apply overlays the source onto the current fields:
 * NaN sizes, null sub-objects and a None material are skipped so earlier values survive, while the
 * bevel color mode is always overwritten. Colors are resolved through GetColor with the given
 * slide and color context. The three-argument constructor runs the empty one and then Apply, and a
 * null format leaves every default in place.
 */
using System.Collections;

internal class ShapeThreeDFormat {

    #region Fields

    /// <summary>
    /// Stays 0 until Apply sees a non-NaN source width; the height and depth fields below follow
    /// the same rule.
    /// </summary>
    internal double BevelWidthSetting;
    internal double BevelHeightSetting;
    internal double ExtrusionDepthSetting;
    /// <summary>
    /// Stays default(Color) unless the source has a contour color format; the extrusion color
    /// follows the same rule.
    /// </summary>
    internal System.Drawing.Color ContourColorSetting;
    internal System.Drawing.Color ExtrusionColorSetting;
    internal Spire.Presentation.Drawing.BevelColorType BevelColorModeSetting;
    internal bool IsEnabledSetting;
    internal float TransparencySetting;
    /// <summary>
    /// None also acts as "not set": Apply never copies None, so it cannot clear a material set
    /// earlier.
    /// </summary>
    internal Spire.Presentation.PresetMaterialType MaterialPresetSetting = Spire.Presentation.PresetMaterialType.None;
    /// <summary>
    /// The top and bottom bevels are built with different constructor flags and are updated in
    /// place. References handed out by TopBevelStyle and BottomBevelStyle therefore see later Apply
    /// calls.
    /// </summary>
    internal Spire.Presentation.ShapeBevelStyle TopBevelSetting = new Spire.Presentation.ShapeBevelStyle(true);
    internal Spire.Presentation.ShapeBevelStyle BottomBevelSetting = new Spire.Presentation.ShapeBevelStyle(false);
    internal Spire.Presentation.Camera CameraSetting = new Spire.Presentation.Camera();
    internal Spire.Presentation.LightRig LightRigSetting = new Spire.Presentation.LightRig();
    internal Spire.Presentation.Drawing.Backdrop BackdropSetting = new Spire.Presentation.Drawing.Backdrop();

    #endregion

    #region Constructors

    internal ShapeThreeDFormat()
    {
    }

    internal ShapeThreeDFormat(Spire.Presentation.Drawing.FormatThreeD format, Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorContext context) : this()
    {
        Apply(format, slide, context);
    }

    #endregion

    #region Properties

    public double Width
    {
        get
        {
            return BevelWidthSetting;
        }
    }

    public double Height
    {
        get
        {
            return BevelHeightSetting;
        }
    }

    public double Depth
    {
        get
        {
            return ExtrusionDepthSetting;
        }
    }

    public Spire.Presentation.ShapeBevelStyle TopBevelStyle
    {
        get
        {
            return TopBevelSetting;
        }
    }

    public Spire.Presentation.ShapeBevelStyle BottomBevelStyle
    {
        get
        {
            return BottomBevelSetting;
        }
    }

    public System.Drawing.Color ContourColor
    {
        get
        {
            return ContourColorSetting;
        }
    }

    public System.Drawing.Color ExtrusionColor
    {
        get
        {
            return ExtrusionColorSetting;
        }
    }

    public Spire.Presentation.Drawing.BevelColorType BevelColorMode
    {
        get
        {
            return BevelColorModeSetting;
        }
    }

    public Spire.Presentation.Camera Camera
    {
        get
        {
            return CameraSetting;
        }
    }

    public Spire.Presentation.LightRig LightRig
    {
        get
        {
            return LightRigSetting;
        }
    }

    public Spire.Presentation.PresetMaterialType MaterialPreset
    {
        get
        {
            return MaterialPresetSetting;
        }
    }

    #endregion

    #region Methods

    internal void Apply(Spire.Presentation.Drawing.FormatThreeD format, Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorContext context)
    {
        if (format == null)
        {
            return;
        }
        if (!double.IsNaN(format.ShapeThreeD.BevelWidthValue))
        {
            BevelWidthSetting = format.ShapeThreeD.BevelWidthValue;
        }
        if (!double.IsNaN(format.ShapeThreeD.BevelHeightValue))
        {
            BevelHeightSetting = format.ShapeThreeD.BevelHeightValue;
        }
        if (!double.IsNaN(format.ShapeThreeD.ExtrusionDepthValue))
        {
            ExtrusionDepthSetting = format.ShapeThreeD.ExtrusionDepthValue;
        }
        if (format.ShapeThreeD.TopBevel != null)
        {
            // Bevel values are copied as they are, without the NaN filtering used for the plain
            // sizes above.
            TopBevelSetting.HeightValue = format.ShapeThreeD.TopBevel.HeightValue;
            TopBevelSetting.PresetValue = format.ShapeThreeD.TopBevel.PresetValue;
            TopBevelSetting.WidthValue = format.ShapeThreeD.TopBevel.WidthValue;
        }
        if (format.ShapeThreeD.BottomBevel != null)
        {
            BottomBevelSetting.HeightValue = format.ShapeThreeD.BottomBevel.HeightValue;
            BottomBevelSetting.PresetValue = format.ShapeThreeD.BottomBevel.PresetValue;
            BottomBevelSetting.WidthValue = format.ShapeThreeD.BottomBevel.WidthValue;
        }
        if (format.ShapeThreeD.ContourColorFormat != null)
        {
            ContourColorSetting = format.ShapeThreeD.ContourColorFormat.GetColor(slide, context);
        }
        if (format.ShapeThreeD.ExtrusionColorFormat != null)
        {
            ExtrusionColorSetting = format.ShapeThreeD.ExtrusionColorFormat.GetColor(slide, context);
        }
        // This assignment is unconditional, unlike its neighbours, so a second Apply always
        // replaces the mode.
        BevelColorModeSetting = format.ShapeThreeD.BevelColorModeValue;
        if (format.CameraData != null)
        {
            CameraSetting.PresetValue = format.CameraData.PresetValue;
            CameraSetting.FieldOfViewValue = format.CameraData.FieldOfViewValue;
            CameraSetting.ZoomValue = format.CameraData.ZoomValue;
            // Clearing first means a source with no rotation list leaves an empty list rather than
            // stale entries.
            CameraSetting.RotationValues.Clear();
            if (format.CameraData.RotationValues != null)
            {
                // SortedList.Clone makes a shallow copy, so adding or removing entries on the
                // source afterwards does not change this list, though reference values inside it
                // are shared.
                CameraSetting.RotationValues = (SortedList)format.CameraData.RotationValues.Clone();
            }
            CameraSetting.PerspectiveValue = format.CameraData.PerspectiveValue;
        }
        if (format.LightRigData != null)
        {
            // Light-rig values are copied without any null or range check.
            LightRigSetting.PresetValue = format.LightRigData.PresetValue;
            LightRigSetting.DirectionValue = format.LightRigData.DirectionValue;
            LightRigSetting.RotationValue = format.LightRigData.RotationValue;
        }
        if (format.ShapeThreeD.MaterialValue != Spire.Presentation.PresetMaterialType.None)
        {
            MaterialPresetSetting = format.ShapeThreeD.MaterialValue;
        }
    }

    #endregion
}
