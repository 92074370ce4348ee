internal partial class SessionState {
    internal ValueRegistry Registry;
    internal string Label;
    internal SessionState() {
        // Registry starts null, so every instance gets its own ValueRegistry.
        if (Registry == null) {
            Registry = new ValueRegistry();
        }
    }
}
