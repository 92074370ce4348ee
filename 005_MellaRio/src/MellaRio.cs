/// <summary>
/// Converts between a camera preset's name and a one-byte id, in both directions, through the
/// PresetName inherited from PresetBase; ColorMode and TextAnchor below do the same for their own
/// name sets. GetPresetId reads the current name and returns its id, and SetPreset(byte) writes the
/// name for an id. In each class the ids run without gaps in the alphabetical order of the names,
/// so for every listed name, setting the id that GetPresetId returned gives the same name back.
/// Names or ids outside a table fall back to a fixed default per class.
/// </summary>
internal class CameraPreset : PresetBase
{
    internal CameraPreset()
    {
        // The starting name maps to id 23, not to 0, so a new instance does not match the fallback
        // that SetPreset(byte) uses for unknown ids.
        PresetName = "legacyObliqueFront";
    }
    /// <summary>
    /// Stores any string as given, with no check against the table; a name not listed, including
    /// null, later reads back from GetPresetId as id 0.
    /// </summary>
    internal void SetPreset(string name)
    {
        this.PresetName = name;
    }
    /// <summary>
    /// Looks the current name up in a switch over all 62 names (ids 0 to 61), for example
    /// "legacyObliqueFront" returns 23 and "perspectiveRight" returns 61.
    /// </summary>
    internal override byte GetPresetId()
    {
        switch (this.PresetName)
        {
            case "obliqueBottom":
                return 38;
            case "legacyPerspectiveLeft":
                return 33;
            case "legacyObliqueTopLeft":
                return 27;
            case "perspectiveRelaxed":
                return 59;
            case "perspectiveLeft":
                return 58;
            case "perspectiveAboveRightFacing":
                return 49;
            case "isometricOffAxis1Top":
                return 6;
            case "legacyObliqueRight":
                return 25;
            case "obliqueLeft":
                return 41;
            case "perspectiveHeroicRightFacing":
                return 57;
            case "perspectiveBelow":
                return 50;
            case "isometricTopUp":
                return 19;
            case "isometricBottomDown":
                return 0;
            case "legacyObliqueTopRight":
                return 28;
            case "obliqueBottomLeft":
                return 39;
            case "perspectiveAboveLeftFacing":
                return 48;
            case "orthographicFront":
                return 46;
            case "isometricBottomUp":
                return 1;
            case "legacyObliqueBottomRight":
                return 22;
            case "perspectiveAbove":
                return 47;
            case "obliqueTopLeft":
                return 44;
            case "perspectiveHeroicExtremeRightFacing":
                return 55;
            case "perspectiveRelaxedModerately":
                return 60;
            case "isometricRightDown":
                return 16;
            case "legacyPerspectiveTopLeft":
                return 36;
            case "isometricOffAxis3Right":
                return 12;
            case "isometricOffAxis4Left":
                return 14;
            case "perspectiveRight":
                return 61;
            case "isometricOffAxis3Left":
                return 11;
            case "legacyPerspectiveRight":
                return 34;
            case "legacyPerspectiveFront":
                return 32;
            case "isometricOffAxis1Right":
                return 5;
            case "legacyPerspectiveTop":
                return 35;
            case "perspectiveContrastingLeftFacing":
                return 51;
            case "obliqueRight":
                return 42;
            case "legacyPerspectiveBottom":
                return 29;
            case "isometricOffAxis2Top":
                return 9;
            case "legacyObliqueFront":
                return 23;
            case "isometricLeftDown":
                return 2;
            case "legacyPerspectiveTopRight":
                return 37;
            case "perspectiveContrastingRightFacing":
                return 52;
            case "legacyPerspectiveBottomRight":
                return 31;
            case "perspectiveFront":
                return 53;
            case "obliqueTop":
                return 43;
            case "isometricOffAxis4Right":
                return 15;
            case "isometricRightUp":
                return 17;
            case "legacyObliqueBottom":
                return 20;
            case "perspectiveHeroicExtremeLeftFacing":
                return 54;
            case "obliqueTopRight":
                return 45;
            case "isometricOffAxis1Left":
                return 4;
            case "perspectiveHeroicLeftFacing":
                return 56;
            case "legacyPerspectiveBottomLeft":
                return 30;
            case "isometricOffAxis4Bottom":
                return 13;
            case "isometricOffAxis2Left":
                return 7;
            case "legacyObliqueTop":
                return 26;
            case "obliqueBottomRight":
                return 40;
            case "legacyObliqueBottomLeft":
                return 21;
            case "isometricLeftUp":
                return 3;
            case "isometricTopDown":
                return 18;
            case "legacyObliqueLeft":
                return 24;
            case "isometricOffAxis3Bottom":
                return 10;
            case "isometricOffAxis2Right":
                return 8;
        }
        // Reached for any unlisted name, and for null, since a null string matches no case; the
        // result 0 is the same id as "isometricBottomDown", so an unknown name cannot be told
        // apart from that preset by its id.
        return 0;
    }
    /// <summary>
    /// Inverse of GetPresetId: case n sets the name that GetPresetId maps to n, so SetPreset(23)
    /// followed by GetPresetId returns 23 again.
    /// </summary>
    internal override void SetPreset(byte id)
    {
        switch (id)
        {
            case 0:
                this.PresetName = "isometricBottomDown";
                return;
            case 1:
                this.PresetName = "isometricBottomUp";
                return;
            case 2:
                this.PresetName = "isometricLeftDown";
                return;
            case 3:
                this.PresetName = "isometricLeftUp";
                return;
            case 4:
                this.PresetName = "isometricOffAxis1Left";
                return;
            case 5:
                this.PresetName = "isometricOffAxis1Right";
                return;
            case 6:
                this.PresetName = "isometricOffAxis1Top";
                return;
            case 7:
                this.PresetName = "isometricOffAxis2Left";
                return;
            case 8:
                this.PresetName = "isometricOffAxis2Right";
                return;
            case 9:
                this.PresetName = "isometricOffAxis2Top";
                return;
            case 10:
                this.PresetName = "isometricOffAxis3Bottom";
                return;
            case 11:
                this.PresetName = "isometricOffAxis3Left";
                return;
            case 12:
                this.PresetName = "isometricOffAxis3Right";
                return;
            case 13:
                this.PresetName = "isometricOffAxis4Bottom";
                return;
            case 14:
                this.PresetName = "isometricOffAxis4Left";
                return;
            case 15:
                this.PresetName = "isometricOffAxis4Right";
                return;
            case 16:
                this.PresetName = "isometricRightDown";
                return;
            case 17:
                this.PresetName = "isometricRightUp";
                return;
            case 18:
                this.PresetName = "isometricTopDown";
                return;
            case 19:
                this.PresetName = "isometricTopUp";
                return;
            case 20:
                this.PresetName = "legacyObliqueBottom";
                return;
            case 21:
                this.PresetName = "legacyObliqueBottomLeft";
                return;
            case 22:
                this.PresetName = "legacyObliqueBottomRight";
                return;
            case 23:
                this.PresetName = "legacyObliqueFront";
                return;
            case 24:
                this.PresetName = "legacyObliqueLeft";
                return;
            case 25:
                this.PresetName = "legacyObliqueRight";
                return;
            case 26:
                this.PresetName = "legacyObliqueTop";
                return;
            case 27:
                this.PresetName = "legacyObliqueTopLeft";
                return;
            case 28:
                this.PresetName = "legacyObliqueTopRight";
                return;
            case 29:
                this.PresetName = "legacyPerspectiveBottom";
                return;
            case 30:
                this.PresetName = "legacyPerspectiveBottomLeft";
                return;
            case 31:
                this.PresetName = "legacyPerspectiveBottomRight";
                return;
            case 32:
                this.PresetName = "legacyPerspectiveFront";
                return;
            case 33:
                this.PresetName = "legacyPerspectiveLeft";
                return;
            case 34:
                this.PresetName = "legacyPerspectiveRight";
                return;
            case 35:
                this.PresetName = "legacyPerspectiveTop";
                return;
            case 36:
                this.PresetName = "legacyPerspectiveTopLeft";
                return;
            case 37:
                this.PresetName = "legacyPerspectiveTopRight";
                return;
            case 38:
                this.PresetName = "obliqueBottom";
                return;
            case 39:
                this.PresetName = "obliqueBottomLeft";
                return;
            case 40:
                this.PresetName = "obliqueBottomRight";
                return;
            case 41:
                this.PresetName = "obliqueLeft";
                return;
            case 42:
                this.PresetName = "obliqueRight";
                return;
            case 43:
                this.PresetName = "obliqueTop";
                return;
            case 44:
                this.PresetName = "obliqueTopLeft";
                return;
            case 45:
                this.PresetName = "obliqueTopRight";
                return;
            case 46:
                this.PresetName = "orthographicFront";
                return;
            case 47:
                this.PresetName = "perspectiveAbove";
                return;
            case 48:
                this.PresetName = "perspectiveAboveLeftFacing";
                return;
            case 49:
                this.PresetName = "perspectiveAboveRightFacing";
                return;
            case 50:
                this.PresetName = "perspectiveBelow";
                return;
            case 51:
                this.PresetName = "perspectiveContrastingLeftFacing";
                return;
            case 52:
                this.PresetName = "perspectiveContrastingRightFacing";
                return;
            case 53:
                this.PresetName = "perspectiveFront";
                return;
            case 54:
                this.PresetName = "perspectiveHeroicExtremeLeftFacing";
                return;
            case 55:
                this.PresetName = "perspectiveHeroicExtremeRightFacing";
                return;
            case 56:
                this.PresetName = "perspectiveHeroicLeftFacing";
                return;
            case 57:
                this.PresetName = "perspectiveHeroicRightFacing";
                return;
            case 58:
                this.PresetName = "perspectiveLeft";
                return;
            case 59:
                this.PresetName = "perspectiveRelaxed";
                return;
            case 60:
                this.PresetName = "perspectiveRelaxedModerately";
                return;
            case 61:
                this.PresetName = "perspectiveRight";
                return;
        }
        // Any id from 62 to 255 lands here and sets id 0's name, so SetPreset(200) then
        // GetPresetId yields 0, and neither call restores the constructor's "legacyObliqueFront".
        this.PresetName = "isometricBottomDown";
    }
}
/// <summary>
/// Maps the eleven color mode names to ids 0 to 10 and back, in the same way as CameraPreset but
/// with no method that sets the name from a string.
/// </summary>
internal class ColorMode : PresetBase
{
    internal ColorMode()
    {
        // Here the starting name, the fallback id for unknown names and the fallback name for
        // unknown ids all agree on "auto" and id 0.
        PresetName = "auto";
    }
    /// <summary>
    /// For example "clr" returns 4 and "white" returns 10; any other name, or null, falls through
    /// to 0, the id of "auto".
    /// </summary>
    internal override byte GetPresetId()
    {
        switch (this.PresetName)
        {
            case "ltGray":
                return 9;
            case "clr":
                return 4;
            case "blackWhite":
                return 3;
            case "black":
                return 1;
            case "invGray":
                return 8;
            case "gray":
                return 5;
            case "grayWhite":
                return 6;
            case "auto":
                return 0;
            case "hidden":
                return 7;
            case "blackGray":
                return 2;
            case "white":
                return 10;
        }
        return 0;
    }
    /// <summary>
    /// Each case n sets the name whose id is n in GetPresetId, so the two switches undo each other
    /// for ids 0 to 10.
    /// </summary>
    internal override void SetPreset(byte id)
    {
        switch (id)
        {
            case 0:
                this.PresetName = "auto";
                return;
            case 1:
                this.PresetName = "black";
                return;
            case 2:
                this.PresetName = "blackGray";
                return;
            case 3:
                this.PresetName = "blackWhite";
                return;
            case 4:
                this.PresetName = "clr";
                return;
            case 5:
                this.PresetName = "gray";
                return;
            case 6:
                this.PresetName = "grayWhite";
                return;
            case 7:
                this.PresetName = "hidden";
                return;
            case 8:
                this.PresetName = "invGray";
                return;
            case 9:
                this.PresetName = "ltGray";
                return;
            case 10:
                this.PresetName = "white";
                return;
        }
        // Ids 11 to 255 reset the mode to "auto", which then reads back as 0, so an out-of-range
        // id is not kept.
        this.PresetName = "auto";
    }
}
/// <summary>
/// Maps the five anchor names "b", "ctr", "dist", "just" and "t" to ids 0 to 4 and back; unlike the
/// two classes above, its string setter only accepts names that are in the table.
/// </summary>
internal class TextAnchor : PresetBase
{
    internal TextAnchor()
    {
        // "t" is the starting name, the fallback name for unknown ids and the source of the
        // fallback id 4 for unknown names, so all three defaults agree.
        PresetName = "t";
    }
    /// <summary>
    /// Changes the name only when it is one of the five listed values; any other string, null
    /// included, returns early and leaves the previous anchor in place.
    /// </summary>
    internal void SetAnchor(string name)
    {
        // The condition holds only when the name equals none of the five, so SetAnchor("top")
        // changes nothing and the current id stays the same.
        if (!(name == "b") && !(name == "ctr") && !(name == "dist") && !(name == "just") && !(name == "t"))
        {
            return;
        }
        this.PresetName = name;
    }
    /// <summary>
    /// For example "ctr" returns 1 and "just" returns 3; the default here is 4 rather than 0,
    /// matching the default name "t".
    /// </summary>
    internal override byte GetPresetId()
    {
        switch (this.PresetName)
        {
            case "just":
                return 3;
            case "dist":
                return 2;
            case "ctr":
                return 1;
            case "t":
                return 4;
            case "b":
                return 0;
        }
        // Reached only if PresetName holds a name outside the five, which SetAnchor and SetPreset
        // do not store but which PresetBase itself may allow.
        return 4;
    }
    /// <summary>
    /// Id 4 has no case of its own: SetPreset(4) sets "t" through the fallback, which is the name
    /// GetPresetId maps to 4, so the round trip still holds.
    /// </summary>
    internal override void SetPreset(byte id)
    {
        switch (id)
        {
            case 0:
                this.PresetName = "b";
                return;
            case 1:
                this.PresetName = "ctr";
                return;
            case 2:
                this.PresetName = "dist";
                return;
            case 3:
                this.PresetName = "just";
                return;
        }
        // Ids 4 to 255 all end here, so SetPreset(9) also gives "t" and reads back as 4 rather
        // than 9.
        this.PresetName = "t";
    }
}
