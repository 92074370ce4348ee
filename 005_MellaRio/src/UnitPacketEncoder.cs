/*
 * Fills a 20-byte payload fyf for a record set up with fyn(4175) and fyj(20). Byte 0 holds 5 or 2
 * depending on extended, and byte 2 starts at 2. Each Write method puts four values, in
 * BitConverter's byte order, at offsets 4, 8, 12 and 16. Later calls overwrite earlier ones at the
 * same offsets.
 */
using System;

internal class UnitPacketEncoder : BaseRecord
{
	internal UnitPacketEncoder(bool extended)
	{
		this.fyn(4175);
		this.fyj(20);
		this.fyf = new byte[20];
		if (extended)
		{
			this.fyf[0] = 5;
		}
		else
		{
			this.fyf[0] = 2;
		}
		this.fyf[2] = 2;
	}

	internal void ResetBuffer()
	{
		// Only the first byte of the fields at 12 and 16 is set; their other bytes keep earlier
		// content.
		this.fyf[12] = 44;
		this.fyf[16] = 23;
	}

	internal void WriteUnitState(FlagSource source)
	{
		// When both sizes sum to zero, rbz().rgc(false, false) runs before the values are read.
		if (source.rcy() + source.rcv() == 0)
		{
			source.rbz().rgc(false, false);
		}
		// Only two bytes are copied at offset 4 here, so bytes 6 and 7 are left as they were.
		Array.Copy(BitConverter.GetBytes(source.__n19581e27de7ced00ff1ce50b()), 0, this.fyf, 4, 2);
		Array.Copy(BitConverter.GetBytes(source.__n2c624232cdd221771294dfbb()), 0, this.fyf, 8, 4);
		Array.Copy(BitConverter.GetBytes(source.rcy()), 0, this.fyf, 12, 4);
		Array.Copy(BitConverter.GetBytes(source.rcv()), 0, this.fyf, 16, 4);
	}

	internal int[] WriteMoveData(CellWriter data)
	{
		int[] array = new int[2];
		Array.Copy(BitConverter.GetBytes(data.__n19581e27de7ced00ff1ce50b()), 0, this.fyf, 4, 4);
		Array.Copy(BitConverter.GetBytes(data.__n2c624232cdd221771294dfbb()), 0, this.fyf, 8, 4);
		// When rcp() is true, the array stays {0, 0}, and offsets 12, 16 and byte 2 are not
		// touched. Otherwise, for example, rcy 8000, fvs 100 and aaid 50 give 8000/4000*100-50 =
		// 150, and byte 2 becomes 1.
		if (!data.rcp())
		{
			array[0] = (int)((float)data.rcy() / 4000f * data.rbz().rge().fvs() - data.aaid());
			array[1] = (int)((float)data.rcv() / 4000f * data.rbz().rge().fvx() - data.aaib());
			Array.Copy(BitConverter.GetBytes(array[0]), 0, this.fyf, 12, 4);
			Array.Copy(BitConverter.GetBytes(array[1]), 0, this.fyf, 16, 4);
			this.fyf[2] = 1;
		}
		return array;
	}

