using System;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.IO;

namespace GARTAREX.Library
{
    /// <summary>
    /// SetParametersEventHandler의 이벤트 인자를 나타냅니다.
    /// </summary>
    public class SetParametersEventArgs : EventArgs
    {
        /// <summary>
        /// Event arguments carry the operation kind together with the parameter list that handlers
        /// fill or read for that operation.
        /// </summary>
        private ParameterTypeEnum _ParameterType;
        private Parameters _Parameters;

        /// <summary>
        /// ParameterType를 가져오거나 설정합니다.
        /// </summary>
        public ParameterTypeEnum ParameterType
        {
            get
            {
                return _ParameterType;
            }
            set
            {
                _ParameterType = value;
            }
        }

        /// <summary>
        /// Parameters를 가져오거나 설정합니다.
        /// </summary>
        public Parameters Parameters
        {
            get
            {
                return _Parameters;
            }
            set
            {
                _Parameters = value;
            }
        }
    }

    /// <summary>
    /// 명령 Parameter를 나타냅니다.
    /// </summary>
    public class Parameter : IComparable
    {
        /// <summary>
        /// Appended to exception messages so the source of an error can be told from its text.
        /// </summary>
        private const string ME = "@GARTAREX.Library.Parameter";
        private SqlParameter _SqlParameter;

        /// <summary>
        /// Parameter 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="parameterName">Parameter의 이름을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        public Parameter(string parameterName, SqlDbType dbType, int size)
            : this(parameterName, dbType, size, parameterName.Substring(1))
        {
            
        }

        /// <summary>
        /// Parameter 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="parameterName">Parameter의 이름을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <param name="sourceColumn">Parameter 값을 매핑하는 데 사용되는 소스 열을 나타냅니다.</param>
        public Parameter(string parameterName, SqlDbType dbType, int size, string sourceColumn)
        {
            // The SqlParameter built here is the single store for this wrapper; every other
            // constructor either chains here or builds its own.
            this._SqlParameter =  new SqlParameter(parameterName, dbType, size, sourceColumn);
        }

        /// <summary>
        /// Parameter 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="parameterName">Parameter의 이름을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <param name="data">Parameter의 데이터를 나타냅니다.</param>
        public Parameter(string parameterName, SqlDbType dbType, int size, object data)
            : this(parameterName, dbType, size, parameterName.Substring(1))
        {
            // The value is set after chaining, so the source column is still derived from the
            // name, as in the constructor above.
            this._SqlParameter.Value = data;
        }

        /// <summary>
        /// Parameter 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="parameterName">Parameter의 이름을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <param name="direction">Parameter가 입력 Parameter, 출력 Parameter, 또는 양방향 Parameter인지 여부를 나타냅니다.</param>
        /// <param name="isNull">Parameter가 Null 허용인지 여부를 나타냅니다.</param>
        /// <param name="precision">decimal로 표현되는 숫자 Parameter에 대한 숫자의 최대갯수를 나타냅니다.</param>
        /// <param name="scale">decimal로 표현되는 소수점 이하 자리의 최대갯수를 나타냅니다.</param>
        /// <param name="sourceColumn">Parameter 값을 매핑하는 데 사용되는 소스 열을 나타냅니다.</param>
        /// <param name="version">사용할 DataRowVersion을 나타냅니다.</param>
        /// <param name="data">Parameter의 데이터를 나타냅니다.</param>
        public Parameter(string parameterName, SqlDbType dbType, int size, ParameterDirection direction, bool isNull, byte precision, byte scale, string sourceColumn, DataRowVersion version, object data)
        {
            this._SqlParameter = new SqlParameter(parameterName, dbType, size, direction, isNull, precision, scale, sourceColumn, version, data);
        }

        /// <summary>
        /// 지정한 SqlParameter로 Parameter 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="sqlParameter"></param>
        public Parameter(SqlParameter sqlParameter)
        {
            // The given instance is kept as is, not copied, so later changes through either
            // reference are seen by both.
            this._SqlParameter = sqlParameter;
        }

        /// <summary>
        /// SqlParameter를 가져오거나 설정 합니다.
        /// </summary>
        public SqlParameter SqlParameter
        {
            get
            {
                return _SqlParameter;
            }
            set
            {
                _SqlParameter = value;
            }
        }

