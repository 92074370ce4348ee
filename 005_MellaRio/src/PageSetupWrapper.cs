/// <summary>
/// Reads and writes page setup values through a binder: orientation and selection come from the
/// sheet view, and paper size and margin come from the worksheet's page setup. Every accessor
/// except IsConfigured first calls EnsureDefaults, so values exist before they are read or changed.
/// IsConfigured only inspects the page setup record.
/// </summary>
internal class PageSetupWrapper {
    private Binder binder;
    internal PageSetupWrapper(Binder binder) {
        this.binder = binder;
    }
    /// <summary>
    /// Does nothing when the binder reports print settings; otherwise it overwrites the page flag,
    /// paper size and print option with their defaults.
    /// </summary>
    private void EnsureDefaults() {
        if (binder.GetPrintSettings() != null) {
            return;
        }
        Worksheet3 sheet = binder.GetWorksheet();
        sheet.GetSheetProperties().SetPageFlag(PageFlag.Default);
        sheet.GetPageSetup().SetPaperSize(PaperSize2.Default);
        sheet.GetPageSetup().SetPrintOption(PrintOption.Default);
    }

    public SheetSelection GetSheet() {
        EnsureDefaults();
        return binder.GetSheetView().GetSelection();
    }

    /// <summary>
    /// Returns true only when the record, its options and a nonzero flag word all exist; a missing
    /// link returns false rather than throwing.
    /// </summary>
    public bool IsConfigured() {
        if (binder.GetPageSetupRecord() == null) {
            return false;
        }
        if (binder.GetPageSetupRecord().GetOptions() == null) {
            return false;
        }
        if (binder.GetPageSetupRecord().GetOptions().GetFlags() == 0) {
            return false;
        }
        return true;
    }

    public PageOrientation GetOrientation() {
        EnsureDefaults();
        return binder.GetSheetView().GetOrientation();
    }

    public void SetOrientation(PageOrientation value) {
        EnsureDefaults();
        binder.GetSheetView().SetOrientation(value);
    }

    public PaperSize2 GetPaperSize() {
        EnsureDefaults();
        return binder.GetWorksheet().GetPageSetup().GetPaperSize();
    }

    public void SetPaperSize(PaperSize2 value) {
        EnsureDefaults();
        binder.GetWorksheet().GetPageSetup().SetPaperSize(value);
    }

    public double GetMargin() {
        EnsureDefaults();
        // The margin is stored as an integer multiplied by ValueConstants.Scale, so dividing by it
        // and rounding to one decimal recovers the caller's value.
        return System.Math.Round((double)binder.GetWorksheet().GetPageSetup().GetMarginInfo().Margin / (double)ValueConstants.Scale, 1);
    }

    public void SetMargin(double value) {
        EnsureDefaults();
        // The accepted range is 0 through 359.9 inclusive; a value outside it throws before the
        // stored margin changes.
        if (value < 0d || value > 359.9) {
            throw new FormulaException(ErrorCode2.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        // The cast truncates toward zero, so anything finer than one scale unit is dropped.
        binder.GetWorksheet().GetPageSetup().GetMarginInfo().Margin = (int)(value * ValueConstants.Scale);
    }
}
