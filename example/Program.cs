using System;
using System.Data;
using GARTAREX.Library;

namespace Example
{
    /// <summary>
    /// Saves two rows with SaveData, reads them back with SelectData and SelectXML, and prints what came back.
    /// The connection string is the first argument; by default it points at the SQL Server stand-in on this machine.
    /// </summary>
    internal class Program
    {
        private static void Main(string[] args)
        {
            DatabaseProcess process = new DatabaseProcess();
            process.SystemCode = args.Length > 0 ? args[0] : "Data Source=127.0.0.1,14330;Initial Catalog=gartarex;User ID=gartarex;Password=gartarex";
            process.ConnectionOpen();
            try
            {
                string parameter = "<ParametersInfo><InsertParameters><Parameters>"
                    + "<Parameter><ParameterName>@NewTitle</ParameterName><Direction>Input</Direction><Precision>0</Precision><Scale>0</Scale><Size>50</Size><SqlDbType>NVarChar</SqlDbType></Parameter>"
                    + "<Parameter><ParameterName>@NewBody</ParameterName><Direction>Input</Direction><Precision>0</Precision><Scale>0</Scale><Size>200</Size><SqlDbType>NVarChar</SqlDbType></Parameter>"
                    + "</Parameters><Rows>"
                    + "<Row><Value>first</Value><Value>The first memo</Value></Row>"
                    + "<Row><Value>second</Value><Value>The second memo</Value></Row>"
                    + "</Rows></InsertParameters></ParametersInfo>";
                Console.WriteLine("SaveData: " + process.SaveData("memo_insert", "", "", parameter) + " rows saved");

                DataSet dataSet = new DataSet();
                process.SelectData(dataSet, "Memo", "memo_list", "<ParametersInfo/>");
                foreach (DataRow row in dataSet.Tables["Memo"].Rows)
                    Console.WriteLine("SelectData: " + row["Title"] + " - " + row["Body"]);

                Console.WriteLine("SelectXML: " + process.SelectXML("memo_list", null));
            }
            finally
            {
                process.Dispose();
            }
        }
    }
}
