/*
 * Serializable enum of six assembly locations, numbered 0 to 5.
 */
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Model.Scripts
{
    [Serializable]
    public enum AssemblyLocation
    {
        /// <summary>
        /// Zero makes LocalFolder the default value.
        /// </summary>
        [DataMember]
        LocalFolder = 0,

        [DataMember]
        GlobalAssemblyCache = 1,

        [DataMember]
        MicrosoftNetCoreApp = 2,

        /// <summary>
        /// Values are consecutive, unlike the other enums, which step by ten.
        /// </summary>
        [DataMember]
        MicrosoftWindowsDesktopApp = 3,

        [DataMember]
        MicrosoftAspNetCoreAll = 4,

        [DataMember]
        MicrosoftAspNetCoreApp = 5
    }
}
