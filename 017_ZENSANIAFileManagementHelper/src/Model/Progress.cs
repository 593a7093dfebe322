/*
 * Progress snapshot passed to callbacks. The kilobyte and megabyte values are derived from the
 * byte counts by dividing by 1024 and rounding to two decimals, so 1,572,864 bytes shows as 1.5
 * MB.
 */
using System;

namespace ZENSANIA.FileManagementHelper.Model
{
    public class Progress
    {
        public double ByteTotal { get; set; }
        public double CurrentByte { get; set; }
        public int CurrentEntry { get; set; }
        public double CurrentKiloByte => Math.Round(CurrentByte / 1024, 2);
        public double CurrentMegaByte => Math.Round(CurrentByte / 1024 / 1024, 2);
        public double KiloByteTotal => Math.Round(ByteTotal / 1024, 2);
        public double MegaByteTotal => Math.Round(ByteTotal / 1024 / 1024, 2);
        public string Message { get; set; }
        public int Percent { get; set; }

        /// <summary>
        /// CreateProgress in DecompressZip never sets this, so it is null in extraction reports.
        /// </summary>
        public Progress SingleElementProgress { get; set; }

        public int TotalEntries { get; set; }
        

    }
}