        /// <summary>
        /// Orders by parameter name with string.CompareTo, which is culture-sensitive rather than
        /// ordinal. Passing anything that is not a Parameter throws InvalidCastException, and a
        /// null argument throws NullReferenceException.
        /// </summary>
        public int CompareTo(Object obj)
        {
            // A null argument casts to null without error, so the failure happens on the next
            // line, not here.
            Parameter cpObj = (Parameter)obj;
            return _SqlParameter.ParameterName.CompareTo(cpObj._SqlParameter.ParameterName);
        }
    }
    
    /// <summary>
    /// 명령 Parameter의 모음을 나타냅니다.
    /// </summary>
    public class Parameters : IEnumerable
    {
        private const string ME = "@GARTAREX.Library.Parameters";
        /// <summary>
        /// Holds SqlParameter instances, not Parameter wrappers; the enumerator and indexers cast
        /// to SqlParameter.
        /// </summary>
        private ArrayList _Parameters;

        /// <summary>
        /// Parameters 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        public Parameters()
        {
            this._Parameters = new ArrayList();
        }

        /// <summary>
        /// Parameters 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="Parameters">Parameters를 나타냅니다.</param>
        public Parameters(Parameter[] Parameters)
            : this()
        {
            // Goes through Add(Parameter[]), which clears first; on a fresh list that has no
            // effect.
            Add(Parameters);
        }

        /// <summary>
        /// Parameters에 Parameter를 추가합니다.
        /// </summary>
        /// <param name="parameterName">Parameter의 이름을 나타냅니다.</param>
        /// <param name="sourceColumn">Parameter 값을 매핑하는 데 사용되는 소스 열을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Add(string parameterName, string sourceColumn, SqlDbType dbType, int size)
        {
            return this.Add(MakeParameter(parameterName, dbType, size, sourceColumn));
        }

        /// <summary>
        /// Parameters에 Parameter를 추가합니다.
        /// </summary>
        /// <param name="parameterName">Parameter의 이름을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Add(string parameterName, SqlDbType dbType, int size)
        {
            // The source column is the name without its first character, so "@Name" maps to column
            // "Name". An empty name throws ArgumentOutOfRangeException from Substring.
            return this.Add(MakeParameter(parameterName, dbType, size, parameterName.Substring(1)));
        }

        /// <summary>
        /// Parameters에 Parameter를 추가합니다.
        /// </summary>
        /// <param name="parameterName">Parameter의 이름을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <param name="data">Parameter에 추가할 데이터를 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Add(string parameterName, SqlDbType dbType, int size, Object data)
        {
            // Same derivation: "@Price" gives source column "Price".
            SqlParameter sqlParameter = MakeParameter(parameterName, dbType, size, parameterName.Substring(1));
            sqlParameter.Value = data;
            return this.Add(sqlParameter);
        }

        /// <summary>
        /// Parameters에 Parameter를 추가합니다.
        /// </summary>
        /// <param name="parameterName">Parameter의 이름을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <param name="direction">Parameter가 입력 Parameter, 출력 Parameter, 또는 양방향 Parameter인지 여부를 나타냅니다.</param>
        /// <param name="isNull">Parameter가 Null 허용인지 여부를 나타냅니다.</param>
        /// <param name="precision">decimal로 표현되는 숫자 Parameter에 대한 숫자의 최대갯수를 나타냅니다.</param>
        /// <param name="scale">decimal로 표현되는 소수점 이하 자리의 최대갯수를 나타냅니다.</param>
        /// <param name="sourceColumn">Parameter 값을 매핑하는 데 사용되는 소스 열을 나타냅니다.</param>
        /// <param name="version">사용할 DataRowVersion을 나타냅니다.</param>
        /// <param name="data">Parameter에 추가할 데이터를 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Add(string parameterName, SqlDbType dbType, int size, ParameterDirection direction, bool isNull, byte precision, byte scale, string sourceColumn, DataRowVersion version, Object data)
        {
            SqlParameter sqlParameter = new SqlParameter(parameterName, dbType, size, direction, isNull, precision, scale, sourceColumn, version, data);
            return this.Add(sqlParameter);
        }

        /// <summary>
        /// Parameters에 SqlParameter를 추가합니다.
        /// </summary>
        /// <param name="sqlParameter">Parameters에 추가할 SqlParameter를 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Add(SqlParameter sqlParameter)
        {
            this._Parameters.Add(sqlParameter);
            // Returns the new count, not the index of the added item; for the first item this is 1
            // while its index is 0.
            return this._Parameters.Count;
        }

