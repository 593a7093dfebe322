namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// One Excel template from database temp storage.
/// </summary>
/// <param name="Name">Logical template group name (DG_TEXTMODULE.BENENNUNG trimmed).</param>
/// <param name="Language">Language code (DG_TEXTMODULE.SPRACHE, e.g. <c>de</c>, <c>en</c>).</param>
/// <param name="FileExtension">Normalized suffix such as <c>.xlsx</c>.</param>
/// <param name="FileData">Document bytes (decoded if COMPRESSED=Y).</param>
public sealed record G2ExcelTemplate(string Name, string Language, string FileExtension, byte[] FileData);

/// <summary>
/// Result of reading G2 Excel templates from a database.
/// </summary>
public sealed record G2ExcelTemplateReadResult(
    bool Success,
    IReadOnlyList<G2ExcelTemplate> Templates,
    IReadOnlyList<string> Messages);
