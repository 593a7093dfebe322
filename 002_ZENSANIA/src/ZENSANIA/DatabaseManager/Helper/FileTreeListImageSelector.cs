/*
 * Picks the 16x16 icon shown beside each node of a DevExpress tree list whose rows are MsdeFile
 * objects. Select branches on the file's Type, then on one flag per type: archive or not for
 * files, expanded or not for folders, network or local for discs.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using ZENSANIA.DatabaseManager.Contracts.Model;


namespace ZENSANIA.DatabaseManager.Helper;

public class FileTreeListImageSelector : TreeListNodeImageSelector {
    /// <summary>
    /// Each icon is built once per selector instance from a relative URI and is then reused for
    /// every row.
    /// </summary>
    private readonly ImageSource _compressedFileImage = new BitmapImage(new Uri("/Images/FilesTree/compress_16x16.png", UriKind.Relative));
    private readonly ImageSource _databaseImage       = new BitmapImage(new Uri("/Images/FilesTree/data_16x16.png", UriKind.Relative));
    private readonly ImageSource _discImage           = new BitmapImage(new Uri("/Images/FilesTree/folder_16x16_data.png", UriKind.Relative));
    private readonly ImageSource _discNetworkImage    = new BitmapImage(new Uri("/Images/FilesTree/folder_network_16x16_data.png", UriKind.Relative));
    private readonly ImageSource _errorImage          = new BitmapImage(new Uri("/Images/FilesTree/error_16x16.png", UriKind.Relative));
    private readonly ImageSource _folderImage         = new BitmapImage(new Uri("/Images/FilesTree/folder_16x16.png", UriKind.Relative));
    private readonly ImageSource _folderOpenImage     = new BitmapImage(new Uri("/Images/FilesTree/folder_open_16x16.png", UriKind.Relative));

    public override ImageSource Select(TreeListRowData rowData) {
        // Every row must be an MsdeFile; any other row object makes this cast throw.
        MsdeFile file = (MsdeFile)rowData.Row;
        switch (file.Type) {
            case MsdeFileType.FILE:
                return file.IsArchiveFile ? _compressedFileImage : _databaseImage;
            case MsdeFileType.FOLDER:
                // Uses the node's expansion state at the moment Select runs.
                return rowData.IsExpanded ? _folderOpenImage : _folderImage;
            case MsdeFileType.DISC:
                return file.IsNetworkLocation() ? _discNetworkImage : _discImage;
            case MsdeFileType.ERROR:
                return _errorImage;
            default:
                // Types not listed above get no icon.
                return null;
        }
    }
}
