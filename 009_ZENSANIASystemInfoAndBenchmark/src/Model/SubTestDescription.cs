/*
 * Describes one sub-test. The three-argument constructor leaves Description unset and Order at 0,
 * and the parameterless constructor leaves every property at its default.
 */
namespace ZENSANIA.SystemInfoAndBenchmark.Model
{
    public class SubTestDescription
    {
        public string? Description { get; set; }
        public int? Enum { get; set; }
        public Guid ID { get; set; }
        public string? Name { get; set; }
        public int Order { get; set; }

        public SubTestDescription(string name, int enumInt, Guid id)
        {
            Name = name;
            Enum = enumInt;
            ID = id;
        }

        public SubTestDescription()
        {
        }
    }
}