        /// <summary>
        /// Parameters에 SqlParameter의 배열를 추가합니다.
        /// </summary>
        /// <param name="sqlParameterCollection">Parameters에 추가할 SqlParameter의 배열을 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Add(SqlParameterCollection sqlParameterCollection)
        {
            // This overload replaces the whole list rather than appending. A list holding 3 items
            // that receives a collection of 2 ends with a count of 2.
            this._Parameters.Clear();
            // The SqlParameter objects are shared with the source collection, not copied.
            foreach (SqlParameter sqlParameter in sqlParameterCollection)
            {
                this._Parameters.Add(sqlParameter);
            }
            return this._Parameters.Count;
        }

        /// <summary>
        /// Parameters에 SqlParameter의 배열를 추가합니다.
        /// </summary>
        /// <param name="Parameters">Parameters에 추가할 Parameter의 배열을 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Add(Parameter[] Parameters)
        {
            // Replaces the list, like the collection overload above. A null array throws
            // NullReferenceException after the list has already been cleared.
            this._Parameters.Clear();
            foreach (Parameter Parameter in Parameters)
            {
                // Only the wrapped SqlParameter is stored, so the Parameter wrapper itself is not
                // kept.
                this._Parameters.Add(Parameter.SqlParameter);
            }
            return this._Parameters.Count;
        }

        /// <summary>
        /// index의 위치에 Parameter를 추가합니다.
        /// </summary>
        /// <param name="index">Parameter를 추가할 위치를 나타냅니다.</param>
        /// <param name="parameterName">Parameters에 추가할 Parameter의 이름을 나타냅니다.</param>
        /// <param name="sourceColumn">Parameter 값을 매핑하는 데 사용되는 소스 열을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Insert(int index, string parameterName, string sourceColumn, SqlDbType dbType, int size)
        {
            return this.Insert(index, MakeParameter(parameterName, dbType, size, sourceColumn));
        }

        /// <summary>
        /// index의 위치에 Parameter를 추가합니다.
        /// </summary>
        /// <param name="index">Parameter를 추가할 위치를 나타냅니다.</param>
        /// <param name="parameterName">Parameters에 추가할 Parameter의 이름을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Insert(int index, string parameterName, SqlDbType dbType, int size)
        {
            // Source column is the name minus its first character, as in Add.
            return this.Insert(index, MakeParameter(parameterName, dbType, size, parameterName.Substring(1)));
        }

        /// <summary>
        /// index의 위치에 Parameter를 추가합니다.
        /// </summary>
        /// <param name="index">Parameter를 추가할 위치를 나타냅니다.</param>
        /// <param name="parameterName">Parameters에 추가할 SqlParameter의 이름을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <param name="data">Parameter에 추가할 데이터를 나타냅니다.</param>
        /// <returns>Parameters에 있는 Parameter의 갯수를 나타냅니다.</returns>
        public int Insert(int index, string parameterName, SqlDbType dbType, int size, Object data)
        {
            SqlParameter sqlParameter = MakeParameter(parameterName, dbType, size, parameterName.Substring(1)); 
            sqlParameter.Value = data;
            return this.Insert(index, sqlParameter);
        }

        /// <summary>
        /// index의 위치에 SqlParameter를 추가합니다.
        /// </summary>
        /// <param name="index">SqlParameter를 추가할 위치를 나타냅니다.</param>
        /// <param name="parameterName">Parameters에 추가할 SqlParameter의 이름을 나타냅니다.</param>
        /// <param name="dbType">Parameter에 대한 SqlDbType을 나타냅니다.</param>
        /// <param name="size">Parameter의 최대 크기를 바이트 단위로 나타냅니다.</param>
        /// <param name="direction">Parameter가 입력 Parameter, 출력 Parameter, 또는 양방향 Parameter인지 여부를 나타냅니다.</param>
        /// <param name="isNull">Parameter가 Null 허용인지 여부를 나타냅니다.</param>
        /// <param name="precision">decimal로 표현되는 숫자 Parameter에 대한 숫자의 최대갯수를 나타냅니다.</param>
        /// <param name="scale">decimal로 표현되는 소수점 이하 자리의 최대갯수를 나타냅니다.</param>
        /// <param name="sourceColumn">Parameter 값을 매핑하는 데 사용되는 소스 열을 나타냅니다.</param>
        /// <param name="version">사용할 DataRowVersion을 나타냅니다.</param>
        /// <param name="data">Parameter에 추가할 데이터를 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Insert(int index, string parameterName, SqlDbType dbType, int size, ParameterDirection direction, bool isNull, byte precision, byte scale, string sourceColumn, DataRowVersion version, Object data)
        {
            return this.Insert(index, new SqlParameter(parameterName, dbType, size, direction, isNull, precision, scale, sourceColumn, version, data));
        }

