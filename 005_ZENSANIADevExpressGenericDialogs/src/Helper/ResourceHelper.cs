/*
 * Reads a localized string from the system User32.dll resource table by calling LoadLibrary and
 * LoadString through P/Invoke, with the LocalizedCaption value used as the resource id.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace ZENSANIA.DevExpressGenericDialogs.Helper;

public static class ResourceHelper
{
    [DllImport("user32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Auto)]
    private static extern int LoadString(nint hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);

    [DllImport("kernel32")]
    private static extern nint LoadLibrary(string lpFileName);

    public static string GetLocalizedCaption(LocalizedCaption captionId, bool removeSpecialChars = false)
    {
        try
        {
            var hLocal = LoadLibrary(Environment.SystemDirectory + "\\User32.dll");
            var lpResult = new StringBuilder(255);
            // The buffer holds up to 255 characters, and a longer resource string is cut off by
            // LoadString.
            LoadString(hLocal, (uint)captionId, lpResult, lpResult.Capacity + 1);
            var resultString = lpResult.ToString();
            // The option strips every character outside letters, digits, underscore and dot, so
            // "&Yes" becomes "Yes".
            return removeSpecialChars ? Regex.Replace(resultString, "[^a-zA-Z0-9_.]+", "", RegexOptions.Compiled) : resultString;
        }
        catch (Exception)
        {
            // Any failure gives an empty string instead of an exception, so callers cannot tell an
            // error from an empty resource.
            return string.Empty;
        }
    }
}
