/*
 * Makes sure a workbench folder's .vscode/settings.json holds three fixed editor settings,
 * creating the folder and file when they are missing. Ensure reads the current text or an empty
 * object, passes it through ApplyRequiredSettings and writes it back as UTF-8 without a byte-order
 * mark. Settings are upserted by regex edits on the raw text rather than by parsing JSON, so the
 * rest of the file keeps its content and layout.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

public static class WorkbenchVsCodeSettings
{
    private static readonly Encoding Utf8NoBom = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false);

    private static readonly (string Key, string JsonValue)[] RequiredSettings =
    [
        ("files.insertFinalNewline", "false"),
        ("files.encoding", "\"utf8\""),
        ("files.autoGuessEncoding", "false")
    ];

    public static WorkspaceOperationResult Ensure(string workbenchRoot)
    {
        try
        {
            var vscodeDir = Path.Combine(workbenchRoot, ".vscode");
            Directory.CreateDirectory(vscodeDir);

            var settingsPath = Path.Combine(vscodeDir, "settings.json");
            var existing = File.Exists(settingsPath)
                ? File.ReadAllText(settingsPath)
                : "{\n}\n";

            var updated = ApplyRequiredSettings(existing);
            File.WriteAllText(settingsPath, updated, Utf8NoBom);
            // The file is rewritten on every call, even when nothing changed.
            return new WorkspaceOperationResult(true, ["Wrote .vscode/settings.json."]);
        }
        catch (Exception ex)
        {
            return new WorkspaceOperationResult(false, ["Could not write .vscode/settings.json: " + ex.Message]);
        }
    }

    public static string ApplyRequiredSettings(string settingsJson)
    {
        // Blank input becomes an empty object so the upsert finds a closing brace to insert
        // before.
        var json = string.IsNullOrWhiteSpace(settingsJson) ? "{\n}\n" : settingsJson;
        foreach (var (key, jsonValue) in RequiredSettings)
        {
            json = UpsertSetting(json, key, jsonValue);
        }

        if (!json.EndsWith('\n'))
        {
            json += '\n';
        }

        return json;
    }

    private static string UpsertSetting(string json, string key, string jsonValue)
    {
        // Group 1 holds the quoted key, colon and spacing; the value must be a string, true,
        // false, null or a plain number, so object, array or exponent values fall through to
        // insertion.
        var pattern = "(\"" + Regex.Escape(key) + "\"\\s*:\\s*)(?:\"(?:\\\\.|[^\"\\\\])*\"|true|false|null|-?\\d+(?:\\.\\d+)?)";
        var regex = new Regex(pattern, RegexOptions.CultureInvariant);
        if (regex.IsMatch(json))
        {
            // Count 1 rewrites only the first match, e.g. "files.encoding": "latin1" becomes
            // "files.encoding": "utf8".
            return regex.Replace(json, "${1}" + jsonValue, 1);
        }

        var close = json.LastIndexOf('}');
        if (close < 0)
        {
            // Text without any brace is discarded and replaced by an object holding only this key.
            return "{\n  \"" + key + "\": " + jsonValue + "\n}\n";
        }

        var head = json[..close].TrimEnd();
        // For "{\n  \"a\": 1\n}" the head ends in '1', so a comma is added and the result is "{\n
        // \"a\": 1,\n  \"key\": value\n}".
        var needsComma = head.Length > 0 && head[^1] != '{' && head[^1] != ',';
        var insert = (needsComma ? "," : "") + $"\n  \"{key}\": {jsonValue}\n";
        return head + insert + json[close..];
    }
}
