using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;

namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>Outcome of reading a customer script checkout folder.</summary>
public sealed record CheckoutFileReadResult(
    bool Success,
    IReadOnlyList<ScriptCheckoutFile> Files,
    string? ErrorMessage);