        /// <summary>
        /// index의 위치에 Parameter를 추가합니다.
        /// </summary>
        /// <param name="index">SqlParameter를 추가할 위치를 나타냅니다.</param>
        /// <param name="sqlParameter">Parameters에 추가할 SqlParameter를 나타냅니다.</param>
        /// <returns>Parameters에 있는 SqlParameter의 갯수를 나타냅니다.</returns>
        public int Insert(int index, SqlParameter sqlParameter)
        {
            // The index may equal Count, which appends. Any index outside 0..Count throws
            // ArgumentOutOfRangeException from ArrayList.
            this._Parameters.Insert(index, sqlParameter);
            // Returns the new count, not the position that was used.
            return this._Parameters.Count;
        }

        /// <summary>
        /// 현재 Parameters에 포함되어있는 SqlParameter의 갯수를 가져옵니다.
        /// </summary>
        public int Count
        {
            get
            {
                return this._Parameters.Count;
            }
        }

        /// <summary>
        /// 현재의 SqlParameter의 Enumerator을 가져옵니다.
        /// </summary>
        /// <returns>Parameters에 있는 Parameter의 Enumerator을 반환합니다.</returns>
        public virtual IEnumerator GetEnumerator()
        {
            // Items come out as SqlParameter, which is why callers can foreach with that type.
            return this._Parameters.GetEnumerator();
        }

        /// <summary>
        /// Image자료을 SqlParameter데이터에 추가합니다.
        /// </summary>
        /// <param name="name">Parameter의 이름을 나타냅니다.</param>
        /// <param name="path">Image가 위치하고 있는 경로를 나타냅니다.</param>
        /// <returns>Image자료가 추가되어있는 SqlParameter를 나타냅니다.</returns>
        public SqlParameter AddImage(string name, string path)
        {
            // 원본 이미지 정보를 읽어 들임
            MemoryStream stream = new MemoryStream();

            System.Drawing.Imaging.ImageFormat fomat;

            // Takes the text after the last dot and compares it without regard to case. For
            // "C:\a\photo.jpeg" this gives "JPEG". A path with no dot gives LastIndexOf -1, so the
            // whole path is compared and falls to default.
            switch (path.Substring(path.LastIndexOf(".") + 1).ToUpper())
            {
                case "JPG":
                case "JPEG":
                    fomat = System.Drawing.Imaging.ImageFormat.Jpeg;
                    break;
                case "GIF":
                    fomat = System.Drawing.Imaging.ImageFormat.Gif;
                    break;
                case "ICO":
                case "ICON":
                    fomat = System.Drawing.Imaging.ImageFormat.Icon;
                    break;
                case "BMP":
                    fomat = System.Drawing.Imaging.ImageFormat.Bmp;
                    break;
                default:
                    // Only JPG/JPEG, GIF, ICO/ICON and BMP are accepted; any other extension
                    // throws before the file is opened.
                    throw new Exception("지원되지 않은 형태의 이미지 자료입니다![SqlImageParameter" + ME);
            }

            // The picture is decoded and then re-encoded in the chosen format, so the stored bytes
            // are a re-save of the file, not a byte copy of it.
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
                image.Save(stream, fomat);
            return this.AddImage(name, stream, fomat);
        }

        /// <summary>
        /// Image자료을 SqlParameter에 추가합니다.
        /// </summary>
        /// <param name="name">Parameter의 이름을 나타냅니다.</param>
        /// <param name="stream">Image가 저장되어있는 출력 MemoryStream을 나타냅니다.</param>
        /// <param name="format">사용 될 Image 형식을 나타냅니다.</param>
        /// <returns>Image자료가 추가되어있는 SqlParameter를 나타냅니다.</returns>
        public SqlParameter AddImage(string name, MemoryStream stream, System.Drawing.Imaging.ImageFormat format)
        {
            // ToArray copies the whole buffer regardless of the stream's Position.
            Byte[] data = stream.ToArray();
            return this.AddImage(name, data, format);
        }

