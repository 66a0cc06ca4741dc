/*
 * Tests how DatabaseProcess reads and edits parameter documents built with the Documents helpers.
 * The documents are read into ParametersCollection rows, with sections chosen by
 * ParameterTypeEnum. Single values are read and written, output values are collected, and DBNull
 * is replaced in a DataTable. Each test builds its XML fresh from Items() or from Info and
 * Section.
 */
using System;
using System.Data;
using Xunit;
using static GARTAREX.Library.Tests.Documents;

namespace GARTAREX.Library.Tests
{
    public class DocumentTests
    {
        /// <summary>
        /// Row values line up with these parameters by position. The third parameter carries an
        /// Output direction as its fourth part.
        /// </summary>
        private static readonly string[] ItemParameters = { "@ItemName:NVarChar:50", "@Price:Int:4", "@Total:Int:4:Output" };

        private readonly DatabaseProcess process = new DatabaseProcess();

        private static string Items()
        {
            // Two rows, where the second row's price is the literal marker "DBNULL".
            return Info(Section("InsertParameters", ItemParameters, Row("first", "10", "0"), Row("second", "DBNULL", "0")));
        }

        [Fact]
        public void ReadsEveryRowAndMarksDbNull()
        {
            // Insert selects the InsertParameters section and yields one collection per Row
            // element.
            ParametersCollection rows = process.XMLtoParametersCollection(Items(), ParameterTypeEnum.Insert);

            Assert.Equal(2, rows.Count);
            // Indexing is by row first, then by parameter position.
            Assert.Equal("@Price", rows[0][1].ParameterName);
            Assert.Equal(SqlDbType.Int, rows[0][1].SqlDbType);
            Assert.Equal(ParameterDirection.Output, rows[0][2].Direction);
            // The value stays the text "10" even though the parameter is typed Int.
            Assert.Equal("10", rows[0][1].Value);
            Assert.Equal("second", rows[1][0].Value);
            // The "DBNULL" marker text is read as DBNull.Value, not as a string.
            Assert.Equal(DBNull.Value, rows[1][1].Value);
        }

        [Fact]
        public void ReadsCodeParametersWithTheCodeType()
        {
            string xml = Info(Section("CodeParameters", new[] { "@Code:VarChar:10" }, Row("A01")));

            ParametersCollection rows = process.XMLtoParametersCollection(xml, ParameterTypeEnum.Code);

            // Parameters within a row can also be looked up by name.
            Assert.Equal("A01", rows[0]["@Code"].Value);
        }

        [Fact]
        public void LeavesOutSectionsThatWereNotAskedFor()
        {
            string xml = Info(Section("ExecuteParameters", new[] { "@Code:VarChar:10" }, Row("A01")), Section("InsertParameters", ItemParameters, Row("first", "10", "0")));

            // The document holds Execute and Insert sections, but only Execute is requested.
            ParametersCollectionAssembly assembly = process.XMLtoParametersCollectionAssembly(xml, ParameterTypeEnum.Execute);

            Assert.Equal("A01", assembly[ParameterTypeEnum.Execute][0][0].Value);
            // A section that was not requested leaves a null slot.
            Assert.Null(assembly[ParameterTypeEnum.Insert]);
            // When no matching section exists, the whole assembly is null.
            Assert.Null(process.XMLtoParametersCollectionAssembly("<ParametersInfo/>", ParameterTypeEnum.Execute));
        }

        [Fact]
        public void GetsValuesFromOneRowOrSeveral()
        {
            string oneRow = Info(Section("UpdateParameters", ItemParameters, Row("first", "10", "0")));

            // With one row the result equals a plain string. With two rows, as on the next line,
            // it equals a string array with one entry per row.
            Assert.Equal("10", process.GetXmlParamValue("@Price", ParameterTypeEnum.Update, oneRow));
            Assert.Equal(new[] { "first", "second" }, process.GetXmlParamValue("@ItemName", ParameterTypeEnum.Insert, Items()));
            // Assert.Throws needs exactly System.Exception, so an unknown name must raise that
            // base type.
            Assert.Throws<Exception>(() => process.GetXmlParamValue("@Missing", ParameterTypeEnum.Insert, Items()));
        }

        [Fact]
        public void SetsAValueInEveryRow()
        {
            // The edit comes back as a new document string, so Items() can be called again
            // unchanged.
            string changed = process.SetXmlPramValue("@Price", ParameterTypeEnum.Insert, Items(), "99");

            Assert.Equal(new[] { "99", "99" }, process.GetXmlParamValue("@Price", ParameterTypeEnum.Insert, changed));
            // Only the named parameter changes and the other columns keep their values.
            Assert.Equal(new[] { "first", "second" }, process.GetXmlParamValue("@ItemName", ParameterTypeEnum.Insert, changed));
            Assert.Throws<Exception>(() => process.SetXmlPramValue("@Missing", ParameterTypeEnum.Insert, Items(), "1"));
        }

        [Fact]
        public void GetsOutputValuesByRowOrByIndex()
        {
            // With no index, every value of every row is returned flattened row by row. This
            // includes inputs and the raw "DBNULL" text.
            Assert.Equal(new[] { "first", "10", "0", "second", "DBNULL", "0" }, process.GetOutParamValue(Items(), ParameterTypeEnum.Insert));
            // Index 1 picks the second value, "10".
            Assert.Equal("10", process.GetOutParamValue(Items(), ParameterTypeEnum.Insert, 1));
        }

        [Fact]
        public void ReplacesDbNullByColumnType()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Number", typeof(int));
            table.Columns.Add("Text", typeof(string));
            table.Columns.Add("When", typeof(DateTime));
            table.Columns.Add("Flag", typeof(bool));
            table.Columns.Add("Key", typeof(Guid));
            // A newly added row is in the Added state. The check at the end shows that the
            // replacement also accepts changes.
            table.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);

            process.RemoveDBNullFromDataTable(table);

            // Int columns get 0 and string columns get "". DateTime, bool and Guid columns stay
            // DBNull.
            Assert.Equal(0, table.Rows[0]["Number"]);
            Assert.Equal("", table.Rows[0]["Text"]);
            Assert.Equal(DBNull.Value, table.Rows[0]["When"]);
            Assert.Equal(DBNull.Value, table.Rows[0]["Flag"]);
            Assert.Equal(DBNull.Value, table.Rows[0]["Key"]);
            Assert.Equal(DataRowState.Unchanged, table.Rows[0].RowState);
        }
    }
}
