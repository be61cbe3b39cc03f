// SQL Server stand-in (not SQL Server): one client connection. It answers the pre-login (no
// encryption), logs in to MariaDB with the login's user, password and database, runs SQL batches,
// RPC calls (sp_executesql with its parameters, stored procedures with output parameters) and
// transaction requests on that MariaDB connection, and sends back rows, row counts, PRINT output
// and errors as TDS tokens.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

namespace SqlServerStandIn
{
    internal sealed class RpcParameter
    {
        public string Name;
        public bool Output;
        public TdsType Type;
        public object Value;
    }

    internal sealed class TdsSession
    {
        private const int PacketSize = 4096;
        private const string SqlMode = "MSSQL,NO_BACKSLASH_ESCAPES,STRICT_ALL_TABLES,ERROR_FOR_DIVISION_BY_ZERO";

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly string mariaDb;
        private MySqlConnection db;
        private string loginDatabase = "";
        private bool inTransaction;
        private long transactionId;

        public TdsSession(TcpClient client, string mariaDb)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.mariaDb = mariaDb;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type;
                    int status;
                    byte[] message = ReadMessage(out type, out status);
                    if (message == null) return;
                    TdsWriter w = new TdsWriter();
                    try
                    {
                        // A pooled connection that is opened again comes with a reset flag.
                        if ((status & 0x18) != 0 && db != null) ResetSession((status & 0x08) != 0);
                        switch (type)
                        {
                            case 0x12: PreLogin(w); break;
                            case 0x10:
                                if (!Login(message, w))
                                {
                                    Send(w);
                                    return;
                                }
                                break;
                            case 0x01: Batch(message, w); break;
                            case 0x03: Rpc(message, w); break;
                            case 0x0E: TransactionRequest(message, w); break;
                            case 0x06: w.DoneToken(TdsWriter.Done, TdsWriter.DoneAttention, 0, 0); break;
                            default: throw new NotSupportedException("The SQL Server stand-in does not take TDS messages of type " + type + ".");
                        }
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        w = new TdsWriter();
                        Error(w, e);
                        w.DoneToken(TdsWriter.Done, TdsWriter.DoneError, 0, 0);
                    }
                    Send(w);
                }
            }
            catch (Exception e)
            {
                // A connection that breaks off ends its session only; the listener goes on.
                if (!(e is IOException)) Console.Error.WriteLine(e);
            }
            finally
            {
                if (db != null) db.Dispose();
                client.Close();
            }
        }

        #region Packets
        private byte[] ReadMessage(out byte type, out int status)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            status = 0;
            while (true)
            {
                if (!ReadFully(header)) return null;
                type = header[0];
                status |= header[1];
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(data)) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();
            }
        }

        private bool ReadFully(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) return false;
            }
            return true;
        }

        private void Send(TdsWriter w)
        {
            byte[] data = w.ToArray();
            byte packetId = 1;
            int offset = 0;
            do
            {
                int n = Math.Min(PacketSize - 8, data.Length - offset);
                byte[] packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(offset + n == data.Length ? 1 : 0);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            }
            while (offset < data.Length);
        }
        #endregion

        #region Login
        private static void PreLogin(TdsWriter w)
        {
            w.Bytes(new byte[]
            {
                0x00, 0, 26, 0, 6,      // version
                0x01, 0, 32, 0, 1,      // encryption
                0x02, 0, 33, 0, 1,      // instance
                0x03, 0, 34, 0, 0,      // thread id
                0x04, 0, 34, 0, 1,      // MARS
                0xFF,
                15, 0, 0x07, 0xD0, 0, 0,
                2,                      // encryption not supported: the login and all after it go in clear
                0,
                0
            });
        }

        private static string LoginField(byte[] m, int at)
        {
            return Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), BitConverter.ToUInt16(m, at + 2) * 2);
        }

        private bool Login(byte[] m, TdsWriter w)
        {
            string user = LoginField(m, 40);
            string database = LoginField(m, 68);
            // The password is sent with each byte's nibbles swapped and xor-ed with 0xA5.
            byte[] password = new byte[BitConverter.ToUInt16(m, 46) * 2];
            for (int i = 0, at = BitConverter.ToUInt16(m, 44); i < password.Length; i++)
            {
                int b = m[at + i] ^ 0xA5;
                password[i] = (byte)((b << 4) | (b >> 4));
            }
            loginDatabase = database.Equals("master", StringComparison.OrdinalIgnoreCase) ? "" : database;

            if (user.Length == 0)
            {
                w.Message(true, 18452, 14, "Login failed. The SQL Server stand-in takes SQL logins only, not integrated security.");
                w.DoneToken(TdsWriter.Done, TdsWriter.DoneError, 0, 0);
                return false;
            }
            string[] hostPort = mariaDb.Split(':');
            MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder
            {
                Server = hostPort[0],
                Port = hostPort.Length > 1 ? uint.Parse(hostPort[1]) : 3306,
                UserID = user,
                Password = Encoding.Unicode.GetString(password),
                Database = loginDatabase,
                AllowUserVariables = true,
                NoBackslashEscapes = true,
                Pooling = false
            };
            try
            {
                db = new MySqlConnection(csb.ConnectionString);
                db.Open();
                Exec("SET SESSION sql_mode='" + SqlMode + "'");
            }
            catch (MySqlException e)
            {
                w.Message(true, 18456, 14, String.Format("Login failed for user '{0}'. {1}", user, e.Message));
                w.DoneToken(TdsWriter.Done, TdsWriter.DoneError, 0, 0);
                return false;
            }

            string current = loginDatabase.Length > 0 ? loginDatabase : "master";
            w.EnvChange(1, current, "master");
            w.Message(false, 5701, 0, String.Format("Changed database context to '{0}'.", current));
            w.EnvChange(7, TdsWriter.Collation, new byte[0]);
            w.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
            w.LoginAck(Program.ServerName);
            w.DoneToken(TdsWriter.Done, 0, 0, 0);
            return true;
        }

        private void ResetSession(bool rollback)
        {
            if (rollback)
            {
                Exec("ROLLBACK");
                inTransaction = false;
            }
            if (loginDatabase.Length > 0) Exec("USE " + Quote(loginDatabase));
        }
        #endregion

        #region Requests
        private void Batch(byte[] m, TdsWriter w)
        {
            int headers = BitConverter.ToInt32(m, 0);
            bool ok = Execute(Encoding.Unicode.GetString(m, headers, m.Length - headers), null, w, TdsWriter.Done);
            w.DoneToken(TdsWriter.Done, ok ? (ushort)0 : TdsWriter.DoneError, 0, 0);
        }

        private void Rpc(byte[] m, TdsWriter w)
        {
            TdsReader r = new TdsReader(m, BitConverter.ToInt32(m, 0));
            ushort nameLength = r.UInt16();
            // Procedure id 10 is sp_executesql, which SqlClient uses for a command with parameters.
            string procedure = nameLength != 0xFFFF ? r.Unicode(nameLength) : r.UInt16() == 10 ? "sp_executesql" : "";
            r.UInt16();
            List<RpcParameter> parameters = new List<RpcParameter>();
            while (!r.AtEnd)
            {
                RpcParameter p = new RpcParameter { Name = r.BVarChar(), Output = (r.Byte() & 1) != 0 };
                p.Type = r.TypeInfo();
                p.Value = r.Value(p.Type);
                parameters.Add(p);
            }

            bool ok;
            if (procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                ok = Execute(Convert.ToString(parameters[0].Value), parameters.Skip(2).ToList(), w, TdsWriter.DoneInProc);
                if (ok) w.ReturnStatus(0);
            }
            else if (procedure.Length == 0)
                throw new NotSupportedException("The SQL Server stand-in runs sp_executesql and stored procedures only (no prepared statements).");
            else
                ok = Call(procedure, parameters, w);
            w.DoneToken(TdsWriter.DoneProc, ok ? (ushort)0 : TdsWriter.DoneError, 0, 0);
        }

        private void TransactionRequest(byte[] m, TdsWriter w)
        {
            TdsReader r = new TdsReader(m, BitConverter.ToInt32(m, 0));
            ushort request = r.UInt16();
            switch (request)
            {
                case 5: // begin (the callers leave the isolation level as it is)
                    Exec("START TRANSACTION");
                    inTransaction = true;
                    w.EnvChange(8, BitConverter.GetBytes(++transactionId), new byte[0]);
                    break;
                case 7: // commit
                    Exec("COMMIT");
                    EndTransaction(w, 9);
                    break;
                case 8: // rollback
                    Exec("ROLLBACK");
                    EndTransaction(w, 10);
                    break;
                default:
                    throw new NotSupportedException("The SQL Server stand-in takes no distributed transactions or save points.");
            }
            w.DoneToken(TdsWriter.Done, 0, 0, 0);
        }

        private void EndTransaction(TdsWriter w, int type)
        {
            if (!inTransaction) return;
            inTransaction = false;
            w.EnvChange(type, new byte[0], BitConverter.GetBytes(transactionId));
        }
        #endregion

        #region Running statements on MariaDB
        /// <summary>Runs the statements of a batch until one fails; false when one did.</summary>
        private bool Execute(string text, List<RpcParameter> parameters, TdsWriter w, byte doneToken)
        {
            foreach (string statement in TSql.Split(text))
            {
                string sql;
                StatementKind kind = TSql.Translate(statement, out sql);
                try
                {
                    using (MySqlCommand cmd = Command(sql, parameters))
                    {
                        if (kind == StatementKind.Print)
                            w.Message(false, 0, 0, Convert.ToString(cmd.ExecuteScalar(), CultureInfo.InvariantCulture));
                        else
                            Results(cmd, w, doneToken, TSql.RowCommand(sql));
                    }
                }
                catch (Exception e) when (!(e is IOException))
                {
                    Error(w, e);
                    return false;
                }
            }
            return true;
        }

        /// <summary>Calls a MariaDB procedure; output parameters come back as return values.</summary>
        private bool Call(string procedure, List<RpcParameter> parameters, TdsWriter w)
        {
            // "dbo.Name" or "[dbo].[Name]": MariaDB has no schema level, the name is enough.
            string name = procedure.Split('.').Last().Trim('[', ']');
            try
            {
                using (MySqlCommand cmd = new MySqlCommand(name, db) { CommandType = CommandType.StoredProcedure })
                {
                    foreach (RpcParameter p in parameters)
                        cmd.Parameters.Add(new MySqlParameter(p.Name, p.Value) { Direction = p.Output ? ParameterDirection.InputOutput : ParameterDirection.Input });
                    Results(cmd, w, TdsWriter.DoneInProc, 0);
                    // MariaDB procedures have no return status; SQL Server's is 0 for a procedure that ends without RETURN.
                    w.ReturnStatus(0);
                    for (int i = 0; i < parameters.Count; i++)
                    {
                        if (parameters[i].Output)
                            w.ReturnValue(i, parameters[i].Name, parameters[i].Type, cmd.Parameters[i].Value);
                    }
                }
                return true;
            }
            catch (Exception e) when (!(e is IOException))
            {
                Error(w, e);
                return false;
            }
        }

        private MySqlCommand Command(string sql, List<RpcParameter> parameters)
        {
            MySqlCommand cmd = new MySqlCommand(sql, db);
            if (parameters != null)
            {
                foreach (RpcParameter p in parameters) cmd.Parameters.AddWithValue(p.Name, p.Value);
            }
            return cmd;
        }

        private void Results(MySqlCommand cmd, TdsWriter w, byte doneToken, ushort rowCommand)
        {
            ushort status = TdsWriter.DoneMore | TdsWriter.DoneCount;
            using (MySqlDataReader r = cmd.ExecuteReader())
            {
                do
                {
                    if (r.FieldCount == 0) continue;
                    List<object[]> rows = new List<object[]>();
                    while (r.Read())
                    {
                        object[] values = new object[r.FieldCount];
                        r.GetValues(values);
                        rows.Add(values);
                    }
                    // The result set is written whole or not at all, so that an error token never lands inside a row.
                    TdsWriter result = new TdsWriter();
                    List<Column> columns = Columns(r, rows);
                    result.ColumnMetadata(columns);
                    foreach (object[] values in rows) result.Row(columns, values);
                    result.DoneToken(doneToken, status, TdsWriter.CmdSelect, rows.Count);
                    w.Bytes(result.ToArray());
                }
                while (r.NextResult());
                if (rowCommand != 0) w.DoneToken(doneToken, status, rowCommand, r.RecordsAffected);
            }
        }

        /// <summary>The SQL Server type of each result column, from MariaDB's: bit, int, bigint, or else nvarchar.</summary>
        private static List<Column> Columns(MySqlDataReader r, List<object[]> rows)
        {
            DataTable schema = r.GetSchemaTable();
            List<Column> columns = new List<Column>();
            for (int i = 0; i < r.FieldCount; i++)
            {
                Type clr = r.GetFieldType(i);
                TdsType t;
                if (clr == typeof(bool) || r.GetDataTypeName(i).Equals("BIT", StringComparison.OrdinalIgnoreCase))
                    t = new TdsType(TdsType.BitN, 1);
                else if (clr == typeof(int) || (clr == typeof(long) && String.IsNullOrEmpty(schema.Rows[i]["BaseTableName"] as string)
                    && rows.All(row => row[i] is DBNull || ((long)row[i] >= int.MinValue && (long)row[i] <= int.MaxValue))))
                    t = new TdsType(TdsType.IntN, 4);   // with COUNT(*) and the like, which are int on SQL Server
                else if (clr == typeof(long))
                    t = new TdsType(TdsType.IntN, 8);
                else
                    t = new TdsType(TdsType.NVarChar);
                columns.Add(new Column { Name = r.GetName(i), Type = t });
            }
            return columns;
        }

        private void Error(TdsWriter w, Exception e)
        {
            MySqlException me = e as MySqlException;
            w.Message(true, me != null ? TSql.ErrorNumber(me.Number) : 50000, 16, e.Message);
        }

        private void Exec(string sql)
        {
            using (MySqlCommand cmd = new MySqlCommand(sql, db)) cmd.ExecuteNonQuery();
        }

        private static string Quote(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }
        #endregion
    }
}