        /// <summary>
        /// Image자료을 SqlParameter리에 추가합니다.
        /// </summary>
        /// <param name="name">Parameter의 이름을 나타냅니다.</param>
        /// <param name="data">Data가 저장되어있는 Byte을 나타냅니다.</param>
        /// <param name="format">사용 될 Image 형식을 나타냅니다.</param>
        /// <returns>Image자료가 추가되어있는 SqlParameter를 나타냅니다.</returns>
        public SqlParameter AddImage(string name, Byte[] data, System.Drawing.Imaging.ImageFormat format)
        {
            // Byte[] length is an int, so this comparison cannot be true.
            if (data.Length > System.Int32.MaxValue)
                throw new Exception("이미지 형식은 2GB를 넘을수 없읍니다![AddImage" + ME);

            // Size equals the byte count; a 1500-byte picture gives a parameter of size 1500. The
            // format argument is not used here.
            SqlParameter destSqlParameter = new SqlParameter(name,
                                                                SqlDbType.Image, data.Length);
            destSqlParameter.Value = data;

            return destSqlParameter;
        }

        /// <summary>
        /// Binary자료을 Parameter에 추가합니다.
        /// </summary>
        /// <param name="name">Parameter의 이름을 나타냅니다.</param>
        /// <param name="data">Data가 저장되어있는 Byte을 나타냅니다.</param>
        /// <returns>Binary자료가 추가되어있는 SqlParameter를 나타냅니다.</returns>
        public SqlParameter AddBinary(string name, Byte[] data)
        {
            // 8000 bytes is the SQL Server limit for binary(n). A 9000-byte array throws, while
            // exactly 8000 bytes is accepted.
            if (data.Length > 8000)
                throw new Exception("Binary형식은 8000Byte를 넘을수 없읍니다![SqlBinaryParameter" + ME);

            // Size is the exact array length, so a 10-byte array is sent as binary(10). Like
            // AddImage, the result is returned and is not stored in this list.
            SqlParameter destSqlParameter = new SqlParameter(name,
                                                                SqlDbType.Binary, data.Length);
            destSqlParameter.Value = data;

            return destSqlParameter;
        }

        /// <summary>
        /// Parameters에서 모든 Parameter를 제거합니다.
        /// </summary>
        public void Clear()
        {
            this._Parameters.Clear();
        }

        /// <summary>
        /// index의 위치에 있는 Parameter를 제거합니다.
        /// </summary>
        /// <param name="index">제거할 Parameter의 인덱스를 나타냅니다.</param>
        public void Remove(int index)
        {
            this._Parameters.RemoveAt(index);
        }

        /// <summary>
        /// parameterName의 이름을 가진 Parameter를 제거합니다.
        /// </summary>
        /// <param name="parameterName">제거할 Parameter의 이름을 나타냅니다.</param>
        public void Remove(String parameterName)
        {
            // Finds the first match by exact, case-sensitive name. When nothing matches, the
            // indexer yields null and ArrayList.Remove removes nothing unless the list holds a
            // null entry.
            this._Parameters.Remove(this[parameterName]);
        }

        /// <summary>
        /// sqlParameter의 이름을 가진 Parameter를 제거합니다.
        /// </summary>
        /// <param name="sqlParameter">제거할 Parameter를 나타냅니다.</param>
        public void Remove(SqlParameter sqlParameter)
        {
            // Removes the first entry equal to this object, compared by reference for
            // SqlParameter.
            this._Parameters.Remove(sqlParameter);
        }

        /// <summary>
        /// Parameters에서 마지막 Parameter를 제거합니다.
        /// </summary>
        public void RemoveLast()
        {
            // On an empty list Count - 1 is -1, and RemoveAt throws ArgumentOutOfRangeException.
            this._Parameters.RemoveAt(this._Parameters.Count - 1);
        }

