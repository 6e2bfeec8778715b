// Part of the SQL Server stand-in (see Program.cs): runs T-SQL parsed by ScriptDom on tables kept in memory,
// only the forms that sql/schema.sql and ClM_Blockade use, and writes the answers as TDS tokens.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Cl_Row = System.Collections.Generic.Dictionary<string, object>;

namespace elmeTia.Utilities.Stubs.SqlServer
{
    public class Cl_Engine
    {
        private class Cl_Table
        {
            public List<ColumnDefinition> Columns = new List<ColumnDefinition>();
            public List<Cl_Row> Rows = new List<Cl_Row>();
        }

        /// <summary>
        /// Tables are keyed by bare name, ignoring schema, so two schemas' tables with one name
        /// collide; SQL Server keeps them apart.
        /// </summary>
        private readonly Dictionary<string, Cl_Table> vrcTables = new Dictionary<string, Cl_Table>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, CreateProcedureStatement> vrcProcedures = new Dictionary<string, CreateProcedureStatement>(StringComparer.OrdinalIgnoreCase);

        public void Run(string vrpSql, Cl_Row vrpVariables, BinaryWriter vrpWriter, byte vrpDoneToken)
        {
            IList<ParseError> vrlErrors;
            TSqlScript vrlScript = (TSqlScript)new TSql160Parser(false).Parse(new StringReader(vrpSql), out vrlErrors);
            if (vrlErrors.Count > 0)
                throw new InvalidOperationException("Błąd składni: " + vrlErrors[0].Message);
            foreach (TSqlBatch vrlBatch in vrlScript.Batches)
                foreach (TSqlStatement vrlStatement in vrlBatch.Statements)
                    Execute(vrlStatement, vrpVariables, vrpWriter, vrpDoneToken);
        }

        public void Call(string vrpProcedure, Cl_Row vrpParameters, BinaryWriter vrpWriter)
        {
            CreateProcedureStatement vrlProcedure;
            if (!vrcProcedures.TryGetValue(vrpProcedure, out vrlProcedure))
                throw new InvalidOperationException("Nie znaleziono procedury " + vrpProcedure);
            Cl_Row vrlVariables = new Cl_Row(StringComparer.OrdinalIgnoreCase);
            foreach (ProcedureParameter vrlParameter in vrlProcedure.Parameters)
                vrlVariables[vrlParameter.VariableName.Value] = vrpParameters.GetValueOrDefault(vrlParameter.VariableName.Value);
            foreach (TSqlStatement vrlStatement in vrlProcedure.StatementList.Statements)
                Execute(vrlStatement, vrlVariables, vrpWriter, 0xFF);
        }

