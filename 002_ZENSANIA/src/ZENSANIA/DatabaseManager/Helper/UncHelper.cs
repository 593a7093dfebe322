/*
 * Converts local or drive-letter paths into UNC form. GetUNCPath asks the Windows networking API
 * which remote path a mapped drive letter points to. TryGetLocalFromUncDirectory first queries WMI
 * for a share on this machine whose path equals the given directory, then falls back to
 * GetUNCPath.
 */
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ZENSANIA.DatabaseManager.Helper;

public static class UncHelper
{
    [DllImport("mpr.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    public static extern int WNetGetConnection([MarshalAs(UnmanagedType.LPTStr)] string localName,
        [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, ref int length);

    public static string GetUNCPath(string originalPath)
    {
        StringBuilder sb = new(512);
        int size = sb.Capacity;

        // Only paths that start with a letter and a colon and have more after them are considered.
        // For example, "Z:\data\x" on a drive mapped to "\\server\share" becomes "\\server\share"
        // combined with "data\x". A non-zero error, such as an unmapped drive, returns the input
        // unchanged.
        if (originalPath.Length > 2 && originalPath[1] == ':')
        {
            char c = originalPath[0];
            if (c is >= 'a' and <= 'z' or >= 'A' and <= 'Z')
            {
                int error = WNetGetConnection(originalPath[..2], sb, ref size);
                if (error == 0)
                {
                    DirectoryInfo dir = new(originalPath);

                    string path = Path.GetFullPath(originalPath)
                        .Substring(Path.GetPathRoot(originalPath)?.Length ?? 0);
                    return Path.Combine(sb.ToString().TrimEnd(), path);
                }
            }
        }

        return originalPath;
    }

    public static bool TryGetLocalFromUncDirectory(string local, out string unc)
    {
        if (string.IsNullOrWhiteSpace(local))
        {
            unc = string.Empty;
            return false;
        }

        ManagementObjectSearcher searcher =
            new(
                "SELECT Name FROM Win32_share WHERE path ='" +
                local.Replace("\\", "\\\\").Replace("'", "\\'") + "'");

        // Exactly one matching share is required; zero or several matches fall through to the
        // drive-mapping lookup.
        if (searcher.Get().Count == 1)
        {
            foreach (ManagementObject shareDirectory in searcher.Get())
            {
                unc = shareDirectory["Name"] as string;

                // Builds the share path from this computer's name, for example "\\" + machine name
                // + "\" + share name.
                unc = @"\\" + SystemInformation.ComputerName + @"\" + unc;
                return true;
            }
        }

        string pathName = GetUNCPath(local);
        // Succeeds only when GetUNCPath actually changed the path.
        if (local != pathName)
        {
            unc = pathName;
            return true;
        }

        unc = string.Empty;
        return false;
    }
}
