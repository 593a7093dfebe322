/*
 * Carries an optional choice of tests, by GUID and by name.
 */
namespace ZENSANIA.SystemInfoAndBenchmark.Model
{
    public class ExecutionSelection
    {
        public List<Guid>? SelectedTests { get; set; }
        public List<string>? SelectedTestNames { get; set; }
    }
}