        /// <summary>
        /// SqlCommand의 Parameters를 설정합니다.
        /// </summary>
        /// <param name="commandParameters">설정할 SqlParameterCollection을 나타냅니다.</param>
        /// <param name="parameters">설정할 Parameter모음을 나타냅니다.</param>
        public void SetParametersTo(SqlParameterCollection commandParameters, Parameters parameters)
        {
            // Cleared first, so calling this more than once never leaves earlier parameters on the
            // command. This also runs when parameters is null or empty, which leaves the command
            // with none.
            commandParameters.Clear();
            if (parameters != null && parameters.Count > 0)
            {
                try
                {
                    // The instance this is called on is not used; only the argument list is
                    // copied.
                    foreach (SqlParameter sqlParameter in parameters)
                    {
                        // The same SqlParameter objects are added, not copies.
                        // SqlParameterCollection rejects a parameter that already belongs to
                        // another collection, so sharing one list between two live commands
                        // throws.
                        commandParameters.Add(sqlParameter);
                    }
                }
                catch (Exception e)
                {
                    // Rethrown with a location tag added to the message; the original exception
                    // stays as InnerException.
                    throw new Exception(e.Message + "[SetParametersTo@GARTAREX.Components.dzz_ucp_Control]", e);
                }
            }
        }

        /// <summary>
        /// 지정한 인덱스가 가리키는 위치에 있는 SqlParameter을 가져옵니다.
        /// </summary>
        public SqlParameter this[int i]
        {
            get
            {
                // An out-of-range index returns null instead of throwing, unlike Remove(int) and
                // Insert.
                if (i < 0 || i >= this._Parameters.Count) return null;
                return (SqlParameter)this._Parameters[i];
            }
        }

        /// <summary>
        /// parameterName의 이름을 가진 SqlParameter을 가져옵니다.
        /// </summary>
        public SqlParameter this[String parameterName]
        {
            get
            {
                // A linear scan with exact, case-sensitive comparison. With duplicate names, the
                // first one wins.
                foreach (SqlParameter sqlParameter in this._Parameters)
                    if (sqlParameter.ParameterName == parameterName)
                        return sqlParameter;
                return null;
            }
        }

        /// <summary>
        /// Uses the four-argument SqlParameter constructor, so direction stays Input and Value
        /// stays unset.
        /// </summary>
        private SqlParameter MakeParameter(string parameterName, SqlDbType dbType, int size, string sourceColumn)
        {
            return new SqlParameter(parameterName, dbType, size, sourceColumn);
        }
    }

    /// <summary>
    /// Parameters의 모음을 나타냅니다.
    /// </summary>
    public class ParametersCollection : IEnumerable
    {
        private ArrayList _ParametersCollection;

        /// <summary>
        /// ParametersCollection 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        public ParametersCollection()
        {
            this._ParametersCollection = new ArrayList();
        }

        /// <summary>
        /// 현재 ParametersCollection에 포함되어있는 Parameters의 갯수를 가져옵니다.
        /// </summary>
        public int Count
        {
            get
            {
                return this._ParametersCollection.Count;
            }
        }

        /// <summary>
        /// ParametersCollection에 Parameters를 추가합니다.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns>ParametersCollection에 있는 Parameters의 갯수를 나타냅니다.</returns>
        public int Add(Parameters parameters)
        {
            this._ParametersCollection.Add(parameters);
            return this._ParametersCollection.Count;
        }

        /// <summary>
        /// index의 위치에 Parameters를 추가합니다.
        /// </summary>
        /// <param name="index">Parameters를 추가할 위치를 나타냅니다.</param>
        /// <param name="parameters">ParametersCollection에 추가할 Parameters을 나타냅니다.</param>
        /// <returns>ParametersCollection에 있는 Parameters의 갯수를 나타냅니다.</returns>
        public int Insert(int index, Parameters parameters)
        {
            this._ParametersCollection.Insert(index, parameters);
            return this._ParametersCollection.Count;
        }


        /// <summary>
        /// ParametersCollection에서 모든 Parameters를 제거합니다.
        /// </summary>
        public void Clear()
        {
            this._ParametersCollection.Clear();
        }

        /// <summary>
        /// index의 위치에 있는 Parameters를 제거합니다.
        /// </summary>
        /// <param name="index">제거할 파라미터의 인덱스를 나타냅니다.</param>
        public void Remove(int index)
        {
            this._ParametersCollection.RemoveAt(index);
        }

