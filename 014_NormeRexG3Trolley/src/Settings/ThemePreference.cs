/*
 * Lists the theme choices passed to the help browser and settings dialog.
 */
namespace NormeRex.G3.Trolley.Settings;

public enum ThemePreference
{
    Light,
    Dark,
    Auto
}
