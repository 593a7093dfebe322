/*
 * Checks CrmGatewayClientBase's document format helpers in both directions (format to extension
 * and MIME type, and extension back to format), its rejection of an unknown extension, its content
 * hash, and that CreateClient reports an assembly with no connector as an error result, not an
 * exception.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes;

namespace Backend.Tests.Part010;

/// <summary>
/// The connector helpers: document format mapping, content hash and plugin loading.
/// </summary>
public class CrmGatewayClientBaseTests
{
    /// <summary>
    /// The extension inputs show that lookup ignores case and accepts names with or without a dot.
    /// ".txt" parses to TextPlainFlatFileQuoted, not TextPlainCsv, so not every format maps back to
    /// itself.
    /// </summary>
    [Theory]
    [InlineData(CrmDocumentFormat.Auto, ".pdf", "application/pdf", "PDF", CrmDocumentFormat.Auto)]
    [InlineData(CrmDocumentFormat.TextPlainCsv, ".txt", "text/plain", ".txt", CrmDocumentFormat.TextPlainFlatFileQuoted)]
    [InlineData(CrmDocumentFormat.Word2007, ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", "docx", CrmDocumentFormat.Word2007)]
    public void DocumentFormats_MapToExtensionMimeTypeAndBack(CrmDocumentFormat format, string extension, string mimeType, string fileExtension, CrmDocumentFormat parsed)
    {
        Assert.Equal(extension, CrmGatewayClientBase.DocumentFormatToExtension(format));
        Assert.Equal(mimeType, CrmGatewayClientBase.DocumentFormatToMimeType(format));
        Assert.Equal(parsed, new CrmGatewayClientBase().ExtensionToDocumentFormat(fileExtension));
    }

    [Fact]
    public void UnknownExtensionAndHash()
    {
        var client = new CrmGatewayClientBase();

        Assert.Throws<ArgumentException>(() => client.ExtensionToDocumentFormat(".zip"));
        // The hash is the lowercase hex MD5 digest of the three ASCII bytes, 32 characters long.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", client.CalculateHashCode("abc"u8.ToArray()));
    }

    [Fact]
    public void CreateClient_ReportsAssemblyWithoutConnectorAsError()
    {
        // The helper's own assembly holds no connector, so the result has errors, no client, and a
        // ToString that starts "Error: ".
        var result = CrmGatewayClientBase.CreateClient(typeof(CrmGatewayClientBase).Assembly.Location);

        Assert.True(result.HasErrors);
        Assert.Null(result.Client);
        Assert.StartsWith("Error: ", result.ToString());
    }
}
