/*
 * Tests DynamicDataCollection filtering through QuerySettings where clauses, with rows built from
 * string, bool and int members. A last test covers assigning a DynamicDataRow member twice through
 * dynamic binding.
 */
using ZENSANIA.DataTransfer.DTO.DynamicCollection;
using ZENSANIA.DataTransfer.DTO.DynamicQuery;

namespace Backend.Tests.Part020
{
    public class DynamicDataCollectionTests
    {
        [Fact]
        public void Where_with_or_condition_on_a_bool_field_keeps_only_matching_rows()
        {
            var collection = new DynamicDataCollection();
            foreach (var (name, active) in new[] { ("A", true), ("B", false), ("C", true) })
            {
                var row = new DynamicDataRow();
                row.TryAdd("Name", name);
                row.TryAdd("Active", active);
                collection.Data.Add(row);
            }

            // No operator is given, and the expected result keeps exactly the rows whose Active
            // equals true: A and C.
            collection.ApplyQuerySettings(new QuerySettings
            {
                Where = [new QueryWhere { Condition = QueryWhere.PredicateCondition.Or, Field = "Active", Value = new SerializableObject(true) }]
            });

            Assert.Equal(new[] { "A", "C" }, collection.Data.Select(x => x.GetMemberValue<string>("Name")));
        }

        [Fact]
        public void Where_applies_the_operator_to_string_and_number_values()
        {
            var collection = new DynamicDataCollection();
            foreach (var (name, amount) in new[] { ("Alpha", 5), ("Beta", 20), ("Gamma", 8), ("Delta", 3) })
            {
                var row = new DynamicDataRow();
                row.TryAdd("Name", name);
                row.TryAdd("Amount", amount);
                collection.Data.Add(row);
            }

            // Trace: "MA" matches only "Gamma", so Contains is expected to ignore case. Gamma's
            // amount 8 is below 10, while Alpha (5) and Delta (3) fail the name test, leaving one
            // row.
            collection.ApplyQuerySettings(new QuerySettings
            {
                Where =
                [
                    new QueryWhere { Condition = QueryWhere.PredicateCondition.And, Field = "Name", Operator = QueryWhere.PredicateOperator.Contains, Value = new SerializableObject("MA") },
                    new QueryWhere { Condition = QueryWhere.PredicateCondition.And, Field = "Amount", Operator = QueryWhere.PredicateOperator.LessThan, Value = new SerializableObject(10) }
                ]
            });

            Assert.Equal(new[] { "Gamma" }, collection.Data.Select(x => x.GetMemberValue<string>("Name")));
        }

        [Fact]
        public void Setting_a_dynamic_member_twice_keeps_the_last_value()
        {
            dynamic row = new DynamicDataRow();
            row.Name = "Alpha";
            // The second assignment must replace the first value, not be rejected as a duplicate
            // member.
            row.Name = "Beta";

            // The cast is needed because row.Name is dynamic and Assert.Equal needs a static type.
            Assert.Equal("Beta", (string)row.Name);
        }
    }
}
