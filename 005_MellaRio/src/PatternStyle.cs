/// <summary>
/// Keeps one of 54 pattern names as PresetName and converts it to and from a byte id 0–53, numbered
/// in the ordinal sort order of the names. SetPattern accepts only names from that same set of 54,
/// and GetPresetId and SetPreset are exact inverses over them, so any name it stores round-trips to
/// the same id and back. Unmatched names and ids outside 0–53 resolve to "cross", the constructor
/// default and id 0.
/// </summary>
class PatternStyle : PresetBase
{   
    /// <summary>
    /// Starts at "cross", which is id 0, so a fresh instance already matches the fallback of both
    /// conversions.
    /// </summary>
    internal PatternStyle()
    {
        PresetName = "cross";
    }

    /// <summary>
    /// Unlike the setters of the other preset classes here, this one checks the name against a list
    /// instead of normalizing it through the id. A name outside the list, or null, leaves the
    /// current PresetName untouched rather than resetting it to "cross". Matching is case
    /// sensitive, so "DkHorz" is ignored.
    /// </summary>
    internal PatternStyle SetPattern(string name)
    {
        // The case labels are in no particular order. Each label here must also appear in
        // GetPresetId and SetPreset, or a stored name would read back as id 0 and turn into
        // "cross" on the next SetPreset.
        switch (name)
        {
            case "dkHorz":
            case "dnDiag":
            case "dashUpDiag":
            case "pct25":
            case "pct10":
            case "pct75":
            case "pct80":
            case "pct20":
            case "pct70":
            case "pct90":
            case "pct30":
            case "shingle":
            case "cross":
            case "wdUpDiag":
            case "narHorz":
            case "diagCross":
            case "pct5":
            case "lgConfetti":
            case "upDiag":
            case "smConfetti":
            case "ltHorz":
            case "openDmnd":
            case "dashVert":
            case "solidDmnd":
            case "dkVert":
            case "lgCheck":
            case "dashHorz":
            case "smGrid":
            case "pct60":
            case "dkDnDiag":
            case "wdDnDiag":
            case "ltVert":
            case "wave":
            case "sphere":
            case "smCheck":
            case "pct40":
            case "narVert":
            case "pct50":
            case "ltUpDiag":
            case "dashDnDiag":
            case "horz":
            case "zigZag":
            case "dotDmnd":
            case "dkUpDiag":
            case "horzBrick":
            case "lgGrid":
            case "ltDnDiag":
            case "diagBrick":
            case "plaid":
            case "dotGrid":
            case "vert":
            case "divot":
            case "trellis":
            case "weave":
                // Reached only when name equals one of the labels above, so this path never stores
                // a string outside the set.
                PresetName = name;
                break;
        }

        // Returned whether or not the name was accepted, so the result does not show the caller
        // that the call had no effect.
        return this;
    }

