/*
 * Tries to turn JSON text into a typed object, reporting success through the return value instead
 * of throwing.
 */
using System;
using System.Text.Json;

namespace ZENSANIA.SquirrelReleaseHelperStandard.Helper
{
    public static class Extensions
    {
        public static bool TryDeserializeJson<T>(this string strInput, out T obj)
        {
            obj = default;

            strInput = strInput.Trim();

            // Only trimmed text wrapped in braces or brackets is parsed. Anything else, and any
            // parse exception, returns false with obj left at default.
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) //For object
                || (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    obj = JsonSerializer.Deserialize<T>(strInput);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
