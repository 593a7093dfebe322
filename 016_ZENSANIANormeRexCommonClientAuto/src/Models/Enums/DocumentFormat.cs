/*
 * Values are numbered implicitly from 0, so Pdf is the default, and reordering members changes the
 * stored values.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums
{
    public enum DocumentFormat
    {
        Pdf,
        Pdfa,
        Html,
        Internal,
        InternalAnsi,
        MSWord,
        MSWordDoc,
        PlainText,
        PlainAnsiText,
        Rtf
    }
}
