namespace ZENSANIA.SerializeHelper.Model
{
    /// <summary>
    /// Not Used for now
    /// </summary>
    public enum BinarySerializationMethod
    {
        /// <summary>
        /// The member names are used as stored; renaming one breaks code that parses the name.
        /// </summary>
        BianryFormatter = 0,
        Salar = 1,
        SalarWithCompression = 2
    }
}
