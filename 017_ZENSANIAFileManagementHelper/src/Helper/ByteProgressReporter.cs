using System;
using ZENSANIA.FileManagementHelper.Model;

namespace ZENSANIA.FileManagementHelper.Helper
{
    /// <summary>
    /// Counts written bytes for Compressor and Copier and calls their settings' callbacks on the
    /// writing thread: OnByteWritten every executionBytes bytes and at the end, OnPercentCompleted
    /// once per whole percent.
    /// </summary>
    internal class ByteProgressReporter : IProgress<int>
    {
        private readonly long _totalBytes;
        private readonly long _reportThreshold;
        private readonly Action<Progress> _onByteWritten;
        private readonly Action<Progress> _onPercentCompleted;
        private long _currentBytes;
        private long _bytesSinceLastReport;
        private int _lastPercent = -1;

        public string Message { get; set; }
        public int CurrentEntry { get; set; }
        public int TotalEntries { get; set; }

        public ByteProgressReporter(long totalBytes, double? executionBytes, Action<Progress> onByteWritten, Action<Progress> onPercentCompleted)
        {
            _totalBytes = totalBytes;
            _reportThreshold = DeCompressor.GetExecutionBytes(executionBytes);
            _onByteWritten = onByteWritten;
            _onPercentCompleted = onPercentCompleted;
        }

        public void Report(int bytes)
        {
            _currentBytes += bytes;
            _bytesSinceLastReport += bytes;

            var percent = DeCompressor.GetPercent(_currentBytes, _totalBytes);

            if (_bytesSinceLastReport >= _reportThreshold || _currentBytes == _totalBytes)
            {
                _bytesSinceLastReport = 0;
                _onByteWritten?.Invoke(CreateProgress(percent));
            }

            if (percent > _lastPercent)
            {
                _lastPercent = percent;
                _onPercentCompleted?.Invoke(CreateProgress(percent));
            }
        }

        /// <summary>
        /// Sends the final 100% when the byte count never reached it (no bytes, or a rounding gap).
        /// </summary>
        public void Complete()
        {
            if (_lastPercent < 100)
            {
                _lastPercent = 100;
                _onPercentCompleted?.Invoke(CreateProgress(100));
            }
        }

        private Progress CreateProgress(int percent)
        {
            return new Progress
            {
                ByteTotal = _totalBytes,
                CurrentByte = _currentBytes,
                Percent = percent,
                Message = Message,
                CurrentEntry = CurrentEntry,
                TotalEntries = TotalEntries
            };
        }
    }
}
