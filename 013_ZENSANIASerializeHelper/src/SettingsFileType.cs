/*
 * Lists the two settings file kinds, XML and binary.
 */
namespace ZENSANIA.SerializeHelper
{
    public enum SettingsFileType
    {
        XML,
        Binary
    }
}
