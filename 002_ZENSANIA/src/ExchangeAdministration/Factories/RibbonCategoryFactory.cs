/*
 * Declares the static class RibbonCategoryFactory; its body declares no members.
 */
using DrivetoDriveControl;
using ZENSANIA.DatabaseManager.Common;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.Mvvm;
using Microsoft.Win32;

namespace ExchangeAdministration.Factories;

public static class RibbonCategoryFactory
{
}
