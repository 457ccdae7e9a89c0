using MiveZa.SSMS.Interface;

namespace SqlSharp.Util
{
    /// <summary>
    /// The SSMS accessors the add-in works through; each is the helper that does that work
    /// against SSMS.
    /// </summary>
    public static class SsmsAccessorFactory
    {
        public static IObjectExplorerAccessor ObjectExplorerAccessor { get; } = new ObjectExplorerHelper();

        public static IDocumentAccessor DocumentAccessor { get; } = new DocumentHelper();

        public static IConnectionHelper ConnectionHelper { get; } = new DocumentHelper();

        public static IResultsGridAccessor ResultsGridAccessor { get; } = new ResultsGridHelper();

        public static ITemplateBrowserAccessor TemplateBrowserAccessor { get; } = new TemplateBrowserHelper();
    }
}
