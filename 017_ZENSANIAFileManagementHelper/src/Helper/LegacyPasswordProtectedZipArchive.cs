/*
 * Reads a zip archive held entirely in a byte array without the framework's zip reader. It finds
 * the end-of-central-directory record, walks the central directory into ZipCentralDirectoryEntry
 * records, and wraps each record in a LegacyEntry handed to
 * PasswordProtectedZipArchive.CreateFromLegacyEntries. Nothing is decrypted or inflated while
 * opening. Each entry's Open later runs ExtractEntry, which finds the data through the local
 * header and decrypts it with WinZipAesDecryptor when the entry has an AES key strength, or with
 * PkzipClassicDecryptor when general flag bit 0 is set, before storing or inflating it. All
 * entries of one archive share the content array and password by reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace ZENSANIA.FileManagementHelper.Helper
{
    internal static class LegacyPasswordProtectedZipArchive
    {
        /// <summary>
        /// Little-endian signatures of the local file header, central directory header and
        /// end-of-central-directory record; the extra-field ID 0x9901 and method 99 mark
        /// AES-encrypted entries.
        /// </summary>
        private const UInt32 LocalFileHeaderSignature = 0x04034B50;
        private const UInt32 CentralDirectoryHeaderSignature = 0x02014B50;
        private const UInt32 EndOfCentralDirectorySignature = 0x06054B50;
        private const UInt16 AesExtraFieldHeaderId = 0x9901;
        private const UInt16 WinZipAesCompressionMethod = 99;

        /// <summary>
        /// Entries are built eagerly from the central directory, so a malformed directory throws
        /// here, while a wrong password only shows up when an entry is opened.
        /// </summary>
        internal static PasswordProtectedZipArchive Open(Byte[] content, String password)
        {
            var entries = new List<PasswordProtectedZipEntry>();

            foreach (var centralEntry in ParseCentralDirectory(content))
            {
                entries.Add(new LegacyEntry(content, password, centralEntry));
            }

            return PasswordProtectedZipArchive.CreateFromLegacyEntries(entries);
        }

        private static List<ZipCentralDirectoryEntry> ParseCentralDirectory(Byte[] content)
        {
            var eocdOffset = FindEndOfCentralDirectoryOffset(content);

            if (eocdOffset < 0)
            {
                throw new InvalidDataException("Could not locate zip end-of-central-directory record.");
            }

            // The EOCD holds the entry count at +10 and the central directory's offset at +16;
            // both reads stay inside the 22 bytes that FindEndOfCentralDirectoryOffset guarantees
            // from the signature onward.
            var centralDirectoryOffset = ReadUInt32(content, eocdOffset + 16);
            var totalEntries = ReadUInt16(content, eocdOffset + 10);
            var entries = new List<ZipCentralDirectoryEntry>(totalEntries);
            // An offset above Int32.MaxValue wraps to a negative value in this unchecked cast, and
            // EnsureRange then rejects it.
            var offset = (Int32)centralDirectoryOffset;

            for (var i = 0; i < totalEntries; i++)
            {
                // Each central header has 46 fixed bytes, followed by the name, the extra field
                // and the comment.
                EnsureRange(content, offset, 46);
                var headerSignature = ReadUInt32(content, offset);

                if (headerSignature != CentralDirectoryHeaderSignature)
                {
                    throw new InvalidDataException("Invalid zip central directory entry.");
                }

                // Fixed-part offsets: method at +10, compressed size at +20, uncompressed size at
                // +24, name length at +28, extra length at +30, comment length at +32, local
                // header offset at +42.
                var compressionMethod = ReadUInt16(content, offset + 10);
                var compressedSize = ReadUInt32(content, offset + 20);
                var uncompressedSize = ReadUInt32(content, offset + 24);
                var fileNameLength = ReadUInt16(content, offset + 28);
                var extraFieldLength = ReadUInt16(content, offset + 30);
                var localHeaderOffset = ReadUInt32(content, offset + 42);
                var commentLength = ReadUInt16(content, offset + 32);
                // Int64 arithmetic keeps the offset plus the three lengths from overflowing before
                // the bounds test.
                EnsureRange(content, (Int64)offset + 46, (Int64)fileNameLength + extraFieldLength + commentLength);
                // The name is always decoded as UTF-8, whatever the general-purpose flags say.
                var fileName = System.Text.Encoding.UTF8.GetString(content, offset + 46, fileNameLength);

                var extraField = new byte[extraFieldLength];
                Buffer.BlockCopy(content, offset + 46 + fileNameLength, extraField, 0, extraFieldLength);

                // For method 99, the AES block supplies the real compression method and key size.
                // For other methods aesInfo is null, the stored method is kept, and a key strength
                // of 0 marks the entry as not AES-encrypted.
                var aesInfo = TryParseAesExtraField(extraField, compressionMethod);

                entries.Add(new ZipCentralDirectoryEntry(
                    fileName,
                    aesInfo?.InnerCompressionMethod ?? compressionMethod,
                    compressedSize,
                    uncompressedSize,
                    (Int32)localHeaderOffset,
                    aesInfo?.KeyStrengthBits ?? 0));

                // Example: an 8-byte name, an 11-byte extra field and no comment move the offset
                // 46 + 8 + 11 = 65 bytes on to the next header.
                offset += 46 + fileNameLength + extraFieldLength + commentLength;
            }

            return entries;
        }

        private static void EnsureRange(Byte[] content, Int64 offset, Int64 length)
        {
            // Int64 parameters keep a large UInt32 size from wrapping the sum; the negative checks
            // catch offsets that wrapped on an earlier Int32 cast.
            if (offset < 0 || length < 0 || offset + length > content.Length)
            {
                throw new InvalidDataException("Zip record extends beyond the end of the archive.");
            }
        }

        /// <summary>
        /// Walks the extra field as blocks made of a 2-byte ID, a 2-byte data size and the data. A
        /// block whose size runs past the field ends the walk, so method 99 without a usable AES
        /// block throws.
        /// </summary>
        private static AesExtraFieldInfo TryParseAesExtraField(Byte[] extraField, UInt16 compressionMethod)
        {
            if (compressionMethod != WinZipAesCompressionMethod)
            {
                return null;
            }

            var offset = 0;

            while (offset + 4 <= extraField.Length)
            {
                var headerId = ReadUInt16(extraField, offset);
                var dataSize = ReadUInt16(extraField, offset + 2);
                offset += 4;

                if (offset + dataSize > extraField.Length)
                {
                    break;
                }

                // The AES block needs at least 7 data bytes: the first four are skipped, byte 4
                // holds the strength code, and bytes 5–6 hold the inner compression method.
                if (headerId == AesExtraFieldHeaderId && dataSize >= 7)
                {
                    var strengthCode = extraField[offset + 4];
                    var innerCompressionMethod = ReadUInt16(extraField, offset + 5);

                    return new AesExtraFieldInfo(MapKeyStrength(strengthCode), innerCompressionMethod);
                }

                offset += dataSize;
            }

            throw new InvalidDataException("WinZip AES extra field is missing.");
        }

        /// <summary>
        /// Strength codes 1, 2 and 3 map to 128-, 192- and 256-bit keys; any other code throws.
        /// </summary>
        private static Int32 MapKeyStrength(Byte strengthCode)
        {
            switch (strengthCode)
            {
                case 1: return 128;
                case 2: return 192;
                case 3: return 256;
                default:
                    throw new NotSupportedException($"Unsupported WinZip AES strength code {strengthCode}.");
            }
        }

        private static Int32 FindEndOfCentralDirectoryOffset(Byte[] content)
        {
            // The EOCD record is 22 bytes plus a comment of at most 0xFFFF bytes, so its signature
            // can only lie within the last 65,557 bytes. The scan runs backward, so the match
            // nearest the end wins. Inputs shorter than 22 bytes start below zero, skip the loop
            // and return -1.
            var maxCommentLength = Math.Min(content.Length, 0xFFFF + 22);
            var start = Math.Max(0, content.Length - maxCommentLength);

            for (var offset = content.Length - 22; offset >= start; offset--)
            {
                if (ReadUInt32(content, offset) == EndOfCentralDirectorySignature)
                {
                    return offset;
                }
            }

            return -1;
        }

        /// <summary>
        /// Runs on every Open call with nothing cached. It finds the data through the local header,
        /// copies exactly CompressedSize bytes, and then decrypts and decompresses them.
        /// </summary>
        private static Byte[] ExtractEntry(Byte[] content, ZipCentralDirectoryEntry entry, String password)
        {
            var localHeaderOffset = entry.LocalHeaderOffset;
            EnsureRange(content, localHeaderOffset, 30);

            if (ReadUInt32(content, localHeaderOffset) != LocalFileHeaderSignature)
            {
                throw new InvalidDataException($"Invalid local header for '{entry.FileName}'.");
            }

            // The local header's own name and extra lengths are used, because they can differ from
            // the central directory's; the data starts right after the 30 fixed bytes and those
            // two fields.
            var fileNameLength = ReadUInt16(content, localHeaderOffset + 26);
            var extraFieldLength = ReadUInt16(content, localHeaderOffset + 28);
            var dataOffset = localHeaderOffset + 30 + fileNameLength + extraFieldLength;
            EnsureRange(content, dataOffset, entry.CompressedSize);
            var payload = new Byte[entry.CompressedSize];
            Buffer.BlockCopy(content, dataOffset, payload, 0, payload.Length);

            // AES entries are recognised by the key strength taken from the central directory, not
            // by the local flags.
            if (entry.AesKeyStrengthBits > 0)
            {
                var decrypted = WinZipAesDecryptor.Decrypt(payload, password, entry.AesKeyStrengthBits);
                return Decompress(decrypted, entry);
            }

            var generalFlags = ReadUInt16(content, localHeaderOffset + 6);

            // General flag bit 0 marks traditional encryption. The first 12 bytes are an
            // encryption header that must pass through the decryptor to advance its key state and
            // is then dropped. Example: a 112-byte payload leaves 100 bytes to decompress.
            if ((generalFlags & 0x0001) != 0)
            {
                if (payload.Length < 12)
                {
                    throw new InvalidDataException($"Encrypted zip entry '{entry.FileName}' is too short.");
                }

                var decryptor = new PkzipClassicDecryptor(password);
                decryptor.Decrypt(payload);
                var decrypted = new Byte[payload.Length - 12];
                Buffer.BlockCopy(payload, 12, decrypted, 0, decrypted.Length);
                return Decompress(decrypted, entry);
            }

            return Decompress(payload, entry);
        }

        /// <summary>
        /// Only method 0, returned as is, and method 8, deflate, are handled. The size check lets
        /// Inflate use the declared size as an Int32 limit.
        /// </summary>
        private static Byte[] Decompress(Byte[] payload, ZipCentralDirectoryEntry entry)
        {
            switch (entry.CompressionMethod)
            {
                case 0:
                    return payload;
                case 8:
                    if (entry.UncompressedSize > Int32.MaxValue)
                    {
                        throw new InvalidDataException($"Zip entry '{entry.FileName}' is too large to extract.");
                    }

                    return Inflate(payload, (Int32)entry.UncompressedSize);
                default:
                    throw new NotSupportedException($"Unsupported zip compression method {entry.CompressionMethod} for '{entry.FileName}'.");
            }
        }

        private static Byte[] Inflate(Byte[] payload, Int32 uncompressedSize)
        {
            using (var source = new MemoryStream(payload, writable: false))
            using (var inflate = new DeflateStream(source, CompressionMode.Decompress))
            using (var destination = new MemoryStream())
            {
                var buffer = new Byte[81920];
                Int32 read;

                while ((read = inflate.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The declared uncompressed size caps the output, so a stream that inflates
                    // past it throws before the extra bytes are written.
                    if (destination.Length + read > uncompressedSize)
                    {
                        throw new InvalidDataException("Decompressed zip entry exceeds its declared size.");
                    }

                    destination.Write(buffer, 0, read);
                }

                return destination.ToArray();
            }
        }

        /// <summary>
        /// Little-endian reads with no bounds check of their own; callers check ranges first or
        /// rely on the array's index check.
        /// </summary>
        private static UInt16 ReadUInt16(Byte[] content, Int32 offset)
        {
            return (UInt16)(content[offset] | (content[offset + 1] << 8));
        }

        private static UInt32 ReadUInt32(Byte[] content, Int32 offset)
        {
            return (UInt32)content[offset]
                   | ((UInt32)content[offset + 1] << 8)
                   | ((UInt32)content[offset + 2] << 16)
                   | ((UInt32)content[offset + 3] << 24);
        }

        /// <summary>
        /// Result of parsing the AES extra block: the key size in bits and the compression method
        /// applied before encryption.
        /// </summary>
        private sealed class AesExtraFieldInfo
        {
            public AesExtraFieldInfo(Int32 keyStrengthBits, UInt16 innerCompressionMethod)
            {
                KeyStrengthBits = keyStrengthBits;
                InnerCompressionMethod = innerCompressionMethod;
            }

            public Int32 KeyStrengthBits { get; }
            public UInt16 InnerCompressionMethod { get; }
        }

        /// <summary>
        /// Central directory fields needed for extraction. CompressionMethod already holds the
        /// inner method for AES entries, and AesKeyStrengthBits is 0 for entries without AES.
        /// </summary>
        private sealed class ZipCentralDirectoryEntry
        {
            public ZipCentralDirectoryEntry(
                String fileName,
                UInt16 compressionMethod,
                UInt32 compressedSize,
                UInt32 uncompressedSize,
                Int32 localHeaderOffset,
                Int32 aesKeyStrengthBits)
            {
                FileName = fileName;
                CompressionMethod = compressionMethod;
                CompressedSize = compressedSize;
                UncompressedSize = uncompressedSize;
                LocalHeaderOffset = localHeaderOffset;
                AesKeyStrengthBits = aesKeyStrengthBits;
            }

            public String FileName { get; }
            public UInt16 CompressionMethod { get; }
            public UInt32 CompressedSize { get; }
            public UInt32 UncompressedSize { get; }
            public Int32 LocalHeaderOffset { get; }
            public Int32 AesKeyStrengthBits { get; }
        }

        /// <summary>
        /// Length reports the declared uncompressed size. Open returns a read-only stream over a
        /// fresh, full extraction each time, so a wrong password or corrupt data throws from Open.
        /// </summary>
        private sealed class LegacyEntry : PasswordProtectedZipEntry
        {
            private readonly Byte[] _content;
            private readonly String _password;
            private readonly ZipCentralDirectoryEntry _entry;

            public LegacyEntry(Byte[] content, String password, ZipCentralDirectoryEntry entry)
            {
                _content = content;
                _password = password;
                _entry = entry;
            }

            public override String FullName => _entry.FileName;
            public override String Name => Path.GetFileName(_entry.FileName);
            public override Int64 Length => _entry.UncompressedSize;

            public override Stream Open()
            {
                return new MemoryStream(ExtractEntry(_content, _entry, _password), writable: false);
            }
        }
    }
}
