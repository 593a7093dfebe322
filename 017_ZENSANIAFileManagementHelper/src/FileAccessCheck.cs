/*
 * Checks paths before file operations. Each path is classified as a local drive, a mapped network
 * drive, a share or invalid, and mapped drives are probed through the output of "net use". Files
 * count as writable when they can be opened exclusively. The two existence checks combine
 * classification, probe and a final Exists test, and turn any exception into a failed
 * OperationResult. The AllFilesWritable overloads reduce directory listings, name lists and copy
 * elements to one list of paths, checked in order until the first locked file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.Model;

namespace ZENSANIA.FileManagementHelper
{
    public static class FileAccessCheck
    {
        public static OperationResult CheckIfFileExist(string path)
        {
            try
            {
                // Only mapped network drives are probed. A share or local path goes straight to
                // the existence test.
                switch (DeterminePathType(path))
                {
                    case PathType.NetwordDrive:
                        if (!CheckIfNetworkDriveIsAvailable(path))
                            return new OperationResult(false, "Network drive not accessible");       
                        break;
                    case PathType.InvalidPath:
                        return new OperationResult(false, $"The given path ({path}) is invalid");
                }

                return File.Exists(path) ? new OperationResult() : new OperationResult(false, "Path does not exist");
            }
            catch (Exception e)
            {
                // Exceptions raised during classification or probing, for example by DriveInfo for
                // an unusable root, are returned as a failed result instead of propagating.
                return new OperationResult(e);
            }
        }
        
        public static OperationResult CheckIfDirectoryIsAccessible(string path)
        {
            try
            {
                switch (DeterminePathType(path))
                {
                    case PathType.NetwordDrive:
                        if (!CheckIfNetworkDriveIsAvailable(path))
                            return new OperationResult(false, "Network drive not accessible");       
                        break;
                    case PathType.InvalidPath:
                        return new OperationResult(false, $"The given path ({path}) is invalid");
                }

                return Directory.Exists(path) ? new OperationResult() : new OperationResult(false, "Path does not exist");
            }
            catch (Exception e)
            {
                return new OperationResult(e);
            }
        }

        public static PathType DeterminePathType(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return PathType.InvalidPath;

            // Any path starting with "/" or "\" is classed as a share without further checks. That
            // includes "\\server\share" as well as a Unix-style "/tmp".
            if (!path.StartsWith("/") && !path.StartsWith("\\"))
            {

                var pathRoot = Path.GetPathRoot(path);
                // Relative paths give an empty root, not null, and are treated as local.
                if (pathRoot == null)
                    return PathType.InvalidPath;
                if (pathRoot.Length == 0)
                    return PathType.LocalDrive;

                // For "C:\data" the root is "C:\", and the drive type reported for it decides
                // between a mapped network drive and a local one.
                var drive = new DriveInfo(pathRoot);

                return drive.DriveType == DriveType.Network ? PathType.NetwordDrive : PathType.LocalDrive;
            }

            return PathType.NetworkShare;
        }

        public static bool CheckIfNetworkDriveIsAvailable(string path)
        {
            //https://stackoverflow.com/questions/782994/what-does-0x80070035-network-path-was-not-found-mean
            if (string.IsNullOrEmpty(path))
                return false;

            // A root such as "C:\" becomes "C:", which is then searched for in each output line.
            var driveLetter = Path.GetPathRoot(path)?.Replace("\\", "");
            if (string.IsNullOrEmpty(driveLetter)) 
                return false;

            // Runs "net use" hidden with its output redirected; ReadToEnd blocks until the process
            // closes its output.
            var startInfo = new ProcessStartInfo("net", "use")
            {
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };

            string output;

            using (var process = Process.Start(startInfo))
            {
                output = process?.StandardOutput.ReadToEnd();
            }

            var results = output?.Split('\n');

            // A line counts only if it contains the drive letter, ignoring case, and the exact
            // text "OK". A null process or no output gives false.
            if (results != null)
                foreach (var result in results)
                    if (result.ToLowerInvariant().Contains(driveLetter.ToLowerInvariant()) &&
                        result.Contains("OK"))
                        return true;

            return false;
        }

        public static OperationResult AllFilesWritable(string directory, bool recursive = true)
        {
            if (string.IsNullOrWhiteSpace(directory))
                return new OperationResult(false, "Missing directory");

            // The listing is recursive by default. An empty directory yields no files and so fails
            // with "Missing file names". A missing directory makes Directory.GetFiles throw, and
            // that is not caught here.
            return AllFilesWritable(Directory.GetFiles(directory, "*.*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).ToList());
        }

        public static OperationResult AllFilesWritable(string directory, List<string> fileNames)
        {
            if (string.IsNullOrWhiteSpace(directory))
                return new OperationResult(false, "Missing directory");

            if (fileNames == null || fileNames.Count == 0)
                return new OperationResult(false, "Missing file names");

            // File names are taken as relative to the given directory.
            return AllFilesWritable(fileNames.Select(x=>Path.Combine(directory, x)).ToList());
        }

        public static OperationResult AllFilesWritable(List<ICopyElement> copyElements)
        {
            if (copyElements == null || copyElements.Count == 0)
                return new OperationResult(false, "No copy elements");

            // Only each element's Destination is checked, not its source.
            return AllFilesWritable(copyElements.Select(x => x.Destination).ToList());
        }

        public static OperationResult AllFilesWritable(List<string> files)
        {
            if (files == null || files.Count == 0)
                return new OperationResult(false, "Missing file names");

            // The first file that cannot be opened ends the check and is named in the message.
            foreach (var file in files)
                if (!IsFileWritable(file))
                    return new OperationResult(false, $"File not writable: {file}");

            return new OperationResult();
        }

        public static bool IsFileWritable(string directory, string filename)
        {
            return IsFileWritable(Path.Combine(directory, filename));
        }

        public static bool IsFileWritable(ICopyElement copyElement)
        {
            if (copyElement == null)
                return false;

            return IsFileWritable(copyElement.Destination);
        }

        /// <summary>
        /// A path that does not exist counts as writable, because IsFileLocked returns false for
        /// it.
        /// </summary>
        public static bool IsFileWritable(string path)
        {
            return !IsFileLocked(path, FileAccess.ReadWrite);
        }

        /// <summary>
        /// Opens with FileShare.None; any IOException, including sharing violations, means locked.
        /// UnauthorizedAccessException, such as for a read-only file, also means locked.
        /// </summary>
        public static bool IsFileLocked(string path, FileAccess accessMode = FileAccess.ReadWrite)
        {
            try
            {
                if (!File.Exists((path)))
                    return false;

                var fileInfo = new FileInfo(path);
                using (var stream = fileInfo.Open(FileMode.Open, accessMode, FileShare.None))
                    stream.Close();
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
            return false;
        }

        public enum PathType
        {
            NetworkShare, NetwordDrive, LocalDrive, InvalidPath
        }
    }
}
