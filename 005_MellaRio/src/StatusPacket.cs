/*
 * Builds small binary record bodies. Each class passes a constant to fyz and a size to fyv, then
 * fills the byte array fyr, writing 16-bit values at fixed offsets in the machine's byte order
 * through BitConverter. StatusPacket starts from a 12-byte default, and its Write methods
 * overwrite slots at offsets 0, 2, 4, 6, 8 and 10 with ids and marker bytes read from the given
 * objects. NamePacket and CredentialsPacket create fyr only inside their Write methods, so those
 * methods must run before fyr is used.
 */
using System ;
using System.Collections ;


internal class StatusPacket :PacketBase{

    /// <summary>
    /// The book argument is not read. The defaults are 1 at bytes 0, 2 and 8 and zero elsewhere,
    /// and the Write methods later overwrite them.
    /// </summary>
    internal StatusPacket( BlockKind3 book  ){
        this.fyz((short)4099);
        this.fyv(12);
        this.fyr = new byte[12];

        this.fyr[0] = 1;

        this.fyr[2] = 1;

        this.fyr[8] = 1;
    }

    internal void WriteStatusFlag(Cell2 filters )
    {
        CellInfo2 filterList = filters.auhe();
        // Only the Custom case writes anything; any other value leaves bytes 4 and 6 as they were.
        if ( filterList == CellInfo2.Custom )
        {
            this.fyr[4] = 2;
            this.fyr[6] = 2;
        }
    }

    internal void WriteRecordData( ChartSeries3 onlyShowCustom )
    {
        ushort option = default ;
        CellRange6 taskbar ;
        // A nonzero Position returns before any byte changes.
        if ( (int)onlyShowCustom.Position() != 0 )
            return ;

        option = 0;
        taskbar = null;

        // CategoryReference is used when Alignment is fragment, otherwise ValueReference; if the
        // chosen reference is null, the buffer is left untouched.
        if ( onlyShowCustom.Alignment() == LevelKind.fragment)
        {
            taskbar = onlyShowCustom.CategoryReference();
        }
        else
        {
            taskbar = onlyShowCustom.ValueReference();
        }

        if ( taskbar == null )
            return ;

        // The cast keeps only the low 16 bits, and the same value fills both 4..5 and 6..7; an id
        // of 258 writes bytes 2, 1 into each slot on a little-endian machine.
        option = (ushort)taskbar.__n19581e27de7ced00ff1ce50b();

        if ( taskbar.__ne629fa6598d732768f7c726b() == PrintOrientation.Empty )
            this.fyr[2] = 3;
        System.Array.Copy(System.BitConverter.GetBytes(option  ), 0, this.fyr, 6, 2);
        System.Array.Copy(System.BitConverter.GetBytes(option  ), 0, this.fyr, 4, 2);

    }

    internal void WriteItemHeader(CellRecord3 option ,TokenKind5 book)
    {
        // taskbarID stays 0 when aukh() is null, so every later fallback to it writes 0.
        ushort flags = 0, taskbarID = 0;
        if ( option.aukh() != null )
        {
            taskbarID = (ushort)option.aukh().__n19581e27de7ced00ff1ce50b();
            if ( option.aukh().__ne629fa6598d732768f7c726b() == PrintOrientation.Empty )
                this.fyr[2] = 3;
            Array.Copy(System.BitConverter.GetBytes(taskbarID ), 0, this.fyr, 6, 2);
        }

        flags = 0;
        if ( option.aukj() != null )
        {
            flags = (ushort)option.aukj().__n19581e27de7ced00ff1ce50b();
            // A larger aukj id is lowered to taskbarID only when every listed condition holds,
            // including aukh being present and its __n5feceb66ffc86f38d952786c check returning
            // true.
            if ( flags > taskbarID
                && !ShapeCollection2.IsFormKind(book )
                && option.aukj().__ne629fa6598d732768f7c726b() != PrintOrientation.Empty
                && option.aukj().__ne629fa6598d732768f7c726b() != PrintOrientation.Number
                && option.aukh() != null
                && option.aukh().__n5feceb66ffc86f38d952786c() )
            {
                flags = taskbarID;
            }

            // Byte 0 becomes 3 for an Empty aukj, or for a non-Number one whose list holds at
            // least one string; elements that are not strings are skipped.
            if ( option.aukj().__ne629fa6598d732768f7c726b() == PrintOrientation.Empty )
            {
                this.fyr[0] = 3;
            }
            else if ( option.aukj().__ne629fa6598d732768f7c726b() != PrintOrientation.Number )
            {
                if ( option.aukj().__n4e07408562bedb8b60ce05c1() != null )
                {
                    IList list = option.aukj().__n4e07408562bedb8b60ce05c1();
                    for ( int i = 0; i < list.Count; i++ )
                    {
                        if ( !( list[i] is string ) )
                            continue ;
                        this.fyr[0] = 3;
                        break ;
                    }
                }
            }
        }

        // A zero value, whether from a null aukj or an id of 0, falls back to taskbarID before
        // bytes 4..5 are written.
        if ( flags == 0 )
            flags = taskbarID;
        Array.Copy(System.BitConverter.GetBytes(flags ), 0, this.fyr, 4, 2);

        // Bytes 8 and 10..11 change only for hidden kinds; otherwise they keep the constructor
        // values 1 and 0.
        if (ShapeCollection2.IsHiddenKind (book)   )
        {
            flags = 0;
            if ( option.aukm() != null )
            {
                flags = (ushort)option.aukm().__n19581e27de7ced00ff1ce50b();
                if ( option.aukm().__ne629fa6598d732768f7c726b() == PrintOrientation.Empty )
                    this.fyr[8] = 3;
            }
            if ( flags == 0 )
                flags = taskbarID;
            Array.Copy(System.BitConverter.GetBytes(flags ), 0, this.fyr, 10, 2);
        }
    }

}


