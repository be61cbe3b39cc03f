// SQL Server stand-in (not SQL Server): one client connection. It answers the pre-login (no
// encryption), logs in to MariaDB with the login's user, password and database, runs SQL batches,
// RPC calls (sp_executesql with its parameters, stored procedures with output parameters) and
// transaction requests on that MariaDB connection, and sends back rows, row counts, PRINT output
// and errors as TDS tokens. With MARS (MultipleActiveResultSets=true) the messages after the login
// come in the SMP sessions of [MC-SMP]; all sessions of the connection share its MariaDB connection
// and transaction, and each answer is read whole from MariaDB before it is sent.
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
        /// <summary>A MARS session ([MC-SMP]): its SID, the TDS message it is receiving, and the SEQNUM of the
        /// last DATA packet received and sent.</summary>
        private sealed class SmpSession
        {
            public ushort Id;
            public MemoryStream Body = new MemoryStream();
            public byte Type;
            public int Status;
            public uint Received, Sent;
        }

        private const int PacketSize = 4096;
        private const byte SmpId = 0x53, SmpSyn = 0x01, SmpAck = 0x02, SmpFin = 0x04, SmpData = 0x08;
        // How many DATA packets past the last one received a client may send before the next acknowledgement.
        private const uint SmpWindow = 4;
        private const string SqlMode = "MSSQL,NO_BACKSLASH_ESCAPES,STRICT_ALL_TABLES,ERROR_FOR_DIVISION_BY_ZERO";

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly string mariaDb;
        private MySqlConnection db;
        private string loginDatabase = "";
        private bool inTransaction;
        private long transactionId;
        private readonly Dictionary<ushort, SmpSession> sessions = new Dictionary<ushort, SmpSession>();
        private SmpSession current;     // the MARS session whose message is being answered; null without MARS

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
                            case 0x12: PreLogin(message, w); break;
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
                if (header[0] == SmpId)
                {
                    byte[] message = SmpPacket(header, out type, out status);
                    if (message != null) return message;
                    continue;
                }
                current = null;
                type = header[0];
                status |= header[1];
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(data)) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();
            }
        }

        private bool ReadFully(byte[] buffer, int from = 0)
        {
            for (int read = from, n; read < buffer.Length; read += n)
            {
                n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) return false;
            }
            return true;
        }

        /// <summary>Takes one SMP packet, whose first 8 bytes are read: SYN opens a session, FIN closes it, the client's
        /// ACK needs nothing (answers are sent whole), DATA carries TDS packets of the session's message. Returns the
        /// message when its last packet came (current is then its session), else null; a message still incomplete is
        /// acknowledged, so that the client may send on.</summary>
        private byte[] SmpPacket(byte[] first, out byte type, out int status)
        {
            type = 0;
            status = 0;
            byte[] header = new byte[16];
            Buffer.BlockCopy(first, 0, header, 0, 8);
            byte[] payload = new byte[Math.Max(BitConverter.ToInt32(header, 4), 16) - 16];
            if (!ReadFully(header, 8) || !ReadFully(payload)) throw new EndOfStreamException();
            byte flags = header[1];
            ushort id = BitConverter.ToUInt16(header, 2);
            SmpSession session;
            if (flags == SmpFin) sessions.Remove(id);
            if (flags != SmpSyn && flags != SmpData) return null;
            if (!sessions.TryGetValue(id, out session)) sessions[id] = session = new SmpSession { Id = id };
            if (flags == SmpSyn) return null;

            session.Received = BitConverter.ToUInt32(header, 8);
            bool last = false;
            for (int at = 0, length; at + 8 <= payload.Length; at += length)
            {
                length = Math.Max((payload[at + 2] << 8) | payload[at + 3], 8);
                session.Type = payload[at];
                session.Status |= payload[at + 1];
                session.Body.Write(payload, at + 8, Math.Min(length, payload.Length - at) - 8);
                last = (payload[at + 1] & 0x01) != 0;
            }
            current = session;
            if (!last)
            {
                stream.Write(SmpHeader(SmpAck, 0), 0, 16);
                return null;
            }
            type = session.Type;
            status = session.Status;
            byte[] message = session.Body.ToArray();
            session.Body.SetLength(0);
            session.Status = 0;
            return message;
        }

        /// <summary>The SMP header of a packet of the current session: DATA takes the next SEQNUM, ACK repeats the last;
        /// WNDW lets the client send SmpWindow packets past the last one received.</summary>
        private byte[] SmpHeader(byte flags, int length)
        {
            byte[] h = new byte[16];
            h[0] = SmpId;
            h[1] = flags;
            BitConverter.GetBytes(current.Id).CopyTo(h, 2);
            BitConverter.GetBytes(length + 16).CopyTo(h, 4);
            BitConverter.GetBytes(flags == SmpData ? ++current.Sent : current.Sent).CopyTo(h, 8);
            BitConverter.GetBytes(current.Received + SmpWindow).CopyTo(h, 12);
            return h;
        }

        private void Send(TdsWriter w)
        {
            byte[] data = w.ToArray();
            byte packetId = 1;
            int offset = 0;
            do
            {
                // Packets here never exceed 4096 bytes, whatever packet size the login asked for,
                // while SQL Server uses the size the client requested, within its limits, and
                // reports that size in the packet size ENVCHANGE.
                int n = Math.Min(PacketSize - 8, data.Length - offset);
                byte[] packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(offset + n == data.Length ? 1 : 0);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, n);
                if (current != null) stream.Write(SmpHeader(SmpData, packet.Length), 0, 16);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            }
            while (offset < data.Length);
        }
        #endregion

        #region Login
        /// <summary>Answers the client's pre-login; MARS as the client asks (option 4), which then sends its messages
        /// after the login in SMP sessions.</summary>
        private static void PreLogin(byte[] m, TdsWriter w)
        {
            byte mars = 0;
            for (int at = 0; at + 5 <= m.Length && m[at] != 0xFF; at += 5)
            {
                int offset = (m[at + 1] << 8) | m[at + 2];
                if (m[at] == 0x04 && ((m[at + 3] << 8) | m[at + 4]) > 0 && offset < m.Length) mars = m[offset];
            }
            // A client that requires encryption cannot connect to this stub, whereas SQL Server
            // can encrypt the login alone or the whole connection with TLS.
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
                mars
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

            // SQL Server takes a login with no user name as integrated Windows authentication;
            // this stub refuses it.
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
            // Only sp_executesql is recognised among procedures called by id; SQL Server also runs
            // the others, such as sp_prepare and sp_execute, which end in an error here.
            if (procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                // The second parameter, the declaration of the parameters, is skipped here, so
                // each value keeps the type it was sent with, while SQL Server converts the values
                // to the types that declaration gives.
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
                    // The isolation level and transaction name in the request are not read here,
                    // while SQL Server applies the isolation level the request gives.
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
                StatementKind kind = TSql.Translate(Catalog.Answer(statement, db), out sql);
                try
                {
                    using (MySqlCommand cmd = Command(sql, parameters))
                    {
                        string[] update = TSql.ParseUpdateOutput(sql);
                        if (kind == StatementKind.Print)
                            w.Message(false, 0, 0, Convert.ToString(cmd.ExecuteScalar(), CultureInfo.InvariantCulture));
                        else if (update != null)
                            UpdateOutput(update, parameters, w, doneToken);
                        else
                            Results(cmd, w, doneToken, TSql.RowCommand(sql));
                    }
                }
                catch (Exception e) when (!(e is IOException))
                {
                    Error(w, e);
                    // The batch stops at the first failing statement here, while SQL Server goes
                    // on with the next statement after many statement-level errors, such as a
                    // constraint violation, unless XACT_ABORT is on.
                    return false;
                }
            }
            return true;
        }

        /// <summary>Calls a MariaDB procedure: the RPC parameters are matched by name to the procedure's (Name or p_Name,
        /// see TSql.Procedure), output parameters go through user variables and come back as return values, and the
        /// procedure's p_RETURN_VALUE, if it has one, as its return status (0 when it has none or it is NULL).</summary>
        private bool Call(string procedure, List<RpcParameter> parameters, TdsWriter w)
        {
            // "dbo.Name" or "[dbo].[Name]": MariaDB has no schema level, the name is enough.
            string name = procedure.Split('.').Last().Trim('[', ']');
            try
            {
                List<string[]> declared = new List<string[]>();
                using (MySqlCommand cmd = new MySqlCommand("SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE()"
                    + " AND SPECIFIC_NAME = @name AND ROUTINE_TYPE = 'PROCEDURE' AND ORDINAL_POSITION > 0 ORDER BY ORDINAL_POSITION", db))
                {
                    cmd.Parameters.AddWithValue("@name", name);
                    using (MySqlDataReader r = cmd.ExecuteReader())
                        while (r.Read()) declared.Add(new[] { r.GetString(0), r.GetString(1) });
                }
                using (MySqlCommand cmd = new MySqlCommand("", db))
                {
                    List<string> args = new List<string>(), outputs = new List<string>();
                    Dictionary<int, int> outputOf = new Dictionary<int, int>();
                    int returnAt = -1;
                    for (int i = 0; i < declared.Count; i++)
                    {
                        string dn = declared[i][0];
                        int pi = parameters.FindIndex(p => String.Equals(p.Name.TrimStart('@'), dn, StringComparison.OrdinalIgnoreCase)
                            || String.Equals("p_" + p.Name.TrimStart('@'), dn, StringComparison.OrdinalIgnoreCase));
                        object value = pi >= 0 ? parameters[pi].Value : DBNull.Value;
                        if (declared[i][1] == "IN")
                        {
                            args.Add("@a" + i);
                            cmd.Parameters.AddWithValue("@a" + i, value);
                            continue;
                        }
                        if (String.Equals(dn, TSql.ReturnParameter, StringComparison.OrdinalIgnoreCase)) returnAt = outputs.Count;
                        else if (pi >= 0 && parameters[pi].Output) outputOf[pi] = outputs.Count;
                        args.Add("@o" + i);
                        outputs.Add("@o" + i);
                        Exec("SET @o" + i + " = NULL");
                        if (declared[i][1] == "INOUT")
                        {
                            using (MySqlCommand set = new MySqlCommand("SET @o" + i + " = @v", db))
                            {
                                set.Parameters.AddWithValue("@v", value);
                                set.ExecuteNonQuery();
                            }
                        }
                    }
                    cmd.CommandText = "CALL " + name + "(" + String.Join(", ", args) + ")";
                    Results(cmd, w, TdsWriter.DoneInProc, 0);
                    object[] values = new object[outputs.Count];
                    if (outputs.Count > 0)
                    {
                        using (MySqlCommand get = new MySqlCommand("SELECT " + String.Join(", ", outputs), db))
                        using (MySqlDataReader r = get.ExecuteReader())
                        {
                            r.Read();
                            r.GetValues(values);
                        }
                    }
                    w.ReturnStatus(returnAt >= 0 && !(values[returnAt] is DBNull) ? Convert.ToInt32(values[returnAt]) : 0);
                    for (int i = 0; i < parameters.Count; i++)
                    {
                        if (parameters[i].Output)
                            w.ReturnValue(i, parameters[i].Name, parameters[i].Type, outputOf.ContainsKey(i) ? values[outputOf[i]] : DBNull.Value);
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

        /// <summary>UPDATE ... OUTPUT ... WHERE ... (see TSql.ParseUpdateOutput): the keys of the rows that the WHERE
        /// selects are read and locked, the rows updated by key, and the output read from them.</summary>
        private void UpdateOutput(string[] update, List<RpcParameter> parameters, TdsWriter w, byte doneToken)
        {
            string table = update[0], key;
            using (MySqlCommand cmd = new MySqlCommand("SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @t AND COLUMN_KEY = 'PRI'", db))
            {
                cmd.Parameters.AddWithValue("@t", table);
                key = Convert.ToString(cmd.ExecuteScalar());
            }
            bool own = !inTransaction;
            if (own) Exec("START TRANSACTION");
            try
            {
                List<object> keys = new List<object>();
                using (MySqlCommand cmd = Command("SELECT " + key + " FROM " + table + " WHERE " + update[3] + (update[4] != null ? " LIMIT " + update[4] : "") + " FOR UPDATE", parameters))
                using (MySqlDataReader r = cmd.ExecuteReader())
                    while (r.Read()) keys.Add(r.GetValue(0));
                string byKey = keys.Count == 0 ? "1 = 0" : key + " IN (" + String.Join(", ", keys.Select((k, i) => "@k" + i)) + ")";
                long count;
                using (MySqlCommand cmd = Command("UPDATE " + table + " SET " + update[1] + " WHERE " + byKey, parameters))
                {
                    for (int i = 0; i < keys.Count; i++) cmd.Parameters.AddWithValue("@k" + i, keys[i]);
                    count = cmd.ExecuteNonQuery();
                }
                using (MySqlCommand cmd = Command("SELECT " + update[2] + " FROM " + table + " WHERE " + byKey, null))
                {
                    for (int i = 0; i < keys.Count; i++) cmd.Parameters.AddWithValue("@k" + i, keys[i]);
                    Results(cmd, w, doneToken, 0);
                }
                if (own) Exec("COMMIT");
            }
            catch
            {
                if (own) Exec("ROLLBACK");
                throw;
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

        /// <summary>The SQL Server type of each result column, from MariaDB's: bit, tinyint, smallint, int, bigint,
        /// float, real, datetime, decimal, varbinary, or else nvarchar.</summary>
        private static List<Column> Columns(MySqlDataReader r, List<object[]> rows)
        {
            // Column types are inferred from the MariaDB result, so a column that SQL Server would
            // send as varchar, date, datetime2, time or uniqueidentifier arrives as nvarchar or
            // datetime, and a computed integer is int or bigint depending on the values in its
            // rows, while SQL Server's type depends on the expression only.
            DataTable schema = r.GetSchemaTable();
            List<Column> columns = new List<Column>();
            for (int i = 0; i < r.FieldCount; i++)
            {
                Type clr = r.GetFieldType(i);
                bool computed = String.IsNullOrEmpty(schema.Rows[i]["BaseTableName"] as string);
                TdsType t;
                if (clr == typeof(bool) || r.GetDataTypeName(i).Equals("BIT", StringComparison.OrdinalIgnoreCase))
                    t = new TdsType(TdsType.BitN, 1);
                else if (clr == typeof(byte) || clr == typeof(sbyte))
                    t = new TdsType(TdsType.IntN, 1);
                else if (clr == typeof(short) || clr == typeof(ushort) && !computed)
                    t = new TdsType(TdsType.IntN, 2);
                else if (clr == typeof(int) || clr == typeof(ushort) || ((clr == typeof(long) || clr == typeof(decimal) && Scale(schema, i) == 0) && computed
                    && rows.All(row => row[i] is DBNull || (Convert.ToDecimal(row[i]) >= int.MinValue && Convert.ToDecimal(row[i]) <= int.MaxValue))))
                    t = new TdsType(TdsType.IntN, 4);   // with COUNT(*), SUM(int) and the like, which are int on SQL Server
                else if (clr == typeof(long) || clr == typeof(uint) || clr == typeof(ulong) || clr == typeof(decimal) && Scale(schema, i) == 0 && computed)
                    t = new TdsType(TdsType.IntN, 8);
                else if (clr == typeof(double))
                    t = new TdsType(TdsType.FltN, 8);
                else if (clr == typeof(float))
                    t = new TdsType(TdsType.FltN, 4);
                else if (clr == typeof(DateTime))
                    t = new TdsType(TdsType.DateTimeN, 8);
                else if (clr == typeof(decimal))
                    t = new TdsType(TdsType.DecimalN, 17, 38, (byte)Scale(schema, i));
                else if (clr == typeof(byte[]))
                    t = new TdsType(TdsType.BigVarBinary);
                else
                    t = new TdsType(TdsType.NVarChar);
                columns.Add(new Column { Name = r.GetName(i), Type = t });
            }
            return columns;
        }

        private static int Scale(DataTable schema, int i)
        {
            object scale = schema.Rows[i]["NumericScale"];
            return scale is DBNull ? 0 : Math.Min(Convert.ToInt32(scale), 38);
        }

        private void Error(TdsWriter w, Exception e)
        {
            MySqlException me = e as MySqlException;
            // Severity is always 16 here, and errors that do not come from MariaDB get number
            // 50000, while SQL Server sends each error with its own number, severity and state.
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