	internal void WriteActorState(ActorState state)
	{
		// Relative actions store position minus rdj()/rdk() when rbr() or rbt() holds.
		if (state.rca() == ActionKind.Relative && (state.rbr() || state.rbt()))
		{
			state.rbz().rgc(false, false);
			int offsetX = state.__n19581e27de7ced00ff1ce50b() - state.rdj();
			int offsetY = state.__n2c624232cdd221771294dfbb() - state.rdk();
			Array.Copy(BitConverter.GetBytes(offsetX), 0, this.fyf, 4, 4);
			Array.Copy(BitConverter.GetBytes(offsetY), 0, this.fyf, 8, 4);
		}
		else if (state.rca() == ActionKind.Anchored && (state.rbr() || state.rbt()) && state.acxw != null)
		{
			state.rbz().rgc(false, false);
			int offsetX = state.__n19581e27de7ced00ff1ce50b() - state.rdj();
			int offsetY = state.__n2c624232cdd221771294dfbb() - state.rdk();
			ActorTarget target = state.acxw;
			// Offsets are scaled into target units and expressed in thousandths of the target
			// size. For example, offsetX 2000 with fvp 100 gives width 50; a target rcy of 8000
			// gives totalWidth 200, and 50*1000/200+0.5 truncates to 250.
			float width = (float)offsetX * target.tos().rge().fvp() / 4000f;
			float height = (float)offsetY * target.tos().rge().fvu() / 4000f;
			float totalWidth = (float)target.tos().rhj().rcy() * target.tos().rge().fvp() / 4000f;
			float totalHeight = (float)target.tos().rhj().rcv() * target.tos().rge().fvu() / 4000f;
			int relativeX = (int)(width * 1000f / totalWidth + 0.5);
			int relativeY = (int)(height * 1000f / totalHeight + 0.5);
			int valueX = 0;
			int valueY = 0;
			// Normal negates Y, Flipped negates both, RotatedFlipped negates Y and swaps, and
			// Rotated swaps; any other kind stores 0, 0.
			if (target.tov() == TargetKind.Normal)
			{
				relativeY = -relativeY;
				valueX = relativeX;
				valueY = relativeY;
			}
			else if (target.tov() == TargetKind.Flipped)
			{
				relativeX = -relativeX;
				relativeY = -relativeY;
				valueX = relativeX;
				valueY = relativeY;
			}
			else if (target.tov() == TargetKind.RotatedFlipped)
			{
				relativeY = -relativeY;
				valueX = relativeY;
				valueY = relativeX;
			}
			else if (target.tov() == TargetKind.Rotated)
			{
				valueX = relativeY;
				valueY = relativeX;
			}
			Array.Copy(BitConverter.GetBytes(valueX), 0, this.fyf, 4, 4);
			Array.Copy(BitConverter.GetBytes(valueY), 0, this.fyf, 8, 4);
		}
		else
		{
			Array.Copy(BitConverter.GetBytes(state.rcu()), 0, this.fyf, 4, 4);
			Array.Copy(BitConverter.GetBytes(state.rcw()), 0, this.fyf, 8, 4);
		}
		// A zero rcy writes the 25 and 23 bytes instead of scaled sizes and skips rcv.
		if (state.rcy() == 0)
		{
			this.fyf[12] = 25;
			this.fyf[16] = 23;
			return;
		}
		// Sizes are scaled by fvs and fvx over 4000 and truncated to int.
		double scaledWidth = state.rcy() * state.rbz().rge().fvs() / 4000.0;
		double scaledHeight = state.rcv() * state.rbz().rge().fvx() / 4000.0;
		Array.Copy(BitConverter.GetBytes((int)scaledWidth), 0, this.fyf, 12, 4);
		Array.Copy(BitConverter.GetBytes((int)scaledHeight), 0, this.fyf, 16, 4);
	}

	internal void WritePosition(CellStyle2 position)
	{
		// Copies the four values unscaled.
		Array.Copy(BitConverter.GetBytes(position.rcu()), 0, this.fyf, 4, 4);
		Array.Copy(BitConverter.GetBytes(position.rcw()), 0, this.fyf, 8, 4);
		Array.Copy(BitConverter.GetBytes(position.rcy()), 0, this.fyf, 12, 4);
		Array.Copy(BitConverter.GetBytes(position.rcv()), 0, this.fyf, 16, 4);
	}

	internal void WriteBounds(BoundsSnapshot bounds)
	{
		Array.Copy(BitConverter.GetBytes(bounds.rcu()), 0, this.fyf, 4, 4);
		Array.Copy(BitConverter.GetBytes(bounds.rcw()), 0, this.fyf, 8, 4);
		Array.Copy(BitConverter.GetBytes(bounds.rcy()), 0, this.fyf, 12, 4);
		Array.Copy(BitConverter.GetBytes(bounds.rcv()), 0, this.fyf, 16, 4);
	}
}