internal class SimplePacket :PacketBase{

    internal SimplePacket( int NMenuTagID ){
        this.fyz((short)160);
        this.fyv(4);
        this.fyr = new byte[4];
        // The ushort cast drops bits above 16, so 65537 is stored as 1 in bytes 0..1; byte 3 stays
        // 0.
        Array.Copy(System.BitConverter.GetBytes((ushort)NMenuTagID), 0, this.fyr, 0, 2);
        this.fyr[2] = 100;
    }
}

internal partial class NamePacket : PacketBase {

    internal NamePacket( ) {
        this.fyz( (short)2136 );

    }

    internal void WriteUnicodeString( string pictureName ) {
        // The size is 8 header bytes plus two per UTF-16 code unit, so "abc" gives 14, and the
        // encoded name fills exactly to the end. Byte 6 keeps only the low 8 bits of the length.
        this.fyv( (short)( 8 + pictureName.Length * 2 ) );
        this.fyr = new byte[(int)this.fyu()];
        this.fyr[0] = 0x58;
        this.fyr[1] = 8;
        this.fyr[2] = 18;
        this.fyr[6] = (byte)pictureName.Length;
        this.fyr[7] = 1;//flag

        byte[] name = System.Text.Encoding.Unicode.GetBytes( pictureName );
        Array.Copy( name, 0, this.fyr, 8, name.Length );
    }
}

internal class CredentialsPacket : PacketBase {

    internal CredentialsPacket()
    {
        this.fyz((short)2196);

    }

    internal void WriteCredentials(CellReference4 picture )
    {
        string picName = picture.aafl();
        string maskName = picture.aaff();

        // The size starts from a 16-byte header and grows by two flag bytes plus both encoded
        // names; offsets 12..15 hold character counts, not byte counts.
        this.fyv(16);
        byte[] pic = NameValidator.bbkb(picName);
        byte[] mask = NameValidator.bbkb(maskName);
        this.fyv((short)(this.fyu() + (2 + pic.Length + mask.Length)));
        this.fyr = new byte[this.fyu()];
        this.fyr[0] = 0x94;
        this.fyr[1] = 8;

        int offset = 12;
        Array.Copy(System.BitConverter.GetBytes((ushort)picName.Length), 0, this.fyr, offset, 2);
        Array.Copy(System.BitConverter.GetBytes((ushort)maskName.Length), 0, this.fyr, offset + 2, 2);
        offset += 4;

        // The flag is 0 when bbkb returned as many bytes as the name has characters, else 1; a
        // 3-character name encoded to 6 bytes gets flag 1.
        if ( pic.Length == picName.Length )
        {
            this.fyr[offset++] = 0;
        }
        else
        {
            this.fyr[offset++] = 1;
        }

        Array.Copy(pic, 0, this.fyr, offset, pic.Length);

        offset += pic.Length;
        if ( mask.Length == maskName.Length )
        {
            this.fyr[offset++] = 0;
        }
        else
        {
            this.fyr[offset++] = 1;
        }

        Array.Copy(mask, 0, this.fyr, offset, mask.Length);
        // offset ends at 18 + pic.Length + mask.Length, matching the size given to fyv, so every
        // byte of the buffer is accounted for.
        offset += mask.Length;
    }
}
