namespace ZENSANIA.DevExpressGenericDialogs.Model;

/// <summary>
///     What a path selector selects.
/// </summary>
public enum PathSelectorType
{
    File,
    MultipleFiles,
    Folder,
    SaveFile
}
