/*
 * These tests run DatabaseProcess against the database named by GARTAREX_SYSTEMCODE, or else a
 * fixed local connection string. xUnit creates a new instance for each test. The constructor
 * therefore opens a fresh connection and runs item_clear before every test, and Dispose closes and
 * releases it afterwards. Parameter documents are built with the helpers Info, Section and Row.
 * Stored values are then read back mostly through item_prices as delimited text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Xunit;
using static GARTAREX.Library.Tests.Documents;

namespace GARTAREX.Library.Tests
{
    /// <summary>
    /// The database jobs, through the SQL Server stand-in (stubs/start) and tests/GARTAREX.Library.Tests/procedures.sql.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// This value must name a reachable server with the test procedures installed, or every
        /// test fails in its constructor.
        /// </summary>
        private static readonly string SystemCode = Environment.GetEnvironmentVariable("GARTAREX_SYSTEMCODE")
            ?? "Data Source=127.0.0.1,14330;Initial Catalog=gartarex;User ID=gartarex;Password=gartarex";
        /// <summary>
        /// Each entry reads as name, SQL type, size and an optional Output flag, separated by
        /// colons. The third insert parameter is the output that SaveDataOut writes back.
        /// </summary>
        private static readonly string[] InsertParameters = { "@NewName:NVarChar:50", "@NewPrice:Int:4", "@NewId:Int:4:Output" };
        /// <summary>
        /// The pattern % matches every name, so item_select returns all rows.
        /// </summary>
        private static readonly string AllItems = Info(Section("SelectParameters", new[] { "@NamePattern:VarChar:50" }, Row("%")));

        private readonly DatabaseProcess process = new DatabaseProcess();

        public DatabaseTests()
        {
            process.SystemCode = SystemCode;
            process.ConnectionOpen();
            // This runs with an empty ParametersInfo, so the procedure runs once with no
            // parameters. No test sees another test's rows.
            process.Execute("item_clear", "<ParametersInfo></ParametersInfo>");
        }

        public void Dispose()
        {
            process.ConnectionClose();
            process.Dispose();
        }

        private void Insert(params string[][] rows)
        {
            process.SaveData("item_insert", "", "", Info(Section("InsertParameters", InsertParameters, rows)));
        }

        private static Parameters Pattern(string pattern)
        {
            Parameters parameters = new Parameters();
            parameters.Add("@NamePattern", SqlDbType.VarChar, 50, pattern);
            return parameters;
        }

        /// <summary>
        /// The expected strings below show the default delimiters. With the default delimiters each
        /// column value is followed by "|\t" and each row ends in "|\n". With ',' and ';' the same
        /// rows become "apple,10,;pear,20,;".
        /// </summary>
        private string Prices()
        {
            return process.SelectDelimited("item_prices", Pattern("%"));
        }

        [Fact]
        public void SaveDataRunsInsertDeleteAndUpdateRows()
        {
            string xml = Info(
                Section("InsertParameters", InsertParameters, Row("apple", "10", "0"), Row("pear", "20", "0")),
                Section("DeleteParameters", new[] { "@OldName:NVarChar:50" }, Row("pear")),
                Section("UpdateParameters", new[] { "@OldName:NVarChar:50", "@NewPrice:Int:4" }, Row("apple", "15")));

            // The expected 4 counts the two inserted rows, one deleted row and one updated row.
            Assert.Equal(4, process.SaveData("item_insert", "item_delete", "item_update", xml));
            // Only apple remains, with the updated price 15.
            Assert.Equal("apple|\t15|\t|\n", Prices());
        }

        [Fact]
        public void SaveDataOutWritesOutputValuesIntoTheFirstRow()
        {
            Insert(Row("apple", "10", "0"));
            string xml = Info(Section("InsertParameters", InsertParameters, Row("pear", "20", "0")));

            // The second row inserted gets id 2, because apple was inserted first. The test
            // expects GetOutParamValue with index 2, the third parameter @NewId, to return that
            // id.
            Assert.Equal(1, process.SaveDataOut("item_insert", "", "", ref xml));
            Assert.Equal("2", process.GetOutParamValue(xml, ParameterTypeEnum.Insert, 2));
        }

        [Fact]
        public void ExecuteRunsOncePerRowOrOnceWithoutParameters()
        {
            string xml = Info(Section("ExecuteParameters", new[] { "@NewName:NVarChar:50", "@NewPrice:Int:4" }, Row("apple", "10"), Row("pear", "20")));

            Assert.Equal(2, process.Execute("item_add", xml));
            // Both empty forms of ParametersInfo run the procedure once without parameters. Each
            // call is expected to report 2 affected rows.
            Assert.Equal(2, process.Execute("item_raise", "<ParametersInfo></ParametersInfo>"));
            Assert.Equal(2, process.Execute("item_raise", "<ParametersInfo/>"));
            // The two item_raise calls take 10 to 12 and 20 to 22, so each call adds 1 to every
            // price.
            Assert.Equal("apple|\t12|\t|\npear|\t22|\t|\n", Prices());
        }

        [Fact]
        public void ExecuteOutWritesOutputValuesBack()
        {
            Insert(Row("apple", "10", "0"), Row("pear", "20", "0"), Row("plum", "30", "0"));
            string xml = Info(Section("ExecuteParameters", new[] { "@MinPrice:Int:4", "@ItemCount:Int:4:Output" }, Row("20", "0")));

            process.ExecuteOut("item_count", ref xml);

            // Without an index, GetOutParamValue returns the values of every parameter in order.
            // The input 20 comes back unchanged. Pear (20) and plum (30) meet the minimum of 20,
            // so the count is 2.
            Assert.Equal(new[] { "20", "2" }, process.GetOutParamValue(xml, ParameterTypeEnum.Execute));

            string label = Info(Section("ExecuteParameters", new[] { "@NewName:NVarChar:50", "@Label:NVarChar:60:Output" }, Row("R", "-")));
            process.ExecuteOut("item_label", ref label);
            // The label holds & and <, so this checks that output text survives the trip through
            // the XML document unchanged.
            Assert.Equal("R & <co>", process.GetOutParamValue(label, ParameterTypeEnum.Execute, 1));
        }

        [Fact]
        public void SelectDataFillsTheNamedTableAndReplacesNulls()
        {
            Insert(Row("apple", "10", "0"), Row("DBNULL", "DBNULL", "0"));
            DataSet dataSet = new DataSet();

            // The row of DBNULL values is stored as database nulls.
            Assert.Equal(2, process.SelectData(dataSet, "Items", "item_select", AllItems));

            DataTable items = dataSet.Tables["Items"];
            Assert.Equal("apple", items.Rows[0]["ItemName"]);
            // Null text comes back as an empty string and a null integer as 0, while the null date
            // and binary columns stay DBNull.
            Assert.Equal("", items.Rows[1]["ItemName"]);
            Assert.Equal(0, items.Rows[1]["Price"]);
            Assert.Equal(DBNull.Value, items.Rows[1]["Added"]);
            Assert.Equal(DBNull.Value, items.Rows[1]["Picture"]);
        }

        [Fact]
        public void SelectDataNamesEveryResultSet()
        {
            Insert(Row("apple", "10", "0"), Row("pear", "20", "0"));
            DataSet byString = new DataSet();
            DataSet byArray = new DataSet();

            // A name string with an empty second part still yields two tables. The second result
            // set is named RESULT1, as the next assertions expect.
            Assert.Equal(2, process.SelectData(byString, "Items|", "item_summary", "<ParametersInfo></ParametersInfo>"));
            Assert.Equal(2, process.SelectData(byArray, new[] { "Items", "Counts" }, "item_summary", "<ParametersInfo/>"));

            Assert.Equal("pear", byString.Tables["Items"].Rows[1]["ItemName"]);
            // The count is a long, because the stub sends MariaDB's 64-bit COUNT as an 8-byte
            // IntN, and SqlClient reads that as Int64.
            Assert.Equal(2L, byString.Tables["RESULT1"].Rows[0]["ItemCount"]);
            Assert.Equal(2, byArray.Tables.Count);
            Assert.Equal("pear", byArray.Tables["Items"].Rows[1]["ItemName"]);
            Assert.Equal(2L, byArray.Tables["Counts"].Rows[0]["ItemCount"]);
        }

        [Fact]
        public void SelectDataWithoutSelectParametersRunsTheProcedureOnce()
        {
            Insert(Row("apple", "10", "0"), Row("pear", "20", "0"));
            DataSet dataSet = new DataSet();

            // Both forms of empty ParametersInfo are expected to give the same result as a single
            // call with no parameters.
            Assert.Equal(2, process.SelectData(dataSet, "Items", "item_summary", "<ParametersInfo></ParametersInfo>"));
            Assert.Equal(2, process.SelectData(dataSet, "Others", "item_summary", "<ParametersInfo/>"));
            Assert.Equal("pear", dataSet.Tables["Items"].Rows[1]["ItemName"]);
        }

        [Fact]
        public void ConnectionOpensAgainAfterClose()
        {
            process.ConnectionClose();
            process.ConnectionOpen();
            Insert(Row("apple", "10", "0"));

            Assert.Equal("apple|\t10|\t|\n", Prices());
        }

        [Fact]
        public void SelectFillsADataTable()
        {
            Insert(Row("apple", "10", "0"), Row("pear", "20", "0"));
            DataTable table = new DataTable();

            // The pattern p% matches only pear, so one row comes back.
            Assert.Equal(1, process.Select(table, "item_prices", Pattern("p%")));
            Assert.Equal(20, table.Rows[0]["Price"]);
        }

        [Fact]
        public void SelectXmlAndSelectDelimitedWriteRowsAsText()
        {
            Insert(Row("apple", "10", "0"), Row("pear", "20", "0"));
            // Both delimiter settings stay on the shared process, so Prices below uses ',' and
            // ';'.
            process.ColDelimited = new[] { ',' };
            process.RowDelimited = new[] { ';' };

            Assert.Equal("<Rows><Row><ItemName>apple</ItemName><Price>10</Price></Row><Row><ItemName>pear</ItemName><Price>20</Price></Row></Rows>",
                process.SelectXML("item_prices", Pattern("%")));
            Assert.Equal("apple,10,;pear,20,;", Prices());
        }

        [Fact]
        public void SelectReaderReturnsAnOpenReader()
        {
            Insert(Row("apple", "10", "0"));

            using (SqlDataReader reader = process.SelectReader("item_prices", Pattern("%")))
            {
                Assert.True(reader.Read());
                Assert.Equal("apple", reader["ItemName"]);
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void FindCodeReadsCodeParameters()
        {
            string xml = Info(Section("CodeParameters", new[] { "@CodePrefix:VarChar:10" }, Row("A")));

            Assert.Equal("<CodeFind><Row><Code>A01</Code><CodeName>Apple</CodeName></Row><Row><Code>A02</Code><CodeName>Apricot</CodeName></Row></CodeFind>",
                process.FindCode("code_find", xml));
        }

        [Fact]
        public void SetParametersHandlerChangesValuesAndBase64IsDecoded()
        {
            // The handler runs with the parameters already built and changes only the insert
            // parameters. The stored name therefore becomes "changed" instead of "apple".
            process.SetParameters += (command, e) =>
            {
                if (e.ParameterType == ParameterTypeEnum.Insert)
                    e.Parameters["@NewName"].Value = "changed";
            };
            // A VarBinary value is given as Base64 text. The stored picture must come back as the
            // three original bytes.
            string xml = Info(Section("InsertParameters", new[] { "@NewName:NVarChar:50", "@NewPicture:VarBinary:100" }, Row("apple", Convert.ToBase64String(new byte[] { 1, 2, 3 }))));

            process.SaveData("item_picture", "", "", xml);

            DataTable table = new DataTable();
            process.Select(table, "item_select", Pattern("%"));
            Assert.Equal("changed", table.Rows[0]["ItemName"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, table.Rows[0]["Picture"]);
        }

        [Fact]
        public void EmptySystemCodeAndProcedureErrorsThrow()
        {
            DatabaseProcess unset = new DatabaseProcess();
            unset.SystemCode = " ";
            // A connection string that is only blank makes ConnectionOpen throw. The inner
            // exception carries the library's fixed message, which the test checks by substring.
            Exception open = Assert.Throws<Exception>(() => unset.ConnectionOpen());
            Assert.Contains("지정하신 연결 문자열이 존재하지 않읍니다", open.InnerException.Message);

            Exception failed = Assert.Throws<Exception>(() => process.Execute("item_fail", "<ParametersInfo></ParametersInfo>"));
            // A failing procedure is wrapped in two layers of Exception. The SqlException two
            // levels down keeps the procedure's own message and the error number 50000, which the
            // test reads from HelpLink.
            SqlException error = Assert.IsType<SqlException>(failed.InnerException.InnerException);
            Assert.Equal("no such item", error.Errors[0].Message);
            Assert.Equal("50000", error.HelpLink);
        }
    }
}
