/*
 * Holds a table as a list of column descriptions plus a list of dynamic rows, and filters, sorts
 * and pages those rows in memory. Rows are built through a pending row, which moves into Data when
 * a new row begins or when it is submitted. The query steps share one pending IQueryable over
 * Data. Each step starts from that queryable, or from Data if there is none, adds its operator,
 * and replaces Data with the result and clears the queryable when it has work to do and
 * materializeAfter is true. ApplyQuerySettings runs filter, then sort, then paging, so
 * RecordsTotal counts the filtered rows before a page is cut.
 */
using ZENSANIA.DataTransfer.DTO.DynamicQuery;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicCollection
{
    [Serializable]
    [DataContract]
    public class DynamicDataCollection
    {
        /// <summary>
        /// Returns columns
        /// </summary>
        [DataMember]
        public List<DynamicDataSourceColumn> Columns { get; set; }

        /// <summary>
        /// Stores dynamic data rows
        /// </summary>
        [DataMember]
        public List<DynamicDataRow> Data { get; set; }

        /// <summary>
        /// Not serialized by any of the three serializers. It is derived from QueryRequest, so it
        /// reads true on the receiving side as soon as QueryRequest arrives non-null.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        [JsonIgnore]
        public bool IsQueried =>
            QueryRequest != null;

        [DataMember]
        public QueryInfo QueryInfo { get; set; }

        [DataMember]
        public QuerySettings QueryRequest { get; set; }

        #region Constructors

        /// <summary>
        /// Starts with empty lists and a QueryInfo, so AddNewDataRow and the RecordsTotal update in
        /// ApplyPagination need no null checks. QueryRequest stays null, so IsQueried is false.
        /// </summary>
        public DynamicDataCollection()
        {
            Data = new List<DynamicDataRow>();
            Columns = new List<DynamicDataSourceColumn>();
            QueryInfo = new QueryInfo();
        }

        #endregion 

        #region data row management

        /// <summary>
        /// The row currently being filled. It is a data member, so a row that has been started but
        /// not yet submitted travels with the serialized collection even though it is not yet in
        /// Data.
        /// </summary>
        [DataMember]
        private DynamicDataRow _currentDataRow;

        /// <summary>
        /// The query built up by the Apply steps that has not been materialized. Null means the
        /// next step starts fresh from Data. It is marked NonSerialized, so any pending query is
        /// lost when the collection is serialized.
        /// </summary>
        [IgnoreDataMember]
        [NonSerialized]
        private IQueryable<DynamicDataRow> _currentQueryable;

        /// <summary>
        /// Opens a row on first use. A key already in the row is ignored: AddDataToRow("Id", 1)
        /// followed by AddDataToRow("Id", 2) leaves Id = 1.
        /// </summary>
        public void AddDataToRow(string key, object data)
        {
            if (_currentDataRow == null) BeginNewDataRow();

            _currentDataRow?.TryAdd(key, data);
        }

        /// <summary>
        /// Goes straight into Data and skips the pending row. A row that is still pending lands
        /// after this one once it is flushed.
        /// </summary>
        public void AddNewDataRow(DynamicDataRow dataRow)
        {
            Data.Add(dataRow);
        }

        /// <summary>
        /// The order matters: filter first, so that sorting and paging work on the matching rows
        /// and RecordsTotal counts them.
        /// </summary>
        public void ApplyQuerySettings(QuerySettings querySettings)
        {
            ApplyWhere(querySettings);
            ApplySorting(querySettings);
            ApplyPagination(querySettings);
        }

        /// <summary>
        /// Flushes any pending row into Data before starting the next one. A typical sequence is
        /// AddDataToRow calls, then BeginNewDataRow for each later row, then SubmitCurrentDataRow
        /// for the last one.
        /// </summary>
        public void BeginNewDataRow(DynamicDataRow dataRow = null)
        {
            if (_currentDataRow != null) Data.Add(_currentDataRow);

            _currentDataRow = dataRow ?? new DynamicDataRow();
        }

        /// <summary>
        /// Must be called after the last row, or that row stays outside Data and is skipped by
        /// every query step.
        /// </summary>
        public void SubmitCurrentDataRow()
        {
            if (_currentDataRow != null)
            {
                Data.Add(_currentDataRow);
                _currentDataRow = null;
            }
        }

        #endregion data row management


        #region filter, predicate etc.

        /// <summary>
        /// Starts from an always-true expression. A complex where joins its children with And or
        /// Or, defaulting to And; a leading Or child starts the expression. A simple where yields
        /// its own match; its condition only says how it joins its siblings.
        /// </summary>
        private System.Linq.Expressions.Expression<Func<DynamicDataRow, bool>> CreatePredicate(QueryWhere queryWhere)
        {
            System.Linq.Expressions.Expression<Func<DynamicDataRow, bool>> predicate = PredicateBuilderExtension.True<DynamicDataRow>();
            // Holds the reference to the starting expression. The Or case compares against it to
            // tell that no child has been combined yet.
            var seed = predicate;

            // A complex where whose Predicate list is empty or null falls through to the simple
            // branch and is matched by its own Field, Operator and Value.
            if (queryWhere.IsComplex && queryWhere.Predicate?.Any() == true)
            {
                queryWhere.Predicate.ForEach(predicateWhere =>
                {
                    switch (predicateWhere.Condition)
                    {
                        case QueryWhere.PredicateCondition.And:
                            predicate = predicate.And(CreatePredicate(predicateWhere));
                            break;

                        case QueryWhere.PredicateCondition.Or:
                            // Worked trace for children A(And), B(Or), C(And): True∧A, then
                            // (True∧A)∨B, then ((True∧A)∨B)∧C. With children B(Or), C(And) the
                            // result is B, then B∧C.
                            predicate = predicate == seed
                                ? CreatePredicate(predicateWhere)
                                : predicate.Or(CreatePredicate(predicateWhere));
                            break;

                        default:
                            predicate = predicate.And(CreatePredicate(predicateWhere));
                            break;
                    }
                });

                return predicate;
            }

            // Both named conditions add the same Matches test. Any other value throws
            // ArgumentOutOfRangeException while the predicate is being built, that is, inside
            // ApplyWhere.
            switch (queryWhere.Condition)
            {
                case QueryWhere.PredicateCondition.And:
                    predicate = predicate.And(x => Matches(x, queryWhere));
                    break;
                case QueryWhere.PredicateCondition.Or:
                    predicate = predicate.And(x => Matches(x, queryWhere));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return predicate;
        }

        /// <summary>
        /// A left value of null never matches. A null right value makes every lifted comparison
        /// false except NotEquals, which is true. An unknown operator falls back to equality.
        /// </summary>
        private bool MatchDecimal(decimal? leftValue, decimal? rightValue, QueryWhere queryWhere)
        {
            if (!leftValue.HasValue)
                return false;

            switch (queryWhere.Operator)
            {
                case QueryWhere.PredicateOperator.LessThan:
                    return leftValue < rightValue;

                case QueryWhere.PredicateOperator.LessThanOrEqual:
                    return leftValue <= rightValue;

                case QueryWhere.PredicateOperator.Equals:
                    return leftValue == rightValue;

                case QueryWhere.PredicateOperator.NotEquals:
                    return leftValue != rightValue;

                case QueryWhere.PredicateOperator.GreaterThanOrEqual:
                    return leftValue >= rightValue;

                case QueryWhere.PredicateOperator.GreaterThan:
                    return leftValue > rightValue;

                default:
                    return leftValue == rightValue;
            }
        }

        /// <summary>
        /// Uses the same operator table as MatchDecimal. By IEEE rules a NaN left value fails every
        /// comparison except NotEquals.
        /// </summary>
        private bool MatchDouble(double? leftValue, double? rightValue, QueryWhere queryWhere)
        {
            if (!leftValue.HasValue)
                return false;

            switch (queryWhere.Operator)
            {
                case QueryWhere.PredicateOperator.LessThan:
                    return leftValue < rightValue;

                case QueryWhere.PredicateOperator.LessThanOrEqual:
                    return leftValue <= rightValue;

                case QueryWhere.PredicateOperator.Equals:
                    return leftValue == rightValue;

                case QueryWhere.PredicateOperator.NotEquals:
                    return leftValue != rightValue;

                case QueryWhere.PredicateOperator.GreaterThanOrEqual:
                    return leftValue >= rightValue;

                case QueryWhere.PredicateOperator.GreaterThan:
                    return leftValue > rightValue;

                default:
                    return leftValue == rightValue;
            }
        }

        /// <summary>
        /// The runtime type of the filter value, not of the stored value, picks the comparison. The
        /// row value is then read as that same type.
        /// </summary>
        private bool Matches(DynamicDataRow row, QueryWhere queryWhere)
        {
            switch (queryWhere.Value.Value)
            {
                case string str:
                    return MatchString(row.GetMemberValue<string>(queryWhere.Field), str, queryWhere);

                case double doub:
                    // GetMemberValue returns default for a missing field, so in the numeric
                    // branches a missing field compares as 0. In the string branch it comes back
                    // as null.
                    return MatchDouble(row.GetMemberValue<double>(queryWhere.Field), doub, queryWhere);

                case int intgr:
                    // The generic read casts the stored object to T. A field stored as a boxed int
                    // therefore cannot be read through the double or decimal branch, because
                    // unboxing needs the exact type.
                    return MatchInt(row.GetMemberValue<int>(queryWhere.Field), intgr, queryWhere);

                case decimal decimalValue:
                    return MatchDecimal(row.GetMemberValue<decimal>(queryWhere.Field), decimalValue, queryWhere);

                default:
                    // Other types compare by Equals against the wrapper's inner value.
                    return row.GetMemberValue(queryWhere.Field)?.Equals(queryWhere.Value.Value) == true;
            }
        }

        private bool MatchInt(int? leftValue, int? rightValue, QueryWhere queryWhere)
        {
            if (!leftValue.HasValue)
                return false;

            switch (queryWhere.Operator)
            {
                case QueryWhere.PredicateOperator.LessThan:
                    return leftValue < rightValue;

                case QueryWhere.PredicateOperator.LessThanOrEqual:
                    return leftValue <= rightValue;

                case QueryWhere.PredicateOperator.Equals:
                    return leftValue == rightValue;

                case QueryWhere.PredicateOperator.NotEquals:
                    return leftValue != rightValue;

                case QueryWhere.PredicateOperator.GreaterThanOrEqual:
                    return leftValue >= rightValue;

                case QueryWhere.PredicateOperator.GreaterThan:
                    return leftValue > rightValue;

                default:
                    return leftValue == rightValue;
            }
        }

        /// <summary>
        /// With IgnoreCase, both sides are lowered invariantly, so "Hello World" StartsWith "hello"
        /// compares "hello world" with "hello" and matches.
        /// </summary>
        private bool MatchString(string leftString, string rightString, QueryWhere queryWhere)
        {
            var ltString = queryWhere.IgnoreCase ? leftString?.ToLowerInvariant() : leftString;
            var rtString = queryWhere.IgnoreCase ? rightString?.ToLowerInvariant() : rightString;

            switch (queryWhere.Operator)
            {
                case QueryWhere.PredicateOperator.Equals:
                    return ltString == rtString;

                case QueryWhere.PredicateOperator.NotEquals:
                    return ltString != rtString;

                case QueryWhere.PredicateOperator.StartsWith:
                    return ltString?.StartsWith(rtString) == true;

                case QueryWhere.PredicateOperator.EndsWith:
                    return ltString?.EndsWith(rtString) == true;

                case QueryWhere.PredicateOperator.Contains:
                    return ltString?.Contains(rtString) == true;

                // Operators that do not apply to text, such as LessThan, fall back to Contains.
                default:
                    return ltString?.Contains(rtString) == true;
            }
        }

        #endregion filter, predicate etc.

        #region sort

        /// <summary>
        /// querySorts must not be null, because ToList is called on it.
        /// </summary>
        public void ApplySorting(QuerySort[] querySorts, bool materializeAfter = true)
        {
            ApplySorting(
                new QuerySettings
                {
                    Sorts = querySorts.ToList()
                },
                materializeAfter);
        }

        public void ApplySorting(QuerySettings querySettings, bool materializeAfter = true)
        {
            if (querySettings == null) return;

            _currentQueryable = _currentQueryable ?? Data.AsQueryable();

            if (querySettings?.Sorts?.Any() == true)
            {
                // The first sort uses OrderBy and each later one uses ThenBy. Sorts [Name asc, Age
                // desc] order by Name and break ties by Age descending.
                var firstSort = querySettings.Sorts.First();
                var orderedQueryable = firstSort.Direction == QuerySortDirection.Ascending
                    ? _currentQueryable.OrderBy(x => x.GetMemberValue(firstSort.PropertyName))
                    : _currentQueryable.OrderByDescending(x => x.GetMemberValue(firstSort.PropertyName));

                querySettings.Sorts.Skip(1).ToList().ForEach(y =>
                {
                    orderedQueryable = y.Direction == QuerySortDirection.Ascending
                        ? orderedQueryable.ThenBy(x => x.GetMemberValue(y.PropertyName))
                        : orderedQueryable.ThenByDescending(x => x.GetMemberValue(y.PropertyName));
                });

                // Kept as the pending query, so a following ApplyPagination call with
                // materializeAfter pages the sorted sequence.
                _currentQueryable = orderedQueryable.AsQueryable();

                if (materializeAfter)
                {
                    Data = orderedQueryable.ToList();
                    _currentQueryable = null;
                }
            }
        }

        #endregion sort

        #region pagination

        public void ApplyPagination(int? skip, int? take, bool materializeAfter = true)
        {
            ApplyPagination(
                new QuerySettings
                {
                    Skip = skip,
                    Take = take
                },
                materializeAfter);
        }

        public void ApplyPagination(QuerySettings querySettings, bool materializeAfter = true)
        {
            if (querySettings == null) return;

            _currentQueryable = _currentQueryable ?? Data.AsQueryable();


            // Counted after filtering and sorting but before Skip and Take. With 57 matching rows,
            // skip 20 and take 10, RecordsTotal is 57 and Data holds rows 21 to 30.
            if (QueryInfo != null)
                QueryInfo.RecordsTotal = _currentQueryable.Count();

            if (querySettings.Skip.HasValue)
                _currentQueryable = _currentQueryable.Skip(querySettings.Skip.Value);

            if (querySettings.Take.HasValue)
                _currentQueryable = _currentQueryable.Take(querySettings.Take.Value);

            // With neither Skip nor Take set, nothing is materialized, and the pending query stays
            // in _currentQueryable for a later call.
            if ((querySettings.Skip.HasValue || querySettings.Take.HasValue) && materializeAfter)
            {
                if (materializeAfter)
                {
                    Data = _currentQueryable.ToList();
                    _currentQueryable = null;
                }
            }
        }

        #endregion pagination


        #region whereFilter

        /// <summary>
        /// whereFilters must not be null, because ToList is called on it.
        /// </summary>
        public void ApplyWhere(QueryWhere[] whereFilters, bool materializeAfter = true)
        {
            ApplyWhere(
                new QuerySettings
                {
                    Where = whereFilters.ToList()
                },
                materializeAfter);
        }

        public void ApplyWhere(QuerySettings querySettings, bool materializeAfter = true)
        {
            // A null or empty filter list returns before any pending query is created, leaving the
            // state untouched.
            if (querySettings?.Where?.Any() != true) return;

            _currentQueryable = _currentQueryable ?? Data.AsQueryable();

            // Each top-level filter adds its own Where, so the filters in [A, B] must both hold.
            // Their Condition values do not join them.
            querySettings.Where?.ForEach(x =>
            {
                _currentQueryable = _currentQueryable.Where(CreatePredicate(x));
            });

            // Materializes unless asked to keep the filter pending for the following sort and
            // pagination steps.
            if (materializeAfter)
            {
                Data = _currentQueryable.ToList();
                _currentQueryable = null;
            }
        }

        #endregion whereFilter
    }
}
