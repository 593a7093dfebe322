/*
 * Walks each destination path recursively and flattens what it finds into one MsdeFile list. Each
 * directory produces a folder entry, followed by its top-level files whose extension is in a fixed
 * set, followed by its subfolders in turn. Every entry's ParentFolder holds the FileId of its
 * containing folder, so the tree can be rebuilt from the flat list. Failures on a single file or
 * folder become Error entries with the exception message appended to the name, and the walk
 * continues.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
 

namespace ZENSANIA.DatabaseManager.SqlWorker.Helper
{
    public  class DirectoryFileHelper
    {
        private readonly List<string> _fileExtensions;
        private Dictionary<string, Exception> _error;
        public List<MsdeFile> GetDirectoriesWithFiles(List<DestinationPath> paths, out Dictionary<string, Exception> errors)
        {
            var msdeFiles = new List<MsdeFile>();
            _error = new Dictionary<string, Exception>();
            foreach (var path in paths)
            {
                if (path is not null)
                {
                    GetFilesAndFolders(path.FilePath, msdeFiles,null, path.Id,true, path.Name);
                }
            }
            // Callers receive null, not an empty dictionary, when nothing was recorded.
            errors = _error.Any() ? _error : null;
            return msdeFiles;
        }
        private void GetFilesAndFolders(string path, List<MsdeFile> msdeFiles,string parentFolder,Guid rooPathId,bool isroot=false,string rootName=null)
        {
            // An empty or whitespace path adds no entry at all.
            if (string.IsNullOrWhiteSpace(path))
                return;
            try
            {
                // FileId is the root id's string followed by the full path, for example
                // "<guid>C:\Backups". File ids append the file name with no separator.
                var fldr = new MsdeFile()
                {
                    FileId =  rooPathId.ToString()+path,
                    Type = isroot? MsdeFileType.RootFolder : MsdeFileType.Folder,
                    PathToFile = path,
                    FileName = isroot? rootName: new DirectoryInfo(path).Name,
                    ParentFolder = parentFolder,
                    DestinationpathId = rooPathId,
                };

                // List.Contains compares ordinally, so ".BAK" does not match ".bak". The
                // string.Empty entry admits files that have no extension.
                var allFiles = Directory.EnumerateFiles(path, "*.*", SearchOption.TopDirectoryOnly).Where(x=>_fileExtensions.Contains(Path.GetExtension(x)));
                // If the enumeration call above throws, the outer catch adds an Error entry in
                // place of this folder entry.
                msdeFiles.Add(fldr);
                foreach (var file in allFiles)
                {
                    try
                    {
                        var fi = new FileInfo(file);
                        msdeFiles.Add(new MsdeFile
                        {
                            FileId = rooPathId.ToString()+path + Path.GetFileName(file),
                            FileSize = fi.Length,
                            FileName = Path.GetFileNameWithoutExtension(file),
                            Extension = Path.GetExtension(file),
                            PathToFile = Path.GetDirectoryName(file),
                            ParentFolder = fldr.FileId,
                            Type = MsdeFileType.File,
                            FileCreationTime = fi.CreationTime,
                            DestinationpathId = rooPathId,
                        });
                    }
                    catch (Exception ex)
                    {
                        // The failing file becomes an Error entry under the same folder, and the
                        // remaining files are still processed.
                        msdeFiles.Add(new MsdeFile
                        {
                            FileId = rooPathId.ToString()+path + Path.GetFileName(file),
                            FileName = Path.GetFileNameWithoutExtension(file)+ "(" + ex.Message + ")",
                            ParentFolder = fldr.FileId,
                            Type = MsdeFileType.Error,
                            DestinationpathId = rooPathId,
                        });
                    }
                }
                var chiledDires = Directory.GetDirectories(path, "*.*", SearchOption.TopDirectoryOnly);
                if (chiledDires.Any())
                {

                    foreach (var chiled in chiledDires)
                    {
                        // Subfolders are passed isroot false, so their names come from
                        // DirectoryInfo rather than rootName. The recursion depth equals the
                        // nesting depth.
                        GetFilesAndFolders(chiled, msdeFiles, fldr.FileId, rooPathId, false);
                    }

                }
                
            }
            catch (Exception ex)
            {
                // The Error entry keeps the folder's FileId and parent, so it occupies the
                // folder's place in the tree.
                msdeFiles.Add(new MsdeFile
                {
                    FileId =  rooPathId.ToString()+path,
                    FileName = (isroot ? rootName : new DirectoryInfo(path).Name) + "(" + ex.Message + ")",
                    ParentFolder = parentFolder,
                    Type = MsdeFileType.Error,
                    DestinationpathId = rooPathId,
                });
            }
        }
        public DirectoryFileHelper() 
        {
            _fileExtensions=
            [
                ".zip",
                ".bak",
                ".dat",
                string.Empty,
                ".inbak",
            ];
                

        }
    }
}
