/// <summary>
/// Builds a header record in the byte array foi from an AttributeSet, after the constructor has
/// passed 2155 to foq. BuildHeader chooses a fom length by element kind (0 gives 16, 1 or 5 gives
/// 19, 2 to 4 gives 21) and sizes foi from fol(). It then writes 0x6B and 8 into bytes 0 and 1, and
/// packs five boolean attributes into byte 12 as bits 1, 2, 4, 8 and 16. Kind 0 stops there. Any
/// other kind sets byte 16 to 1 and writes kind-specific values into bytes 14, 17 and 19. A kind
/// outside 0 to 5 makes no fom call and writes only byte 16.
/// </summary>
internal class HeaderBuilder : PacketBase {
    internal HeaderBuilder() {
        foq((short)2155);
    }
    internal void BuildHeader(AttributeSet A_0) {
        ElementKind lineStyle = A_0.acns();
        switch (lineStyle) {
        case (ElementKind)0:
            fom(16);
            break;
        case (ElementKind)1:
        case (ElementKind)5:
            fom(19);
            break;
        case (ElementKind)2:
        case (ElementKind)3:
        case (ElementKind)4:
            fom(21);
            break;
        }
        foi = new byte[(int)fol()];
        foi[0] = 0x6B;
        foi[1] = 8;
        foi[12] = 0;
        if (A_0.acnl()) {
            foi[12] |= 1;
        }
        if (A_0.acnh()) {
            foi[12] |= 2;
        }
        if (A_0.acmz()) {
            foi[12] |= 4;
        }
        if (A_0.acmj()) {
            foi[12] |= 8;
        }
        if (A_0.acnf()) {
            foi[12] |= 16;
        }
        if (A_0.acns() == (ElementKind)0) {
            return;
        }
        foi[16] = 1;
        ElementKind sourceFlag = A_0.acns();
        switch (sourceFlag) {
        case (ElementKind)0:
            break;
        case (ElementKind)1:
            foi[14] = 1;
            foi[17] = 32;
            break;
        case (ElementKind)2:
            foi[14] = 2;
            foi[17] = 44;
            foi[19] = 32;
            break;
        case (ElementKind)3:
            foi[14] = 2;
            foi[17] = 59;
            foi[19] = 32;
            break;
        case (ElementKind)4:
            foi[14] = 2;
            foi[17] = 46;
            foi[19] = 32;
            break;
        case (ElementKind)5:
            foi[14] = 1;
            foi[17] = 10;
            break;
        }
    }
}