    /// <summary>
    /// Looks up PresetName and returns its position in the sorted list. The default branch sends
    /// unknown names to 0, the same id as "cross", so a result of 0 alone does not show that the
    /// name was recognized.
    /// </summary>
    internal override byte GetPresetId()
    {
        switch (PresetName)
        {
            // The ids are dense: each value 0–53 is used exactly once, and the highest id is 53.
            case "cross":
                return 0;
            case "dashDnDiag":
                return 1;
            case "dashHorz":
                return 2;
            case "dashUpDiag":
                return 3;
            case "dashVert":
                return 4;
            case "diagBrick":
                return 5;
            case "diagCross":
                return 6;
            case "divot":
                return 7;
            case "dkDnDiag":
                return 8;
            case "dkHorz":
                return 9;
            case "dkUpDiag":
                return 10;
            case "dkVert":
                return 11;
            case "dnDiag":
                return 12;
            case "dotDmnd":
                return 13;
            case "dotGrid":
                return 14;
            case "horz":
                return 15;
            case "horzBrick":
                return 16;
            case "lgCheck":
                return 17;
            case "lgConfetti":
                return 18;
            case "lgGrid":
                return 19;
            case "ltDnDiag":
                return 20;
            case "ltHorz":
                return 21;
            case "ltUpDiag":
                return 22;
            case "ltVert":
                return 23;
            case "narHorz":
                return 24;
            case "narVert":
                return 25;
            case "openDmnd":
                return 26;
            case "pct10":
                return 27;
            case "pct20":
                return 28;
            case "pct25":
                return 29;
            case "pct30":
                return 30;
            case "pct40":
                return 31;
            // Ordinal order sorts the pct names by character rather than by number. "pct10"
            // through "pct40" take 27–31, "pct5" takes 32 because '4' sorts before '5', and
            // "pct50" follows at 33 because a shorter prefix sorts first.
            case "pct5":
                return 32;
            case "pct50":
                return 33;
            case "pct60":
                return 34;
            case "pct70":
                return 35;
            case "pct75":
                return 36;
            case "pct80":
                return 37;
            case "pct90":
                return 38;
            case "plaid":
                return 39;
            case "shingle":
                return 40;
            case "smCheck":
                return 41;
            case "smConfetti":
                return 42;
            case "smGrid":
                return 43;
            case "solidDmnd":
                return 44;
            case "sphere":
                return 45;
            case "trellis":
                return 46;
            case "upDiag":
                return 47;
            case "vert":
                return 48;
            case "wave":
                return 49;
            case "wdDnDiag":
                return 50;
            case "wdUpDiag":
                return 51;
            case "weave":
                return 52;
            case "zigZag":
                return 53;
            // Also covers null, since a switch on a null string goes to default rather than
            // throwing.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Inverse of GetPresetId: id n sets the name that GetPresetId maps to n. For example, 32 gives
    /// "pct5" and 33 gives "pct50", and GetPresetId on the result returns n again.
    /// </summary>
    internal override void SetPreset(byte presetId)
    {
        switch (presetId)
        {
            case 0:
                PresetName = "cross";
                break;
            case 1:
                PresetName = "dashDnDiag";
                break;
            case 2:
                PresetName = "dashHorz";
                break;
            case 3:
                PresetName = "dashUpDiag";
                break;
            case 4:
                PresetName = "dashVert";
                break;
            case 5:
                PresetName = "diagBrick";
                break;
            case 6:
                PresetName = "diagCross";
                break;
            case 7:
                PresetName = "divot";
                break;
            case 8:
                PresetName = "dkDnDiag";
                break;
            case 9:
                PresetName = "dkHorz";
                break;
            case 10:
                PresetName = "dkUpDiag";
                break;
            case 11:
                PresetName = "dkVert";
                break;
            case 12:
                PresetName = "dnDiag";
                break;
            case 13:
                PresetName = "dotDmnd";
                break;
            case 14:
                PresetName = "dotGrid";
                break;
            case 15:
                PresetName = "horz";
                break;
            case 16:
                PresetName = "horzBrick";
                break;
            case 17:
                PresetName = "lgCheck";
                break;
            case 18:
                PresetName = "lgConfetti";
                break;
            case 19:
                PresetName = "lgGrid";
                break;
            case 20:
                PresetName = "ltDnDiag";
                break;
            case 21:
                PresetName = "ltHorz";
                break;
            case 22:
                PresetName = "ltUpDiag";
                break;
            case 23:
                PresetName = "ltVert";
                break;
            case 24:
                PresetName = "narHorz";
                break;
            case 25:
                PresetName = "narVert";
                break;
            case 26:
                PresetName = "openDmnd";
                break;
            case 27:
                PresetName = "pct10";
                break;
            case 28:
                PresetName = "pct20";
                break;
            case 29:
                PresetName = "pct25";
                break;
            case 30:
                PresetName = "pct30";
                break;
            case 31:
                PresetName = "pct40";
                break;
            case 32:
                PresetName = "pct5";
                break;
            case 33:
                PresetName = "pct50";
                break;
            case 34:
                PresetName = "pct60";
                break;
            case 35:
                PresetName = "pct70";
                break;
            case 36:
                PresetName = "pct75";
                break;
            case 37:
                PresetName = "pct80";
                break;
            case 38:
                PresetName = "pct90";
                break;
            case 39:
                PresetName = "plaid";
                break;
            case 40:
                PresetName = "shingle";
                break;
            case 41:
                PresetName = "smCheck";
                break;
            case 42:
                PresetName = "smConfetti";
                break;
            case 43:
                PresetName = "smGrid";
                break;
            case 44:
                PresetName = "solidDmnd";
                break;
            case 45:
                PresetName = "sphere";
                break;
            case 46:
                PresetName = "trellis";
                break;
            case 47:
                PresetName = "upDiag";
                break;
            case 48:
                PresetName = "vert";
                break;
            case 49:
                PresetName = "wave";
                break;
            case 50:
                PresetName = "wdDnDiag";
                break;
            case 51:
                PresetName = "wdUpDiag";
                break;
            case 52:
                PresetName = "weave";
                break;
            case 53:
                PresetName = "zigZag";
                break;
            // Ids 54–255 all land here and become "cross", the same name as id 0, so an
            // out-of-range byte is accepted without error.
            default:
                PresetName = "cross";
                break;
        }
    }
}
