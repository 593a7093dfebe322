/*
 * Adds only byte counting and passes every other call straight to the wrapped stream. Compressor
 * and Copier wrap their target streams with no read receiver and a ByteProgressReporter as the
 * write receiver, so each Write advances that reporter's byte count and triggers its callbacks.
 */
using System;
using System.IO;

namespace ZENSANIA.FileManagementHelper.Helper
{
    /// <summary>
    /// Wraps a stream and reports the byte count of every Read and Write to the given progress
    /// receivers; either receiver may be null. Disposing it disposes the inner stream.
    /// </summary>
    public class ProgressStream : Stream
    {
        private readonly Stream _innerStream;
        private readonly IProgress<int> _readProgress;
        private readonly IProgress<int> _writeProgress;

        public ProgressStream(Stream innerStream, IProgress<int> readProgress, IProgress<int> writeProgress)
        {
            _innerStream = innerStream ?? throw new ArgumentNullException(nameof(innerStream));
            _readProgress = readProgress;
            _writeProgress = writeProgress;
        }

        public override bool CanRead => _innerStream.CanRead;
        public override bool CanSeek => _innerStream.CanSeek;
        public override bool CanWrite => _innerStream.CanWrite;
        public override long Length => _innerStream.Length;

        public override long Position
        {
            get => _innerStream.Position;
            set => _innerStream.Position = value;
        }

        public override void Flush()
        {
            _innerStream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var bytesRead = _innerStream.Read(buffer, offset, count);

            // Only bytes actually returned are reported, so a read at end of stream (0 bytes)
            // sends nothing.
            if (bytesRead > 0)
                _readProgress?.Report(bytesRead);

            return bytesRead;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _innerStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _innerStream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _innerStream.Write(buffer, offset, count);

            // Reported after the inner write returns, so a throwing write is not counted;
            // zero-length writes are skipped, so receivers see only positive counts.
            if (count > 0)
                _writeProgress?.Report(count);
        }

        protected override void Dispose(bool disposing)
        {
            // Through Dispose, the zip entry stream in Compressor and the destination FileStream
            // in Copier are closed with this wrapper.
            if (disposing)
                _innerStream.Dispose();

            base.Dispose(disposing);
        }
    }
}