        private void Execute(TSqlStatement vrpStatement, Cl_Row vrpVariables, BinaryWriter vrpWriter, byte vrpDoneToken)
        {
            switch (vrpStatement)
            {
                case CreateTableStatement vrlCreate:
                    // Creating a table that already exists replaces it and drops its rows, whereas
                    // SQL Server raises an error.
                    vrcTables[vrlCreate.SchemaObjectName.BaseIdentifier.Value] = new Cl_Table { Columns = vrlCreate.Definition.ColumnDefinitions.ToList() };
                    break;
                case CreateProcedureStatement vrlProcedure:
                    // A later procedure definition silently replaces an earlier one, whereas SQL
                    // Server reports that the object already exists.
                    vrcProcedures[vrlProcedure.ProcedureReference.Name.BaseIdentifier.Value] = vrlProcedure;
                    break;
                case DeclareVariableStatement vrlDeclare:
                    foreach (DeclareVariableElement vrlElement in vrlDeclare.Declarations)
                        vrpVariables[vrlElement.VariableName.Value] = vrlElement.Value == null ? null : Evaluate(vrlElement.Value, vrpVariables, null);
                    break;
                case InsertStatement vrlInsert:
                    Cl_Table vrlTable = Table(vrlInsert.InsertSpecification.Target);
                    Cl_Row vrlRow = new Cl_Row(StringComparer.OrdinalIgnoreCase);
                    foreach (ColumnDefinition vrlColumn in vrlTable.Columns)
                        vrlRow[vrlColumn.ColumnIdentifier.Value] = vrlColumn.DefaultConstraint == null ? null : Evaluate(vrlColumn.DefaultConstraint.Expression, vrpVariables, null);
                    // Only the first VALUES row is inserted, and no key, constraint or NOT NULL
                    // rule is checked; SQL Server inserts every row and enforces those rules.
                    IList<ScalarExpression> vrlValues = ((ValuesInsertSource)vrlInsert.InsertSpecification.InsertSource).RowValues[0].ColumnValues;
                    for (int vrlIndex = 0; vrlIndex < vrlValues.Count; vrlIndex++)
                        vrlRow[Column(vrlInsert.InsertSpecification.Columns[vrlIndex], vrlRow)] = Evaluate(vrlValues[vrlIndex], vrpVariables, null);
                    vrlTable.Rows.Add(vrlRow);
                    Done(vrpWriter, vrpDoneToken, 0x11, 1);
                    break;
                case UpdateStatement vrlUpdate:
                    List<Cl_Row> vrlUpdated = Where(vrlUpdate.UpdateSpecification.Target, vrlUpdate.UpdateSpecification.WhereClause, vrpVariables);
                    foreach (Cl_Row vrlUpdatedRow in vrlUpdated)
                        foreach (AssignmentSetClause vrlSet in vrlUpdate.UpdateSpecification.SetClauses)
                            vrlUpdatedRow[Column(vrlSet.Column, vrlUpdatedRow)] = Evaluate(vrlSet.NewValue, vrpVariables, vrlUpdatedRow);
                    Done(vrpWriter, vrpDoneToken, 0x11, vrlUpdated.Count);
                    break;
                case DeleteStatement vrlDelete:
                    int vrlDeleted = Table(vrlDelete.DeleteSpecification.Target).Rows.RemoveAll(vrlDeletedRow => Matches(vrlDelete.DeleteSpecification.WhereClause, vrpVariables, vrlDeletedRow));
                    Done(vrpWriter, vrpDoneToken, 0x11, vrlDeleted);
                    break;
                case SelectStatement { QueryExpression: QuerySpecification vrlQuery }:
                    Select(vrlQuery, vrpVariables, vrpWriter, vrpDoneToken);
                    break;
                default:
                    throw new NotSupportedException("Nieobsługiwana instrukcja: " + vrpStatement.GetType().Name);
            }
        }

