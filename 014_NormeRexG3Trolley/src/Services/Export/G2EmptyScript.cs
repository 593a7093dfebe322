namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Tells whether a G2 script body (STAMM_SCRIPTS) holds any text.
/// </summary>
internal static class G2EmptyScript
{
    /// <summary>
    /// True for no bytes, or only whitespace, NUL bytes and a UTF-8 byte order mark.
    /// </summary>
    public static bool IsEmpty(byte[]? scriptBytes)
    {
        if (scriptBytes is null || scriptBytes.Length == 0)
        {
            return true;
        }

        ReadOnlySpan<byte> content = scriptBytes;
        if (content.StartsWith(System.Text.Encoding.UTF8.Preamble))
        {
            content = content[System.Text.Encoding.UTF8.Preamble.Length..];
        }

        foreach (byte value in content)
        {
            if (value is not (0 or (byte)' ' or (byte)'\t' or (byte)'\r' or (byte)'\n'))
            {
                return false;
            }
        }

        return true;
    }
}
