/*
 * Holds the optional log and progress callbacks for an operation.
 */
using System;
using ZENSANIA.DataTransfer.DTO.Common;

namespace SqlServerAndDatabaseHelper.Model
{
    public class OperationProgressSettings
    {
        public Action<LogEntry> OnLog { get; set; }
        public Action<int> OnProgress { get; set; }
    }
}
