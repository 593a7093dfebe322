namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// One script row from STAMM_SCRIPTS (customer database source scripts).
/// </summary>
public sealed record G2Script(string Type, string Name, byte[] ScriptBytes, string Datst);
