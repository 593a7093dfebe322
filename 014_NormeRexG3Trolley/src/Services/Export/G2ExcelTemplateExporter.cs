/*
 * Writes each decoded Excel template into the workbench's customer template path, with one
 * subfolder per template name. Templates are first deduplicated by name and language, then grouped
 * by name ignoring case and written in name and language order. Existing files in the destination
 * are kept, and any file with the same path is overwritten. An exception stops the loop, leaves
 * earlier files in place and returns a failed result carrying its message.
 */
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Writes customer Excel templates into the workbench custom-template folder.
/// </summary>
public sealed class G2ExcelTemplateExporter : IG2ExcelTemplateExporter
{
    public WorkspaceOperationResult Export(string workbenchRoot, IReadOnlyList<G2ExcelTemplate> templates)
    {
        var messages = new List<string>();
        // An empty input succeeds with no messages and creates no folders.
        if (templates.Count == 0)
        {
            return new WorkspaceOperationResult(true, messages);
        }

        try
        {
            var (deduplicated, skippedDuplicates) = G2ExcelTemplateDeduplicator.DeduplicateByNameAndLanguage(templates);
            if (skippedDuplicates > 0)
            {
                messages.Add($"Skipped {skippedDuplicates} duplicate G2 Excel template(s) with the same name and language.");
            }

            if (deduplicated.Count == 0)
            {
                return new WorkspaceOperationResult(true, messages);
            }

            var destinationRoot = WorkbenchLayout.CustomerScriptsTemplatesPath(workbenchRoot);
            Directory.CreateDirectory(destinationRoot);

            // Names that differ only in case share one group and one folder, named after the first
            // name seen in that group.
            var byName = deduplicated
                .GroupBy(template => template.Name, StringComparer.OrdinalIgnoreCase)
                .OrderBy(group => group.Key, StringComparer.OrdinalIgnoreCase);

            var written = 0;
            foreach (var group in byName)
            {
                var logicalGroupFolder = G2ScriptPathSanitizer.SanitizeFileName(group.Key);
                var groupDirectory = Path.Combine(destinationRoot, logicalGroupFolder);
                Directory.CreateDirectory(groupDirectory);

                var groupTemplates = group.ToList();
                // The language suffix is added only when a name has more than one distinct
                // language. Offer in de and en becomes Offer/Offer_de.XLSX and
                // Offer/Offer_en.XLSX, while Offer in de alone becomes Offer/Offer.XLSX.
                var includeLanguageInFileName = groupTemplates
                    .Select(template => template.Language)
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .Count() > 1;
                var sanitizedBaseName = G2ScriptPathSanitizer.SanitizeFileName(group.Key);

                foreach (var template in groupTemplates.OrderBy(template => template.Language, StringComparer.OrdinalIgnoreCase))
                {
                    // The stored extension is already normalized with a leading dot, so .xlsx
                    // becomes XLSX here.
                    var exportExtension = G2ExcelTemplateFileExtensions.ToExportExtension(template.FileExtension);
                    var resolvedFileName = includeLanguageInFileName
                        ? $"{sanitizedBaseName}_{G2ScriptPathSanitizer.SanitizeFileName(template.Language)}.{exportExtension}"
                        : $"{sanitizedBaseName}.{exportExtension}";
                    var outputPath = Path.Combine(groupDirectory, resolvedFileName);

                    File.WriteAllBytes(outputPath, template.FileData);
                    written++;
                }
            }

            messages.Add($"Exported {written} G2 Excel template file(s) to CustomerScripts/Templates.");
            return new WorkspaceOperationResult(true, messages);
        }
        catch (Exception ex)
        {
            messages.Add($"G2 Excel template export failed: {ex.Message}");
            return new WorkspaceOperationResult(false, messages);
        }
    }
}
