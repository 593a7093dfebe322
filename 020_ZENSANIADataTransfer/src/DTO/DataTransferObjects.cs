/*
 * Holds dynamic, dictionary-backed data rows and a collection that filters, sorts and pages them
 * in memory. Each DynamicDataRow keeps its named values in DynamicContextObject wrappers, whose
 * generic form carries a concrete type so filter values can be matched by type.
 * DynamicDataCollection builds rows one at a time through a pending row. ApplyWhere, ApplySorting
 * and ApplyPagination then chain LINQ operators onto a shared _currentQueryable that starts from
 * Data. Whichever call materializes writes its result back into Data and clears that queryable.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ZENSANIA.Base;
using ZENSANIA.DataTransfer.Attributes;

namespace ZENSANIA.DataTransfer.DTO
{
    namespace DynamicQuery
    {
        /// <summary>
        /// Typed wrapper around one row value. Value is the serialized member, and UntypedValue
        /// exposes it as object for code that does not know T.
        /// </summary>
        [Serializable]
        [DataContract]
        public class DynamicContextObject<T> : DynamicContextObject
        {
            [XmlIgnore]
            [IgnoreDataMember]
            public override object UntypedValue
            {
                get => Value;
                // The cast requires the assigned object to already be a T. For example, assigning
                // a boxed int to a DynamicContextObject<double> throws InvalidCastException rather
                // than converting.
                set => Value = (T) value;
            }

            [DataMember] public T Value { get; set; }
        }

        /// <summary>
        /// Non-generic base that lets rows store wrappers of any T in one dictionary. The generic
        /// subclass overrides UntypedValue to read and write Value.
        /// </summary>
        [Serializable]
        [DataContract]
        public class DynamicContextObject
        {
            [IgnoreDataMember]
            [XmlIgnore]
            public virtual object UntypedValue { get; set; }

            public static DynamicContextObject<T> Create<T>(T value)
            {
                return new DynamicContextObject<T> {Value = value};
            }

            /// <summary>
            /// Picks the wrapper type from the value's runtime type, so Matches can later dispatch
            /// on it. A null value yields no wrapper at all, so rows store null for null values.
            /// </summary>
            public static DynamicContextObject CreateDynamic(object value)
            {
                if (value == null)
                {
                    return null;
                }

                var valueType = value.GetType();
                // The listed primitive codes go through Create with a concrete T. Any other type,
                // such as a long or a custom class, reaches the default branch. That branch builds
                // DynamicContextObject of the runtime type by reflection and sets the value
                // through UntypedValue.
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Int32:
                        return Create((int) value);
                    case TypeCode.Single:
                        return Create((float) value);
                    case TypeCode.Double:
                        return Create((double) value);
                    case TypeCode.DateTime:
                        return Create((DateTime) value);
                    case TypeCode.String:
                        return Create((string) value);
                    case TypeCode.Boolean:
                        return Create((bool) value);
                    case TypeCode.Decimal:
                        return Create((decimal) value);
                    default:
                        var parameter = (DynamicContextObject) Activator.CreateInstance(typeof(DynamicContextObject<>).MakeGenericType(valueType));
                        parameter.UntypedValue = value;

                        return parameter;
                }
            }
        }

        /// <summary>
        /// Table-like result set holding column descriptions, rows and paging info. IsQueried
        /// reports whether a QueryRequest has been attached; ApplyQuerySettings does not attach one
        /// itself.
        /// </summary>
        [Serializable]
        [DataContract]
        public class DynamicDataCollection
        {
            [DataMember] public List<DynamicDataSourceColumn> Columns { get; set; }
            [DataMember] public List<DynamicDataRow> Data { get; set; }

            [IgnoreDataMember]
            [XmlIgnore]
            public bool IsQueried => QueryRequest != null;

            [DataMember] public QueryInfo QueryInfo { get; set; }
            [DataMember] public QuerySettings QueryRequest { get; set; }

            /// <summary>
            /// Starts with empty lists and a QueryInfo, so row building and the RecordsTotal update
            /// in ApplyPagination work without further setup.
            /// </summary>
            public DynamicDataCollection()
            {
                Data = new List<DynamicDataRow>();
                Columns = new List<DynamicDataSourceColumn>();
                QueryInfo = new QueryInfo();
            }

            /// <summary>
            /// Adds one value to the pending row, starting one if none exists. A key already
            /// present in that row is ignored, because TryAdd keeps the first value. The row
            /// reaches Data only after BeginNewDataRow or SubmitCurrentDataRow.
            /// </summary>
            public void AddDataToRow(string key, object data)
            {
                if (_currentDataRow == null)
                {
                    BeginNewDataRow();
                }

                _currentDataRow.TryAdd(key, data);
            }

            /// <summary>
            /// Appends directly to Data without touching the pending row. A row added here
            /// therefore lands before any row still being built.
            /// </summary>
            public void AddNewDataRow(DynamicDataRow dataRow)
            {
                Data.Add(dataRow);
            }

            /// <summary>
            /// Filters, then sorts, then pages. RecordsTotal is counted inside ApplyPagination
            /// before Skip and Take, so in this order it reports the rows left after filtering, not
            /// the page size or the unfiltered count.
            /// </summary>
            public void ApplyQuerySettings(QuerySettings querySettings)
            {
                ApplyWhere(querySettings);
                ApplySorting(querySettings);
                ApplyPagination(querySettings);
            }

            /// <summary>
            /// Flushes the current pending row into Data, then makes the given row, or a new empty
            /// one, the pending row. Later AddDataToRow calls put their values into it.
            /// </summary>
            public void BeginNewDataRow(DynamicDataRow dataRow = null)
            {
                if (_currentDataRow != null)
                {
                    Data.Add(_currentDataRow);
                }

                _currentDataRow = dataRow ?? new DynamicDataRow();
            }

            /// <summary>
            /// Must be called after the last AddDataToRow, otherwise that final row never reaches
            /// Data. Clearing the field lets the next AddDataToRow start a fresh row.
            /// </summary>
            public void SubmitCurrentDataRow()
            {
                if (_currentDataRow != null)
                {
                    Data.Add(_currentDataRow);
                    _currentDataRow = null;
                }
            }

            #region Where Clause Parsing

            /// <summary>
            /// Turns one QueryWhere into an expression over rows. A complex entry with children
            /// combines the children's predicates left to right in list order, with no grouping
            /// beyond the nesting itself. A complex entry whose Predicate list is null or empty
            /// falls through and is treated as a leaf.
            /// </summary>
            private Expression<Func<DynamicDataRow, bool>> CreatePredicate(QueryWhere queryWhere)
            {
                Expression<Func<DynamicDataRow, bool>> predicate = PredicateBuilderExtension.True<DynamicDataRow>();
                if (queryWhere.IsComplex && queryWhere.Predicate?.Any() == true)
                {
                    var hasCondition = false;
                    // Each child's own Condition decides how it joins what came before. Children
                    // [A And, B Or] give (seed And A) Or B. Children [A Or, B And] give A And B,
                    // because an Or on the first child replaces the seed instead of combining with
                    // it. Other conditions join like And.
                    queryWhere.Predicate.ForEach(predicateWhere =>
                    {
                        switch (predicateWhere.Condition)
                        {
                            case QueryWhere.PredicateCondition.And:
                                predicate = predicate.And(CreatePredicate(predicateWhere));
                                break;
                            case QueryWhere.PredicateCondition.Or:
                                predicate = hasCondition ? predicate.Or(CreatePredicate(predicateWhere)) : CreatePredicate(predicateWhere);
                                break;
                            default:
                                predicate = predicate.And(CreatePredicate(predicateWhere));
                                break;
                        }

                        hasCondition = true;
                    });

                    return predicate;
                }

                // For a leaf, Condition only decides how the seed is handled: And combines the
                // seed with the match, Or returns the match alone, and any other value throws. How
                // leaves join their siblings is decided by the parent loop above.
                switch (queryWhere.Condition)
                {
                    case QueryWhere.PredicateCondition.And:
                        predicate = predicate.And(dynamicDataRow => Matches(dynamicDataRow, queryWhere));
                        break;
                    case QueryWhere.PredicateCondition.Or:
                        predicate = dynamicDataRow => Matches(dynamicDataRow, queryWhere);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                return predicate;
            }

            /// <summary>
            /// A null left value fails every operator. A null right value makes the lifted
            /// comparisons false, so only NotEquals can succeed; left 5 with right null gives true
            /// for NotEquals and false otherwise. Operators with no numeric meaning, such as
            /// Contains, fall back to equality.
            /// </summary>
            private bool MatchDecimal(decimal? leftValue, decimal? rightValue, QueryWhere queryWhere)
            {
                if (!leftValue.HasValue)
                {
                    return false;
                }

                switch (queryWhere.Operator)
                {
                    case QueryWhere.PredicateOperator.LessThan:
                        return (leftValue < rightValue) == true;
                    case QueryWhere.PredicateOperator.LessThanOrEqual:
                        return (leftValue <= rightValue) == true;
                    case QueryWhere.PredicateOperator.Equals:
                        return (leftValue == rightValue) == true;
                    case QueryWhere.PredicateOperator.NotEquals:
                        return leftValue != rightValue;
                    case QueryWhere.PredicateOperator.GreaterThanOrEqual:
                        return (leftValue >= rightValue) == true;
                    case QueryWhere.PredicateOperator.GreaterThan:
                        return (leftValue > rightValue) == true;
                    default:
                        return (leftValue == rightValue) == true;
                }
            }

            /// <summary>
            /// Same rules as MatchDecimal, using double comparisons.
            /// </summary>
            private bool MatchDouble(double? leftValue, double? rightValue, QueryWhere queryWhere)
            {
                if (!leftValue.HasValue)
                {
                    return false;
                }

                switch (queryWhere.Operator)
                {
                    case QueryWhere.PredicateOperator.LessThan:
                        return (leftValue < rightValue) == true;
                    case QueryWhere.PredicateOperator.LessThanOrEqual:
                        return (leftValue <= rightValue) == true;
                    case QueryWhere.PredicateOperator.Equals:
                        return (leftValue == rightValue) == true;
                    case QueryWhere.PredicateOperator.NotEquals:
                        return leftValue != rightValue;
                    case QueryWhere.PredicateOperator.GreaterThanOrEqual:
                        return (leftValue >= rightValue) == true;
                    case QueryWhere.PredicateOperator.GreaterThan:
                        return (leftValue > rightValue) == true;
                    default:
                        return (leftValue == rightValue) == true;
                }
            }

            /// <summary>
            /// Chooses the comparison from the runtime type of the filter value. The row value is
            /// read with the same T, so a missing key reads as default and is compared as 0 in the
            /// numeric cases. A row value stored under another type, such as an int where the
            /// filter holds a double, throws InvalidCastException.
            /// </summary>
            private bool Matches(DynamicDataRow row, QueryWhere queryWhere)
            {
                switch (queryWhere.Value)
                {
                    case DynamicContextObject<string> castString:
                        return MatchString(row.GetMemberValue<string>(queryWhere.Field), castString?.Value, queryWhere);
                    case DynamicContextObject<double> castDouble:
                        return MatchDouble(row.GetMemberValue<double>(queryWhere.Field), castDouble?.Value, queryWhere);
                    case DynamicContextObject<int> castInt:
                        return MatchInt(row.GetMemberValue<int>(queryWhere.Field), castInt?.Value, queryWhere);
                    case DynamicContextObject<decimal> castDecimal:
                        return MatchDecimal(row.GetMemberValue<decimal>(queryWhere.Field), castDecimal?.Value, queryWhere);
                    default:
                        // Other filter types support only equality and ignore Operator. A missing
                        // or null row value never matches, because Equals is only called on a
                        // non-null row value. A null filter Value also never matches, since a
                        // non-null object does not equal null.
                        return row.GetMemberValue(queryWhere.Field)?.Equals((queryWhere.Value as DynamicContextObject)?.UntypedValue) ?? false;
                }
            }

            /// <summary>
            /// Same rules as MatchDecimal, using int comparisons.
            /// </summary>
            private bool MatchInt(int? leftValue, int? rightValue, QueryWhere queryWhere)
            {
                if (!leftValue.HasValue)
                {
                    return false;
                }

                switch (queryWhere.Operator)
                {
                    case QueryWhere.PredicateOperator.LessThan:
                        return (leftValue < rightValue) == true;
                    case QueryWhere.PredicateOperator.LessThanOrEqual:
                        return (leftValue <= rightValue) == true;
                    case QueryWhere.PredicateOperator.Equals:
                        return (leftValue == rightValue) == true;
                    case QueryWhere.PredicateOperator.NotEquals:
                        return leftValue != rightValue;
                    case QueryWhere.PredicateOperator.GreaterThanOrEqual:
                        return (leftValue >= rightValue) == true;
                    case QueryWhere.PredicateOperator.GreaterThan:
                        return (leftValue > rightValue) == true;
                    default:
                        return (leftValue == rightValue) == true;
                }
            }

            /// <summary>
            /// With IgnoreCase, both sides are lowered with invariant casing, so "ABC" StartsWith
            /// "ab" is true. Equals and NotEquals treat two nulls as equal. The substring operators
            /// return false when the row value is null. Operators with no string meaning fall back
            /// to Contains.
            /// </summary>
            private bool MatchString(string leftString, string rightString, QueryWhere queryWhere)
            {
                var source = queryWhere.IgnoreCase ? leftString?.ToLowerInvariant() : leftString;
                string comparison = queryWhere.IgnoreCase ? rightString?.ToLowerInvariant() : rightString;

                switch (queryWhere.Operator)
                {
                    case QueryWhere.PredicateOperator.Equals:
                        return source == comparison;
                    case QueryWhere.PredicateOperator.NotEquals:
                        return source != comparison;
                    case QueryWhere.PredicateOperator.StartsWith:
                        return source?.StartsWith(comparison) ?? false;
                    case QueryWhere.PredicateOperator.EndsWith:
                        return source?.EndsWith(comparison) ?? false;
                    case QueryWhere.PredicateOperator.Contains:
                        return source?.Contains(comparison) ?? false;
                    default:
                        return source?.Contains(comparison) ?? false;
                }
            }

            #endregion

            #region QueryRequest Parsing

            /// <summary>
            /// Wraps the array in QuerySettings; a null array throws from ToList.
            /// </summary>
            public void ApplySorting(QuerySort[] querySorts, bool materializeAfter = true)
            {
                ApplySorting(new QuerySettings {Sorts = querySorts.ToList()}, materializeAfter);
            }

            /// <summary>
            /// The first sort becomes OrderBy and each later one a ThenBy, keyed on the row's
            /// untyped member value. Keys are compared through the default object comparer, so all
            /// values under one property must be comparable with each other. Rows lacking the
            /// property give a null key, which sorts first when ascending. With no sorts, nothing
            /// is reordered or materialized.
            /// </summary>
            public void ApplySorting(QuerySettings querySettings, bool materializeAfter = true)
            {
                if (querySettings == null)
                {
                    return;
                }

                // Starting from the pending queryable keeps filters from an earlier ApplyWhere
                // that did not materialize, so the sorted result includes them.
                _currentQueryable = _currentQueryable ?? Data.AsQueryable();
                if (querySettings?.Sorts?.Any() == true)
                {
                    var firstSort = querySettings.Sorts.First();

                    var orderBy = firstSort.Direction == QuerySortDirection.Ascending
                        ? _currentQueryable.OrderBy(x => x.GetMemberValue(firstSort.PropertyName))
                        : _currentQueryable.OrderByDescending(x => x.GetMemberValue(firstSort.PropertyName));

                    querySettings.Sorts.Skip(1).ToList().ForEach(y =>
                    {
                        orderBy = y.Direction == QuerySortDirection.Ascending
                            ? orderBy.ThenBy(x => x.GetMemberValue(y.PropertyName))
                            : orderBy.ThenByDescending(x => x.GetMemberValue(y.PropertyName));
                    });

                    _currentQueryable = orderBy.AsQueryable();

                    // Materializing writes the sorted rows back into Data and clears the
                    // queryable, so the next Apply call starts from Data again.
                    if (materializeAfter)
                    {
                        Data = orderBy.ToList();
                        _currentQueryable = null;
                    }
                }
            }

            public void ApplyPagination(int? skip, int? take, bool materializeAfter = true)
            {
                ApplyPagination(new QuerySettings {Skip = skip, Take = take}, materializeAfter);
            }

            /// <summary>
            /// RecordsTotal is counted before Skip and Take are added, so it covers all pages. For
            /// example, 25 matching rows with Skip 10 and Take 10 give RecordsTotal 25 and a Data
            /// holding rows 11 to 20.
            /// </summary>
            public void ApplyPagination(QuerySettings querySettings, bool materializeAfter = true)
            {
                if (querySettings == null)
                {
                    return;
                }

                _currentQueryable = _currentQueryable ?? Data.AsQueryable();
                if (QueryInfo != null)
                {
                    QueryInfo.RecordsTotal = _currentQueryable.Count();
                }

                if (querySettings.Skip.HasValue)
                {
                    _currentQueryable = _currentQueryable.Skip(querySettings.Skip.Value);
                }

                if (querySettings.Take.HasValue)
                {
                    _currentQueryable = _currentQueryable.Take(querySettings.Take.Value);
                }

                // Data is replaced only when a Skip or Take was given. Otherwise the queryable
                // stays pending, with any earlier filters on it.
                if ((querySettings.Skip.HasValue || querySettings.Take.HasValue) && materializeAfter)
                {
                    if (materializeAfter)
                    {
                        Data = _currentQueryable.ToList();
                        _currentQueryable = null;
                    }
                }
            }

            /// <summary>
            /// The QuerySettings built here has no Skip or Take, so the filters are not
            /// materialized in this call. They stay pending in _currentQueryable until a later sort
            /// or pagination call writes Data.
            /// </summary>
            public void ApplyWhere(QueryWhere[] whereFilters, bool materializeAfter = true)
            {
                ApplyWhere(new QuerySettings {Where = whereFilters.ToList()}, materializeAfter);
            }

            /// <summary>
            /// Each top-level QueryWhere adds its own Where, so all of them must hold whatever
            /// their Condition says. A null or empty filter list returns before touching the
            /// queryable.
            /// </summary>
            public void ApplyWhere(QuerySettings querySettings, bool materializeAfter = true)
            {
                if (querySettings?.Where?.Any() != true)
                {
                    return;
                }

                _currentQueryable = _currentQueryable ?? Data.AsQueryable();
                querySettings.Where?.ForEach(x =>
                {
                    _currentQueryable = _currentQueryable.Where(CreatePredicate(x));
                });

                // Materializes only when the same settings also carry Skip or Take.
                if ((querySettings.Skip.HasValue || querySettings.Take.HasValue) && materializeAfter)
                {
                    if (materializeAfter)
                    {
                        Data = _currentQueryable.ToList();
                        _currentQueryable = null;
                    }
                }
            }

            #endregion

            #region Properties & Fields

            /// <summary>
            /// Row being built by AddDataToRow; it is not part of Data until flushed.
            /// </summary>
            [DataMember] private DynamicDataRow _currentDataRow;
            /// <summary>
            /// LINQ chain shared by the Apply methods between calls. Null means the next call
            /// starts from Data.
            /// </summary>
            [DataMember] private IQueryable<DynamicDataRow> _currentQueryable;

            #endregion
        }

        /// <summary>
        /// Row whose members live in a name-to-wrapper dictionary. It works both through dynamic
        /// member access and through the string-keyed methods used by the query code.
        /// </summary>
        [Serializable]
        [DataContract]
        public class DynamicDataRow : DynamicObject
        {
            public override IEnumerable<string> GetDynamicMemberNames()
            {
                return DynamicContext?.Keys ?? new List<string>();
            }

            /// <summary>
            /// An unknown name returns false, which makes dynamic member access fail at run time. A
            /// known name whose stored wrapper is null yields null.
            /// </summary>
            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                result = null;
                if (!DynamicContext.TryGetValue(binder.Name, out var member))
                {
                    return false;
                }

                result = member?.UntypedValue;
                return true;
            }

            public override bool TrySetMember(SetMemberBinder binder, object value)
            {
                // Setting a member name twice overwrites its value. TryAdd returns false in that
                // case instead.
                DynamicContext?[binder.Name] = DynamicContextObject.CreateDynamic(value);
                return true;
            }

            /// <summary>
            /// Unlike TrySetMember, keeps an existing value and reports false for a duplicate key.
            /// </summary>
            public bool TryAdd(string key, object value)
            {
                if (DynamicContext.ContainsKey(key))
                {
                    return false;
                }

                DynamicContext?.Add(key, DynamicContextObject.CreateDynamic(value));
                return true;
            }

            public object GetMemberValue(string propertyName)
            {
                if (!DynamicContext.TryGetValue(propertyName, out var member))
                {
                    return null;
                }

                return member?.UntypedValue;
            }

            /// <summary>
            /// A missing key or a null value gives default(T). Otherwise the stored object is cast
            /// to T, which for value types must match exactly: a stored int read as double throws
            /// InvalidCastException.
            /// </summary>
            public T GetMemberValue<T>(string propertyName)
            {
                if (!DynamicContext.TryGetValue(propertyName, out var member))
                {
                    return default;
                }

                return member == null ? default : (T) member.UntypedValue;
            }

            [DataMember]
            private IDictionary<string, DynamicContextObject> DynamicContext { get; set; }
                = new Dictionary<string, DynamicContextObject>();
        }

        /// <summary>
        /// Describes one column. Type is excluded from serialization and travels as TypeName
        /// instead.
        /// </summary>
        [Serializable]
        [DataContract]
        public class DynamicDataSourceColumn
        {
            public DynamicDataSourceColumn(int index, string name, Type type)
            {
                Index = index;
                Name = name;
                Type = type;
            }

            public DynamicDataSourceColumn()
            {
            }

            [DataMember] public int Index { get; set; }
            [DataMember] public string Name { get; set; }

            [IgnoreDataMember]
            [XmlIgnore]
            public Type Type { get; set; }

            [DataMember]
            public string TypeName
            {
                // Throws NullReferenceException when Type is unset.
                get => Type.FullName;
                // Type.GetType with a plain full name resolves only types from the calling
                // assembly or the core library, such as "System.Int32". An unresolved name leaves
                // Type null rather than throwing.
                set => Type = Type.GetType(value);
            }
        }

        [Serializable]
        [DataContract]
        public class PropertySelection<T>
        {
            public List<string> Properties { get; set; }
        }
    }
}

namespace ZENSANIA.DataTransfer.Attributes
{
    /// <summary>
    /// Marks a member as computed from the named properties. Called with no names, SourceProperties
    /// is an empty list; an explicit null array leaves it null.
    /// </summary>
    public class CombinedComputedPropertyAttribute : Attribute
    {
        public List<string> SourceProperties { get; set; }

        public CombinedComputedPropertyAttribute(params string[] propertyNames)
        {
            SourceProperties = propertyNames?.ToList();
        }
    }
}
