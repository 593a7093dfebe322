using System;

namespace ZENSANIA.SerializeHelper.Model
{
    /// <summary>
    /// All binary method supported for bin file creation
    /// </summary>
    public enum BinarySerializeMethod
    {
        /// <summary>
        /// Normal serialization no compression
        /// </summary>
        MessagePackNormal = 10,
        /// <summary>
        /// Serialize with compression
        /// </summary>
        MessagePackLz4 = 20,
        GZip = 21,
        Brotli = 22,

		/// <summary>
		/// The obsolete Salar members keep their numbers so stored values still map to a known
		/// member.
		/// </summary>
		[Obsolete("Use MessagePack(Lz4) instead")]
		SalarNormal = 30,
		[Obsolete("Use MessagePack(Lz4) instead")]
		SalarWithCompression = 40,
		[Obsolete("Use MessagePack(Lz4) instead")]
        SalarWithEncryption = 50
    }
}
