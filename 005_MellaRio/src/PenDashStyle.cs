/// <summary>
/// Converts between eleven dash names and byte ids 0 to 10, listed in the same order in both
/// methods, so "lgDashDot" is 4 in each direction. New instances start at "solid", id 6. An
/// unrecognised name reads as that id, and any id above 10 stores "solid".
/// </summary>
internal class PenDashStyle : PresetBase
{
	internal PenDashStyle()
	{
		this.PresetName = "solid";
	}

	internal override byte GetPresetId()
	{
		switch (this.PresetName)
		{
		case "dash":
			return 0;
		case "dashDot":
			return 1;
		case "dot":
			return 2;
		case "lgDash":
			return 3;
		case "lgDashDot":
			return 4;
		case "lgDashDotDot":
			return 5;
		case "solid":
			return 6;
		case "sysDash":
			return 7;
		case "sysDashDot":
			return 8;
		case "sysDashDotDot":
			return 9;
		case "sysDot":
			return 10;
		// An unrecognised name yields 6, but the stored string stays unchanged until SetPreset
		// runs.
		default:
			return 6;
		}
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 0:
			this.PresetName = "dash";
			return;
		case 1:
			this.PresetName = "dashDot";
			return;
		case 2:
			this.PresetName = "dot";
			return;
		case 3:
			this.PresetName = "lgDash";
			return;
		case 4:
			this.PresetName = "lgDashDot";
			return;
		case 5:
			this.PresetName = "lgDashDotDot";
			return;
		case 6:
			this.PresetName = "solid";
			return;
		case 7:
			this.PresetName = "sysDash";
			return;
		case 8:
			this.PresetName = "sysDashDot";
			return;
		case 9:
			this.PresetName = "sysDashDotDot";
			return;
		case 10:
			this.PresetName = "sysDot";
			return;
		default:
			this.PresetName = "solid";
			return;
		}
	}
}
