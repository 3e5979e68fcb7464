using Xunit;

// WinForms and GDI+ under Mono want one UI thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
