/*
 * A typed list of Entry records, each pairing an EntryKey with a value, that captures chosen
 * settings from a CellFormat7 and later writes them back. BuildEntries reads the format and
 * appends one entry per flagged setting that passes Evaluate or a threshold. LoadEntries walks the
 * list in insertion order and assigns each stored value back onto a format by key. The list is the
 * only state carried between the two calls.
 */
using System.Collections;

internal partial class EntryCollection3 : CollectionBase {
    /// <summary>
    /// Appends the other collection's Entry objects, keeping their order.
    /// </summary>
    public void AddRange(EntryCollection3 actions) {
        InnerList.AddRange(actions.InnerList);
    }
    public int AddEntry(Entry action) {
        InnerList.Add(action);
        // Returns the new entry's index, which is the last position; adding to an empty list makes
        // Count 1 and returns 0.
        return (Count) - (1);
    }
    public int AddValue(EntryKey actiontype, object actionobj) {
        Entry action = new Entry();
        action.oea = actiontype;
        action.oeb = actionobj;
        InnerList.Add(action);
        return (Count) - (1);
    }
    public Entry this[int index] {
        get {
            return (Entry)(InnerList[index]);
        }
    }
    /// <summary>
    /// A linear scan that returns the first entry with this key, or null if there is none, so later
    /// duplicates of a key are not reachable here.
    /// </summary>
    public Entry this[EntryKey actiontype] {
        get {
            for (int index = 0; index < Count; index++) {
                if (this[index].oea == actiontype) {
                    return this[index];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Returns true only when the bag's kind is fu and qrv rejects the value that gxo resolves
    /// through the writer; any other kind returns false, so that value is not recorded.
    /// </summary>
    internal bool Evaluate(RowCollection writer, PropertyBag color) {
        ColorKind2 SignalColor = color.gxm();
        switch (SignalColor) {
            case ColorKind2.fu:
                return !(writer.srs().qrv(color.gxo(writer.srt())));
            default:
                return false;
        }
    }
    internal void BuildEntries(CellFormat7 format) {
        RowCollection objWriter = format.anvp();
        // Only values above 15 are stored; for example, 16 is recorded and 15 is skipped.
        // LoadEntries later unboxes this value as a short.
        if (format.anvj(ColorFlag.ixr) && format.anwh() > 15) {
            this.AddValue(EntryKey.mvl, format.anwh());
        }
        if (format.anvj(ColorFlag.ecu) && Evaluate(objWriter, format.anwj().wtl)) {
            this.AddValue(EntryKey.mvn, format.anwj().wtl);
        }
        // When anwc holds, one stop list built from anup and anuo is stored instead of two
        // separate entries; otherwise each is recorded under erk only if its own flag is set and
        // it passes Evaluate.
        if (format.anwc()) {
            ColorStopList stopList = new ColorStopList(null, null);
            stopList.tju(BindingKind.cnu, format.anup, 0d, format.anuo, format.anwy(), format.anwz());
            this.AddValue(EntryKey.mvh, stopList);
        } else if (format.anvj(ColorFlag.erk)) {
            if (format.anvj(ColorFlag.ecl) && Evaluate(objWriter, format.anup)) {
                this.AddValue(EntryKey.mux, format.anup);
            }
            if (format.anvj(ColorFlag.ecv) && Evaluate(objWriter, format.anuo)) {
                this.AddValue(EntryKey.muu, format.anuo);
            }
        }
        // Without dgw, the four field colors and the aadp value below are not recorded.
        if (!format.anvj(ColorFlag.dgw)) {
            return;
        }
        if (format.anvj(ColorFlag.cbw) && Evaluate(objWriter, format.anvo().aado(FieldId.cbw).azrd)) {
            this.AddValue(EntryKey.muw, format.anvo().aado(FieldId.cbw).azrd);
        }
        if (format.anvj(ColorFlag.cbx) && Evaluate(objWriter, format.anvo().aado(FieldId.cbx).azrd)) {
            this.AddValue(EntryKey.muv, format.anvo().aado(FieldId.cbx).azrd);
        }
        if (format.anvj(ColorFlag.cby) && Evaluate(objWriter, format.anvo().aado(FieldId.cby).azrd)) {
            this.AddValue(EntryKey.mvb, format.anvo().aado(FieldId.cby).azrd);
        }
        if (format.anvj(ColorFlag.ddl) && Evaluate(objWriter, format.anvo().aado(FieldId.cbz).azrd)) {
            this.AddValue(EntryKey.mva, format.anvo().aado(FieldId.cbz).azrd);
        }
        // This value is applied by LoadEntries to both the eka and ekc fields.
        if (format.anvj(ColorFlag.dig) && Evaluate(objWriter, format.anvo().aadp())) {
            this.AddValue(EntryKey.mvi, format.anvo().aadp());
        }
    }
    /// <summary>
    /// Entries are applied in list order, so a later entry with a repeated key overwrites an
    /// earlier one, and keys without a case are ignored. The result is true if any mvn or mvu entry
    /// was seen.
    /// </summary>
    internal bool LoadEntries(CellFormat7 format) {

        bool IsSet_Color = false;
        Entry action;

        int actionindex = 0;

        while (actionindex < this.Count) {
            action = this[actionindex];
            switch (action.oea) {
                case EntryKey.mux:
                    format.anup = (PropertyBag)(action.oeb);
                    break;
                case EntryKey.muu:
                    format.anuo = (PropertyBag)(action.oeb);
                    break;
                case EntryKey.mvh:
                    ColorStopList stopList = (ColorStopList)(action.oeb);
                    // Applies the recorded stop list to this format, using the writer's srt value.
                    stopList.tju(format, format.anvp().srt());
                    break;
                case EntryKey.mvb:
                    format.anvo().aado(FieldId.cby).azrd = (PropertyBag)(action.oeb);
                    break;
                case EntryKey.mva:
                    format.anvo().aado(FieldId.cbz).azrd = (PropertyBag)(action.oeb);
                    break;
                case EntryKey.muw:
                    format.anvo().aado(FieldId.cbw).azrd = (PropertyBag)(action.oeb);
                    break;
                case EntryKey.muv:
                    format.anvo().aado(FieldId.cbx).azrd = (PropertyBag)(action.oeb);
                    break;
                case EntryKey.mvi:
                    format.anvo().aado(FieldId.eka).azrd = (PropertyBag)(action.oeb);
                    format.anvo().aado(FieldId.ekc).azrd = (PropertyBag)(action.oeb);
                    break;
                case EntryKey.mvn:
                    IsSet_Color = true;
                    format.anwj().wtl = (PropertyBag)(action.oeb);
                    break;
                case EntryKey.mvu:
                    IsSet_Color = true;
                    // The value is unboxed as an int: 1 enables and 2 disables. Any other number
                    // still counts as a color change for the result but changes no state.
                    switch ((int)(action.oeb)) {
                        case 1:
                            format.anwj().wua(StateFlag.Enabled);
                            break;
                        case 2:
                            format.anwj().wua(StateFlag.Disabled);
                            break;
                    }
                    break;
                case EntryKey.mvl:
                    format.anvl((int)((short)(action.oeb)));
                    break;
                default:
                    break;

            }

            actionindex++;
        }

        return IsSet_Color;
    }
}
