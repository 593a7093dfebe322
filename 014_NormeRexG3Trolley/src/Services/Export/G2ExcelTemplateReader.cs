/*
 * Reads every template row from the customer database in one query, then filters and decodes each
 * row and returns the usable templates with warnings. Each row must pass four checks in order: a
 * non-blank name, an extension in the Excel set, a non-empty blob, and a successful decode through
 * G2ExcelTemplateBlobDecoder. Rows that fail are skipped; rows with the wrong extension are
 * counted in one summary message, and rows that fail to decode each get a warning. A missing table
 * is reported as an empty success, and any other exception gives a failed result.
 */
using Microsoft.Data.SqlClient;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Reads Excel templates from DG_TEXTMODULE joined with DOC_FILES.
/// </summary>
public sealed class G2ExcelTemplateReader : IG2ExcelTemplateReader
{
    private const string TemplatesQuery = """
        SELECT t.BENENNUNG, t.SPRACHE, d.FILEEXT, d.FILEDATA, d.COMPRESSED
        FROM DG_TEXTMODULE AS t
        INNER JOIN DOC_FILES AS d
            ON d.FILENAME = t.LFDNR AND d.BEZUG = '03'
        """;

    public async Task<G2ExcelTemplateReadResult> ReadAllAsync(
        string connectionString,
        CancellationToken cancellationToken = default)
    {
        var messages = new List<string>();
        var templates = new List<G2ExcelTemplate>();

        try
        {
            await using var connection = new SqlConnection(connectionString);
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);

            await using var command = new SqlCommand(TemplatesQuery, connection);
            await using var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);

            var skippedNonExcel = 0;
            var skippedBlankName = 0;
            var skippedEmptyData = 0;

            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
            {
                // The name is checked untrimmed here but trimmed when stored and in warnings.
                var name = reader.IsDBNull(0) ? string.Empty : reader.GetString(0);
                if (string.IsNullOrWhiteSpace(name))
                {
                    skippedBlankName++;
                    continue;
                }

                var language = reader.IsDBNull(1) ? string.Empty : reader.GetString(1).Trim();
                var fileExtension = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
                if (!G2ExcelTemplateFileExtensions.TryNormalize(fileExtension, out var normalizedExtension))
                {
                    skippedNonExcel++;
                    continue;
                }

                if (!TryReadBlob(reader, 3, out var rawData) || rawData.Length == 0)
                {
                    skippedEmptyData++;
                    continue;
                }

                var compressedFlag = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);
                // Decoding runs synchronously inside the read loop, so a compressed row starts a
                // WinRAR process before the next row is read.
                if (!G2ExcelTemplateBlobDecoder.TryDecode(
                        rawData,
                        G2ExcelTemplateBlobDecoder.IsCompressedFlag(compressedFlag),
                        out var fileData,
                        out var decodeError))
                {
                    messages.Add($"Warning: could not decode G2 Excel template '{name.Trim()}' ({language}): {decodeError}.");
                    continue;
                }

                templates.Add(new G2ExcelTemplate(name.Trim(), language, normalizedExtension, fileData));
            }

            if (skippedNonExcel > 0)
            {
                messages.Add($"Skipped {skippedNonExcel} non-Excel G2 document template(s).");
            }

            // Finding no templates still counts as success; only this warning tells callers
            // nothing was found.
            if (templates.Count == 0)
            {
                messages.Add("Warning: no exportable G2 Excel templates were found.");
            }

            return new G2ExcelTemplateReadResult(true, templates, messages);
        }
        catch (SqlException ex) when (ex.Number == 208)
        {
            messages.Add("Warning: no exportable G2 Excel templates were found.");
            return new G2ExcelTemplateReadResult(true, [], messages);
        }
        catch (Exception ex)
        {
            messages.Add($"Could not read G2 Excel templates: {ex.Message}");
            return new G2ExcelTemplateReadResult(false, [], messages);
        }
    }

    private static bool TryReadBlob(SqlDataReader reader, int ordinal, out byte[] bytes)
    {
        bytes = [];
        if (reader.IsDBNull(ordinal))
        {
            return false;
        }

        // Calling GetBytes with a null buffer returns the field's total length, which sizes the
        // array for the second call that copies the whole value. A zero length returns true with
        // an empty array, which the caller then skips as empty data.
        var length = (int)reader.GetBytes(ordinal, 0, null, 0, 0);
        if (length == 0)
        {
            return true;
        }

        bytes = new byte[length];
        reader.GetBytes(ordinal, 0, bytes, 0, length);
        return true;
    }
}
