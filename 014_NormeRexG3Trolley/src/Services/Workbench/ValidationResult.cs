/*
 * Pairs a pass or fail flag with messages; the factories take any number of messages, including
 * none.
 */
namespace NormeRex.G3.Trolley.Services.Workbench;

public sealed record ValidationResult(bool IsValid, IReadOnlyList<string> Messages)
{
    public static ValidationResult Success(params string[] messages)
        => new(true, messages);

    public static ValidationResult Failure(params string[] messages)
        => new(false, messages);
}
