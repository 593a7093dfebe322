/*
 * Adjusts an import preview for a user who lacks documentation rights. If any item's details
 * contain the deny message, every item that carries the message or has a documentation path is
 * removed, and the flag is set. Otherwise the list is returned unchanged with the flag set to
 * false.
 */
namespace NormeRex.G3.Trolley.Services.Import;

internal static class ScriptDocumentationImportPreview
{
    internal const string ManageDeniedMessageFragment =
        "You are not allowed to manage script documentation.";

    public static ScriptDocumentationImportPreviewResult Apply(IReadOnlyList<ImportPreviewItem> items)
    {
        // The check uses an ordinal, case-sensitive search in each item's Details.
        var userCannotImport = items.Any(DeniesManage);
        if (!userCannotImport)
        {
            return new(items, false);
        }

        var filtered = items.Where(item => !IsOmittedDocumentation(item)).ToList();
        return new(filtered, true);
    }

    private static bool DeniesManage(ImportPreviewItem item) =>
        item.Details.Contains(ManageDeniedMessageFragment, StringComparison.Ordinal);

    private static bool IsOmittedDocumentation(ImportPreviewItem item) =>
        DeniesManage(item) || CheckoutDocumentationPath.IsDocumentationPath(item.RelativePath);
}

/// <summary>
/// Items is either the original list or a filtered copy of it.
/// </summary>
internal sealed record ScriptDocumentationImportPreviewResult(
    IReadOnlyList<ImportPreviewItem> Items,
    bool UserCannotImportDocumentation);
