/*
 * Holds one mutable ScriptConfiguration for the whole process, created empty when the class loads.
 */
using ZENSANIA.DataTransfer.Model.Scripts;

namespace ScriptingToolsAndUtilities;

public static class Statics
{
    public static ScriptConfiguration ScriptConfiguration = new();
}
