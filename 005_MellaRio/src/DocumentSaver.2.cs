internal partial class DocumentSaver {
    internal static void SaveDocument(WorkbookContext3 context, System.IO.Stream stream, BlockKind3 kind, BaseField options) {
        // A null options becomes a default WrappedSaveOptions, and any other BaseField is passed
        // to the WrappedSaveOptions(BaseField) constructor, so the packager gets a
        // WrappedSaveOptions.
        if (options == null) {
            options = new WrappedSaveOptions();
        }
        else if (!(options is WrappedSaveOptions)) {
            options = new WrappedSaveOptions(options);
        }
        var packager = new WorkbookPackager(context, stream, kind, (WrappedSaveOptions) options);
        packager.Run();
    }
}
