namespace ZENSANIA.SerializeHelper.Model
{
    /// <summary>
    /// Selects plain or LZ4-compressed MessagePack output; values are 10 and 20, not 0-based.
    /// </summary>
    public enum MessagePackMethod
    {
        /// <summary>
        /// 普通msgpack
        /// </summary>
        Normal=10,
        /// <summary>
        /// LZ4
        /// </summary>
        Lz4=20
    }
}
