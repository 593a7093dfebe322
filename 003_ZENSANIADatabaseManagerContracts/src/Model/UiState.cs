using System;
using System.Collections.Generic;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Windows starts empty rather than null, so callers can add entries without a null check.
    /// </summary>
    [Serializable]
    public class UiState
    {
        // Dictionary for storing window states
        public Dictionary<UiStateArea, WindowState> Windows { get; set; } = new Dictionary<UiStateArea, WindowState>();
    }

    // Represents the state of a window with a dictionary of properties
    [Serializable]
    public class WindowState
    {
        /// <summary>
        /// Property keys are matched case-insensitively, so "Width" and "width" refer to the same
        /// entry.
        /// </summary>
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }
}
