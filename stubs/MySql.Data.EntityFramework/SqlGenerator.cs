// Stand-in EF6 provider for MySql.Data.MySqlClient: turns the command trees of LiDaSt's queries
// and inserts into MySQL / MariaDB SQL. Every constant becomes a parameter; identifiers are quoted
// with backticks and not qualified by schema. Any other node throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;

namespace MySql.Data.EntityFramework
{
    internal sealed class SqlGenerator
    {
        /// <summary>
        /// How the columns of a row are reached: through a table alias, or, for the row of a join,
        /// through the rows of its inputs by their variable names.
        /// </summary>
        private sealed class Symbol
        {
            public string Alias;
            public Dictionary<string, Symbol> Members;
        }

        /// <summary>
        /// A SELECT statement under construction. Until it is projected (Columns null) its rows are
        /// those of From, reached through Row.
        /// </summary>
        private sealed class Select
        {
            public string From;
            public Symbol Row;
            public List<string> Where = new List<string>();
            public string Columns, GroupBy, OrderBy;
            public bool Distinct;

            public bool IsPlain => Columns == null && GroupBy == null && OrderBy == null && !Distinct;

            public override string ToString()
            {
                return "SELECT " + (Distinct ? "DISTINCT " : "") + (Columns ?? "*") + " FROM " + From
                    + (Where.Count > 0 ? " WHERE " + string.Join(" AND ", Where) : "")
                    + (GroupBy != null ? " GROUP BY " + GroupBy : "")
                    + (OrderBy != null ? " ORDER BY " + OrderBy : "");
            }
        }

        /// <summary>
        /// The parameters that stand for the tree's constants, by name.
        /// </summary>
        public readonly Dictionary<string, DbConstantExpression> Constants = new Dictionary<string, DbConstantExpression>();

        private readonly Dictionary<string, Symbol> _scope = new Dictionary<string, Symbol>();
        private int _aliasCount = 0;

        public string Generate(DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null)
                return Relation(query.Query).ToString();
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
                return Insert(insert);
            // Only query and insert trees are handled. The MySQL provider also generates SQL for
            // update, delete and function command trees, which throw here.
            throw new NotSupportedException("Command tree " + tree.CommandTreeKind);
        }