        /// <summary>
        /// ParametersCollection에서 마지막 Parameters를 제거합니다.
        /// </summary>
        public void RemoveLast()
        {
            // Throws on an empty collection, since the index would be -1.
            this._ParametersCollection.RemoveAt(this._ParametersCollection.Count - 1);
        }

        /// <summary>
        /// 현재의 ParametersCollection의 Enumerator을 가져옵니다.
        /// </summary>
        /// <returns>ParametersCollection에 있는 Parameters의 Enumerator을 반환합니다.</returns>
        public IEnumerator GetEnumerator()
        {
            return this._ParametersCollection.GetEnumerator();
        }

        /// <summary>
        /// 지정한 인덱스가 가리키는 위치에 있는 Parameters을 가져옵니다.
        /// </summary>
        public Parameters this[int i]
        {
            get
            {
                // Out of range gives null, matching Parameters' indexer.
                if (i < 0 || i >= this._ParametersCollection.Count) return null;
                return (Parameters)this._ParametersCollection[i];
            }
        }
    }

    /// <summary>
    /// Parameter의 종류를 나타냅니다.
    /// </summary>
    public enum ParameterTypeEnum
    {
        /// <summary>
        /// 처리를 취소하려 합니다.
        /// </summary>
        Cancel = -2,
        /// <summary>
        /// 처리를 중지하려 합니다.
        /// </summary>
        Stop = -1,
        /// <summary>
        /// 처리 대상이 아닙니다.
        /// </summary>
        None = 0,
        /// <summary>
        /// Select를 처리하려 합니다.
        /// </summary>
        Select = 2,
        /// <summary>
        /// Insert를 처리하려 합니다.
        /// </summary>
        Insert = 4,
        /// <summary>
        /// Delete를 처리하려 합니다.
        /// </summary>
        Delete = 8,
        /// <summary>
        /// Update를 처리하려 합니다.
        /// </summary>
        Update = 16 | 2,
        /// <summary>
        /// Execute를 처리하려 합니다.
        /// </summary>
        Execute = 32 | 2,
        /// <summary>
        /// Code를 처리하려 합니다.
        /// </summary>
        Code = 64 | 4 | 2,
        /// <summary>
        /// 사용자 정의를 처리하려 합니다.
        /// </summary>
        Custom = 128 | 8 | 4 | 2,
    }
    
    /// <summary>
    /// ParametersCollection의 모음을 나타냅니다.
    /// </summary>
    public class ParametersCollectionAssembly
    {
        private const string ME = "@GARTAREX.Library.ParametersCollectionAssembly]";
        private ArrayList _ParameterTypeCollection;
        private ArrayList _ParametersCollection;

        /// <summary>
        /// ParametersCollectionAssembly 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        public ParametersCollectionAssembly()
        {
            this._ParameterTypeCollection = new ArrayList();
            this._ParametersCollection = new ArrayList();
        }

        /// <summary>
        /// 지정한 parameterType의 인덱스가 가리키는 위치에 있는 ParametersCollection을 가져옵니다.
        /// </summary>
        public ParametersCollection this[ParameterTypeEnum parameterType]
        {
            get
            {
                // Count comes from the collection list. This is correct only while both lists have
                // the same length.
                for (int i = 0; i < this.Count; i++)
                {
                    // Returns the first collection with this type. Later entries with the same
                    // type cannot be reached by this indexer, and an unknown type gives null.
                    if ((ParameterTypeEnum)this._ParameterTypeCollection[i] == parameterType)
                        return (ParametersCollection)this._ParametersCollection[i];
                }

                return null;
            }
        }

        /// <summary>
        /// ParametersCollectionAssembly에 ParametersCollection를 추가합니다.
        /// </summary>
        /// <param name="parametersCollection">ParametersCollectionAssembly에 추가할 ParametersCollection을 나타냅니다.</param>
        /// <returns>ParametersCollectionAssembly에 있는 ParametersCollection의 갯수를 나타냅니다.</returns>
        public int Add(ParametersCollection parametersCollection)
        {
            // A collection added without a type is filed as Select.
            return this.Add(ParameterTypeEnum.Select, parametersCollection);
        }

