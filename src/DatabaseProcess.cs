/*
 * Runs SQL Server stored procedures over one SqlConnection whose connection string is SystemCode,
 * taking parameters as an XML string and returning row counts, filled DataTables or DataSets, XML
 * text, delimited text or an open reader. XMLtoParametersCollectionAssembly reads that XML
 * forward-only into one ParametersCollection per section (SelectParameters, InsertParameters and
 * so on), holding one Parameters set per Row. ExecuteParam, Select and SelectByDataReader build a
 * SqlCommand on _Connection, pass each set through RaiseSetParametersEvent so SetParameters
 * subscribers can adjust values, and then run it. Only ConnectionOpen creates _Connection, so it
 * must be called before any command. SaveDataOut and ExecuteOut share doc and bContainOutParam
 * with ExecuteParam so that output parameter values are written back into the caller's XML.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Text;
using System.Data.SqlClient;
using System.EnterpriseServices;

namespace GARTAREX.Library
{
	[Transaction(TransactionOption.Supported)]
	public class DatabaseProcess
	{
		#region Properties

		private const string ME = "@GARTAREX.Library.DatabaseProcess]";
		private const string DATABASE_SERVER_ADDRESS = "203.0.113.10";
		/// <summary>
		/// Seconds copied into CommandTimeout of every command built here; 7200 seconds is two
		/// hours.
		/// </summary>
		private int _CommandTimeOut = 7200;
		/// <summary>
		/// Used as the connection string by CreateConnection, which reads its Length, so it must be
		/// set to a non-empty value before ConnectionOpen.
		/// </summary>
		private string _SystemCode;
		/// <summary>
		/// Appended whole after every field by DataReadertoDelimited, so each field is followed by
		/// '|' and then a tab.
		/// </summary>
		private char[] _ColDelimited = {'|', '\t'};
		/// <summary>
		/// Appended whole after every row by DataReadertoDelimited, so each row ends with '|' and
		/// then a newline.
		/// </summary>
		private char[] _RowDelimited = {'|', '\n'};
		/// <summary>
		/// Created lazily by ConnectionOpen; ConnectionClose closes, disposes and nulls it, but
		/// only when it is open.
		/// </summary>
		private SqlConnection _Connection;
		/// <summary>
		/// True only for the duration of SaveDataOut or ExecuteOut; it tells ExecuteParam to copy
		/// non-input parameter values into doc after each execution.
		/// </summary>
		private bool bContainOutParam = false;
		/// <summary>
		/// Parsed copy of the caller's XML, live only during SaveDataOut or ExecuteOut. It is
		/// instance state, so overlapping calls on one instance would share it.
		/// </summary>
		private XmlDocument doc;

		#endregion

		#region Public Method

		/// <summary>
		/// Closes the connection and suppresses finalization, so the finalizer does not run
		/// ConnectionClose a second time.
		/// </summary>
		public void Dispose()
		{
			this.Disposing();
			System.GC.SuppressFinalize(this);
		}

        /// <summary>
        /// Chooses the text format SelectByDataReader produces from an open reader.
        /// </summary>
        private enum ReturnDataTypeEnum 
        {
            Delimited,
            XML,
        }

		/// <summary>
		/// Only closes the connection; ConnectionClose acts only when the connection is open, so a
		/// repeated call does nothing.
		/// </summary>
		public void Disposing()
		{
			this.ConnectionClose();
		}

		/// <summary>
		/// Closes the connection if the object is collected while it is still open and Dispose was
		/// not called.
		/// </summary>
		~DatabaseProcess()
		{
			this.Disposing();
		}

		/// <summary>
		/// The setter trims surrounding whitespace, so assigning null fails in Trim with a
		/// NullReferenceException.
		/// </summary>
		public string SystemCode
		{
			get
			{
				return this._SystemCode;
			}
			set
			{
				this._SystemCode = value.Trim();
			}
		}

		/// <summary>
		/// The getter returns the stored array itself, so changing its elements changes the
		/// separators used by later DataReadertoDelimited calls.
		/// </summary>
		public char[] ColDelimited
		{
			get
			{
				return this._ColDelimited;
			}
			set
			{
				this._ColDelimited = value;
			}
		}

		public char[] RowDelimited
		{
			get
			{
				return this._RowDelimited;
			}
			set
			{
				this._RowDelimited = value;
			}
		}

		/// <summary>
		/// Read when each command is created; SqlCommand rejects a negative timeout with
		/// ArgumentException and treats 0 as no limit.
		/// </summary>
		public int DBCommandTimeOut
		{
			get
			{
				return this._CommandTimeOut;
			}
			set
			{
				this._CommandTimeOut = value;
			}
		}

		#endregion		

		#region SaveData Form Strucute

		//=============================================================================================
		// Save Method
		// Write DATE  : 2002-01-30
		// Description : 저장용 메소드
		//=============================================================================================
		//*************************************************************************************
		// @DESC : SaveData 메서드
		//-------------------------------------------------------------------------------------
		// @param  string insertSP
		// @param  string deleteSP
		// @param  string updateSP
		// @param  string parameter
		// @RETURN int
		//*************************************************************************************
		public int SaveData(string insertSP, string deleteSP, string updateSP, string parameter)
		{
			// Sum of ExecuteNonQuery results over every executed row. A procedure running with SET
			// NOCOUNT ON reports -1 per row, which is added as well.
			int returnValue = 0;

			try
			{	
				// Sections run in a fixed order: Insert, then Delete, then Update, one command per
				// Row. The first failure stops the remaining rows, and the partial count never
				// reaches the caller.
				ParametersCollectionAssembly parameters = this.XMLtoParametersCollectionAssembly(parameter, ParameterTypeEnum.Select|ParameterTypeEnum.Insert|ParameterTypeEnum.Delete|ParameterTypeEnum.Update);
				// 1. Insert
				if(parameters[ParameterTypeEnum.Insert]!=null)
				{
					foreach(Parameters _InsertParameters in parameters[ParameterTypeEnum.Insert])
						returnValue += this.ExecuteParam(insertSP, _InsertParameters, ParameterTypeEnum.Insert);

				}
				// 2. Delete
				if(parameters[ParameterTypeEnum.Delete]!=null)
				{
					foreach(Parameters _DeleteParameters in parameters[ParameterTypeEnum.Delete])
						returnValue += this.ExecuteParam(deleteSP, _DeleteParameters, ParameterTypeEnum.Delete);

				}
				// 3. Update
				if(parameters[ParameterTypeEnum.Update]!=null)
				{
					foreach(Parameters _UpdateParameters in parameters[ParameterTypeEnum.Update])
						returnValue += this.ExecuteParam(updateSP, _UpdateParameters, ParameterTypeEnum.Update);

				}
			}
			catch(SqlException e)
			{
				throw(e);
			}
			catch(Exception e)
			{
				// Any non-SqlException is wrapped with a message and the ME tag, keeping the
				// original as InnerException.
				throw(new Exception("자료 저장간 오류가 발생했습니다.[SaveData" + ME,e)); // 저장간 오류가 발생했습니다...
			}

			return returnValue;
		}

		public int SaveDataOut(string insertSP, string deleteSP, string updateSP, ref string parameter)
		{
			try
			{	
				// doc must be loaded and the flag set before any ExecuteParam call, because
				// ExecuteParam writes output values straight into doc.
				this.doc = new XmlDocument();
				this.doc.LoadXml(parameter);
				this.bContainOutParam = true;

				int returnValue = 0;
				ParametersCollectionAssembly parameters = this.XMLtoParametersCollectionAssembly(parameter, ParameterTypeEnum.Select|ParameterTypeEnum.Insert|ParameterTypeEnum.Delete|ParameterTypeEnum.Update);
				// 1. Insert
				if(parameters[ParameterTypeEnum.Insert] != null)
				{
					foreach(Parameters _InsertParameters in parameters[ParameterTypeEnum.Insert])
					{
						returnValue += this.ExecuteParam(insertSP, _InsertParameters, ParameterTypeEnum.Insert);
					}
				}

				// 2. Delete
				if(parameters[ParameterTypeEnum.Delete] != null)
				{					
					foreach(Parameters _DeleteParameters in parameters[ParameterTypeEnum.Delete])
					{
						returnValue += this.ExecuteParam(deleteSP, _DeleteParameters, ParameterTypeEnum.Delete);
					}
				}
				// 3. Update

				if(parameters[ParameterTypeEnum.Update] != null)
				{					
					foreach(Parameters _UpdateParameters in parameters[ParameterTypeEnum.Update])
					{
						returnValue += this.ExecuteParam(updateSP, _UpdateParameters, ParameterTypeEnum.Update);
					}
				}


				// The caller's string is replaced only on success; on an exception the ref
				// argument keeps its original text.
				parameter = this.doc.InnerXml;

				return returnValue;
			}
			catch(SqlException e)
			{
				throw(e);
			}
			catch(Exception e)
			{
				throw(new Exception("자료 저장간 오류가 발생했습니다.[SaveData" + ME,e)); // 저장간 오류가 발생했습니다...
			}
			finally
			{
				// Runs on failure too, so a later SaveData or Execute call on the same instance
				// does not write into a stale document.
				this.bContainOutParam = false;
				if(doc != null)
					doc = null;
			}
		}

		#endregion

		// 파라미터 출력값 설정으로 parameter Xml 다시 만들기
		#region GetXmlParamValue()
		// parameter string => pParam 중 하나만!!
		private string getParameterTypeToString(ParameterTypeEnum pParamType)
		{
			// Maps a single section value to its element name. Combined flags and Code match none
			// of the branches and throw.
			if(pParamType == ParameterTypeEnum.Select)
				return "SelectParameters";
			else if(pParamType == ParameterTypeEnum.Insert)
				return "InsertParameters";
			else if(pParamType == ParameterTypeEnum.Delete)
				return "DeleteParameters";
			else if(pParamType == ParameterTypeEnum.Update)
				return "UpdateParameters";
			else if(pParamType == ParameterTypeEnum.Execute)
				return "ExecuteParameters";
			else
				throw( new Exception("해당하는 Parameter 값을 발견할 수 없습니다!") );
			
		}

		/// <summary>
		/// Returns the value of the named parameter from a section: a string when the section has
		/// exactly one Row, otherwise a string[] with one entry per Row. Callers must check which
		/// type they received.
		/// </summary>
		public object GetXmlParamValue(string pParamName, ParameterTypeEnum pParamType, string pParameterString)
		{
			XmlDocument xDoc = new XmlDocument();
			XmlDocument xPDoc = new XmlDocument();

			int paramCount;
			int paramNameIndex = -1;
			
			try
			{
				xDoc.LoadXml(pParameterString);
				
				// The section's Parameters element is copied into its own document, so the
				// "//ParameterName" queries below see only this section. A missing section makes
				// Item(0) null and ends in the wrapped exception.
				xPDoc.LoadXml(xDoc.SelectNodes("//" + getParameterTypeToString(pParamType) + "//Parameters").Item(0).OuterXml);
				
				paramCount = xPDoc.SelectNodes("//ParameterName").Count;

				// Linear search with exact, case-sensitive comparison; the first matching name
				// wins, and its position is the index used to pick Values.
				for(int i = 0; i <= paramCount-1; i++)
				{
					if(xPDoc.SelectNodes("//ParameterName").Item(i).InnerText == pParamName)
					{
						paramNameIndex = i;
						break;
					}
				}

				if(paramNameIndex == -1) throw( new Exception( pParamName + "에 해당하는 Value 값을 발견할 수 없습니다!" ) );

				xPDoc.LoadXml(xDoc.SelectNodes("//" + getParameterTypeToString(pParamType) + "//Rows").Item(0).OuterXml);

				// The Rows element is likewise isolated, so "//Row" counts only this section's
				// rows.
				if(xPDoc.SelectNodes("//Row").Count == 1)
				{
					return xPDoc.SelectNodes("//Row//Value").Item(paramNameIndex).InnerText;
				}
				else
				{
					// Assumes every Row holds exactly paramCount Values in parameter order. With 3
					// parameters and 2 rows there are 6 Values, so rowsCount is 6/3-1 = 1 and the
					// array has 2 entries; row 1 of a parameter at index 2 is Value item 1*3+2 =
					// 5. With no Row the count is 0, giving rowsCount -1 and an empty array.
					int rowsCount = xPDoc.SelectNodes("//Value").Count / paramCount - 1;
					string[] result = new string[rowsCount + 1];

					for(int j = 0; j <= rowsCount; j++)
					{
						result[j] = xPDoc.SelectNodes("//Value").Item(j * paramCount + paramNameIndex).InnerText;						
					}
					return result;
				}
			}
			catch(Exception e)
			{
				throw(new Exception("[GetValue@GARTAREX.Library.DatabaseProcess]", e));
			}
			finally
			{
				if(xDoc != null) xDoc = null;
				if(xPDoc != null) xPDoc = null;
			}
		}

		
		// 파라미터 출력값 설정으로 parameter Xml 다시 만들기 
		public string SetXmlPramValue(string pParamName, ParameterTypeEnum pParamType, string pParameterString, string pParamSetString)
		{
			// Writes the same text into the named parameter's Value in every Row of the section,
			// then returns the whole document as XML. The name lookup is the same as in
			// GetXmlParamValue.
			XmlDocument xDoc = new XmlDocument();
			XmlDocument xPDoc = new XmlDocument();

			int paramCount;
			int paramNameIndex = -1;
			
			try
			{
				xDoc.LoadXml(pParameterString);
				
				xPDoc.LoadXml(xDoc.SelectNodes("//" + getParameterTypeToString(pParamType) + "//Parameters").Item(0).OuterXml);
				
				paramCount = xPDoc.SelectNodes("//ParameterName").Count;

				for(int i = 0; i <= paramCount-1; i++)
				{
					if(xPDoc.SelectNodes("//ParameterName").Item(i).InnerText == pParamName)
					{
						paramNameIndex = i;
						break;
					}
				}

				if(paramNameIndex == -1) throw( new Exception( pParamName + "에 해당하는 Value 값을 발견할 수 없습니다!" ) );

				xPDoc.LoadXml(xDoc.SelectNodes("//" + getParameterTypeToString(pParamType) + "//Rows").Item(0).OuterXml);

				// Queries run on xDoc rather than the isolated copy, because only xDoc is
				// serialized back to the caller.
				if(xDoc.SelectNodes("//" + getParameterTypeToString(pParamType) + "//Rows//Row").Count == 1)
				{
					xDoc.SelectNodes("//" + getParameterTypeToString(pParamType) + "//Rows//Row//Value").Item(paramNameIndex).InnerText = pParamSetString;
					return xDoc.OuterXml;
				}
				else
				{
					// Same row-major indexing as GetXmlParamValue: with 2 parameters and 3 rows, a
					// parameter at index 1 is set at Values 1, 3 and 5. With no Row the loop is
					// skipped and the XML comes back unchanged.
					int rowsCount = xDoc.SelectNodes("//" + getParameterTypeToString(pParamType) + "//Rows//Value").Count / paramCount - 1;
					
					for(int j = 0; j <= rowsCount; j++)
						xDoc.SelectNodes("//" + getParameterTypeToString(pParamType) + "//Rows//Value").Item(j * paramCount + paramNameIndex).InnerText = pParamSetString;
					return xDoc.OuterXml;
				}
			}
			catch(Exception e)
			{
				throw(new Exception("[GetValue@GARTAREX.Library.DatabaseProcess]", e));
			}
			finally
			{
				if(xDoc != null) xDoc = null;
				if(xPDoc != null) xPDoc = null;
			}
		}
		#endregion

		/// <summary>
		/// Runs the procedure once per Row of the ExecuteParameters section and sums the
		/// ExecuteNonQuery counts.
		/// </summary>
		public int Execute(string ExecuteSP, string parameter)
		{
			int returnValue = 0;
			
			try
			{	
				ParametersCollectionAssembly parameters = this.XMLtoParametersCollectionAssembly(parameter, ParameterTypeEnum.Execute); 

				// A null parse result or a missing Execute section leads to one run with no
				// parameters. A section present with no Row gives an empty collection, so the
				// procedure is not run and 0 is returned.
				if(parameters!=null && parameters[ParameterTypeEnum.Execute]!=null)
				{
					foreach(Parameters _ExecuteParameters in parameters[ParameterTypeEnum.Execute])
						returnValue += this.ExecuteParam(ExecuteSP, _ExecuteParameters, ParameterTypeEnum.Execute);

				}
				else
				{
					returnValue += this.ExecuteParam(ExecuteSP, null, ParameterTypeEnum.Execute);
				}

			}
			catch(SqlException e)
			{
				throw(e);
			}
			catch(Exception e)
			{
				throw(new Exception("Error occurred while excuting .[Execute" + ME, e));
			}
			return returnValue;
		}

		/// <summary>
		/// EXECUTE메서드
		/// </summary>
		/// <param name="storedProcedure">EXECUTE 스트드 프로시저의 이름</param>
		/// <param name="parameters">EXECUTE메서드 실행에 필요한 질의문</param>
		/// <returns>영향을 받은 행 수</returns>
		private int ExecuteParam(string storedProcedure, Parameters parameters, ParameterTypeEnum paramType)
		{
			// The command is created outside the try so the outer finally can always dispose it.
			SqlCommand command = new SqlCommand(storedProcedure, this._Connection);
			command.CommandTimeout = this.DBCommandTimeOut;
			try
			{
				command.CommandType = CommandType.StoredProcedure;
				
 	
				// With null parameters the procedure runs with no arguments.
				if(parameters != null)
				{	
					// Only these four types add parameters; for any other paramType the command
					// runs with none.
					if(paramType == ParameterTypeEnum.Insert)
						RaiseSetParametersEvent(command, parameters, ParameterTypeEnum.Insert);

					if(paramType == ParameterTypeEnum.Update)
						RaiseSetParametersEvent(command, parameters, ParameterTypeEnum.Update);

					if(paramType == ParameterTypeEnum.Delete)
						RaiseSetParametersEvent(command, parameters, ParameterTypeEnum.Delete);

					if(paramType == ParameterTypeEnum.Execute)
						RaiseSetParametersEvent(command, parameters, ParameterTypeEnum.Execute);
				}

				try
				{
					int nResult = 0;
					string nodeName = "";
					// The result is the affected-row count reported by SQL Server for this one
					// execution.
					nResult = command.ExecuteNonQuery();

					// Output values are copied only after ExecuteNonQuery, because SQL Server
					// fills output and return parameters when the command completes.
					if(this.bContainOutParam)
					{
						switch(paramType)
						{
							case ParameterTypeEnum.Insert :
								nodeName = "ParametersInfo/InsertParameters/Rows/Row";
								break;
							case ParameterTypeEnum.Delete :
								nodeName = "ParametersInfo/DeleteParameters/Rows/Row";
								break;
							case ParameterTypeEnum.Update :
								nodeName = "ParametersInfo/UpdateParameters/Rows/Row";
								break;
							case ParameterTypeEnum.Execute :
								nodeName ="ParametersInfo/ExecuteParameters/Rows/Row";
								break;
							case ParameterTypeEnum.Custom :
								nodeName ="ParametersInfo/CustomParameters/Rows/Row";
								break;
						}

						// Relies on position i in command.Parameters matching the i-th child of
						// the Row element. SelectSingleNode always returns the first Row of the
						// section, so outputs from every executed row are written into that first
						// Row.
						for(int i = 0; i < command.Parameters.Count; i++)
						{
							if(command.Parameters[i].Direction != ParameterDirection.Input)
							{
								this.doc.SelectSingleNode(nodeName).ChildNodes.Item(i).InnerText = command.Parameters[i].Value.ToString();
							}
						}
					}
					return nResult;
				}
				finally
				{
					// Runs after the output copy. SqlParameterCollection refuses a SqlParameter
					// that still belongs to another collection, so clearing frees the added
					// objects for reuse by a later command.
					command.Parameters.Clear();
				}
			}
			catch(SqlException e)
			{
				// SqlExceptions are wrapped too, so callers receive a plain Exception whose
				// InnerException is the SqlException carrying HelpLink "50000".
				e.HelpLink = "50000";
				throw(new Exception(@"ExecuteParam메소드 실행중 오류가 발생했읍니다.[Select" + ME ,e));
			}
			catch(Exception e)
			{
				throw(new Exception(@"ExecuteParam메소드 실행중 오류가 발생했읍니다.[ExecuteParam" + ME ,e));
			}
			finally
			{
				command.Dispose();
			}
		} 

		/// <summary>
		/// ExecuteOut메소드
		/// </summary>
		/// <param name="ExecuteSP">ExecuteOut 스트드 프로시저의 이름</param>
		/// <param name="parameter">ExecuteOut메서드 실행에 필요한 parameter</param>
		/// <returns>영향을 받은 행 수</returns>
		public int ExecuteOut(string ExecuteSP, ref string parameter)
		{
			// Same flow as Execute, but with doc and bContainOutParam set so output values are
			// written back into the caller's XML.
			int returnValue = 0;

			try
			{	
				this.doc = new XmlDocument();
				this.doc.LoadXml(parameter);
				this.bContainOutParam = true;
				
				ParametersCollectionAssembly parameters = this.XMLtoParametersCollectionAssembly(parameter, ParameterTypeEnum.Execute);

				if(parameters!=null && parameters[ParameterTypeEnum.Execute]!=null)
				{
					foreach(Parameters _ExecuteParameters in parameters[ParameterTypeEnum.Execute])
						returnValue += this.ExecuteParam(ExecuteSP, _ExecuteParameters, ParameterTypeEnum.Execute);

				}
				else
				{
					returnValue += this.ExecuteParam(ExecuteSP, null, ParameterTypeEnum.Execute);
				}

				// Returned only on success; the finally block below clears the shared state on
				// every path.
				parameter = this.doc.InnerXml;
				
				return returnValue;
			}
			catch(SqlException e)
			{
				throw(e);
			}
			catch(Exception e)
			{
				throw(new Exception("Error occurred while excuting.[Execute" + ME, e));
			}
			finally
			{
				this.bContainOutParam = false;				
				if(doc != null) doc = null;
			}
		}

		#region SelectData Form Struacture

		//=============================================================================================
		// SelectData Method
		// Write DATE  : 2002-01-30
		// Description : 검색용 메소드
		//=============================================================================================
		//*************************************************************************************
		// @DESC : SelectData 메서드
		//-------------------------------------------------------------------------------------
		// @param  DataSet dataSet
		// @param  string tableName
		// @param  string selectSP
		// @param  string parameter
		// @RETURN int
		//*************************************************************************************
		public int SelectData(DataSet dataSet, string tableName, string selectSP, string parameter)
		{
			// A tableName containing '|' means the procedure returns several result sets, one per
			// name; without '|' a single table is filled.
			try
			{	// 저장 프로시저가 여러개의 결과셋을 반환할 때.....
				// For example "Head|Line" splits into two names, and the DataSet itself is filled,
				// so the adapter names the tables "Table", "Table1" and so on.
				string[] tableNames = tableName.Split('|');
				if(tableNames.Length > 1) 
				{
					ParametersCollectionAssembly parameters = this.XMLtoParametersCollectionAssembly(parameter, ParameterTypeEnum.Select); 
					int returnValue = 0;
					if(parameters!=null && parameters[ParameterTypeEnum.Select]!=null)
					{
						// Only the first Row's parameter set is used; further Rows in
						// SelectParameters are ignored.
						Parameters _SelectParameters = parameters[ParameterTypeEnum.Select][0]; 
						returnValue += this.Select(dataSet, selectSP, _SelectParameters);
					}
					else
						returnValue += this.Select(dataSet, selectSP, null);
					// Blank names get "RESULT" plus their position, so "A||C" names the second
					// table RESULT1.
					for(int i=0;i<tableNames.Length;i++)
					{
						if(tableNames[i].Trim() == "" || tableNames[i] == null)
							tableNames[i] = "RESULT" + i.ToString();
						// Tables are addressed by position from 0, so this assumes the DataSet
						// held no tables before the fill. Having more names than result tables
						// throws and is wrapped.
						if(dataSet.Tables[i] != null)
							dataSet.Tables[i].TableName = tableNames[i];
						RemoveDBNullFromDataTable(dataSet.Tables[i]);
					}

					return returnValue;
				}

				DataTable sourceTable;

				// An empty name creates a table named after the procedure. An existing table of
				// that name is reused, and Fill adds its rows to the rows already there.
				if(tableName == "" || tableName == null)
					sourceTable = dataSet.Tables.Add(selectSP);
				else if(dataSet.Tables.Contains(tableName))
					sourceTable = dataSet.Tables[tableName];
				else
					sourceTable = dataSet.Tables.Add(tableName);
			

				ParametersCollectionAssembly _Parameters = this.XMLtoParametersCollectionAssembly(parameter, ParameterTypeEnum.Select); 
				int _ReturnValue = 0;
				if(_Parameters!=null && _Parameters[ParameterTypeEnum.Select]!=null)
				{
					Parameters _SelectParameters = _Parameters[ParameterTypeEnum.Select][0]; 
					_ReturnValue += this.Select(sourceTable, selectSP, _SelectParameters);
				}
				else
					_ReturnValue += this.Select(sourceTable, selectSP, null);

				// DBNull removal is applied here and in the multi-table branch, but not in the
				// string[] overload below.
				RemoveDBNullFromDataTable(sourceTable);

				return _ReturnValue;
			}
			catch(SqlException e)
			{
				throw(e);
			}
			catch(Exception e)
			{
				throw(new Exception("자료 조회간 오류가 발생했습니다.[SelectData" + ME,e));
			}
		}

		//=============================================================================================
		// @DESC SelectData Method
		//---------------------------------------------------------------------------------------------
		// @param  DataSet dataSet
		// @param  string[] tableNames
		// @param  string selectSP
		// @param  string parameter
		// @RETURN int
		//=============================================================================================
		public int SelectData(DataSet dataSet, string[] tableNames, string selectSP, string parameter)
		{
			// Each named table is renamed to the adapter's default name for its position, so Fill
			// loads result set i into the caller's table and keeps its schema. A table named
			// "Table" that is not in the list would clash with these renames.
			try
			{
				int i;
				for(i=0;i<tableNames.Length;i++)
				{
					if(!dataSet.Tables.Contains(tableNames[i]))
						dataSet.Tables.Add(tableNames[i]);
					// The fill puts result set i into the table named "Table", "Table1", ..., so the named
					// table carries that name during the fill.
					dataSet.Tables[tableNames[i]].TableName = "Table" + (i == 0 ? "" : i.ToString());
				}

				ParametersCollectionAssembly _Parameters = this.XMLtoParametersCollectionAssembly(parameter, ParameterTypeEnum.Select); 
				int _ReturnValue = 0;
				if(_Parameters!=null && _Parameters[ParameterTypeEnum.Select]!=null)
				{
					Parameters _SelectParameters = _Parameters[ParameterTypeEnum.Select][0]; 
					_ReturnValue += this.Select(dataSet, selectSP, _SelectParameters);
				}
				else
					_ReturnValue += this.Select(dataSet, selectSP, null);

				// Names are restored by position. For {"Head","Line"}, Head is "Table" and Line is
				// "Table1" during the fill. Extra result sets keep names such as "Table2".
				for(i=0;i<tableNames.Length;i++)
					dataSet.Tables["Table" + (i == 0 ? "" : i.ToString())].TableName = tableNames[i];

				return _ReturnValue;
			}
			catch(SqlException e)
			{
				throw(e);
			}
			catch(Exception e)
			{
				throw(new Exception("자료 조회간 오류가 발생했습니다.[SelectData" + ME,e));
			}	
		}
		#endregion

		/// <summary>
		/// Replaces DBNull in place: numeric columns get 0, the listed types stay DBNull, and every
		/// other type gets "". The table is returned for chaining.
		/// </summary>
		public DataTable RemoveDBNullFromDataTable(DataTable table)
		{
			try
			{
				foreach(DataRow row in table.Rows)
				{
					for (int i=0; i< row.ItemArray.Length; i++) 
					{
						if(row[i] == DBNull.Value) 
						{
							// DateTime, Boolean, Guid and binary columns keep DBNull, because neither 0 nor ""
							// can be stored in them.
							if(table.Columns[i].DataType.FullName == "System.DateTime" || table.Columns[i].DataType.FullName == "System.Boolean" || table.Columns[i].DataType.FullName == "System.Guid" || table.Columns[i].DataType.FullName == "System.Byte" || table.Columns[i].DataType.FullName == "System.Byte[]")
							{
							}
							else if(table.Columns[i].DataType.FullName == "System.Int32" || table.Columns[i].DataType.FullName == "System.Decimal" || table.Columns[i].DataType.FullName == "System.Double" || table.Columns[i].DataType.FullName == "System.Int16" || table.Columns[i].DataType.FullName == "System.Int64" || table.Columns[i].DataType.FullName == "System.Single" || table.Columns[i].DataType.FullName == "System.UInt16" || table.Columns[i].DataType.FullName == "System.UInt32" || table.Columns[i].DataType.FullName == "System.UInt64")
							{
								// The DataColumn converts the int 0 to the column's own numeric
								// type.
								row[i] = 0; //Int 형식은 " " 로 대체 에러 발생
							} 
							else
							{
								// Every type not listed gets "", so a column type that cannot take
								// a string makes this fail and the whole call ends in the wrapped
								// exception.
								row[i] = "";
							}	
						}
					}
				}

				// Marks the replacements, and any earlier pending edits in the table, as
				// unchanged, so a later adapter update sees no modified rows.
				table.AcceptChanges();

				return table;
			}
			catch(Exception e)
			{
				throw(new Exception("DataTable로부터 DBNull 값을 제거 도중 에러가 발생하였습니다..[RemoveDBNullFromDataTable" + ME,e));
			}
		}
		/// <summary>
		/// Select 메소드
		/// </summary>
		/// <param name="dataTable">대상이 되는 DataTable</param>
		/// <param name="storedProcedure">스트드 프로시져의 이름</param>
		/// <param name="parameters">질의 Parameter</param>
		/// <returns>반환된 행 수</returns>
		public int Select(DataTable dataTable, string storedProcedure, Parameters parameters)
		{
			// Returns the number of rows Fill added or refreshed in dataTable. Exceptions other
			// than SqlException are wrapped.
			SqlCommand command = new SqlCommand(storedProcedure, this._Connection);
			command.CommandTimeout = this.DBCommandTimeOut;
			try
			{
				command.CommandType = CommandType.StoredProcedure;

				if(parameters != null)
					RaiseSetParametersEvent(command, parameters, ParameterTypeEnum.Select);

				try
				{
					SqlDataAdapter adapter = new SqlDataAdapter(command);
					try
					{ 
						// Fill opens a closed connection and closes it again afterwards; an
						// already open connection is left open.
						return adapter.Fill(dataTable);
					}
					finally
					{
						adapter.Dispose();
					}
				}
				finally
				{
					command.Parameters.Clear();
				}
			}
			catch(SqlException e)
			{
				throw(e);
			}
			catch(Exception e)
			{
				throw(new Exception(@"Select메소드 실행중 오류가 발생했읍니다.[Select" + ME ,e));
			}
			finally
			{
				command.Dispose();
			}
		}

		/// <summary>
		/// Select 메소드
		/// </summary>
		/// <param name="dataSet">대상이 되는 DataSet</param>
		/// <param name="storedProcedure">스트드 프로시져의 이름</param>
		/// <param name="parameters">질의 Parameter</param>
		/// <returns>반환된 행 수</returns>
		public int Select(DataSet dataSet, string storedProcedure, Parameters parameters)
		{
			// Same as the DataTable overload, but Fill creates one table per result set, named
			// "Table", "Table1" and so on.
			SqlCommand command = new SqlCommand(storedProcedure, this._Connection);
			command.CommandTimeout = this.DBCommandTimeOut;
			try
			{
				command.CommandType = CommandType.StoredProcedure;

				if(parameters != null)
					RaiseSetParametersEvent(command, parameters, ParameterTypeEnum.Select);

				try
				{
					SqlDataAdapter adapter = new SqlDataAdapter(command);
					try
					{ 
						return adapter.Fill(dataSet);
					}
					finally
					{
						adapter.Dispose();
					}
				}
				finally
				{
					command.Parameters.Clear();
				}
			}
			catch(SqlException e)
			{
				throw(e);
			}
			catch(Exception e)
			{
				throw(new Exception(@"Select메소드 실행중 오류가 발생했읍니다.[Select" + ME ,e));
			}
			finally
			{
				command.Dispose();
			}
		}

		/// <summary>
		/// SelectXML 메소드
		/// </summary>
		/// <param name="storedProcedure">스트드 프로시져의 이름</param>
		/// <param name="parameters">질의 Parameter</param>
		/// <returns>XML 문자열</returns>
		public string SelectXML(string storedProcedure, Parameters parameters)
		{
			// Result text has a Rows root with one Row element per record; see DataReadertoXML.
			return SelectByDataReader(storedProcedure, parameters, ReturnDataTypeEnum.XML);
		}

		
		/// <summary>
		/// SelectDelimited 메소드
		/// </summary>
		/// <param name="storedProcedure">스트드 프로시져의 이름</param>
		/// <param name="parameters">질의 Parameter</param>
		/// <returns>String</returns>
		public string SelectDelimited(string storedProcedure, Parameters parameters)
		{
			return SelectByDataReader(storedProcedure, parameters, ReturnDataTypeEnum.Delimited);
		}

		
		/// <summary>
		/// Shared body of SelectXML and SelectDelimited. Unlike Select, every exception, including
		/// SqlException, reaches the caller wrapped.
		/// </summary>
		private string SelectByDataReader(string storedProcedure, Parameters parameters, ReturnDataTypeEnum returnDataType)
		{
			SqlCommand command = new SqlCommand(storedProcedure, this._Connection);
			command.CommandTimeout = this.DBCommandTimeOut;
			try
			{
				command.CommandType = CommandType.StoredProcedure;

				if(parameters != null)
					RaiseSetParametersEvent(command, parameters, ParameterTypeEnum.Select);

				try
				{
					// The reader is closed in the inner finally before the command is cleared, so
					// the connection is free for the next command.
					SqlDataReader reader = command.ExecuteReader();
					try
					{
						if(returnDataType == ReturnDataTypeEnum.XML)
							return DataReadertoXML("Rows", reader);
						else if(returnDataType == ReturnDataTypeEnum.Delimited)
							return DataReadertoDelimited(reader);
						else
							throw(new Exception(@"정의되지 않은 형식으로 Return값을 요청하셨읍니다.[SelectByDataReader" + ME));
					}
					finally
					{
						reader.Close();
					}
				}
				finally
				{
					command.Parameters.Clear();
				}
			}
			catch(Exception e)
			{
				throw(new Exception("Select메소드 실행중 오류가 발생했읍니다.[Select" + ME,e));
			}
			finally
			{
				command.Dispose();
			}
		}

		/// <summary>
		/// SelectReader 메소드
		/// </summary>
		/// <param name="storedProcedure">스트드 프로시져의 이름</param>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader SelectReader(string storedProcedure)
		{
			// Supplies an empty parameter set and CloseConnection, so closing the returned reader
			// also closes _Connection.
			return SelectReader(storedProcedure, new Parameters(), CommandBehavior.CloseConnection);
		}
		
		/// <summary>
		/// SelectReader 메소드
		/// </summary>
		/// <param name="storedProcedure">스트드 프로시져의 이름</param>
		/// <param name="Parameters">질의 Parameter</param>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader SelectReader(string storedProcedure, Parameters Parameters)
		{
			return SelectReader(storedProcedure, Parameters, CommandBehavior.CloseConnection);
		}

		/// <summary>
		/// The reader is returned open and the caller must close it. With CloseConnection that also
		/// closes _Connection, which stays non-null; ConnectionOpen reopens it because its state is
		/// no longer Open.
		/// </summary>
		public SqlDataReader SelectReader(string storedProcedure, Parameters parameters, CommandBehavior commandBehavior)
		{
			try
			{
				SqlCommand command = new SqlCommand(storedProcedure, this._Connection);
				command.CommandTimeout = this.DBCommandTimeOut;
				command.CommandType = CommandType.StoredProcedure;

				if(parameters != null)
					RaiseSetParametersEvent(command, parameters, ParameterTypeEnum.Select);

				try
				{
					// Parameters.Clear in the finally below runs while the returned reader is
					// still open.
					return command.ExecuteReader(commandBehavior);
				}
				finally
				{
					command.Parameters.Clear();
				}
			}
			catch(Exception e)
			{
				throw(new Exception(@"Select메소드 실행중 오류가 발생했읍니다.[SelectReader" + ME ,e));
			}
			
		}

		// findCode 전용
		public string FindCode(string storedProcedure, string parameter)
		{
			// Binds only the first Row of the CodeParameters section and returns the rows as XML
			// under a "CodeFind" root.
			SqlCommand command = new SqlCommand(storedProcedure, this._Connection);
			command.CommandTimeout = this.DBCommandTimeOut;
			try
			{
				command.CommandType = CommandType.StoredProcedure;

				ParametersCollection _ParametersCollection = this.XMLtoParametersCollection(parameter, ParameterTypeEnum.Code); 
				
				// SetParametersTo is called directly, so SetParameters subscribers are not raised
				// and binary values are not Base64-decoded here.
				if(_ParametersCollection.Count > 0)
					_ParametersCollection[0].SetParametersTo(command.Parameters, _ParametersCollection[0]);
				else
					throw (new Exception("파라미터가 적당하지 않습니다.[FindCode" + ME));

				SqlDataReader reader = command.ExecuteReader();
				try
				{
					return DataReadertoXML("CodeFind", reader);
				}
				finally
				{
					reader.Close();
				}
			}
			catch(Exception e)
			{
				throw(new Exception("FindCode메소드 실행중 오류가 발생했습니다.[FindCode" + ME, e));
			}
		}

		/// <summary>
		/// Writes every remaining reader row as a Row element whose children are named after the
		/// columns, with each value converted by ToString, so DBNull becomes empty text. Columns Id
		/// and Name with one row give
		/// &lt;Rows&gt;&lt;Row&gt;&lt;Id&gt;1&lt;/Id&gt;&lt;Name&gt;A&lt;/Name&gt;&lt;/Row&gt;&lt;/Rows&gt;,
		/// and an empty result gives &lt;Rows /&gt;.
		/// </summary>
		public string DataReadertoXML(string name, SqlDataReader dataReader)
		{
			// Column names are read once, before any Read, and reused for every row.
			string[] Columns = new String[dataReader.FieldCount];
			int fieldCount = dataReader.FieldCount;
			for(int i = 0; i < fieldCount; i++)
				Columns[i] = dataReader.GetName(i);


			MemoryStream sourceStream = new MemoryStream();
			
			try
			{
				// A null encoding makes XmlTextWriter write UTF-8, and no XML declaration is
				// written because WriteStartDocument is never called.
				XmlTextWriter xmlWriter = new XmlTextWriter(sourceStream, null);
				try
				{
					xmlWriter.WriteStartElement(name);
			
					while (dataReader.Read())
					{
						xmlWriter.WriteStartElement("Row");

						for(int I = 0; I < fieldCount; I++)
							xmlWriter.WriteElementString(Columns[I], dataReader[I].ToString());
						
						
						xmlWriter.WriteEndElement();
					}

					xmlWriter.WriteEndElement();
				
					xmlWriter.Flush();

					// Rewinds the stream, which the writer left at its end, so ReadToEnd returns
					// everything written.
					sourceStream.Position = 0;
		
					StreamReader returnStream = new StreamReader(sourceStream);	
					try
					{
						return returnStream.ReadToEnd();
					}
					finally
					{
						returnStream.Close();
					}
				}
				finally
				{
					xmlWriter.Close();
				}
			}
			catch(Exception e)
			{
				throw(new Exception("데이터 변환 중 오류가 발생했습니다.[DataReadertoXML" + ME,e)); // 데이터 변환 중 오류가 발생했습니다....
			}
			finally
			{
				sourceStream.Close();
			}
		}

		/// <summary>
		/// Concatenates every field of every row with the separator arrays. A row (1, "A") becomes
		/// "1|\tA|\t|\n", DBNull adds empty text, and an empty reader yields "".
		/// </summary>
		public string DataReadertoDelimited(SqlDataReader dataReader)
		{
			try
			{
				StringBuilder builder = new StringBuilder();

				while (dataReader.Read())
				{
					for(int i = 0; i < dataReader.FieldCount; i++)
					{
						// Append(object) writes the value's ToString text without quoting or
						// escaping.
						builder.Append(dataReader[i]);
						builder.Append(_ColDelimited);
					}
					builder.Append(_RowDelimited);
				}
					
				return builder.ToString();
			}
			catch(Exception e)
			{
				throw(new Exception("데이터 변환 중 오류가 발생했습니다.[DataReadertoDelimited" + ME,e)); // 데이터 변환 중 오류가 발생했습니다....
			}
		}

		// COMPONENT EVENT
		private event SetParametersEventHandler _SetParameters;

		/// <summary>
		/// Subscribers receive the SqlCommand as sender and may change args.Parameters before
		/// values are bound; RaiseSetParametersEvent raises it.
		/// </summary>
		public event SetParametersEventHandler SetParameters
		{
			add
			{
				this._SetParameters += value;
			}
			remove
			{
				this._SetParameters -= value;
			}
		}
		

		/// <summary>
		/// Binds one parameter set to the command, giving subscribers a chance to edit it first.
		/// </summary>
		private void RaiseSetParametersEvent(SqlCommand command, Parameters parameters, ParameterTypeEnum parameterType)
		{
			try
			{
				if(this._SetParameters != null)
				{
					SetParametersEventArgs args = new SetParametersEventArgs();
					args.ParameterType = parameterType;
					args.Parameters = parameters;
					// args.Parameters is the same Parameters object passed in, unless a handler
					// replaces it, so edits made by handlers are visible below.
					this._SetParameters(command, args);

					// Image, Binary and VarBinary values are taken as Base64 text and decoded to
					// byte[] after the handlers run. A handler must therefore leave them as text:
					// a byte[] would turn into the text "System.Byte[]" and fail to decode.
					for(int i=0; i<parameters.Count; i++)
					{
						if((parameters[i].SqlDbType.ToString() == "Image" || parameters[i].SqlDbType.ToString() == "Binary" || parameters[i].SqlDbType.ToString() == "VarBinary") && args.Parameters[i].Value != null && args.Parameters[i].Value != DBNull.Value)
						{
							args.Parameters[i].Value = Convert.FromBase64String(args.Parameters[i].Value.ToString());
						}
					}

					if(command != null)
						parameters.SetParametersTo(command.Parameters, args.Parameters);
				}
				else
				{
					// With no subscribers, nothing is decoded and binary values are bound exactly
					// as they came from the XML.
					if(command != null)
						parameters.SetParametersTo(command.Parameters, parameters);
				}
			}
			catch(Exception e)
			{
				throw(new Exception("이벤트 발생 중 오류가 발생했습니다.[RaiseSetParametersEvent" + ME,e)); // 이벤트 발생 중 오류가 발생했습니다.
			}
		}

		/// <summary>
		/// Expects &lt;ParametersInfo&gt; as the very first node, with section elements holding a
		/// Parameters element and a Rows element. Only sections whose flag is set in parameterType
		/// are parsed; other sections are read past node by node.
		/// </summary>
		public ParametersCollectionAssembly XMLtoParametersCollectionAssembly(string xml, ParameterTypeEnum parameterType)
		{
			bool select = false;
			bool insert = false;
			bool delete = false;
			bool update = false;
			bool execute = false;
			bool custom = false;
			bool code = false;


			// code is not reset by CheckParameterTypeEnum, so it starts false here.
			CheckParameterTypeEnum(parameterType, 
				ref select, 
				ref insert, 
				ref delete, 
				ref update, 
				ref execute,
				ref custom,
				ref code);

			try
			{
				StringReader stringReader = new StringReader(xml);
				// XmlTextReader keeps whitespace nodes, whose Name is empty. The XML must have no
				// whitespace between elements, otherwise the first whitespace node ends the scan
				// at the TempString == "" branch.
				XmlTextReader reader = new XmlTextReader(stringReader); 
				// External DTDs and entities are not resolved.
				reader.XmlResolver = null;

				ParametersCollectionAssembly paramsColAssembly = new ParametersCollectionAssembly(); 
	
				// The first Read lands on <ParametersInfo> and the second on the first section. A
				// leading XML declaration shifts this by one, so the loop sees ParametersInfo
				// immediately and returns an empty assembly.
				reader.Read();
				string TempString = "";
				//Context 영역 다음으로 건너뛴다.
				// 맨처음 루트 노드에 속성 값이 없으면 오류가 나므로 두개를 읽어서 확인한다.

				reader.Read();
				TempString = reader.Name;
				if(TempString != "")
				{
					// Ends at </ParametersInfo>, whose Name is also ParametersInfo. After a parsed
					// section the reader sits on the section's end tag, and the Read at the bottom
					// moves to the next section.
					while(TempString != "ParametersInfo")
					{
						if(select && TempString =="SelectParameters")
						{
							paramsColAssembly.Add(ParameterTypeEnum.Select, 
								XMLtoParametersCollection( reader, ParameterTypeEnum.Select));
						}
						else if(insert && TempString == "InsertParameters")
						{
							paramsColAssembly.Add(ParameterTypeEnum.Insert, 
												  XMLtoParametersCollection(reader, ParameterTypeEnum.Insert)); 
						}
						else if(delete && TempString == "DeleteParameters")
						{
							paramsColAssembly.Add(ParameterTypeEnum.Delete, 
												  XMLtoParametersCollection(reader, ParameterTypeEnum.Delete)); 
						}
						else if(update && TempString == "UpdateParameters")
						{
							paramsColAssembly.Add(ParameterTypeEnum.Update, 
												  XMLtoParametersCollection(reader, ParameterTypeEnum.Update)); 
						}
						else if(execute && TempString == "ExecuteParameters")
						{
							paramsColAssembly.Add(ParameterTypeEnum.Execute, 
												  XMLtoParametersCollection(reader, ParameterTypeEnum.Execute)); 
						}
						else if(custom && TempString == "CustomParameters")
						{
							paramsColAssembly.Add(ParameterTypeEnum.Custom, 
								XMLtoParametersCollection(reader, ParameterTypeEnum.Custom)); 
						}
						else if(code && TempString == "CodeParameters")
						{
							paramsColAssembly.Add(ParameterTypeEnum.Code, 
								XMLtoParametersCollection(reader, ParameterTypeEnum.Code)); 
						}
						else if(TempString == "")
						{
							// An empty name means a text or whitespace node, or the end of input,
							// so whatever was parsed so far is returned.
							return paramsColAssembly;
						}

						reader.Read();
						TempString = reader.Name;
					}


					
					return paramsColAssembly;
				}
				else
				{
					// Null is returned when the second node has no name, for example for
					// "<ParametersInfo/>" or a document whose root is followed by whitespace.
					return null;
				}
			}
			catch(Exception e)
			{
				throw(new Exception("파라미터 해석 중 오류가 발생했습니다.[XMLtoParametersCollectionAssembly" + ME,e));
			}
		}

		public ParametersCollection XMLtoParametersCollection(string xml, ParameterTypeEnum parameterType)
		{
			// parameterType should be a single section value, because the indexer returns just
			// that one section.
			ParametersCollectionAssembly paramsColAssembly = XMLtoParametersCollectionAssembly(xml, parameterType); 
			return paramsColAssembly[parameterType];
		}

		/// <summary>
		/// The reader must be positioned on the section's start element; one Parameters set is
		/// added per Row.
		/// </summary>
		public ParametersCollection XMLtoParametersCollection(XmlTextReader reader, ParameterTypeEnum parameterType)
		{
			try
			{
				ParametersCollection paramsCol = new ParametersCollection(); 

				Parameters _Params = new Parameters(); 


				Parameters_Row_Access(reader, _Params, parameterType, paramsCol); 
			   
				return paramsCol;
			}	
			catch(Exception e)
			{
				throw(new Exception("파라미터 해석 중 오류가 발생했습니다.[XMLtoParametersCollection" + ME,e));
			}
		}
	


		/// <summary>
		/// Parsing is positional and element names inside a Parameter are not checked. Each
		/// Parameter must list ParameterName, Direction, Precision, Scale, Size and SqlDbType in
		/// exactly that order, and each Row must list one Value per Parameter in the same order.
		/// </summary>
		private void Parameters_Row_Access(XmlTextReader reader, Parameters _Params, ParameterTypeEnum parameterType, ParametersCollection paramsCol)
		{
			int iLoop1      = 0;

			string sParName = null;
			string sDir     = null;
			string sPrecision     = null;
			string sScale     = null;
			string sSize     = null;
			string sSqlDbType     = null;

			try
			{
				// '<Parameters>'태그로 건너뛴다.
				// '<Parameter>'태그로 건너뛴다.

				reader.Read();
				// The two Reads move from the section tag past <Parameters> to the first
				// <Parameter>. A section with no Parameter leaves the template empty, and its Rows
				// then carry no parameters.
				reader.Read();

				if(reader.Name == "Parameter")
				{
					while(reader.Name == "Parameter")
					{
						// '<ParameterName>'태그로 건너뛴다. : 값 읽음(컬럼명)
						reader.Read();
						sParName = reader.ReadString();

						// '<Direction>'태그로 건너뛴다.     : 값 읽음(입력, 출력여부)
						reader.Read();
						sDir = reader.ReadString();

						// '<Precision>'태그로 건너뛴다.     : 값 읽음(정밀도)
						reader.Read();
						sPrecision = reader.ReadString();

						// '<Scale>'태그로 건너뛴다.         : 값 읽음(비율)
						reader.Read();
						sScale = reader.ReadString();
						
						// '<Size>'태그로 건너뛴다.          : 값 읽음(사이즈)
						reader.Read();
						sSize = reader.ReadString();
						
						// '<SqlDbType>'태그로 건너뛴다.     : 값 읽음(타입)
						reader.Read();
						sSqlDbType = reader.ReadString();


						// Enum.Parse is case-sensitive here, so names must match SqlDbType and
						// ParameterDirection members exactly, such as "VarChar" or "InputOutput".
						// Size must parse as int, and Precision and Scale as bytes from 0 to 255;
						// empty text throws a FormatException.
						_Params.Add(new SqlParameter(sParName, 
							(SqlDbType)Enum.Parse( typeof(SqlDbType), sSqlDbType ),
							int.Parse(sSize),
							(ParameterDirection)Enum.Parse( typeof(ParameterDirection), sDir ),
							false,
							byte.Parse(sPrecision),
							byte.Parse(sScale),
							null,
							DataRowVersion.Default,
							null));

						//'</Parameter>'에 해당하는 부분
						reader.Read();
						//'<Parameter>'에 해당하는 부분
						reader.Read();
					}
				}
			

				//'</Parameters>'에 해당하는 부분을 건너뛰고,
				reader.Read();
				// '<Rows>'에 해당하는 부분을 건너뜀: Switch-Case 문 분기 하기전에. 미리 펌프!!
				if(reader.Name == "Rows")
				{
					// Skips past the Rows start tag onto the first Row.
					reader.Read();

					//'<Row>'태그로 건너뛴다. 파라미터로 들어 있는 값의 갯수만큼 루프!
					while(reader.Name=="Row")
					{	
						// Each Row gets fresh SqlParameter copies of the template, so rows never
						// share a parameter object or its Value.
						Parameters _Parameter = new Parameters();
						for(int i = 0; i < _Params.Count; i++)
						_Parameter.Add(new SqlParameter(_Params[i].ParameterName, 
															_Params[i].SqlDbType,
															_Params[i].Size,
															_Params[i].Direction,
															false,
															_Params[i].Precision,
															_Params[i].Scale,
															null,
															DataRowVersion.Default,
															null));

						//'<Value>'태그로 건너뛴다.
						reader.Read();

						// Values fill parameters in order; a Row with fewer Values leaves the
						// remaining parameters' Value null.
						while(reader.Name == "Value")
						{
								//파라미터의 갯수만큼 값을 추가시킴
								_Parameter[iLoop1].Value = reader.ReadString();

								// Only the exact text "DBNULL" becomes DBNull.Value; an empty
								// Value element stays an empty string.
								if(_Parameter[iLoop1].Value.ToString() == "DBNULL")
								{
									_Parameter[iLoop1].Value = DBNull.Value;
								}

								iLoop1++;
								//'</Value>'태그에 해당하는 부분 읽기
								reader.Read();
						}
									
						paramsCol.Add(_Parameter);
									
										
						//'</Row>'태그에 해당하는 부분 읽기
						reader.Read();
						// Reset so the next Row's first Value goes to the first parameter again.
						iLoop1 = 0;
					}
					//'</Rows>'태그에 해당하는 부분 읽기
					reader.Read();
				}
			}
			catch(Exception e)
			{
				throw(new Exception("파라미터 해석 중 오류가 발생했습니다.[Parameters_Row_Access" + ME,e));
			}
		}

		/// <summary>
		/// Splits a combined flag value into booleans by subtracting members from the largest down,
		/// in the order tested. This works only if each member's value is greater than the sum of
		/// all smaller ones, as with powers of two. For Insert|Delete, Delete is subtracted first,
		/// then Insert, and only those two flags end up true.
		/// </summary>
		public static void CheckParameterTypeEnum(ParameterTypeEnum parameterType, 
			ref bool select, 
			ref bool insert, 
			ref bool delete, 
			ref bool update, 
			ref bool execute,
			ref bool custom,
			ref bool code)
		{
			try
			{
				// code is not in this reset list, so it keeps the caller's value unless the Code
				// flag is present.
				select = false;
				insert = false;
				delete = false;
				update = false;
				execute = false;
				custom = false;

				if(parameterType >= ParameterTypeEnum.Custom)
				{
					parameterType -= ParameterTypeEnum.Custom;
					custom = true;
				}

				if(parameterType >= ParameterTypeEnum.Code)
				{
					parameterType -= ParameterTypeEnum.Code;
					code = true;
				}

				if(parameterType >= ParameterTypeEnum.Execute)
				{
					parameterType -= ParameterTypeEnum.Execute;
					execute = true;
				}
				if(parameterType >= ParameterTypeEnum.Update)
				{
					parameterType -= ParameterTypeEnum.Update;
					update = true;
				}
				if(parameterType >= ParameterTypeEnum.Delete)
				{
					parameterType -= ParameterTypeEnum.Delete;
					delete = true;
				}
                
				if(parameterType >= ParameterTypeEnum.Insert)
				{
					parameterType -= ParameterTypeEnum.Insert;
					insert = true;
				}
				if(parameterType >= ParameterTypeEnum.Select)
				{
					parameterType -= ParameterTypeEnum.Select;
					select = true;
				}
			}
			catch(Exception e)
			{
				throw(new Exception(" Error occurred while excuting CheckParameterTypeEnum method.[CheckParameterTypeEnum" + ME, e));
			}
		}

		#region Connection 부분 
		/// <summary>
		/// Only builds the SqlConnection from SystemCode without opening it. A malformed connection
		/// string fails here with ArgumentException.
		/// </summary>
		private void CreateConnection()
		{
			if(this._SystemCode.Length > 0)
			{
				this._Connection = new SqlConnection(this._SystemCode);
			}
			else
				throw (new Exception(@"지정하신 연결 문자열이 존재하지 않읍니다.[CreateConnection" + ME));
		}

		public void ConnectionOpen()
		{
			try
			{
				if(this._Connection == null) CreateConnection();

				// Also reopens a connection that a CloseConnection reader has closed, because the
				// object is still present but its state is not Open.
				if(this._Connection.State != ConnectionState.Open)
					this._Connection.Open();
			}
			catch(Exception e)
			{
				throw(new Exception("Connection을 Open 중 오류가 발생하였습니다.[ConnectionOpen" + ME,e));
			}
		}

		public void ConnectionClose()
		{
			try
			{
				// Nothing happens when the connection is already closed, for instance by a reader,
				// so the object then stays assigned and undisposed. After a close, the next
				// ConnectionOpen builds a new connection from the current SystemCode.
				if(this._Connection != null && this._Connection.State == ConnectionState.Open)
				{
					this._Connection.Close();
					this._Connection.Dispose();
					this._Connection = null;
				}
			}
			catch(Exception e)
			{
				throw(new Exception("Connection을 Close 중 오류가 발생하였습니다.[ConnectionClose" + ME,e));
			}
		}
		#endregion
	
	
		#region GetOutParamValue

		//=============================================================================================
		// GetOutParamValue Method
		// Write DATE  : 2003-02-14
		// Description : outParam를 Param에서 String[]로 가지고 와서 알맞은 처리용 메소드
		//=============================================================================================
		//*************************************************************************************
		// @DESC : GetOutParamValue 메서드
		//-------------------------------------------------------------------------------------
		// @param  string 
		// @param  ParameterTypeEnum 
		// @RETURN string[]
		//*************************************************************************************
		public string[] GetOutParamValue(string strParam, ParameterTypeEnum pType)
		{
			// Returns the text of every Value in every Row of the section, in document order. With
			// 2 rows of 3 parameters that is 6 strings, row by row. For Select or Code, nodeString
			// stays "", which is not a valid XPath expression, so the call fails with the wrapped
			// exception.
			XmlDocument xDoc = new XmlDocument();

			try
			{
				string nodeString = "";
				xDoc.LoadXml(strParam);

				switch(pType)
				{
					case ParameterTypeEnum.Insert:
						nodeString = "ParametersInfo/InsertParameters/Rows/Row/Value";
						break;
					case ParameterTypeEnum.Update:
						nodeString = "ParametersInfo/UpdateParameters/Rows/Row/Value";
						break;
					case ParameterTypeEnum.Delete:
						nodeString ="ParametersInfo/DeleteParameters/Rows/Row/Value";
						break;
					case ParameterTypeEnum.Execute:
						nodeString ="ParametersInfo/ExecuteParameters/Rows/Row/Value";
						break;
					case ParameterTypeEnum.Custom:
						nodeString ="ParametersInfo/CustomParameters/Rows/Row/Value";
						break;
				}

				string[] retValue = new string[xDoc.SelectNodes(nodeString).Count];

				for(int i = 0; i < xDoc.SelectNodes(nodeString).Count; i++)
				{
					retValue.SetValue(xDoc.SelectNodes(nodeString).Item(i).InnerText, i);
				}
				return retValue;
			}
			catch(Exception pe)
			{
				throw(new Exception("[GetOutParamValue@GARTAREX.Library.DatabaseProcess]" , pe));
			}
			finally
			{
				if(xDoc != null) xDoc = null;
			}
		}

		/// <summary>
		/// Returns the paramIndex-th child of the first Row only. An index past the last child
		/// makes Item return null, which ends in the wrapped exception.
		/// </summary>
		public string GetOutParamValue(string strParam, ParameterTypeEnum pType, int paramIndex)
		{
			XmlDocument xDoc = new XmlDocument();

			try
			{
				string nodeString = "";
				xDoc.LoadXml(strParam);

				switch(pType)
				{
					case ParameterTypeEnum.Insert:
						nodeString = "ParametersInfo/InsertParameters/Rows/Row";
						break;
					case ParameterTypeEnum.Update:
						nodeString = "ParametersInfo/UpdateParameters/Rows/Row";
						break;
					case ParameterTypeEnum.Delete:
						nodeString ="ParametersInfo/DeleteParameters/Rows/Row";
						break;
					case ParameterTypeEnum.Execute:
						nodeString ="ParametersInfo/ExecuteParameters/Rows/Row";
						break;
					case ParameterTypeEnum.Custom:
						nodeString ="ParametersInfo/CustomParameters/Rows/Row";
						break;
				}

				return xDoc.SelectSingleNode(nodeString).ChildNodes.Item(paramIndex).InnerText;
			}
			catch(Exception pe)
			{
				throw(new Exception("[GetOutParamValue@GARTAREX.Library.DatabaseProcess]" , pe));
			}
			finally
			{
				if(xDoc != null) xDoc = null;
			}
		}
		#endregion;
	}
}
