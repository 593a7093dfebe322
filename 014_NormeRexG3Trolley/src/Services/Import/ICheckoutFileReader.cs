namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>
/// Discovers and deserializes tool generated checkout JSON files from a workbench root.
/// </summary>
public interface ICheckoutFileReader
{
    /// <summary>
    /// Reads every checkout JSON under the given workbench root and reports the files it found in a
    /// result object.
    /// </summary>
    CheckoutFileReadResult Read(string workbenchRoot);
}
