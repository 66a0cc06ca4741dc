// Stand-in for SQL Server, for this project's tests and example only: it listens on 127.0.0.1 and speaks
// as much TDS 7.4 as System.Data.SqlClient needs for stored-procedure calls, and hands each call to
// MariaDB through MySqlConnector, so that MariaDB does the real work. It is not SQL Server.
// Settings: the first argument is the port (default 14330), the second the MariaDB server (default localhost).
using System.Net;
using System.Net.Sockets;
using System.Text;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
string mariaDbServer = args.Length > 1 ? args[1] : "localhost";

TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, MariaDB on {mariaDbServer}");
while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new SqlServer.Session(client, mariaDbServer).Run());
}