        private void Select(QuerySpecification vrpQuery, Cl_Row vrpVariables, BinaryWriter vrpWriter, byte vrpDoneToken)
        {
            TableReference vrlFrom = vrpQuery.FromClause == null ? null : vrpQuery.FromClause.TableReferences[0];
            List<Cl_Row> vrlRows = vrlFrom == null ? new List<Cl_Row> { null } : Where(vrlFrom, vrpQuery.WhereClause, vrpVariables);
            List<string> vrlNames = new List<string>();
            List<Func<Cl_Row, object>> vrlColumns = new List<Func<Cl_Row, object>>();
            bool vrlCount = false;
            foreach (SelectElement vrlElement in vrpQuery.SelectElements)
            {
                if (vrlElement is SelectStarExpression)
                    foreach (ColumnDefinition vrlColumn in Table(vrlFrom).Columns)
                    {
                        vrlNames.Add(vrlColumn.ColumnIdentifier.Value);
                        vrlColumns.Add(vrlRow => vrlRow[vrlColumn.ColumnIdentifier.Value]);
                    }
                else
                {
                    SelectScalarExpression vrlScalar = (SelectScalarExpression)vrlElement;
                    ColumnReferenceExpression vrlReference = vrlScalar.Expression as ColumnReferenceExpression;
                    vrlNames.Add(vrlScalar.ColumnName != null ? vrlScalar.ColumnName.Value : vrlReference != null ? vrlReference.MultiPartIdentifier.Identifiers.Last().Value : "");
                    vrlCount |= vrlScalar.Expression is FunctionCall vrlCall && vrlCall.FunctionName.Value.Equals("count", StringComparison.OrdinalIgnoreCase);
                    vrlColumns.Add(vrlRow => Evaluate(vrlScalar.Expression, vrpVariables, vrlRow));
                }
            }
            // Any COUNT in the select list makes every column the count of the filtered rows,
            // whereas SQL Server evaluates each column on its own.
            List<object[]> vrlResult = vrlCount
                ? new List<object[]> { vrlNames.Select(c => (object)vrlRows.Count).ToArray() }
                : vrlRows.Select(vrlRow => vrlColumns.Select(c => c(vrlRow)).ToArray()).ToList();

            vrpWriter.Write((byte)0x81);
            vrpWriter.Write((ushort)vrlNames.Count);
            // Each column's type comes from its first non-null value, and columns with none are
            // sent as text, whereas SQL Server reports the declared column type.
            object[] vrlSamples = vrlNames.Select((c, vrlIndex) => vrlResult.Select(vrlRow => vrlRow[vrlIndex]).FirstOrDefault(v => v != null)).ToArray();
            for (int vrlIndex = 0; vrlIndex < vrlNames.Count; vrlIndex++)
            {
                vrpWriter.Write(0);
                vrpWriter.Write((ushort)0x0009);
                vrpWriter.Write(vrlSamples[vrlIndex] is int ? new byte[] { 0x26, 4 } : vrlSamples[vrlIndex] is Guid ? new byte[] { 0x24, 16 }
                    : vrlSamples[vrlIndex] is DateTime ? new byte[] { 0x6F, 8 } : new byte[] { 0xE7, 0x40, 0x1F, 0x15, 0x04, 0xD0, 0, 0 });
                Cl_Program.BVarChar(vrpWriter, vrlNames[vrlIndex]);
            }
            foreach (object[] vrlRow in vrlResult)
            {
                vrpWriter.Write((byte)0xD1);
                for (int vrlIndex = 0; vrlIndex < vrlRow.Length; vrlIndex++)
                    WriteValue(vrpWriter, vrlSamples[vrlIndex], vrlRow[vrlIndex]);
            }
            Done(vrpWriter, vrpDoneToken, 0x11, vrlResult.Count);
        }

        private static void WriteValue(BinaryWriter vrpWriter, object vrpSample, object vrpValue)
        {
            if (vrpSample is int || vrpSample is Guid || vrpSample is DateTime)
            {
                vrpWriter.Write((byte)(vrpValue == null ? 0 : vrpSample is int ? 4 : vrpSample is Guid ? 16 : 8));
                if (vrpValue is int)
                    vrpWriter.Write((int)vrpValue);
                else if (vrpValue is Guid)
                    vrpWriter.Write(((Guid)vrpValue).ToByteArray());
                else if (vrpValue is DateTime)
                {
                    DateTime vrlDate = (DateTime)vrpValue;
                    vrpWriter.Write((vrlDate.Date - new DateTime(1900, 1, 1)).Days);
                    vrpWriter.Write((int)(vrlDate.TimeOfDay.TotalMilliseconds * 0.3));
                }
            }
            else if (vrpValue == null)
                vrpWriter.Write((ushort)0xFFFF);
            else
            {
                byte[] vrlText = Encoding.Unicode.GetBytes(Convert.ToString(vrpValue));
                vrpWriter.Write((ushort)vrlText.Length);
                vrpWriter.Write(vrlText);
            }
        }

        internal static void Done(BinaryWriter vrpWriter, byte vrpToken, ushort vrpStatus, long vrpCount)
        {
            vrpWriter.Write(vrpToken);
            vrpWriter.Write(vrpStatus);
            vrpWriter.Write((ushort)0);
            vrpWriter.Write(vrpCount);
        }

        private Cl_Table Table(TableReference vrpReference)
        {
            Cl_Table vrlTable;
            string vrlName = ((NamedTableReference)vrpReference).SchemaObject.BaseIdentifier.Value;
            if (!vrcTables.TryGetValue(vrlName, out vrlTable))
                throw new InvalidOperationException("Nie znaleziono tabeli " + vrlName);
            return vrlTable;
        }

        private static string Column(ColumnReferenceExpression vrpColumn, Cl_Row vrpRow)
        {
            string vrlName = vrpColumn.MultiPartIdentifier.Identifiers.Last().Value;
            if (vrpRow == null || !vrpRow.ContainsKey(vrlName))
                throw new InvalidOperationException("Nieznana kolumna " + vrlName);
            return vrlName;
        }

