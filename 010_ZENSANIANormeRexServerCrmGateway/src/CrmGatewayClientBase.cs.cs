/*
 * Provides the shared helpers for CRM gateway clients. Test and Connect report immediate success.
 * Static and instance helpers map between CrmDocumentFormat values, file extensions and MIME
 * types, and compute an MD5 content hash. The static CreateClient loads a gateway assembly by path
 * and returns the client inside a CreateClientResult, so load problems come back as a failure
 * result instead of an exception.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Interfaces;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses;
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes
{
    [IsScriptRelevant]
    public class CrmGatewayClientBase
    {
        public CallbackDelegate AuthCallbackEvent { get; set; }

        /// <summary>
        /// Sets result to a fixed greeting and returns success; the start time is read at the
        /// return itself, so ProcessingTime comes out at about 0.
        /// </summary>
        public CrmGatewayInvocationResult Test(out string result)
        {
            result = "Hello World!";
            return new CrmGatewayInvocationResult(true, DateTime.Now);
        }

        /// <summary>
        /// Reports success without doing any work, with a ProcessingTime of about 0 for the same
        /// reason as Test.
        /// </summary>
        public CrmGatewayInvocationResult Connect()
        {
            return new CrmGatewayInvocationResult(true, DateTime.Now);
        }

        /// <summary>
        /// Auto shares the .pdf branch with Pdf, and all four plain-text variants collapse to .txt,
        /// so this mapping cannot be reversed exactly.
        /// </summary>
        public static string DocumentFormatToExtension(CrmDocumentFormat documentFormat)
        {
            switch (documentFormat)
            {
                case CrmDocumentFormat.Auto:
                case CrmDocumentFormat.Pdf:
                    return ".pdf";
                case CrmDocumentFormat.Html:
                    return ".html";
                case CrmDocumentFormat.TextPlainAll:
                case CrmDocumentFormat.TextPlainCsv:
                case CrmDocumentFormat.TextPlainFlatFileQuoted:
                case CrmDocumentFormat.TextPlainFlatFileCommaDelimited:
                    return ".txt";
                case CrmDocumentFormat.Word2007:
                    return ".docx";
                case CrmDocumentFormat.CdnMsWord:
                    return ".doc";
                case CrmDocumentFormat.Rtf:
                    return ".rtf";
                default: throw new ArgumentException("Unknown document format");
            }
        }

        /// <summary>
        /// Uses the same grouping as DocumentFormatToExtension, so each format's MIME type agrees
        /// with its extension; for example, Word2007 gives .docx and the Office Open XML
        /// word-processing type.
        /// </summary>
        public static string DocumentFormatToMimeType(CrmDocumentFormat documentFormat)
        {
            switch (documentFormat)
            {
                case CrmDocumentFormat.Auto:
                case CrmDocumentFormat.Pdf:
                    return "application/pdf";
                case CrmDocumentFormat.Html:
                    return "text/html";
                case CrmDocumentFormat.TextPlainAll:
                case CrmDocumentFormat.TextPlainCsv:
                case CrmDocumentFormat.TextPlainFlatFileQuoted:
                case CrmDocumentFormat.TextPlainFlatFileCommaDelimited:
                    return "text/plain";
                case CrmDocumentFormat.Word2007:
                    return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case CrmDocumentFormat.CdnMsWord:
                    return "application/msword";
                case CrmDocumentFormat.Rtf:
                    return "application/rtf";
                default: throw new ArgumentException("Unknown document format");
            }
        }

        /// <summary>
        /// Lower-cases the input and adds a leading dot when it is missing, so "PDF", ".pdf" and
        /// "pdf" all match; a null extension throws before the switch. .pdf yields Auto rather than
        /// Pdf, and .htm yields Html, which maps back to .html.
        /// </summary>
        public CrmDocumentFormat ExtensionToDocumentFormat(string extension)
        {
            switch (extension.StartsWith(".") ? extension.ToLower() : ("." + extension.ToLower()))
            {
                case ".pdf":
                    return CrmDocumentFormat.Auto;
                case ".htm":
                case ".html":
                    return CrmDocumentFormat.Html;
                case ".txt":
                    return CrmDocumentFormat.TextPlainFlatFileQuoted;
                case ".docx":
                    return CrmDocumentFormat.Word2007;
                case ".doc":
                    return CrmDocumentFormat.CdnMsWord;
                case ".rtf":
                    return CrmDocumentFormat.Rtf;
                default: throw new ArgumentException("Unknown file extension");
            }
        }

        /// <summary>
        /// BitConverter gives "0A-FF-...", so removing the dashes and lower-casing produces 32 hex
        /// digits; bytes 0x0A, 0xFF start the result "0aff".
        /// </summary>
        public string CalculateHashCode(byte[] binaryData)
        {
            return BitConverter.ToString(MD5.Create().ComputeHash(binaryData))
                .Replace("-", "")
                .ToLower();
        }

        public static CreateClientResult CreateClient(string pathToGatewayAssembly)
        {
            // Read before the load so that ProcessingTime covers loading and activation.
            var startTime = DateTime.Now;
            try
            {
                // Creates the first exported type whose interfaces include ICrmGatewayClient,
                // using its parameterless constructor; when no type matches, FirstOrDefault yields
                // null and CreateInstance throws.
                return new CreateClientResult((ICrmGatewayClient)Activator.CreateInstance(
                        Assembly.LoadFrom(pathToGatewayAssembly)
                            .GetExportedTypes().FirstOrDefault(
                                item => item.GetInterfaces().Any(
                                    i =>
                                        i == typeof(ICrmGatewayClient)))),
                    startTime);
            }
            catch (Exception ex)
            {
                // Every load, activation or cast exception ends here and is returned as a failure
                // that keeps only the exception message.
                return new CreateClientResult(false, startTime, ex.Message);
            }
        }
    }
}
