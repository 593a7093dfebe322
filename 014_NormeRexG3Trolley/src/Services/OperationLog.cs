/*
 * Appends each log line to a list the caller owns and, when a progress sink is given, reports the
 * same line to it in the same order.
 */
namespace NormeRex.G3.Trolley.Services
{
    internal static class OperationLog
    {
        public static void Add(List<string> log, IProgress<string>? progress, string line)
        {
            log.Add(line);
            progress?.Report(line);
        }

        public static void AddRange(List<string> log, IProgress<string>? progress, IEnumerable<string> lines)
        {
            foreach (var line in lines)
            {
                Add(log, progress, line);
            }
        }
    }
}
