using System.Collections;

// The locale table registrars that DateFormatter2's static constructor calls and that this fragment does not hold. Each
// adds its locales' date formatters to the table the constructor passes; their locale data (calendar, day and month
// names) is not part of this fragment, so each adds none. The registrars the fragment does hold (ResourceTableBuilder,
// FormatRegistry, FunctionTable, ...) add theirs.
internal static class LookupTableBuilder { internal static void PopulateLookup(IDictionary formatters) { } }
internal static class FormatTableBuilder { internal static void PopulateFormats(IDictionary formatters) { } }
internal static class FormatRegistrar { internal static void RegisterEntries(IDictionary formatters) { } }
internal static class TokenRegistrarFive { internal static void tux(IDictionary formatters) { } }
internal static class LocaleTableLoader { internal static void PopulateDictionary(IDictionary formatters) { } }
internal static class EntryLoader { internal static void LoadEntries(IDictionary formatters) { } }
internal static class SymbolTableBuilder { internal static void PopulateTable(IDictionary formatters) { } }
internal static class TokenRegistrarTen { internal static void bbpj(IDictionary formatters) { } }
internal static class SmartArtLayoutRegistry { internal static void PopulateLayouts(IDictionary formatters) { } }
internal static class StyleCatalogBuilder { internal static void PopulateCatalog(IDictionary formatters) { } }
internal static class TokenRegistrarFifteen { internal static void aqhx(IDictionary formatters) { } }
internal static class DefaultEntryRegistry { internal static void PopulateDefaults(IDictionary formatters) { } }
internal static class TokenRegistrarTwentyTwo { internal static void tuy(IDictionary formatters) { } }
internal static class TokenRegistrarTwentyThree { internal static void scq(IDictionary formatters) { } }
internal static class FormatTableInitializer { internal static void PopulateFormats(IDictionary formatters) { } }

// LocaleTableBuilder stands in the fragment with its constructor only; its registration step is absent like the others.
internal partial class LocaleTableBuilder { internal static void PopulateTable(IDictionary formatters) { } }

// The holders of the numeral formatters that three locale tables (FunctionTable, LookupTableBuilder2, RuleTableBuilder)
// pass to their DateFormatter2s. Which formatter each holds is hidden in this fragment (the locales' names are hidden
// strings), so each holds none: those locales format their numbers as the tables that pass no formatter do.
internal static class ValueKind3 { internal static readonly IFieldFormatter aslt = null; }
internal static class EntryFlavor { internal static readonly IFieldFormatter bbph = null; }
internal static class RuleOption { internal static readonly IFieldFormatter bbpk = null; }
