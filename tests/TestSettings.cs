using Xunit;

// WinForms under Mono and loading PdfPig from two tests at once are not safe in parallel: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
