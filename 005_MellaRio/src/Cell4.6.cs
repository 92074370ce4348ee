internal partial class Cell4 {
    /// <summary>
    /// Copies the flagged parts of source into a new style at this cell's position, then stores the
    /// ordinal the workbook returns for that style. With createStyle false, the work goes to
    /// InsertEntry instead. Each group below runs only when its source test passes. Within a group,
    /// a part is copied only if source.apcb reports its flag, so unflagged parts keep the fresh
    /// style's values.
    /// </summary>
    public virtual void WriteTo(CellStyle2 source, bool createStyle) {
        // This branch comes before the null check, so a null source with createStyle false still
        // reaches InsertEntry.
        if (!createStyle) {
            InsertEntry(source);
            return;
        }
        // With createStyle true, a null source returns at once and leaves Ordinal unchanged.
        if (source == null) {
            return;
        }
        Workbook2 workbook = Book.Book();
        // When apcm() is null, the source is first bound to the workbook so that the reads below
        // have a workbook behind them.
        if (source.apcm() == null) {
            source.apce(workbook);
        }
        // The style is built new for this workbook and the position from ComputePosition(), and
        // every value copied below lands on it.
        CellStyle2 style = new CellStyle2(workbook);
        style.apce(workbook, ComputePosition());

        if (source.apda()) {
            if (source.apcb(CellFlag.apmj)) {
                style.apcb(source.apdk());
            }
            if (source.apcb(CellFlag.apev)) {
                style.apce(source.apdj());
            }
            if (source.apcb(CellFlag.apmm)) {
                style.apce(source.apde());
            }
            if (source.apcb(CellFlag.apeu)) {
                style.apcb(source.apdl());
            }
            if (source.apcb(CellFlag.apew)) {
                style.apcw(source.apcu());
            }
            if (source.apcb(CellFlag.aptl)) {
                style.apcy(source.apdh());
            }
            if (source.apcb(CellFlag.apge)) {
                style.apce(source.apdt());
            }
        }

        if (source.apcz()) {
            if (source.apcb(CellFlag.apky)) {
                style.apdg().xqy(source.apdg().xrd());
            }
            if (source.apcb(CellFlag.aper)) {
                style.apce(CellFlag.aper);
                style.apdg().xpx.hah(source.apdg().xpx);
            }
            // Both apmr and apmk write through xqm, so when both flags are set the xqr value from
            // the later branch replaces the xql value.
            if (source.apcb(CellFlag.apmr)) {
                style.apdg().xqm(source.apdg().xql());
            }
            // xqp is written under apbt, apoj and apat in that order, and xqk under apfc and apeh,
            // so with several flags set the last matching branch wins.
            if (source.apcb(CellFlag.apbt)) {
                style.apdg().xqp(source.apdg().xra());
            }
            if (source.apcb(CellFlag.apmk)) {
                style.apdg().xqm(source.apdg().xqr());
            }
            // This also writes xqy, so it overrides the value set under apky when both flags are
            // set.
            if (source.apcb(CellFlag.apnv)) {
                style.apdg().xra(source.apdg().xqz());
                style.apdg().xqy(source.apdg().xqy());
            }
            if (source.apcb(CellFlag.apoj)) {
                style.apdg().xqp(source.apdg().xrf());
            }
            if (source.apcb(CellFlag.apfc)) {
                style.apdg().xqk(source.apdg().xqv());
            }
            if (source.apcb(CellFlag.apat)) {
                style.apdg().xqp(source.apdg().xrc());
            }
            if (source.apcb(CellFlag.apeh)) {
                style.apdg().xqk(source.apdg().xrb());
            }
        }

        if (source.apcy()) {
            // This is read once for the whole border group; when it is false, borders change on
            // this cell only.
            bool updateNeighbours = workbook.tdi().afok().zti();

            // A side is skipped, neighbours included, when the source side's bbce test against the
            // same side of the fresh style returns true. Otherwise both the bbce value and bbca
            // are copied.
            if (source.apcb(CellFlag.apfa) && !source.apcl().abai(BorderSide.apnt).bbce(style.apcl().abai(BorderSide.apnt))) {
                style.apcl().abai(BorderSide.apnt).bbcf(source.apcl().abai(BorderSide.apnt).bbce());
                style.apcl().abai(BorderSide.apnt).bbca.hah(source.apcl().abai(BorderSide.apnt).bbca);
                // Column > 0 keeps Column - 1 at 0 or above, and the neighbour must exist and have
                // its position set before it is touched.
                if (Column > 0 && updateNeighbours) {
                    Cell4 neighbour = Book.agqt(Column - 1, columnIndex);
                    if (neighbour != null && neighbour.IsPositionSet()) {
                        // Only the facing side is set on the neighbour: the apnt side here lands
                        // on the neighbour's apjj side, and each of the three blocks below pairs
                        // sides the same way.
                        CellStyle2 neighbourStyle = neighbour.NewEmptyNode();
                        BorderLine line = source.apcl().abai(BorderSide.apnt);
                        neighbourStyle.apcl().abai(BorderSide.apjj).bbcf(line.bbce());
                        // The neighbour's side value is always written, even when it is 0, but
                        // bbca is copied only for a non-zero value. For example, a source value of
                        // 0 sets the neighbour's side to 0 and leaves its bbca alone.
                        if (line.bbce() != 0) {
                            neighbourStyle.apcl().abai(BorderSide.apjj).bbca.hah(line.bbca);
                        }
                        neighbour.Attach(neighbourStyle);
                    }
                }
            }

            if (source.apcb(CellFlag.apdu) && !source.apcl().abai(BorderSide.apjj).bbce(style.apcl().abai(BorderSide.apjj))) {
                style.apcl().abai(BorderSide.apjj).bbcf(source.apcl().abai(BorderSide.apjj).bbce());
                style.apcl().abai(BorderSide.apjj).bbca.hah(source.apcl().abai(BorderSide.apjj).bbca);
                // Column < 1048575 caps Column + 1 at 1048575.
                if (Column < 1048575 && updateNeighbours) {
                    Cell4 neighbour = Book.agqt(Column + 1, columnIndex);
                    if (neighbour != null && neighbour.IsPositionSet()) {
                        CellStyle2 neighbourStyle = neighbour.NewEmptyNode();
                        BorderLine line = source.apcl().abai(BorderSide.apjj);
                        neighbourStyle.apcl().abai(BorderSide.apnt).bbcf(line.bbce());
                        if (line.bbce() != 0) {
                            neighbourStyle.apcl().abai(BorderSide.apnt).bbca.hah(line.bbca);
                        }
                        neighbour.Attach(neighbourStyle);
                    }
                }
            }

            if (source.apcb(CellFlag.apbo) && !source.apcl().abai(BorderSide.apkl).bbce(style.apcl().abai(BorderSide.apkl))) {
                style.apcl().abai(BorderSide.apkl).bbcf(source.apcl().abai(BorderSide.apkl).bbce());
                style.apcl().abai(BorderSide.apkl).bbca.hah(source.apcl().abai(BorderSide.apkl).bbca);
                // These are the same steps as above, with columnIndex moved by one instead of
                // Column.
                if (columnIndex > 0 && updateNeighbours) {
                    Cell4 neighbour = Book.agqt(Column, columnIndex - 1);
                    if (neighbour != null && neighbour.IsPositionSet()) {
                        CellStyle2 neighbourStyle = neighbour.NewEmptyNode();
                        BorderLine line = source.apcl().abai(BorderSide.apkl);
                        neighbourStyle.apcl().abai(BorderSide.apkm).bbcf(line.bbce());
                        if (line.bbce() != 0) {
                            neighbourStyle.apcl().abai(BorderSide.apkm).bbca.hah(line.bbca);
                        }
                        neighbour.Attach(neighbourStyle);
                    }
                }
            }

            if (source.apcb(CellFlag.apbw) && !source.apcl().abai(BorderSide.apkm).bbce(style.apcl().abai(BorderSide.apkm))) {
                style.apcl().abai(BorderSide.apkm).bbcf(source.apcl().abai(BorderSide.apkm).bbce());
                style.apcl().abai(BorderSide.apkm).bbca.hah(source.apcl().abai(BorderSide.apkm).bbca);
                // columnIndex < 16383 caps columnIndex + 1 at 16383.
                if (columnIndex < 16383 && updateNeighbours) {
                    Cell4 neighbour = Book.agqt(Column, columnIndex + 1);
                    if (neighbour != null && neighbour.IsPositionSet()) {
                        CellStyle2 neighbourStyle = neighbour.NewEmptyNode();
                        BorderLine line = source.apcl().abai(BorderSide.apkm);
                        neighbourStyle.apcl().abai(BorderSide.apkl).bbcf(line.bbce());
                        if (line.bbce() != 0) {
                            neighbourStyle.apcl().abai(BorderSide.apkl).bbca.hah(line.bbca);
                        }
                        neighbour.Attach(neighbourStyle);
                    }
                }
            }

            // The aplr and aplp sides are copied with no difference check and no neighbour update.
            if (source.apcb(CellFlag.apcy)) {
                style.apcl().abai(BorderSide.aplr).bbcf(source.apcl().abai(BorderSide.aplr).bbce());
                style.apcl().abai(BorderSide.aplr).bbca.hah(source.apcl().abai(BorderSide.aplr).bbca);
            }
            if (source.apcb(CellFlag.apgn)) {
                style.apcl().abai(BorderSide.aplp).bbcf(source.apcl().abai(BorderSide.aplp).bbce());
                style.apcl().abai(BorderSide.aplp).bbca.hah(source.apcl().abai(BorderSide.aplp).bbca);
            }
        }

        // This needs both the group test and the azzq flag. apco takes a value read back from the
        // new style, so it must run after apcb.
        if (source.apcx() && source.apcb(CellFlag.azzq)) {
            style.apcb(source.apdn(), source.apdr());
            style.apco(style.apds());
        }

        // apdb(true) is set on the new style whenever this group passes, even if none of its three
        // flags is set.
        if (source.apdb()) {
            style.apdb(true);
            if (source.apcb(CellFlag.apjg)) {
                style.apce(source.apcj());
            }
            if (source.apcb(CellFlag.apjc)) {
                style.apbk.hah(source.apbk);
                style.apce(CellFlag.apjc);
            }
            if (source.apcb(CellFlag.apct)) {
                style.apbj.hah(source.apbj);
                style.apce(CellFlag.apct);
            }
        }

        if (source.apdc()) {
            if (source.apcb(CellFlag.asfm)) {
                style.apcl(source.apdo());
            }
            if (source.apcb(CellFlag.asfn)) {
                style.apds(source.apcb());
            }
        }

        // The returned ordinal replaces the cell's previous Ordinal, and each call builds and
        // registers a new style.
        Ordinal = Book.Book().tev().aazm(style);
    }

    /// <summary>
    /// Builds the cell's style from source through NameValidator.bbka with the given options, then
    /// stores the ordinal the workbook returns for it.
    /// </summary>
    public virtual void Initialize(CellStyle2 source, NodeOptions options) {
        // A null source sets Ordinal to -1 here, whereas WriteTo leaves it unchanged.
        if (source == null) {
            Ordinal = -1;
            return;
        }
        // This is the same binding step as in WriteTo, done before bbka reads the source.
        if (source.apcm() == null) {
            source.apce(Book.Book());
        }
        CellStyle2 style = __nc75cb66ae28d8ebc6eded002();
        // bbka fills style from source, and the ordinal is taken only after it returns.
        NameValidator.bbka(source, style, options);
        Ordinal = Book.Book().tev().aazm(style);
    }
}