        /// <summary>
        /// ParametersCollectionAssembly에 ParametersCollection를 추가합니다.
        /// </summary>
        /// <param name="parameterType">ParametersCollectionAssembly에 추가할 ParametersCollection의 종류을 나타냅니다.</param>
        /// <param name="parametersCollection">ParametersCollectionAssembly에 추가할 ParametersCollection을 나타냅니다.</param>
        /// <returns>ParametersCollectionAssembly에 있는 ParametersCollection의 갯수를 나타냅니다.</returns>
        public int Add(ParameterTypeEnum parameterType, ParametersCollection parametersCollection)
        {
            // Duplicate types are allowed; only the first is found by the indexer.
            this._ParameterTypeCollection.Add(parameterType);
            this._ParametersCollection.Add(parametersCollection);
            return this._ParametersCollection.Count;
        }

        /// <summary>
        /// index의 위치에 ParametersCollection를 추가합니다.
        /// </summary>
        /// <param name="index">ParametersCollectionAssembly에 추가할 위치를 나타냅니다.</param>
        /// <param name="parametersCollection">ParametersCollectionAssembly에 추가할 ParametersCollection를 나타냅니다.</param>
        /// <returns>ParametersCollection에 있는 Parameters의 갯수를 나타냅니다.</returns>
        public int Insert(int index, ParametersCollection parametersCollection)
        {
            // Defaults to Select, as Add does.
            return this.Insert(index, ParameterTypeEnum.Select, parametersCollection);
        }

        /// <summary>
        /// index의 위치에 ParametersCollection를 추가합니다.
        /// </summary>
        /// <param name="index">ParametersCollectionAssembly에 추가할 위치를 나타냅니다.</param>
        /// <param name="parameterType">ParametersCollectionAssembly에 추가할 ParametersCollection의 종류을 나타냅니다.</param>
        /// <param name="parametersCollection">ParametersCollectionAssembly에 추가할 ParametersCollection를 나타냅니다.</param>
        /// <returns>ParametersCollectionAssembly에 있는 ParametersCollection의 갯수를 나타냅니다.</returns>
        public int Insert(int index, ParameterTypeEnum parameterType, ParametersCollection parametersCollection)
        {
            // Both inserts use the same index to keep the lists aligned. If the first insert
            // succeeds and the second throws, the lists fall out of step.
            this._ParameterTypeCollection.Insert(index, parameterType);
            this._ParametersCollection.Insert(index, parametersCollection);
            return this._ParametersCollection.Count;
        }

        /// <summary>
        /// ParametersCollectionAssembly에서 모든 ParametersCollection를 제거합니다.
        /// </summary>
        public void Clear()
        {
            this._ParameterTypeCollection.Clear();
            this._ParametersCollection.Clear();
        }

        /// <summary>
        /// index의 위치에 있는 ParametersCollection를 제거합니다.
        /// </summary>
        /// <param name="index">제거할 파라미터의 인덱스를 나타냅니다.</param>
        public void Remove(int index)
        {
            this._ParameterTypeCollection.RemoveAt(index);
            this._ParametersCollection.RemoveAt(index);
        }

        /// <summary>
        /// ParametersCollectionAssembly에서 마지막 ParametersCollection를 제거합니다.
        /// </summary>
        public void RemoveLast()
        {
            // The index is read from the collection list before either removal, so both calls
            // remove the same last position. On an empty assembly this throws.
            this._ParameterTypeCollection.RemoveAt(this._ParametersCollection.Count - 1);
            this._ParametersCollection.RemoveAt(this._ParametersCollection.Count - 1);
        }

        /// <summary>
        /// 현재 ParametersCollectionAssembly에 포함되어있는 ParametersCollection의 갯수를 가져옵니다.
        /// </summary>
        public int Count
        {
            get
            {
                return this._ParametersCollection.Count;
            }
        }
    }

    /// <summary>
    /// 각각 CommonInfoCollection 필드에 들어갈 인덱스로 사용해 공용정보를 읽고 쓸 수 있습니다.
    /// </summary>
    public enum CommonInfoEnum
    {
        /// <summary>
        /// Values are used as fixed indexes into shared storage, so changing a number moves where
        /// that entry is read and written.
        /// </summary>
        CertiPath = 0,
        ExtendPath = 1 
    }

    /// <summary>
    /// SetParameters를 처리할 핸들러를 나타냅니다.
    /// </summary>
    public delegate void SetParametersEventHandler(SqlCommand command, SetParametersEventArgs e);    
    
   
}
