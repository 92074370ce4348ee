/*
 * Stores eleven 3-D formatting values (depth, shadow, glow, reflection, soft edge, two bevel
 * pairs, material and light rig) behind IThreeDFormat getters and setters whose names differ from
 * the values they set. The constructor gives nine of them fixed starting values. MatchesSettings
 * compares two instances field by field, and Clone copies each value into a fresh instance through
 * the setters.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class StyleSettings : ICloneable, IThreeDFormat
{
    private double depth;

    private SortField shadow;

    private GlowKind glow;

    private RoleKind reflection;

    private OutputTarget2 softEdge;

    private EventSource topBevel;

    private CompressionLevel bottomBevel;

    private ShapeKind3 material;

    private EventSource frontBevel;

    private CompressionLevel rearBevel;

    private ShapeKind3 lightRig;

    internal StyleSettings()
    {
        depth = 0.0;
        shadow = SortField.Value0;
        glow = GlowKind.Value6;
        topBevel = EventSource.Value0;
        bottomBevel = CompressionLevel.Value0;
        material = ShapeKind3.Value0;
        frontBevel = EventSource.Value0;
        rearBevel = CompressionLevel.Value0;
        lightRig = ShapeKind3.Value0;
    }

    [SpecialName]
    public double Depth()
    {
        return depth;
    }

    [SpecialName]
    public void SetScale(double value)
    {
        if (!(depth > 0.0) || !(depth < 1.0))
        {
            depth = value;
        }
        else
        {
            depth = 1.0;
        }
    }

    [SpecialName]
    public SortField Shadow()
    {
        return shadow;
    }

    /// <summary>
    /// Setters pair with getters by position, not by name: SetAlignment writes Shadow, SetStartEdge
    /// writes TopBevel and SetEndRole writes LightRig. Follow these pairings when tracing where a
    /// value is stored.
    /// </summary>
    [SpecialName]
    public void SetAlignment(SortField value)
    {
        shadow = value;
    }

    [SpecialName]
    public GlowKind Glow()
    {
        return glow;
    }

    [SpecialName]
    public void SetDirection(GlowKind value)
    {
        glow = value;
    }

    [SpecialName]
    public RoleKind Reflection()
    {
        return reflection;
    }

    [SpecialName]
    public void SetStyle(RoleKind value)
    {
        reflection = value;
    }

    [SpecialName]
    public OutputTarget2 SoftEdge()
    {
        return softEdge;
    }

    [SpecialName]
    public void SetLayout(OutputTarget2 value)
    {
        softEdge = value;
    }

    [SpecialName]
    public EventSource TopBevel()
    {
        return topBevel;
    }

    [SpecialName]
    public void SetStartEdge(EventSource value)
    {
        topBevel = value;
    }

    [SpecialName]
    public CompressionLevel BottomBevel()
    {
        return bottomBevel;
    }

    [SpecialName]
    public void SetStartAnchor(CompressionLevel value)
    {
        bottomBevel = value;
    }

    [SpecialName]
    public ShapeKind3 Material()
    {
        return material;
    }

    [SpecialName]
    public void SetStartRole(ShapeKind3 value)
    {
        material = value;
    }

    [SpecialName]
    public EventSource FrontBevel()
    {
        return frontBevel;
    }

    [SpecialName]
    public void SetEndEdge(EventSource value)
    {
        frontBevel = value;
    }

    [SpecialName]
    public CompressionLevel RearBevel()
    {
        return rearBevel;
    }

    [SpecialName]
    public void SetEndAnchor(CompressionLevel value)
    {
        rearBevel = value;
    }

    [SpecialName]
    public ShapeKind3 LightRig()
    {
        return lightRig;
    }

    [SpecialName]
    public void SetEndRole(ShapeKind3 value)
    {
        lightRig = value;
    }

    /// <summary>
    /// Throws NullReferenceException when other is null, because its getters are called directly.
    /// Depth is compared with exact double equality, so values that differ only by rounding do not
    /// match.
    /// </summary>
    internal bool MatchesSettings(StyleSettings other)
    {
        if (Depth() != other.Depth())
        {
            return false;
        }
        if (Shadow() != other.Shadow())
        {
            return false;
        }
        if (Glow() != other.Glow())
        {
            return false;
        }
        if (Reflection() != other.Reflection())
        {
            return false;
        }
        if (SoftEdge() != other.SoftEdge())
        {
            return false;
        }
        if (TopBevel() != other.TopBevel())
        {
            return false;
        }
        if (BottomBevel() != other.BottomBevel())
        {
            return false;
        }
        if (Material() != other.Material())
        {
            return false;
        }
        if (FrontBevel() != other.FrontBevel())
        {
            return false;
        }
        if (RearBevel() != other.RearBevel())
        {
            return false;
        }
        if (LightRig() != other.LightRig())
        {
            return false;
        }
        // Even when all eleven values agree, the result is true only if both TopBevel and
        // FrontBevel are EventSource.Value0. Two instances with any top or front bevel never
        // match, not even an instance compared with itself.
        if (TopBevel() == EventSource.Value0 && FrontBevel() == EventSource.Value0)
        {
            return true;
        }
        return false;
    }

    object ICloneable.Clone()
    {
        // The new instance starts with depth 0, so the SetScale call below stores the copied depth
        // unchanged. The remaining setters then overwrite the constructor defaults one by one,
        // including the two fields the constructor leaves at their defaults.
        StyleSettings copy = new StyleSettings();
        copy.SetScale(Depth());
        copy.SetAlignment(Shadow());
        copy.SetDirection(Glow());
        copy.SetStyle(Reflection());
        copy.SetLayout(SoftEdge());
        copy.SetStartEdge(TopBevel());
        copy.SetStartAnchor(BottomBevel());
        copy.SetStartRole(Material());
        copy.SetEndEdge(FrontBevel());
        copy.SetEndAnchor(RearBevel());
        copy.SetEndRole(LightRig());
        return copy;
    }
}
