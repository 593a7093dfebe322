/*
 * Carries an optional percentage and an optional status message for progress reports.
 */
namespace ZENSANIA.DatabaseManager.Helper;

public sealed class UpdateProgress
{
    public int? Progress { get; set; }
    public string? Message { get; set; }
}