        private string Insert(DbInsertCommandTree tree)
        {
            string table = Table(((DbScanExpression)tree.Target.Expression).Target);
            var columns = tree.SetClauses.Cast<DbSetClause>().Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name));
            var values = tree.SetClauses.Cast<DbSetClause>().Select(c => Scalar(c.Value));
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", table, string.Join(", ", columns), string.Join(", ", values));
            if (tree.Returning != null)
            {
                // Only the store-generated identity key is read back.
                var returning = ((DbNewInstanceExpression)tree.Returning).Arguments.Cast<DbPropertyExpression>();
                sql += ";\nSELECT " + string.Join(", ", returning.Select(p => "LAST_INSERT_ID() AS " + Quote(p.Property.Name)));
            }
            return sql;
        }

        #region relations

        private Select Relation(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    string alias = NewAlias();
                    return new Select { From = Table(((DbScanExpression)e).Target) + " AS " + Quote(alias), Row = new Symbol { Alias = alias } };

                case DbExpressionKind.Filter:
                    {
                        var filter = (DbFilterExpression)e;
                        Select s = Relation(filter.Input.Expression);
                        if (!s.IsPlain) s = Wrap(s);
                        s.Where.Add(Bind(filter.Input.VariableName, s.Row, () => Scalar(filter.Predicate)));
                        return s;
                    }

                case DbExpressionKind.Project:
                    {
                        var project = (DbProjectExpression)e;
                        Select s = Relation(project.Input.Expression);
                        if (s.Columns != null || s.Distinct || s.GroupBy != null) s = Wrap(s);
                        s.Columns = Bind(project.Input.VariableName, s.Row, () => ColumnList(project.Projection));
                        return s;
                    }

                case DbExpressionKind.Sort:
                    {
                        var sort = (DbSortExpression)e;
                        Select s = Relation(sort.Input.Expression);
                        if (!s.IsPlain) s = Wrap(s);
                        s.OrderBy = Bind(sort.Input.VariableName, s.Row,
                            () => string.Join(", ", sort.SortOrder.Select(k => Scalar(k.Expression) + (k.Ascending ? "" : " DESC"))));
                        return s;
                    }

                case DbExpressionKind.Distinct:
                    {
                        Select s = Relation(((DbDistinctExpression)e).Argument);
                        if (s.Distinct || s.GroupBy != null) s = Wrap(s);
                        s.Distinct = true;
                        return s;
                    }

                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);

                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                    {
                        var join = (DbJoinExpression)e;
                        Select left = JoinInput(join.Left.Expression), right = JoinInput(join.Right.Expression);
                        string condition = Bind(join.Left.VariableName, left.Row,
                            () => Bind(join.Right.VariableName, right.Row, () => Scalar(join.JoinCondition)));
                        string kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : " LEFT OUTER JOIN ";
                        string rightFrom = right.Row.Members != null ? "(" + right.From + ")" : right.From;
                        return new Select
                        {
                            From = left.From + kind + rightFrom + " ON " + condition,
                            Row = new Symbol { Members = new Dictionary<string, Symbol> { { join.Left.VariableName, left.Row }, { join.Right.VariableName, right.Row } } }
                        };
                    }

                default:
                    // Nodes such as Skip, Limit, Element, UnionAll and CrossJoin throw in this
                    // stub, although the MySQL provider translates them.
                    throw new NotSupportedException("Relational expression " + e.ExpressionKind);
            }
        }

        private Select GroupBy(DbGroupByExpression group)
        {
            Select s = Relation(group.Input.Expression);
            if (!s.IsPlain) s = Wrap(s);
            var names = ((RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType).Properties.Select(p => p.Name).ToList();
            var keys = new List<string>();
            var columns = new List<string>();
            Bind(group.Input.VariableName, s.Row, () => Bind(group.Input.GroupVariableName, s.Row, () =>
            {
                foreach (var key in group.Keys)
                {
                    string k = Scalar(key);
                    keys.Add(k);
                    columns.Add(k + " AS " + Quote(names[columns.Count]));
                }
                foreach (var aggregate in group.Aggregates)
                    columns.Add(Aggregate(aggregate) + " AS " + Quote(names[columns.Count]));
                return 0;
            }));
            s.Columns = string.Join(", ", columns);
            if (keys.Count > 0) s.GroupBy = string.Join(", ", keys);
            return s;
        }

        private string Aggregate(DbAggregate aggregate)
        {
            var function = aggregate as DbFunctionAggregate;
            if (function == null || function.Arguments.Count != 1)
                throw new NotSupportedException("Aggregate " + aggregate.GetType().Name);
            string name;
            switch (function.Function.Name)
            {
                case "Count": case "BigCount": name = "COUNT"; break;
                case "Max": name = "MAX"; break;
                // Only COUNT and MAX exist in this stub. Min, Sum and Avg, which the MySQL
                // provider maps, throw here.
                default: throw new NotSupportedException("Aggregate " + function.Function.Name);
            }
            return name + "(" + (function.Distinct ? "DISTINCT " : "") + Scalar(function.Arguments[0]) + ")";
        }

        /// <summary>
        /// A join input stays in the FROM clause when it is a table or another join; anything else
        /// becomes a derived table.
        /// </summary>
        private Select JoinInput(DbExpression e)
        {
            Select s = Relation(e);
            return s.IsPlain && s.Where.Count == 0 ? s : Wrap(s);
        }

        private Select Wrap(Select s)
        {
            if (s.Columns == null && s.Row.Members != null)
                throw new NotSupportedException("Unprojected join as derived table");
            string alias = NewAlias();
            return new Select { From = "(" + s + ") AS " + Quote(alias), Row = new Symbol { Alias = alias } };
        }

        private string ColumnList(DbExpression projection)
        {
            var row = projection as DbNewInstanceExpression;
            if (row == null || !(row.ResultType.EdmType is RowType))
                throw new NotSupportedException("Projection " + projection.ExpressionKind);
            var properties = ((RowType)row.ResultType.EdmType).Properties;
            return string.Join(", ", row.Arguments.Select((a, i) => Scalar(a) + " AS " + Quote(properties[i].Name)));
        }

        #endregion

        #region scalars

        private string Scalar(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    string name = "__c" + Constants.Count;
                    Constants.Add(name, (DbConstantExpression)e);
                    return "@" + name;
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Property:
                    return Column((DbPropertyExpression)e);
                case DbExpressionKind.Equals: return Binary(e, " = ");
                case DbExpressionKind.NotEquals: return Binary(e, " <> ");
                case DbExpressionKind.LessThan: return Binary(e, " < ");
                case DbExpressionKind.LessThanOrEquals: return Binary(e, " <= ");
                case DbExpressionKind.GreaterThan: return Binary(e, " > ");
                case DbExpressionKind.GreaterThanOrEquals: return Binary(e, " >= ");
                case DbExpressionKind.And: return Binary(e, " AND ");
                case DbExpressionKind.Or: return Binary(e, " OR ");
                case DbExpressionKind.Not:
                    return "(NOT " + Scalar(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                    return "(" + Scalar(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.In:
                    {
                        var inList = (DbInExpression)e;
                        return "(" + Scalar(inList.Item) + " IN (" + string.Join(", ", inList.List.Select(Scalar)) + "))";
                    }
                case DbExpressionKind.Case:
                    {
                        var c = (DbCaseExpression)e;
                        return "CASE" + string.Concat(c.When.Select((w, i) => " WHEN " + Scalar(w) + " THEN " + Scalar(c.Then[i])))
                            + " ELSE " + Scalar(c.Else) + " END";
                    }
                case DbExpressionKind.Cast:
                    return Cast((DbCastExpression)e);
                case DbExpressionKind.Function:
                    return Function((DbFunctionExpression)e);
                default:
                    // Arithmetic, Like and the other scalar kinds that the MySQL provider writes
                    // throw here.
                    throw new NotSupportedException("Expression " + e.ExpressionKind);
            }
        }

        private string Binary(DbExpression e, string op)
        {
            var b = (DbBinaryExpression)e;
            return "(" + Scalar(b.Left) + op + Scalar(b.Right) + ")";
        }

        private string Cast(DbCastExpression cast)
        {
            string type;
            switch (((PrimitiveType)cast.ResultType.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String: type = "CHAR"; break;
                case PrimitiveTypeKind.Boolean:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16:
                case PrimitiveTypeKind.Int32:
                case PrimitiveTypeKind.Int64: type = "SIGNED"; break;
                case PrimitiveTypeKind.Double: type = "DOUBLE"; break;
                case PrimitiveTypeKind.DateTime: type = "DATETIME"; break;
                case PrimitiveTypeKind.Decimal:
                    Facet precision, scale;
                    type = cast.ResultType.Facets.TryGetValue("Precision", false, out precision) && precision.Value != null &&
                           cast.ResultType.Facets.TryGetValue("Scale", false, out scale) && scale.Value != null
                        ? string.Format("DECIMAL({0},{1})", precision.Value, scale.Value) : "DECIMAL(65,30)";
                    break;
                default:
                    throw new NotSupportedException("Cast to " + cast.ResultType.EdmType.Name);
            }
            return "CAST(" + Scalar(cast.Argument) + " AS " + type + ")";
        }

        private string Function(DbFunctionExpression f)
        {
            var args = f.Arguments.Select(Scalar).ToList();
            switch (f.Function.Name)
            {
                case "IndexOf": return "LOCATE(" + args[0] + ", " + args[1] + ")";
                case "Concat": return "CONCAT(" + args[0] + ", " + args[1] + ")";
                // Only these two canonical functions are mapped. The MySQL provider maps many
                // more, such as Length, Substring and the date parts, which throw here.
                default: throw new NotSupportedException("Function " + f.Function.FullName);
            }
        }

        private string Column(DbPropertyExpression p)
        {
            Symbol s = Resolve(p.Instance);
            if (s.Alias == null)
                throw new NotSupportedException("Row-valued property " + p.Property.Name);
            return Quote(s.Alias) + "." + Quote(p.Property.Name);
        }

        private Symbol Resolve(DbExpression e)
        {
            Symbol s;
            if (e.ExpressionKind == DbExpressionKind.VariableReference)
            {
                if (_scope.TryGetValue(((DbVariableReferenceExpression)e).VariableName, out s))
                    return s;
            }
            else if (e.ExpressionKind == DbExpressionKind.Property)
            {
                s = Resolve(((DbPropertyExpression)e).Instance);
                Symbol member;
                if (s.Members != null && s.Members.TryGetValue(((DbPropertyExpression)e).Property.Name, out member))
                    return member;
                if (s.Members == null)
                    throw new NotSupportedException("Nested property " + ((DbPropertyExpression)e).Property.Name);
            }
            throw new NotSupportedException("Instance " + e.ExpressionKind);
        }

        #endregion

        private T Bind<T>(string variable, Symbol row, Func<T> body)
        {
            Symbol outer;
            bool shadowed = _scope.TryGetValue(variable, out outer);
            _scope[variable] = row;
            try
            {
                return body();
            }
            finally
            {
                if (shadowed) _scope[variable] = outer;
                else _scope.Remove(variable);
            }
        }

        private string NewAlias()
        {
            return "t" + (++_aliasCount);
        }

        private static string Table(EntitySetBase set)
        {
            return Quote(set.Table ?? set.Name);
        }

        private static string Quote(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }
    }
}
