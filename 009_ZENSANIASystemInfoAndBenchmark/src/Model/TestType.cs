/*
 * Two test kinds, with the underlying values 0 and 1.
 */
namespace ZENSANIA.SystemInfoAndBenchmark.Model
{
    public enum TestType
    {
        SystemTest,
        SqlTest,
    }
}
