/*
 * Describes a release download request: the release version, the versions, plugins and extra
 * software to include, and an optional target customer. The lists start empty,
 * DownloadForCustomerID starts null, and Type defaults to DownloadType.Zip (0).
 */
using System;
using System.Collections.Generic;

namespace Taldevan.Shared.Model
{
    public class ReleaseDownloadParameter
    {
        public Guid ReleaseVersionID { get; set; }
        public List<Guid> VersionsToInclude { get; set; } = new List<Guid>();
        public List<Guid> ReleasePluginsToInclude { get; set; } = new List<Guid>();
        public string SqlServerToInclude { get; set; }
        public DownloadType Type { get; set; }
        public string Architecture { get; set; }
        public Guid? DownloadForCustomerID { get; set; } = null;
        public List<string> SelectedAdditionalSoftware { get; set; } = new List<string>();
        public string SelectedStartupDb { get; set; }
        public bool TestVersion { get; set; }
    }
}
