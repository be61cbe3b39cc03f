/*
 * Creates, changes and activates customer contracts stored in a SQL database, recording each
 * change as rows in the Customer, Contract, ContractContractType, ItpInstance, ContractInstance
 * and DispatchInfo tables. CreateContract checks the partner, customer, contract type and instance
 * first, then inserts the customer and contract rows, links the type, claims the instance and adds
 * a ContractInstance row in state 'next', all inside one transaction. ActivateCoreInstance later
 * requires that 'next' row, builds the contract's DispatchInfo row from Contract, ItpInstance and
 * HttpAppInstance data, and shifts the ContractInstance states forward in a second transaction.
 * ChangeContract rewrites the chosen Contract columns and copies the text columns into
 * DispatchInfo only while an instance is active. DispatchInfo rows are keyed by
 * "PartnerId_CustomerId".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace ManageCM
{
    internal partial class CMInstance : IDisposable
    {

        /// <summary>
        /// Returns true only when the first DispatchInfo row for the contract has
        /// InteractiveHttpApp exactly equal to "OnLine" (ordinal, case-sensitive). The loop returns
        /// on its first pass, so it behaves like an if. No matching row gives false.
        /// </summary>
        private bool
        contractUsesLegacyOnline (
            string contractId
            )
        {
            using (SqlCommand cmd =
                        newSqlCommand (@"SELECT InteractiveHttpApp FROM DispatchInfo WHERE contractId = @contractId"))
            {
                // ContractId is bound as NVarChar(200) everywhere in this class, while partner and
                // customer are bound as NVarChar(50).
                cmd.Parameters.Add ("contractId", SqlDbType.NVarChar, 200).Value = contractId;

                using (SqlDataReader rdr = cmd.ExecuteReader ())
                {
                    while ( rdr.Read () )
                    {
                        return rdr.GetString (0).Equals ("OnLine");
                    }
                }
            }
            return false;
        }

        // Make sure that the Interactive and Repository
        // connection details from the ItpInstance have been registered if the
        // Instance is assigned to the Contract.
        //
        // If legacyOnLine is true the Interactive points to the OnLine application,
        // otherwise to the ITPi application.
        //
        private void
        UpdateDispatchInfo (
            string contractId,
            bool newContract,
            string instance,
            string partner,
            string customer,
            bool legacyOnLine
            )
        {
            // A single command serves both the INSERT and the UPDATE. Its text is chosen first,
            // and its parameters are collected from the three queries below, so it only runs at
            // the end, once every value has been bound. Parameters are matched by name, so the
            // order in which they are added does not matter.
            using (SqlCommand cmd =
                          newSqlCommand (null))
            {
                // newContract is set by ActivateCoreInstance and is true whenever DispatchInfo
                // does not hold exactly one row for this ContractId. The UPDATE branch overwrites
                // every column except the key.
                if ( newContract )
                {
                    cmd.CommandText = @"
INSERT INTO DispatchInfo (
          ContractId,SoftwareVersion,ItpValidationId,ExternalCustomerId,
          InteractiveHttpApp,
          InteractiveHost,InteractivePort,InteractiveSite,InteractivePage,
          ItpOnLineRedirectUrl,
          ItpRepositoryHost,ItpRepositoryPort,ItpRepositorySite,ItpRepositoryPage,
          RepositoryServerHost, RepositoryServerPort,
          OutputManagementHotFolder,CCMToolboxManifestPath,
          ItpServerHost, ItpServerPort)
  VALUES (@ContractId,@SoftwareVersion,@ItpValidationId,@ExternalCustomerId,
          @InteractiveHttpApp,
          @InteractiveHost,@InteractivePort,@InteractiveSite,@InteractivePage,
          @ItpOnLineRedirectUrl,
          @ItpRepositoryHost,@ItpRepositoryPort,@ItpRepositorySite,@ItpRepositoryPage,
          @RepositoryServerHost, @RepositoryServerPort,
          @OutputManagementHotFolder,@CCMToolboxManifestPath,
          @ItpServerHost, @ItpServerPort)";
                }
                else
                {
                    cmd.CommandText = @"
UPDATE DispatchInfo
  SET SoftwareVersion=@SoftwareVersion,ItpValidationId=@ItpValidationId,ExternalCustomerId=@ExternalCustomerId,
      InteractiveHttpApp=@InteractiveHttpApp,
      InteractiveHost=@InteractiveHost,InteractivePort=@InteractivePort,InteractiveSite=@InteractiveSite,InteractivePage=@InteractivePage,
      ItpOnLineRedirectUrl=@ItpOnLineRedirectUrl,
      ItpRepositoryHost=@ItpRepositoryHost,ItpRepositoryPort=@ItpRepositoryPort,ItpRepositorySite=@ItpRepositorySite,ItpRepositoryPage=@ItpRepositoryPage,
      RepositoryServerHost=@RepositoryServerHost, RepositoryServerPort=@RepositoryServerPort,
      OutputManagementHotFolder=@OutputManagementHotFolder,
      CCMToolboxManifestPath=@CCMToolboxManifestPath,
      ItpServerHost=@ItpServerHost,
      ItpServerPort=@ItpServerPort
  WHERE ContractId=@ContractId";
                }
                cmd.Parameters.Add ("ContractId", SqlDbType.NVarChar, 200).Value = contractId;
                // The value written here is the same string that the HttpAppInstance switch below
                // matches on and that contractUsesLegacyOnline compares against.
                cmd.Parameters.Add ("InteractiveHttpApp", SqlDbType.NVarChar, 50).Value =
                            (legacyOnLine ? "OnLine" : "ITPi");
                // Reads the contract-level settings for this partner and customer. GetValue
                // returns DBNull for NULL columns, so AddWithValue passes SQL NULL straight
                // through into DispatchInfo.
                using (SqlCommand contractCmd =
                              newSqlCommand (@"SELECT ExternalCustomerId,ItpOnLineRedirectUrl,OutputManagementHotFolder,CCMToolboxManifestPath FROM Contract WHERE PartnerId = @part and CustomerId = @cust"))
                {
                    contractCmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                    contractCmd.Parameters.Add ("cust", SqlDbType.NVarChar, 50).Value = customer;
                    using (SqlDataReader contractRdr = contractCmd.ExecuteReader ())
                    {
                        while ( contractRdr.Read () )
                        {
                            cmd.Parameters.AddWithValue ("ExternalCustomerId", contractRdr.GetValue (0));
                            cmd.Parameters.AddWithValue ("ItpOnLineRedirectUrl", contractRdr.GetValue (1));
                            cmd.Parameters.AddWithValue ("OutputManagementHotFolder", contractRdr.GetValue (2));
                            cmd.Parameters.AddWithValue ("CCMToolboxManifestPath", contractRdr.GetValue (3));
                        }
                    }
                }
                // Only the first ItpInstance row is read (an if, not a while). It supplies the
                // version and validation columns for the instance being activated.
                using (SqlCommand instanceCmd =
                                newSqlCommand (@"SELECT SoftwareVersion,ItpValidationId FROM ItpInstance WHERE ItpInstanceId = @inst"))

                {
                    instanceCmd.Parameters.Add ("inst", SqlDbType.NVarChar, 50).Value = instance;
                    using (SqlDataReader instanceRdr = instanceCmd.ExecuteReader ())
                    {
                        if ( instanceRdr.Read () )
                        {
                            cmd.Parameters.AddWithValue ("SoftwareVersion", instanceRdr.GetValue (0));
                            cmd.Parameters.AddWithValue ("ItpValidationId", instanceRdr.GetValue (1));
                        }
                    }
                }
                // Each HTTP application registered for the instance fills a different group of
                // DispatchInfo columns, and the HttpAppName in column 0 picks the group. Columns
                // 1–4 are host, port, site and start page.
                using (SqlCommand httpCmd =
                                newSqlCommand (@"SELECT HttpAppName,Host,Port,Site,StartPage FROM HttpAppInstance WHERE ItpInstanceId = @inst"))
                {
                    httpCmd.Parameters.Add ("inst", SqlDbType.NVarChar, 50).Value = instance;

                    using (SqlDataReader httpRdr = httpCmd.ExecuteReader ())
                    {
                        while ( httpRdr.Read () )
                        {
                            switch ( httpRdr.GetString (0) )
                            {
                                case "OnLine":
                                    // OnLine and ITPi rows both target the same Interactive*
                                    // parameters. The legacyOnLine flag lets only the matching row
                                    // bind them, so an instance that has both rows contributes
                                    // just one set.
                                    if ( legacyOnLine )
                                    {
                                        cmd.Parameters.AddWithValue ("InteractiveHost", httpRdr.GetValue (1));
                                        cmd.Parameters.AddWithValue ("InteractivePort", httpRdr.GetValue (2));
                                        cmd.Parameters.AddWithValue ("InteractiveSite", httpRdr.GetValue (3));
                                        cmd.Parameters.AddWithValue ("InteractivePage", httpRdr.GetValue (4));
                                    }

                                    break;

                                case "ITPi":
                                    if ( !legacyOnLine )
                                    {
                                        cmd.Parameters.AddWithValue ("InteractiveHost", httpRdr.GetValue (1));
                                        cmd.Parameters.AddWithValue ("InteractivePort", httpRdr.GetValue (2));
                                        cmd.Parameters.AddWithValue ("InteractiveSite", httpRdr.GetValue (3));
                                        cmd.Parameters.AddWithValue ("InteractivePage", httpRdr.GetValue (4));
                                    }

                                    break;

                                // A Repository row fills all four ItpRepository* columns,
                                // including the start page.
                                case "Repository":
                                    cmd.Parameters.AddWithValue ("ItpRepositoryHost", httpRdr.GetValue (1));
                                    cmd.Parameters.AddWithValue ("ItpRepositoryPort", httpRdr.GetValue (2));
                                    cmd.Parameters.AddWithValue ("ItpRepositorySite", httpRdr.GetValue (3));
                                    cmd.Parameters.AddWithValue ("ItpRepositoryPage", httpRdr.GetValue (4));
                                    break;

                                // RepositoryServerClient and Server rows contribute only host and
                                // port; their site and start page are ignored.
                                case "RepositoryServerClient":
                                    cmd.Parameters.AddWithValue ("RepositoryServerHost", httpRdr.GetValue (1));
                                    cmd.Parameters.AddWithValue ("RepositoryServerPort", httpRdr.GetValue (2));
                                    break;

                                case "Server":
                                    cmd.Parameters.AddWithValue ("ItpServerHost", httpRdr.GetValue (1));
                                    cmd.Parameters.AddWithValue ("ItpServerPort", httpRdr.GetValue (2));
                                    break;

                                // We don't need to copy any of these yet.
                                case "WSI":
                                case "RepositoryServerInternal":
                                case "BaseAdmin":
                                case "ITPCcm":
                                    // These names are listed so that they fall through to break
                                    // instead of reaching the default branch, which would abort
                                    // the activation.
                                    break;

                                // Any HttpAppName not listed above throws. The exception leaves
                                // ActivateCoreInstance through its catch, which rolls back the
                                // whole activation.
                                default:
                                    throw new ArgumentException (String.Format (
                                        "Encountered invalid HttpAppName ({0}) in the list of HTTP Applications.", httpRdr.GetString (0)
                                        )
                                    );
                            }
                        }
                    }
                }
                // Zero affected rows means the UPDATE found no DispatchInfo row for the
                // ContractId, or the INSERT added nothing. The exception propagates to the
                // caller's rollback.
                if ( cmd.ExecuteNonQuery () == 0 )
                {
                    throw new ArgumentException ("Could not update DispatchInfo table.");
                }
            }
        }

        // Move the association to the next contract to the active
        // The intent is that the pending association has been made recently (or not)
        // and we can account for the status we see now.  These must be done one at a
        // time to avoid conditions where DispatchInfo becomes invalid.  Most of all,
        // /ActivateInstance cannot be aborted once it's started and I don't want to
        // create conditions where the database is left in a bad state.
        public void
        ActivateCoreInstance (
            string partner,
            string customer,
            bool legacyOnLine,
            string host,
            int instanceNum
            )
        {
            // The resulting string is the ItpInstanceId key used by every query in this method and
            // by UpdateDispatchInfo.
            string instance = instanceName (host, instanceNum);

            // Make sure that this instance has been assigned to the Contract
            string contractId = "?";
            // Looks only for this instance's row under this partner and customer. No row means the
            // instance was never assigned; a row in any state other than 'next' is rejected and
            // its state is reported. For example, activating an instance that is already 'active'
            // fails with "...is in state 'active'."
            using (SqlCommand cmd = newSqlCommand (
                        "SELECT Status,PartnerId,CustomerId FROM ContractInstance WHERE ItpInstanceId = @id" +
                        " AND partnerId = @part AND CustomerId = @cust")
                  )
            {
                cmd.Parameters.Add ("id", SqlDbType.NVarChar, 50).Value = instance;
                cmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add ("cust", SqlDbType.NVarChar, 50).Value = customer;
                bool error = false;
                bool found = false;
                string status = "?";
                using (SqlDataReader rdr = cmd.ExecuteReader ())
                {
                    while ( rdr.Read () )
                    {
                        found = true;
                        if ( rdr.GetString (0) != "next" )
                        {
                            error = true;
                            status = rdr.GetString (0);
                        }
                        else
                        {
                            // Builds the DispatchInfo key from the row's own IDs, e.g. partner
                            // "P1" and customer "C9" give "P1_C9". ChangeContract builds the same
                            // form from its arguments.
                            contractId = rdr.GetString (1) + "_" + rdr.GetString (2);
                        }
                    }
                }
                // Both checks run after the reader has closed, so the exceptions do not leave an
                // open reader on the connection.
                if ( !found )
                {
                    throw new ArgumentException (
                        String.Format (
                            "Instance {1} on host {0} has not been assigned to Partner '{2}' Customer '{3}'.",
                            host, instanceNum, partner, customer)
                    );
                }
                if ( error )
                {
                    throw new ArgumentException (
                        String.Format (
                            "Instance {1} on host {0} has been assigned to Partner " +
                            "'{2}' Customer '{3}' but is in state '{4}'.",
                            host, instanceNum, partner, customer, status)
                    );
                }
            }

            // COUNT(*) comes back as an int. Zero rows makes newContract true, so
            // UpdateDispatchInfo inserts; exactly one row makes it update in place.
            bool newContract;
            using (SqlCommand cmd = newSqlCommand (
                        "SELECT COUNT(*) FROM DispatchInfo WHERE ContractId = @cId"))
            {
                cmd.Parameters.Add ("cId", SqlDbType.NVarChar, 200).Value = contractId;
                // If this is a new contract
                newContract = (int) cmd.ExecuteScalar () != 1;
            }

            // The DispatchInfo write and all three status shifts share one transaction. If any
            // step throws, the catch rolls everything back and rethrows the original exception.
            BeginTransaction ("ActivateInstance");
            try
            {
                UpdateDispatchInfo (contractId, newContract, instance, partner, customer, legacyOnLine);
                // The order of the shifts matters: previous→invalidated, then active→previous,
                // then next→active, so each state is emptied before the next one moves in.
                // Example: A 'previous', B 'active', C 'next' end as A 'invalidated', B
                // 'previous', C 'active'. Running next→active first would let the later steps push
                // C on to 'invalidated' as well.
                using (SqlCommand cmd = newSqlCommand (
                            "UPDATE ContractInstance SET Status = @new WHERE" +
                            " PartnerId = @part AND CustomerId = @cust AND Status = @old"))
                {
                    cmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add ("cust", SqlDbType.NVarChar, 50).Value = customer;
                    cmd.Parameters.Add ("new", SqlDbType.NVarChar, 50).Value = "invalidated";
                    cmd.Parameters.Add ("old", SqlDbType.NVarChar, 50).Value = "previous";
                    // The first two shifts may touch no rows, for example on a contract's first
                    // activation with no active or previous instance, so their counts are not
                    // checked.
                    cmd.ExecuteNonQuery ();
                    cmd.Parameters["new"].Value = "previous";
                    cmd.Parameters["old"].Value = "active";
                    cmd.ExecuteNonQuery ();
                    cmd.Parameters["new"].Value = "active";
                    cmd.Parameters["old"].Value = "next";
                    // Exactly one 'next' row must move. Any other count throws, and the rollback
                    // also undoes the DispatchInfo write and the two earlier shifts.
                    if ( cmd.ExecuteNonQuery () == 1 )
                    {
                        Console.WriteLine (
                            "Activated Instance {1} on Host {0} for the Contract of Partner '{2}' Customer '{3}'.", host, instanceNum, partner, customer);
                    }
                    else
                    {
                        throw new ArgumentException (
                            "Could not shift the pending Contract Instance to active.");
                    }
                }
                Commit ();
            }
            catch
            {
                Rollback ();
                throw;
            }
        }

        // Create the Customer/Contract from the supplied parameters. Machine/Instance/ContractInstance
        // are not yet set.
        private void
        SetupNewContract (
            string partner,
            string customer,
            bool newCustomer,
            string url,
            string outputManagementHotFolder,
            bool export,
            bool import,
            string toolboxpath
            )
        {
            // CreateContract sets newCustomer from a COUNT on Customer, so the customer row is
            // inserted only when none exists for this partner.
            if ( newCustomer )
            {
                Console.WriteLine ("Creating Customer {0}.", customer);
                using (SqlCommand cmd =
                              newSqlCommand (@"INSERT INTO Customer (PartnerId,CustomerId) VALUES (@part,@cust)"))
                {
                    cmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add ("cust", SqlDbType.NVarChar, 50).Value = customer;
                    if ( cmd.ExecuteNonQuery () == 0 )
                    {
                        throw new ArgumentException (
                            String.Format ("Could not add Customer '{1}' to the Customers database.",
                            partner, customer)
                        );
                    }
                }
            }
            Console.WriteLine ("Creating Contract for Partner {0}, Customer {1}.", partner, customer);
            using (SqlCommand cmd = newSqlCommand (@"INSERT INTO Contract (PartnerId,CustomerId,CanExport,CanImport,ItpOnLineRedirectUrl,OutputManagementHotfolder,CCMToolboxManifestPath) VALUES (@part,@cust,@exp,@imp,@url,@OutputManagementHotfolder,@CCMToolboxManifestPath)"))
            {
                cmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add ("cust", SqlDbType.NVarChar, 50).Value = customer;
                // The Bit parameters receive 1 or 0 from the bool flags.
                cmd.Parameters.Add ("exp", SqlDbType.Bit).Value = export ? 1 : 0;
                cmd.Parameters.Add ("imp", SqlDbType.Bit).Value = import ? 1 : 0;
                // A null argument is stored as SQL NULL, but an empty string is stored as it is.
                // ChangeContract instead trims its text values and turns a blank result into NULL.
                cmd.Parameters.Add ("url", SqlDbType.NVarChar, 512).Value = url == null ? ((object)DBNull.Value) : url;
                cmd.Parameters.Add ("OutputManagementHotfolder", SqlDbType.NVarChar, 512).Value = outputManagementHotFolder == null ? ((object)
                DBNull.Value) : outputManagementHotFolder;
                cmd.Parameters.Add ("CCMToolboxManifestPath", SqlDbType.NVarChar, 512).Value = toolboxpath == null ? ((object) DBNull.Value) : toolboxpath;
                if ( cmd.ExecuteNonQuery () == 0 )
                {
                    throw new ArgumentException (
                        String.Format ("Could not add contract for Partner '{0}' and Customer '{1}' to the Contracts database.",
                        partner, customer)
                    );
                }
            }
        }

        /// <summary>
        /// Links a contract type to the contract. The version is stored as text "V" plus the
        /// number, e.g. 3 becomes "V3", the same form CreateContract uses when it checks
        /// ItpInstanceContractType.
        /// </summary>
        private void
        AssignContractTypeToContract (
            string partner,
            string customer,
            string name,
            int version
            )
        {
            Console.WriteLine ("Adding Contract Type {2} Version {3} to Contract for Partner {0} Customer {1}.",
                    partner, customer, name, version);
            using(SqlCommand cmd = newSqlCommand (
                        @"INSERT INTO ContractContractType (PartnerId,CustomerId,ContractTypeName,ContractTypeVersion)" +
                        " VALUES (@part,@cust,@name,@ver)"))
            {
                cmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add ("cust", SqlDbType.NVarChar, 50).Value = customer;
                cmd.Parameters.Add ("name", SqlDbType.NVarChar, 50).Value = name;
                cmd.Parameters.Add ("ver", SqlDbType.NVarChar, 10).Value = "V" + Convert.ToString (version);
                if ( cmd.ExecuteNonQuery () == 0 )
                {
                    throw new ArgumentException (
                        String.Format
                            (
                            "Could not add Contract Type '{2}' Version {3}' to Contract for Partner '{0}' and Customer '{1}'.",
                            partner, customer, name, version)
                    );
                }
            }
        }

        /// <summary>
        /// Claims the instance and then links it to the contract. Because the UPDATE filters on
        /// Available = 1, it changes no rows if the instance is missing or already claimed, and
        /// that throws. Availability is therefore re-checked at write time, not only taken from
        /// CreateContract's earlier read.
        /// </summary>
        private void
        AssignContractToInstance (
            string partner,
            string customer,
            string host,
            int instance
            )
        {
            Console.WriteLine ("Claim Instance {1} on Host {0}.", host, instance);
            using (SqlCommand cmd = newSqlCommand (
                        @"UPDATE ItpInstance SET Available = 0 WHERE ItpInstanceId = @inst AND Available = 1"))
            {
                cmd.Parameters.Add ("inst", SqlDbType.NVarChar, 50).Value = instanceName (host, instance);
                if ( cmd.ExecuteNonQuery () == 0 )
                {
                    throw new ArgumentException (
                        String.Format ("Could not lock Instance {1} on Host {0}.",
                        host, instance)
                    );
                }
            }
            Console.WriteLine ("Associating Contract for Partner {0} Customer {1} to Instance {3} on Host {2}.",
                    partner, customer, host, instance);
            // The new link starts in state 'next'. ActivateCoreInstance later requires that state
            // and moves it to 'active'.
            using(SqlCommand cmd = newSqlCommand (
                        @"INSERT INTO ContractInstance (ItpInstanceId,PartnerId,CustomerId,Status) VALUES (@inst,@part,@cust,'next')"))
            {
                cmd.Parameters.Add ("inst", SqlDbType.NVarChar, 50).Value = instanceName (host, instance);
                cmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add ("cust", SqlDbType.NVarChar, 50).Value = customer;
                if ( cmd.ExecuteNonQuery () == 0 )
                {
                    throw new ArgumentException (
                        String.Format (
                            "Could not associate Contract for Partner '{0}' and Customer '{1}' to Instance {3} on Host {2}.",
                            partner, customer, host, instance)
                    );
                }
            }
        }

        /// <summary>
        /// Runs every check before the transaction and every insert inside it. The contract type
        /// and instance are optional and nested: an instance is used only when name and version are
        /// both given, so host and instance passed without a type are ignored.
        /// </summary>
        public void
        CreateContract (
            string partner,
            string customer,
            string url,
            string outputManagementHotFolder,
            bool export,
            bool import,
            string toolboxpath,
            string name,
            int? version,
            string host,
            int? instance
            )
        {
            // Stays true unless the Customer count below finds an existing row.
            bool newCustomer = true;

            // Make sure the Partner exists
            using (SqlCommand cmd =
                    newSqlCommand (@"SELECT COUNT(*) FROM Partner WHERE PartnerId=@part"))
            {
                cmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                if ( (int) cmd.ExecuteScalar () == 0 )
                {
                    throw new ArgumentException (
                        String.Format ("Cannot create a Contract for Partner '{0}'. This Partner does not exist.", partner, customer)
                    );
                }
            }
            // Deal with whether there's already a customer entry
            using (SqlCommand cmd =
                     newSqlCommand (@"SELECT COUNT(*) FROM Customer WHERE PartnerId=@part AND CustomerId=@cust"))
            {
                cmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add ("cust", SqlDbType.NVarChar, 50).Value = customer;
                if ( (int) cmd.ExecuteScalar () > 0 )
                {
                    newCustomer = false;
                }
            }

            // If there's an existing Contract, fail.  We do NOT modify
            // an existing contract with this method.
            if ( ContractExists (partner, customer) )
            {
                throw new ArgumentException (
                    String.Format (
                        "Cannot create a Contract for Partner '{0}' and Customer '{1}'." +
                        " This combination already exists. Use /ChangeContract to update the settings.",
                        partner, customer)
                );
            }
            // Test validity of the Contract Type and Instance.
            if ( name != null && version != null )
            {
                // version is known to be non-null here, so the ?? default only unwraps it and is
                // never used. The same holds for the ?? defaults on instance below.
                if ( !ContractTypeExists (name, version ?? 0) )
                {
                    throw new ArgumentException (
                        String.Format (
                            "Cannot create a Contract for Partner '{0}' and Customer '{1}'. Contract Type {2} Version {3} does not exist.",
                            partner, customer, name, version)
                    );
                }
                if ( host != null && instance != null )
                {
                    // Test the validity of the Instance
                    using (SqlCommand cmd =
                                 newSqlCommand (@"SELECT Available FROM ItpInstance WHERE ItpInstanceId = @id"))
                    {
                        cmd.Parameters.Add ("id", SqlDbType.NVarChar, 50).Value =
                                    instanceName (host, instance ?? 1);
                        // ExecuteScalar returns null when no ItpInstance row matches; otherwise
                        // the Available bit is cast to bool.
                        object available = cmd.ExecuteScalar ();
                        if ( available == null )
                        {
                            throw new ArgumentException (
                                String.Format (
                                    "Instance {1} on host {0} has not been registered.",
                                    host, instance)
                            );
                        }
                        // False means the instance is already claimed; AssignContractToInstance
                        // sets Available to 0 when it claims one.
                        if ( !((bool) available) )
                        {
                            throw new ArgumentException (
                                String.Format (
                                    "Instance {1} on host {0} has already been associated with another Contract.",
                                    host, instance)
                            );
                        }
                    }
                    // Test the instance of type
                    using (SqlCommand cmd = newSqlCommand (
                                @"SELECT COUNT(*) FROM ItpInstanceContractType WHERE ItpInstanceId = @id AND ContractTypeName=@name AND ContractTypeVersion=@ver"))
                    {
                        cmd.Parameters.Add ("id", SqlDbType.NVarChar, 50).Value =
                                                    instanceName (host, instance ?? 0);
                        cmd.Parameters.Add ("name", SqlDbType.NVarChar, 50).Value = name;
                        cmd.Parameters.Add ("ver", SqlDbType.NVarChar, 10).Value = "V" + Convert.ToString (version);
                        // Requires exactly one ItpInstanceContractType row for this instance, name
                        // and "V"-prefixed version.
                        if ( (int) cmd.ExecuteScalar () != 1 )
                        {
                            throw new ArgumentException (
                                String.Format
                                    (
                                    "Instance {1} on Host {0} does not support Contract Type {2} version {3}.",
                                    host, instance, name, version)
                            );
                        }
                    }
                }
            }

            // If any insert fails, the rollback also removes the customer and contract rows that
            // were already written in this transaction.
            BeginTransaction ("CreateContract");
            try
            {
                SetupNewContract (partner, customer, newCustomer, url, outputManagementHotFolder, export, import, toolboxpath);
                if ( name != null && version != null )
                {
                    AssignContractTypeToContract (partner, customer, name, version ?? 1);
                    if ( host != null && instance != null )
                    {
                        AssignContractToInstance (partner, customer, host, instance ?? 1);
                    }
                }
                Commit ();
            }
            catch
            {
                Rollback ();
                throw;
            }
        }

        // Update a single column of a text type in the Contract
        private void
        AddChangeTextParm (
            string val,
            string column,
            ref string updSql,
            SqlCommand updCmd
            )
        {
            // A null value leaves the column untouched. Otherwise the trimmed value adds ", Column
            // = @column" (parameter name lower-cased) to the SQL, and a blank result is bound as
            // NULL. Example: column "ItpOnLineRedirectUrl" with value "  " appends ",
            // ItpOnLineRedirectUrl = @itponlineredirecturl" bound to DBNull. The caller strips the
            // leading comma.
            if ( val != null )
            {
                val = val.Trim ();
                string colref = column.ToLowerInvariant ();
                updSql += ", " + column + " = @" + colref;
                updCmd.Parameters.Add (colref, SqlDbType.NVarChar, 512).Value = val.Length == 0 ? ((object) DBNull.Value) : val;
            }
        }

        /// <summary>
        /// Applies the same value to two statement builders, keeping Contract and DispatchInfo in
        /// step. Calling the single overload once per command gives each command its own
        /// SqlParameter, since a parameter object can belong to only one collection.
        /// </summary>
        private void
        AddChangeTextParm (
            string val,
            string column,
            ref string updSql1,
            SqlCommand updCmd1,
            ref string updSql2,
            SqlCommand updCmd2
            )
        {
            AddChangeTextParm (val, column, ref updSql1, updCmd1);
            AddChangeTextParm (val, column, ref updSql2, updCmd2);
        }

        /// <summary>
        /// Nullable flags and null text both mean "leave this setting unchanged". A contract with
        /// an active instance can be changed only when force is set.
        /// </summary>
        public void
        ChangeContract (
            string partner,
            string customer,
            string url,
            string outputManagementHotFolder,
            bool? export,
            bool? import,
            string toolboxpath,
            bool force
            )
        {
            // Make sure the Contract exists.
            if ( !ContractExists (partner, customer) )
            {
                throw new ArgumentException (
                    String.Format (
                        "There is no Contract for Partner '{0}' and Customer '{1}'.", partner, customer)
                );
            }
            bool isActive;
            using (SqlCommand cmd = newSqlCommand
                        ("SELECT COUNT (*) FROM "
                        + " ContractInstance WHERE PartnerId = @part AND CustomerId = @cust" +
                        " AND Status = 'active'"))
            {
                cmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add ("cust", SqlDbType.NVarChar, 50).Value = customer;
                // The contract counts as active only when exactly one ContractInstance row is in
                // state 'active'.
                isActive = (int) cmd.ExecuteScalar () == 1 ? true : false;
                if ( !force )
                {
                    if ( isActive )
                    {
                        throw new ArgumentException (
                        String.Format (
                            "The Contract for Partner '{0}' and Customer '{1}' has an active instance."
                                + " Use the /force parameter to change an active Contract.", partner, customer));
                    }
                }
            }

            BeginTransaction ("ChangeContract");
            try
            {
                Console.WriteLine ("Updating Contract for Partner '{0}' and Customer '{1}'.", partner, customer);

                // cmd collects the Contract update and iCmd the DispatchInfo update. Only the
                // three text columns go into both; CanImport and CanExport are added to cmd alone,
                // so they never reach DispatchInfo.
                using (SqlCommand cmd = newSqlCommand (null))
                {
                    using (SqlCommand iCmd = newSqlCommand (null))
                    {
                        string sqlC = "";
                        string sqlD = "";
                        if ( import != null )
                        {
                            sqlC += ", CanImport = @import";
                            cmd.Parameters.Add ("import", SqlDbType.Bit).Value = import == true ? 1 : 0;
                        }
                        if ( export != null )
                        {
                            sqlC += ", CanExport = @export";
                            cmd.Parameters.Add ("export", SqlDbType.Bit).Value = export == true ? 1 : 0;
                        }
                        AddChangeTextParm (url, "ItpOnLineRedirectUrl", ref sqlC, cmd, ref sqlD, iCmd);
                        AddChangeTextParm (outputManagementHotFolder, "OutputManagementHotfolder", ref sqlC, cmd, ref sqlD, iCmd);
                        AddChangeTextParm (toolboxpath, "CCMToolboxManifestPath", ref sqlC, cmd, ref sqlD, iCmd);
                        // Substring(1) drops the comma before the first fragment, e.g. ",
                        // CanImport = @import, CanExport = @export" becomes " CanImport = @import,
                        // CanExport = @export".
                        cmd.CommandText = "UPDATE Contract SET " + sqlC.Substring (1) +
                                        " WHERE PartnerId = @part AND CustomerId = @cust";
                        cmd.Parameters.Add ("part", SqlDbType.NVarChar, 50).Value = partner;
                        cmd.Parameters.Add ("cust", SqlDbType.NVarChar, 50).Value = customer;
                        if ( cmd.ExecuteNonQuery () == 0 )
                        {
                            throw new ArgumentException (
                                String.Format ("Could not update the Contract for Partner '{0}' and Customer '{1}'.", partner, customer)
                            );
                        }
                        // sqlD is non-empty if we need to deal with parameter changes to the DispatchInfo table
                        // for an active contract.
                        if ( sqlD.Length != 0 )
                        {
                            // DispatchInfo is rewritten only while an instance is active. For a
                            // contract that is not yet active, UpdateDispatchInfo copies the
                            // current Contract values when ActivateCoreInstance runs.
                            if ( isActive )
                            {
                                // Uses the same "PartnerId_CustomerId" key that
                                // ActivateCoreInstance writes.
                                string contractId = partner + "_" + customer;
                                iCmd.CommandText = "UPDATE DispatchInfo SET " +
                                        sqlD.Substring (1) +
                                        " WHERE ContractId = @contractId";
                                iCmd.Parameters.Add ("contractId", SqlDbType.NVarChar, 200).Value = contractId;
                                // If no DispatchInfo row matches, this throws, and the rollback
                                // also undoes the Contract update above.
                                if ( iCmd.ExecuteNonQuery () == 0 )
                                {
                                    throw new ArgumentException (
                                            String.Format (
                                            "Could not update the Contract for Partner '{0}' and Customer '{1}'.", partner, customer)
                                    );
                                }
                            }
                        }
                    }
                }

                Commit ();
            }
            catch
            {
                Rollback ();
                throw;
            }
        }
    }
}
