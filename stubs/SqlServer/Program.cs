// A plain stand-in for SQL Server, not SQL Server: it lets the library's sessions and blockades run where no
// SQL Server can. It speaks just enough TDS for System.Data.SqlClient (no encryption), runs sql/schema.sql at start,
// keeps the tables in memory and runs the T-SQL forms that the schema and ClM_Blockade use.
// Start: dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll [port, default 1433] [schema, default sql/schema.sql]
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace elmeTia.Utilities.Stubs.SqlServer
{
    public static class Cl_Program
    {
        private static readonly Cl_Engine vrcEngine = new Cl_Engine();

        public static void Main(string[] vrpArgs)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            vrcEngine.Run(File.ReadAllText(vrpArgs.Length > 1 ? vrpArgs[1] : "sql/schema.sql"), new Dictionary<string, object>(), new BinaryWriter(new MemoryStream()), 0xFD);
            TcpListener vrlListener = new TcpListener(IPAddress.Loopback, vrpArgs.Length > 0 ? int.Parse(vrpArgs[0]) : 1433);
            vrlListener.Start();
            Console.WriteLine("Zastępczy SQL Server nasłuchuje na {0}", vrlListener.LocalEndpoint);
            while (true)
            {
                TcpClient vrlClient = vrlListener.AcceptTcpClient();
                new Thread(() => Serve(vrlClient)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient vrpClient)
        {
            using (vrpClient)
            using (NetworkStream vrlStream = vrpClient.GetStream())
            {
                byte[] vrlRequest;
                byte vrlType;
                while ((vrlRequest = Read(vrlStream, out vrlType)) != null)
                {
                    MemoryStream vrlAnswer = new MemoryStream();
                    BinaryWriter vrlWriter = new BinaryWriter(vrlAnswer);
                    if (vrlType == 0x12)
                        vrlWriter.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2, 0, 0 });
                    else if (vrlType == 0x10)
                    {
                        // Any login gets a success answer without the user or password being read,
                        // whereas SQL Server checks them.
                        Token(vrlWriter, 0xAD, vrlBody =>
                        {
                            vrlBody.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                            BVarChar(vrlBody, "SqlServerStandIn");
                            vrlBody.Write(new byte[] { 16, 0, 0, 0 });
                        });
                        Token(vrlWriter, 0xE3, vrlBody => vrlBody.Write(new byte[] { 7, 5, 0x15, 0x04, 0xD0, 0, 0, 0 }));
                        Cl_Engine.Done(vrlWriter, 0xFD, 0, 0);
                    }
                    else
                        Answer(vrlType, vrlRequest, vrlWriter);
                    Send(vrlStream, vrlAnswer.ToArray());
                }
            }
        }

        private static void Answer(byte vrpType, byte[] vrpRequest, BinaryWriter vrpWriter)
        {
            try
            {
                // Requests other than RPC calls, such as plain SQL batches, get an error here,
                // whereas SQL Server runs them.
                if (vrpType != 0x03)
                    throw new NotSupportedException("Obsługiwane są tylko wywołania RPC");
                int vrlPosition = BitConverter.ToInt32(vrpRequest, 0);
                int vrlNameLength = BitConverter.ToUInt16(vrpRequest, vrlPosition);
                string vrlProcedure = vrlNameLength == 0xFFFF ? null : Encoding.Unicode.GetString(vrpRequest, vrlPosition + 2, vrlNameLength * 2);
                int vrlProcedureId = vrlNameLength == 0xFFFF ? BitConverter.ToUInt16(vrpRequest, vrlPosition + 2) : 0;
                vrlPosition += vrlNameLength == 0xFFFF ? 6 : 4 + vrlNameLength * 2;
                List<KeyValuePair<string, object>> vrlParameters = new List<KeyValuePair<string, object>>();
                while (vrlPosition < vrpRequest.Length)
                {
                    string vrlName = Encoding.Unicode.GetString(vrpRequest, vrlPosition + 1, vrpRequest[vrlPosition] * 2);
                    vrlPosition += 1 + vrpRequest[vrlPosition] * 2 + 1;
                    vrlParameters.Add(new KeyValuePair<string, object>(vrlName.StartsWith("@") ? vrlName : "@" + vrlName, ReadValue(vrpRequest, ref vrlPosition)));
                }
                // One lock makes every request run alone on the shared engine, whereas SQL Server
                // runs sessions concurrently.
                lock (vrcEngine)
                {
                    // Apart from one numbered system procedure, whose first parameter is run as
                    // SQL, only procedures created through the engine are served; SQL Server
                    // offers many more.
                    if (vrlProcedureId == 10)
                        vrcEngine.Run((string)vrlParameters[0].Value, vrlParameters.Skip(2).ToDictionary(c => c.Key, c => c.Value, StringComparer.OrdinalIgnoreCase), vrpWriter, 0xFF);
                    else if (vrlProcedure != null)
                        vrcEngine.Call(vrlProcedure, vrlParameters.ToDictionary(c => c.Key, c => c.Value, StringComparer.OrdinalIgnoreCase), vrpWriter);
                    else
                        throw new NotSupportedException("Nieobsługiwana procedura systemowa " + vrlProcedureId);
                }
                vrpWriter.Write((byte)0x79);
                vrpWriter.Write(0);
                Cl_Engine.Done(vrpWriter, 0xFE, 0, 0);
            }
            catch (Exception vrlException)
            {
                Token(vrpWriter, 0xAA, vrlBody =>
                {
                    // Every failure is reported as error number 50000 with the exception text,
                    // rather than with SQL Server's own error numbers.
                    vrlBody.Write(50000);
                    vrlBody.Write(new byte[] { 1, 16 });
                    vrlBody.Write((ushort)vrlException.Message.Length);
                    vrlBody.Write(Encoding.Unicode.GetBytes(vrlException.Message));
                    BVarChar(vrlBody, "SqlServerStandIn");
                    BVarChar(vrlBody, "");
                    vrlBody.Write(1);
                });
                Cl_Engine.Done(vrpWriter, (byte)(vrpType == 0x03 ? 0xFE : 0xFD), 0x02, 0);
            }
        }

        private static object ReadValue(byte[] vrpRequest, ref int vrpPosition)
        {
            byte vrlType = vrpRequest[vrpPosition];
            if (vrlType == 0x26 || vrlType == 0x24)
            {
                int vrlLength = vrpRequest[vrpPosition + 2];
                vrpPosition += 3 + vrlLength;
                if (vrlLength == 0)
                    return null;
                if (vrlType == 0x24)
                    return new Guid(new ReadOnlySpan<byte>(vrpRequest, vrpPosition - 16, 16));
                return vrlLength == 4 ? BitConverter.ToInt32(vrpRequest, vrpPosition - 4) : (object)BitConverter.ToInt64(vrpRequest, vrpPosition - 8);
            }
            if (vrlType == 0xE7 || vrlType == 0xA7)
            {
                int vrlLength = BitConverter.ToUInt16(vrpRequest, vrpPosition + 8);
                vrpPosition += 10;
                if (vrlLength == 0xFFFF)
                    return null;
                vrpPosition += vrlLength;
                return (vrlType == 0xE7 ? Encoding.Unicode : Encoding.GetEncoding(1250)).GetString(vrpRequest, vrpPosition - vrlLength, vrlLength);
            }
            throw new NotSupportedException("Nieobsługiwany typ parametru 0x" + vrlType.ToString("X2"));
        }

        internal static void BVarChar(BinaryWriter vrpWriter, string vrpText)
        {
            vrpWriter.Write((byte)vrpText.Length);
            vrpWriter.Write(Encoding.Unicode.GetBytes(vrpText));
        }

        private static void Token(BinaryWriter vrpWriter, byte vrpToken, Action<BinaryWriter> vrpBody)
        {
            MemoryStream vrlBody = new MemoryStream();
            vrpBody(new BinaryWriter(vrlBody));
            vrpWriter.Write(vrpToken);
            vrpWriter.Write((ushort)vrlBody.Length);
            vrpWriter.Write(vrlBody.ToArray());
        }

        private static byte[] Read(Stream vrpStream, out byte vrpType)
        {
            MemoryStream vrlMessage = new MemoryStream();
            byte[] vrlHeader = new byte[8];
            vrpType = 0;
            do
            {
                if (vrpStream.ReadAtLeast(vrlHeader, 8, false) < 8)
                    return null;
                byte[] vrlData = new byte[(vrlHeader[2] << 8 | vrlHeader[3]) - 8];
                vrpStream.ReadExactly(vrlData);
                vrlMessage.Write(vrlData);
                vrpType = vrlHeader[0];
            }
            while ((vrlHeader[1] & 0x01) == 0);
            return vrlMessage.ToArray();
        }

        private static void Send(Stream vrpStream, byte[] vrpAnswer)
        {
            int vrlOffset = 0;
            byte vrlPacket = 1;
            do
            {
                int vrlLength = Math.Min(4088, vrpAnswer.Length - vrlOffset);
                bool vrlLast = vrlOffset + vrlLength == vrpAnswer.Length;
                vrpStream.Write(new byte[] { 0x04, (byte)(vrlLast ? 1 : 0), (byte)((vrlLength + 8) >> 8), (byte)(vrlLength + 8), 0, 0, vrlPacket++, 0 });
                vrpStream.Write(vrpAnswer, vrlOffset, vrlLength);
                vrlOffset += vrlLength;
            }
            while (vrlOffset < vrpAnswer.Length);
        }
    }
}
