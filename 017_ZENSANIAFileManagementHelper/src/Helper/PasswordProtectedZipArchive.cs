/*
 * Exposes a zip archive's entries through the abstract PasswordProtectedZipEntry, backed either by
 * a ZipArchive or by the byte-array parser in LegacyPasswordProtectedZipArchive. With a null or
 * whitespace password the input is read as a plain ZipArchive. Otherwise CryptedArchive.Open is
 * tried first, and when it throws one of the types IsArchiveOpenFailure accepts, the archive bytes
 * go to the legacy parser. The stream overload buffers non-seekable input, decides which stream
 * the instance owns, and on fallback reads the bytes and re-enters the byte overload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;

namespace ZENSANIA.FileManagementHelper.Helper
{
    public sealed class PasswordProtectedZipArchive : IDisposable
    {
        /// <summary>
        /// _bclArchive and _backingDisposable stay null for instances built from legacy entries, so
        /// Dispose does nothing for them.
        /// </summary>
        private readonly ZipArchive _bclArchive;
        private readonly IDisposable _backingDisposable;
        private readonly IReadOnlyList<PasswordProtectedZipEntry> _entries;

        private PasswordProtectedZipArchive(ZipArchive bclArchive, IDisposable backingDisposable)
        {
            _bclArchive = bclArchive ?? throw new ArgumentNullException(nameof(bclArchive));
            _backingDisposable = backingDisposable;
            // Entries are wrapped once here. Each BclZipEntry opens through the wrapped archive,
            // so the archive must not yet be disposed.
            _entries = MapBclEntries(bclArchive);
        }

        private PasswordProtectedZipArchive(IReadOnlyList<PasswordProtectedZipEntry> entries)
        {
            _entries = entries ?? throw new ArgumentNullException(nameof(entries));
        }

        public void Dispose()
        {
            _bclArchive?.Dispose();
            _backingDisposable?.Dispose();
        }

        public IReadOnlyList<PasswordProtectedZipEntry> Entries => _entries;

        public static PasswordProtectedZipArchive Open(Byte[] content, String password)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            if (content.Length == 0)
            {
                throw new InvalidDataException("Archive is empty.");
            }

            // An empty or whitespace password counts as none and skips decryption entirely.
            if (String.IsNullOrWhiteSpace(password))
            {
                return OpenPlainZip(content);
            }

            try
            {
                var memoryStream = new MemoryStream(content, writable: false);
                // The memory stream becomes the backing disposable, so disposing the result also
                // closes it.
                return new PasswordProtectedZipArchive(CryptedArchive.Open(memoryStream, password), memoryStream);
            }
            catch (Exception exception) when (IsArchiveOpenFailure(exception))
            {
                // The legacy parser gets the original array rather than the stream.
                return LegacyPasswordProtectedZipArchive.Open(content, password);
            }
        }

        public static PasswordProtectedZipArchive Open(Stream input, String password, Boolean leaveInputOpen = false)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (String.IsNullOrWhiteSpace(password))
            {
                // Here ZipArchive itself follows leaveInputOpen, so no backing disposable is kept.
                return new PasswordProtectedZipArchive(
                    new ZipArchive(input, ZipArchiveMode.Read, leaveInputOpen),
                    backingDisposable: null);
            }

            Stream seekableInput;
            IDisposable bufferedMemory = null;

            // Non-seekable input is copied into memory first, and the result then owns that copy.
            if (!input.CanSeek)
            {
                var buffered = new MemoryStream();
                input.CopyTo(buffered);
                buffered.Position = 0;
                seekableInput = buffered;
                bufferedMemory = buffered;
            }
            else
            {
                seekableInput = input;
            }

            try
            {
                seekableInput.Position = 0;
                var bclArchive = CryptedArchive.Open(seekableInput, password);
                IDisposable owner = bufferedMemory;

                // A seekable caller stream is owned only when leaveInputOpen is false; when it is
                // true, the caller's stream is not disposed by this instance.
                if (owner == null && !leaveInputOpen)
                {
                    owner = seekableInput;
                }

                return new PasswordProtectedZipArchive(bclArchive, owner);
            }
            catch (Exception exception) when (IsArchiveOpenFailure(exception))
            {
                // Rewinds and reads the whole archive again, then releases the buffered copy while
                // leaving a seekable caller stream untouched. The byte overload then tries
                // CryptedArchive once more before the legacy parser.
                seekableInput.Position = 0;
                var content = ReadAllBytes(seekableInput);
                bufferedMemory?.Dispose();

                return Open(content, password);
            }
        }

        internal static PasswordProtectedZipArchive CreateFromLegacyEntries(IReadOnlyList<PasswordProtectedZipEntry> entries)
        {
            return new PasswordProtectedZipArchive(entries);
        }

        private static PasswordProtectedZipArchive OpenPlainZip(Byte[] content)
        {
            var memoryStream = new MemoryStream(content, writable: false);

            return new PasswordProtectedZipArchive(
                new ZipArchive(memoryStream, ZipArchiveMode.Read, leaveOpen: true),
                memoryStream);
        }

        /// <summary>
        /// Only these four exception types trigger the legacy fallback; any other exception reaches
        /// the caller.
        /// </summary>
        private static Boolean IsArchiveOpenFailure(Exception exception)
        {
            return exception is InvalidDataException
                || exception is CryptographicException
                || exception is IOException
                || exception is NotSupportedException;
        }

        private static Byte[] ReadAllBytes(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static IReadOnlyList<PasswordProtectedZipEntry> MapBclEntries(ZipArchive archive)
        {
            return archive.Entries.Select(entry => (PasswordProtectedZipEntry)new BclZipEntry(entry)).ToList();
        }

        private sealed class BclZipEntry : PasswordProtectedZipEntry
        {
            private readonly ZipArchiveEntry _entry;

            public BclZipEntry(ZipArchiveEntry entry)
            {
                _entry = entry;
            }

            public override String FullName => _entry.FullName;
            public override String Name => _entry.Name;
            public override Int64 Length => _entry.Length;

            public override Stream Open()
            {
                return _entry.Open();
            }
        }
    }

    /// <summary>
    /// Common view of an entry, whichever reader produced it; Length is the uncompressed size.
    /// </summary>
    public abstract class PasswordProtectedZipEntry
    {
        public abstract String FullName { get; }
        public abstract String Name { get; }
        public abstract Int64 Length { get; }
        public abstract Stream Open();
    }
}
