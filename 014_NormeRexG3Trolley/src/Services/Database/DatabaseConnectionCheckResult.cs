namespace NormeRex.G3.Trolley.Services.Database;

/// <summary>
/// IsG2Database defaults to true and is set false only when a G2 check finds no STAMM_SCRIPTS
/// table, so G3 results always pass it as true.
/// </summary>
public sealed record DatabaseConnectionCheckResult(
    bool IsConnected,
    string? Version,
    string Message,
    IReadOnlyList<G3User> Users,
    bool IsG2Database = true)
{
    public DatabaseConnectionCheckResult(bool isConnected, string? version, string message)
        : this(isConnected, version, message, Array.Empty<G3User>(), true)
    {
    }

    public DatabaseConnectionCheckResult(bool isConnected, string? version, string message, bool isG2Database)
        : this(isConnected, version, message, Array.Empty<G3User>(), isG2Database)
    {
    }

    /// <summary>
    /// True when connected and a NormeRex version was read.
    /// </summary>
    public bool IsValidG3Database => IsConnected && !string.IsNullOrWhiteSpace(Version);

    /// <summary>
    /// True when connected and the database was not rejected as a G2 database.
    /// </summary>
    public bool IsValidG2Database => IsConnected && IsG2Database;
}
