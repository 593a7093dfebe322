namespace LBAnalyzer.Helper
{
    public partial class AnalyzeHelper
    {
    }
}
