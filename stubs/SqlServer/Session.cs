// Stand-in for SQL Server: one client's TDS session. PRELOGIN, LOGIN7 (which opens the client's own
// MariaDB session with its user, password and Initial Catalog) and RPC requests for named stored
// procedures, each of which MariaDB runs through MySqlConnector.
using System.Data;
using System.Net.Sockets;
using MySqlConnector;

namespace SqlServer
{
    public class Session
    {
        private const byte Rpc = 0x03, Attention = 0x06, Login = 0x10, PreLogin = 0x12;
        private const byte DoneToken = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        private const ushort SelectCommand = 0xC1;

        private readonly TcpClient _Client;
        private readonly string _MariaDbServer;
        private readonly TdsConnection _Tds;
        private MySqlConnection _MariaDb;

        public Session(TcpClient client, string mariaDbServer)
        {
            _Client = client;
            _MariaDbServer = mariaDbServer;
            _Tds = new TdsConnection(client.GetStream());
        }

        public void Run()
        {
            try
            {
                for (var message = _Tds.Read(); message != null; message = _Tds.Read())
                {
                    TdsWriter reply = new TdsWriter();
                    byte type = message.Value.Type;
                    if (type == PreLogin)
                        WritePreLogin(reply);
                    else if (type == Login)
                    {
                        if (!LogIn(new TdsReader(message.Value.Data), reply))
                        {
                            _Tds.Send(reply.ToArray());
                            break;
                        }
                    }
                    else if (type == Rpc)
                        Call(new TdsReader(message.Value.Data), reply);
                    else if (type == Attention)
                        reply.Done(DoneToken, 0x20, 0, 0);
                    else
                    {
                        reply.Error(50000, "The SQL Server stand-in runs stored procedures only.", "");
                        reply.Done(DoneToken, TdsWriter.DoneError, 0, 0);
                    }
                    _Tds.Send(reply.ToArray());
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                _MariaDb?.Dispose();
                _Client.Dispose();
            }
        }

        /// <summary>PRELOGIN options: version, encryption not supported, instance accepted, MARS off.</summary>
        private static void WritePreLogin(TdsWriter reply)
        {
            // The second option, 0x02, tells the client that encryption is not supported, so a
            // client that requires encryption cannot connect. SQL Server can encrypt the
            // connection.
            byte[][] options = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            // Answers every message type except PRELOGIN, LOGIN7, RPC and attention, SQL batches
            // included, with error 50000. SQL Server runs SQL batches.
            for (int i = 0; i < options.Length; i++)
            {
                reply.Write((byte)i);
                reply.Write((byte)(offset >> 8));
                reply.Write((byte)offset);
                reply.Write((byte)0);
                reply.Write((byte)options[i].Length);
                offset += options[i].Length;
            }
            reply.Write((byte)0xFF);
            foreach (byte[] option in options)
                reply.Write(option);
        }

        private bool LogIn(TdsReader login, TdsWriter reply)
        {
            byte[] password = login.LoginBytes(44);
            for (int i = 0; i < password.Length; i++)
            {
                int b = password[i] ^ 0xA5;
                password[i] = (byte)((b << 4 | b >> 4) & 0xFF);
            }
            string database = login.LoginString(68);
            MySqlConnectionStringBuilder settings = new MySqlConnectionStringBuilder
            {
                Server = _MariaDbServer,
                UserID = login.LoginString(40),
                Password = System.Text.Encoding.Unicode.GetString(password),
                Database = database,
            };
            try
            {
                _MariaDb = new MySqlConnection(settings.ConnectionString);
                _MariaDb.Open();
            }
            catch (MySqlException e)
            {
                reply.Error(18456, $"Login failed for user '{settings.UserID}'. {e.Message}", "");
                reply.Done(DoneToken, TdsWriter.DoneError, 0, 0);
                return false;
            }
            reply.Token(0xE3, w => { w.Write((byte)1); w.BVarChar(database); w.BVarChar(""); });
            reply.Token(0xE3, w => { w.Write((byte)7); w.Write((byte)5); w.Write(TdsType.Collation); w.Write((byte)0); });
            reply.Token(0xAD, w =>
            {
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                w.BVarChar("SQL Server stand-in");
                w.Write(new byte[] { 11, 0, 0, 0 });
            });
            reply.Done(DoneToken, 0, 0, 0);
            return true;
        }

        /// <summary>Runs one RPC request's procedure on MariaDB and writes its results, output values and count.</summary>
        private void Call(TdsReader request, TdsWriter reply)
        {
            request.Position = request.Int();
            int nameLength = request.UShort();
            // A call by procedure ID (name length 0xFFFF), as SqlClient sends for sp_executesql,
            // is refused below. SQL Server accepts calls by ID.
            string procedure = nameLength == 0xFFFF ? "" : request.Unicode(nameLength);
            try
            {
                if (nameLength == 0xFFFF)
                    throw new NotSupportedException("The SQL Server stand-in runs stored procedures by name only.");
                request.UShort();
                // Only the last dotted part of the name, with its brackets trimmed, reaches
                // MariaDB, so schema and database qualifiers are dropped. SQL Server resolves
                // them.
                MySqlCommand command = new MySqlCommand(procedure.Split('.').Last().Trim('[', ']'), _MariaDb) { CommandType = CommandType.StoredProcedure };
                List<(string Name, MySqlParameter Parameter, TdsType Type)> outputs = new List<(string, MySqlParameter, TdsType)>();
                while (request.More)
                {
                    string name = request.Unicode(request.Byte());
                    bool byReference = (request.Byte() & 0x01) != 0;
                    TdsType type = TdsType.Read(request);
                    object value = type.ReadValue(request);
                    MySqlParameter parameter = command.Parameters.AddWithValue(name.TrimStart('@'), value ?? DBNull.Value);
                    if (byReference)
                    {
                        parameter.Direction = value == null ? ParameterDirection.Output : ParameterDirection.InputOutput;
                        outputs.Add((name, parameter, type));
                    }
                }
                int affected;
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    do
                        if (reader.FieldCount > 0)
                            WriteResultSet(reader, reply);
                    while (reader.NextResult());
                    affected = reader.RecordsAffected;
                }
                if (affected >= 0)
                    reply.Done(DoneInProc, TdsWriter.DoneMore | TdsWriter.DoneCount, 0, affected);
                reply.Write((byte)0x79);
                reply.Write(0);
                for (int i = 0; i < outputs.Count; i++)
                {
                    reply.Write((byte)0xAC);
                    reply.Write((ushort)i);
                    reply.BVarChar(outputs[i].Name);
                    reply.Write((byte)0x01);
                    reply.Write(0);
                    reply.Write((ushort)0);
                    outputs[i].Type.Write(reply);
                    outputs[i].Type.WriteValue(reply, outputs[i].Parameter.Value);
                }
                reply.Done(DoneProc, 0, 0, 0);
            }
            catch (Exception e) when (e is not IOException)
            {
                // Every error carries the MariaDB error number, or 50000 for any other failure,
                // with the fixed severity 16 and state 1 that TdsWriter.Error writes. SQL Server
                // uses its own numbers and severities.
                reply.Error(e is MySqlException mariaDbError ? mariaDbError.Number : 50000, e.Message, procedure);
                reply.Done(DoneProc, TdsWriter.DoneError, 0, 0);
            }
        }

        private static void WriteResultSet(MySqlDataReader reader, TdsWriter reply)
        {
            var columns = reader.GetColumnSchema();
            TdsType[] types = new TdsType[reader.FieldCount];
            reply.Write((byte)0x81);
            reply.Write((ushort)types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = TdsType.For(reader.GetFieldType(i), columns[i].NumericScale ?? 0);
                reply.Write(0);
                reply.Write((ushort)0x0001);
                types[i].Write(reply);
                reply.BVarChar(reader.GetName(i));
            }
            long rows = 0;
            for (; reader.Read(); rows++)
            {
                reply.Write((byte)0xD1);
                for (int i = 0; i < types.Length; i++)
                    types[i].WriteValue(reply, reader.GetValue(i));
            }
            reply.Done(DoneInProc, TdsWriter.DoneMore | TdsWriter.DoneCount, SelectCommand, rows);
        }
    }
}
