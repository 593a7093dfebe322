/*
 * Holds the version data read back from the updater's JSON check output, plus the progress items
 * handed to callers during an update.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ZENSANIA.SquirrelReleaseHelperStandard.Model
{
    [Serializable]
    public class CheckUpdateReturnParameter
    {
        [JsonPropertyName("currentVersion")]
        public string CurrentVersion { get; set; }

        [JsonPropertyName("futureVersion")]
        public string FutureVersion { get; set; }

        /// <summary>
        /// Both strings are compared as Version when both parse, so 1.2.0 against 1.10.0 counts as
        /// newer. If either fails to parse, ordinal text order decides instead, where "1.10.0"
        /// would sort before "1.2.0".
        /// </summary>
        [JsonIgnore]
        public bool NewVersionAvailable =>
            Version.TryParse(CurrentVersion, out Version current) && Version.TryParse(FutureVersion, out Version future)
                ? current < future
                : string.CompareOrdinal(CurrentVersion, FutureVersion) < 0;

        [JsonPropertyName("releasesToApply")]
        public List<SquirrelVersionInfo> ReleasesToApply { get; set; }
    }

    [Serializable]
    public class SquirrelVersionInfo
    {
        [JsonPropertyName("version")]
        public string Version { get; set; }

        [JsonPropertyName("releaseNotes")]
        public string ReleaseNotes { get; set; }
    }

    [Serializable]
    public class UpdateProgress
    {
        /// <summary>
        /// Null when the output line was not a whole integer.
        /// </summary>
        public int? Progress { get; set; }
        public string Message { get; set; }
    }


}