        private List<Cl_Row> Where(TableReference vrpTable, WhereClause vrpWhere, Cl_Row vrpVariables)
        {
            return Table(vrpTable).Rows.Where(vrlRow => Matches(vrpWhere, vrpVariables, vrlRow)).ToList();
        }

        private static bool Matches(WhereClause vrpWhere, Cl_Row vrpVariables, Cl_Row vrpRow)
        {
            return vrpWhere == null || IsTrue(vrpWhere.SearchCondition, vrpVariables, vrpRow);
        }

        private static bool IsTrue(BooleanExpression vrpCondition, Cl_Row vrpVariables, Cl_Row vrpRow)
        {
            // Only AND and the comparisons below are understood; OR, NOT, IN, LIKE and IS NULL
            // throw here, though SQL Server accepts them.
            if (vrpCondition is BooleanBinaryExpression { BinaryExpressionType: BooleanBinaryExpressionType.And } vrlAnd)
                return IsTrue(vrlAnd.FirstExpression, vrpVariables, vrpRow) && IsTrue(vrlAnd.SecondExpression, vrpVariables, vrpRow);
            BooleanComparisonExpression vrlComparison = vrpCondition as BooleanComparisonExpression;
            if (vrlComparison == null)
                throw new NotSupportedException("Nieobsługiwany warunek: " + vrpCondition.GetType().Name);
            object vrlFirst = Evaluate(vrlComparison.FirstExpression, vrpVariables, vrpRow);
            object vrlSecond = Evaluate(vrlComparison.SecondExpression, vrpVariables, vrpRow);
            if (vrlFirst == null || vrlSecond == null)
                return false;
            // Strings are compared ordinally, ignoring case, rather than by the column's collation
            // as in SQL Server, so accent and sort rules can differ.
            int vrlOrder = vrlFirst is string && vrlSecond is string
                ? string.Compare((string)vrlFirst, (string)vrlSecond, StringComparison.OrdinalIgnoreCase)
                : Comparer<object>.Default.Compare(vrlFirst, vrlSecond);
            switch (vrlComparison.ComparisonType)
            {
                case BooleanComparisonType.Equals: return vrlOrder == 0;
                case BooleanComparisonType.LessThanOrEqualTo: return vrlOrder <= 0;
                case BooleanComparisonType.GreaterThan: return vrlOrder > 0;
                default: throw new NotSupportedException("Nieobsługiwane porównanie: " + vrlComparison.ComparisonType);
            }
        }

        private static object Evaluate(ScalarExpression vrpExpression, Cl_Row vrpVariables, Cl_Row vrpRow)
        {
            switch (vrpExpression)
            {
                case VariableReference vrlVariable:
                    return vrpVariables[vrlVariable.Name];
                case ColumnReferenceExpression vrlColumn:
                    return vrpRow[Column(vrlColumn, vrpRow)];
                case IntegerLiteral vrlInteger:
                    return int.Parse(vrlInteger.Value);
                case StringLiteral vrlString:
                    return vrlString.Value;
                case FunctionCall vrlCall:
                    switch (vrlCall.FunctionName.Value.ToLowerInvariant())
                    {
                        case "getdate": return DateTime.Now;
                        case "newid": return Guid.NewGuid();
                        case "datediff" when vrlCall.Parameters[0] is IdentifierLiteral vrlPart && vrlPart.Value.Equals("minute", StringComparison.OrdinalIgnoreCase):
                            object vrlStart = Evaluate(vrlCall.Parameters[1], vrpVariables, vrpRow);
                            object vrlEnd = Evaluate(vrlCall.Parameters[2], vrpVariables, vrpRow);
                            if (vrlStart == null || vrlEnd == null)
                                return null;
                            return (int)(Minute((DateTime)vrlEnd) - Minute((DateTime)vrlStart)).TotalMinutes;
                    }
                    break;
            }
            throw new NotSupportedException("Nieobsługiwane wyrażenie: " + vrpExpression.GetType().Name);
        }

        private static DateTime Minute(DateTime vrpDate)
        {
            return new DateTime(vrpDate.Year, vrpDate.Month, vrpDate.Day, vrpDate.Hour, vrpDate.Minute, 0);
        }
    }
}
