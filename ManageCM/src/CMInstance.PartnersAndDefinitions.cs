/*
 * Manages partners, contracts and interface and contract type definitions stored in a SQL
 * database, printing progress to the console. Each public operation first runs its read-only
 * checks. When nothing needs doing it prints a message and returns; when a rule blocks it, it
 * throws ArgumentException, XmlException or InvalidOperationException. Only after the checks does
 * it call BeginTransaction, do its writes, and end with Commit, or with Rollback and a rethrow on
 * any exception. Contract type versions are written to the database as the letter V followed by
 * the number. The two definition loaders read an XML file, parse it into objects, validate it
 * against a bundled schema, and then insert or update each definition with the shared myConnection
 * and myTransaction, so that one failing definition undoes the whole file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Collections.Generic;
using ManageCM.Properties;
using System.Configuration;
using System.Linq;


namespace ManageCM
{
	partial class CMInstance: IDisposable
	{
		/// <summary>
		/// Assigns a contract type to an existing partner/customer contract. Checks run in a fixed
		/// order before any transaction: the contract exists, the type exists, the type is not
		/// already assigned, and every non-invalidated instance of the contract can carry the type.
		/// With allowMissingBuiltins, a missing type whose name starts with a built-in prefix is
		/// skipped with a message instead of failing.
		/// </summary>
		public void ExtendContract(string partner, string customer, string name, int version, bool force, bool allowMissingBuiltins)
		{
			if (!ContractExists(partner, customer))
			{
				throw new ArgumentException(String.Format(
				                                          "There is no contract registered for Partner '{0}' Customer '{1}'.", 
				                                          partner, 
				                                          customer));
			}

			if (!ContractTypeExists(name, version))
			{
				// The prefix match ignores case, so a name that starts with a listed prefix in any
				// casing counts as built-in. Without allowMissingBuiltins, such a missing type
				// still throws below.
				if (allowMissingBuiltins && builtInContractTypePrefixes.Any((prefix) => name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))) {
					Console.WriteLine("Ignoring Contract Type {2} Version {3} to the Contract for Partner '{0}' Customer '{1}': The built-in Contract Type is not present (anymore).", 
					                  partner, 
					                  customer, 
					                  name, 
					                  version);

					// Returning here skips the transaction entirely, so nothing is written.
					return;
				}

				throw new ArgumentException(String.Format(
					                                      "Contract Type '{0}' Version {1} does not exist.", 
					                                      name, 
					                                      version));
			}

			using (var typeExistsCommand = newSqlCommand("SELECT COUNT(*) FROM ContractContractType WHERE PartnerId = @part AND CustomerId = @cust AND ContractTypeName = @name AND ContractTypeVersion = @ver")) {
				typeExistsCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
				typeExistsCommand.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
				typeExistsCommand.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
				// Versions are kept as text with a V in front, so version 3 is matched as 'V3'.
				// The same form is used by the instance query and the insert below.
				typeExistsCommand.Parameters.Add("ver", SqlDbType.NVarChar, 50).Value = "V" + Convert.ToString(version);
				// An existing assignment is reported on standard error and ends the call without
				// an exception, so repeating the same assignment does not fail.
				if ((int) typeExistsCommand.ExecuteScalar() > 0) {
					Console.Error.WriteLine("Contract Type {2} Version {3} is already assigned to the Contract for Partner '{0}' Customer '{1}'.",
				                        partner,
				                        customer,
				                        name,
				                        version);

					return;
				}
			}

			// Lists every instance of this contract except invalidated ones. The left join against
			// the instance type assignments, filtered to this name and version, leaves columns 2
			// and 3 NULL for an instance that does not carry the type. A contract with no
			// instances returns no rows and lets the assignment go ahead.
			using (var instanceCheckCommand = newSqlCommand(@"
SELECT c.ItpInstanceId, c.Status, i.ContractTypeName, i.ContractTypeVersion
FROM ContractInstance AS c
LEFT OUTER JOIN
  (
    SELECT ItpInstanceId, ContractTypeName, ContractTypeVersion
    FROM ItpInstanceContractType
    WHERE ContractTypeName = @name AND ContractTypeVersion = @ver
  ) AS i
ON c.ItpInstanceId = i.ItpInstanceId
WHERE c.PartnerId = @part AND c.CustomerId = @cust AND c.Status <> 'invalidated'")) {
				instanceCheckCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
				instanceCheckCommand.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
				instanceCheckCommand.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
				instanceCheckCommand.Parameters.Add("ver", SqlDbType.NVarChar, 50).Value = "V" + Convert.ToString(version);

				using (SqlDataReader reader = instanceCheckCommand.ExecuteReader())
				{
					while (reader.Read()) {
						var status = reader.GetString(1);
						// Instances that already carry the type pass without further checks.
						var nameDefined = !reader.IsDBNull(2);
						if (!nameDefined) {
							// For an instance lacking the type, status decides the outcome:
							// 'previous' fails unless forced and is skipped when forced, while
							// 'next' and any other status always fail. Force therefore only
							// relaxes the roll-back case.
							if (status == "previous" && !force) {
								throw new ArgumentException(String.Format(
				                                        "Cannot add Contract Type {2} Version {3} to the Contract for Partner '{0}' Customer '{1}' because the Contract Type is not available on the roll-back Instance. Use /force to change the Contract (breaking the roll-back capability.",
				                                        partner,
				                                        customer,
				                                        name,
				                                        version));
							}
							if (status == "previous") {
								continue;
							}
							if (status == "next") {
								throw new ArgumentException(String.Format(
				                                        "Cannot add Contract Type {2} Version {3} to the Contract for Partner '{0}' Customer '{1}' because the Contract Type is not available on the assigned Instance that is pending activation.",
				                                        partner,
				                                        customer,
				                                        name,
				                                        version));
							}

							throw new ArgumentException(String.Format(
				                                        "Cannot add Contract Type {2} Version {3} to the Contract for Partner '{0}' Customer '{1}' because the Contract Type is not available on the current Instance.",
				                                        partner,
				                                        customer,
				                                        name,
				                                        version));
						}
					}
				}
			}

			// All checks above run outside the transaction; only the insert is inside it.
			BeginTransaction("AddContractType");

			try
			{
				Console.WriteLine("Adding Contract Type {2} Version {3} to the Contract for Partner '{0}' Customer '{1}'.",
				                        partner,
				                        customer,
				                        name,
				                        version);

				using (SqlCommand insertCommand = newSqlCommand("INSERT INTO ContractContractType (PartnerId, CustomerId, ContractTypeName, ContractTypeVersion) VALUES (@part, @cust, @name, @ver)"))
                {
					insertCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
					insertCommand.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
					insertCommand.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
					insertCommand.Parameters.Add("ver", SqlDbType.NVarChar, 50).Value = "V" + Convert.ToString(version);
					// Zero affected rows is turned into an exception so that the catch below rolls
					// back and rethrows.
					if (insertCommand.ExecuteNonQuery() == 0)
					{
						throw new ArgumentException(String.Format(
			                    "Could not add Contract Type {2} Version {3} to the Contract for Partner '{0}' Customer '{1}'.",
			                    partner, 
			                    customer,
			                    name,
			                    version));
					}
				}
				Commit();
			}
			catch
			{
				// Rollback runs for any exception, including the ArgumentException thrown inside
				// the try, and the bare throw keeps the original stack trace.
				Rollback();
				throw;
			}
		}

		/// <summary>
		/// Removes one contract type from a contract. The type must exist and be assigned; an
		/// unassigned type is only reported on standard error. At least one other type must remain
		/// assigned. force skips the privilege and active-instance guards but not the last-type
		/// guard, and inside the transaction any privilege for this type is removed before the
		/// assignment row is deleted.
		/// </summary>
		public void LimitContract(string partner, string customer, string name, int version, bool force)
		{
			if (!ContractExists(partner, customer))
			{
				throw new ArgumentException(String.Format(
				                                          "There is no contract registered for Partner '{0}' Customer '{1}'.", 
				                                          partner, 
				                                          customer));
			}

			if (!ContractTypeExists(name, version))
			{
				throw new ArgumentException(String.Format(
					                                      "Contact Type '{0}' Version {1} does not exist.", 
					                                      name, 
					                                      version));
			}

			using (var typeExistsCommand = newSqlCommand("SELECT COUNT(*) FROM ContractContractType WHERE PartnerId = @part AND CustomerId = @cust AND ContractTypeName = @name AND ContractTypeVersion = @ver")) {
				typeExistsCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
				typeExistsCommand.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
				typeExistsCommand.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
				typeExistsCommand.Parameters.Add("ver", SqlDbType.NVarChar, 50).Value = "V" + Convert.ToString(version);
				// A count of zero means there is nothing to remove, which is reported without an
				// exception.
				if ((int) typeExistsCommand.ExecuteScalar() == 0) {
					Console.Error.WriteLine("Contract Type {2} Version {3} is not available on the Contract for Partner '{0}' Customer '{1}'.",
				                        partner,
				                        customer,
				                        name,
				                        version);

					return;
				}
			}

			// Without force, two conditions block removal: any privilege bound to this contract
			// and type, and any active instance of the contract, whatever types that instance
			// carries.
			if (!force)
			{
				using (SqlCommand privilegeExistsCommand = newSqlCommand("SELECT COUNT(*) FROM ApiPrivileges WHERE PartnerId = @partnerId AND CustomerId = @CustomerId AND ContractTypeName = @name AND ContractTypeVersion = @ver")) {
					privilegeExistsCommand.Parameters.Add("PartnerId", SqlDbType.NVarChar, 50).Value = partner;
					privilegeExistsCommand.Parameters.Add("CustomerId", SqlDbType.NVarChar, 50).Value = customer;
					privilegeExistsCommand.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
					privilegeExistsCommand.Parameters.Add("ver", SqlDbType.NVarChar, 10).Value = "V" + Convert.ToString(version);
					if ((int) privilegeExistsCommand.ExecuteScalar() > 0)
					{
						throw new ArgumentException(String.Format(
						                                           "There is a Privilege configured to the ContractType for Contract for Partner '{0}' Customer '{1}'. Use the /force flag to remove the Contract and all related privileges.", 
						                                           partner,
						                                           customer));
					}
				}

				using (SqlCommand activeCommand = newSqlCommand("SELECT COUNT(*) FROM ContractInstance WHERE PartnerId = @part AND CustomerId = @cust AND Status = 'active'"))
				{
					activeCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
					activeCommand.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;

					if ((int) activeCommand.ExecuteScalar() != 0)
					{
						throw new ArgumentException(String.Format(
						                                           "The Contract for Partner '{0}' Customer '{1}' has an active Instance which could be broken. Use /force to force removal of the Contract Type.", 
						                                           partner,
						                                           customer));
					}
				}
			}

			using (SqlCommand countCommand = newSqlCommand("SELECT COUNT(*) FROM ContractContractType WHERE PartnerId = @part AND CustomerId = @cust"))
            {
				countCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
				countCommand.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;

				// Counts every type assigned to the contract, including the one being removed. A
				// count of 1 means this is the last one and removal is refused; a count of 2
				// leaves one behind. This guard applies even with force.
				if ((int) countCommand.ExecuteScalar() < 2)
				{
					throw new ArgumentException(String.Format(
						                                       "Cannot remove the last Contract Type from the Contract for Partner '{0}' Customer '{1}'. Either add another Contract Type first, or remove the Contract completely.", 
						                                       partner, 
						                                       customer));
				}
			}

			BeginTransaction("RemoveContractType");

			try
			{
				Console.WriteLine("Removing Contract Type {2} Version {3} to the Contract for Partner '{0}' Customer '{1}'.",
				                        partner,
				                        customer,
				                        name,
				                        version);

				// The privilege lookup is repeated inside the transaction. When force skipped the
				// guard above, matching privileges are removed here, so they go together with the
				// assignment row.
				using (SqlCommand privilegeExistsCommand = newSqlCommand("SELECT COUNT(*) FROM ApiPrivileges WHERE PartnerId = @partnerId AND CustomerId = @CustomerId AND ContractTypeName = @name AND ContractTypeVersion = @ver")) {
					privilegeExistsCommand.Parameters.Add("PartnerId", SqlDbType.NVarChar, 50).Value = partner;
					privilegeExistsCommand.Parameters.Add("CustomerId", SqlDbType.NVarChar, 50).Value = customer;
					privilegeExistsCommand.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
					privilegeExistsCommand.Parameters.Add("ver", SqlDbType.NVarChar, 10).Value = "V" + Convert.ToString(version);
					if ((int) privilegeExistsCommand.ExecuteScalar() > 0)
					{
						RemovePrivilege(new Privilege(
							partner,
							customer,
							name,
							Convert.ToString(version)), true);
					}
				}

				// The delete follows the privilege removal so that both changes are committed or
				// rolled back together.
				using (SqlCommand deleteCommand = newSqlCommand("DELETE FROM ContractContractType WHERE PartnerId = @part AND CustomerId = @cust AND ContractTypeName = @name AND ContractTypeVersion = @ver"))
				{
					deleteCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
					deleteCommand.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
					deleteCommand.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
					deleteCommand.Parameters.Add("ver", SqlDbType.NVarChar, 50).Value = "V" + Convert.ToString(version);
					if (deleteCommand.ExecuteNonQuery() == 0)
					{
						throw new ArgumentException(String.Format(
			                    "Could not remove Contract Type {2} Version {3} from the Contract for Partner '{0}' Customer '{1}'.",
			                    partner, 
			                    customer,
			                    name,
			                    version));
					}
				}

				Commit();
			}
			catch
			{
				Rollback();
				throw;
			}
		}

		/// <summary>
		/// Inserts a partner row. An existing partner is an error unless update is set, in which
		/// case the call returns without changes, so with update the command can be repeated.
		/// </summary>
		public void CreatePartner(string partner, bool update)
		{
			using (SqlCommand countCommand = newSqlCommand("SELECT COUNT(*) FROM Partner WHERE PartnerId = @part"))
			{
				countCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;

				if ((int) countCommand.ExecuteScalar() != 0)
				{
					if (!update) {
					    throw new ArgumentException(String.Format(
		                    "Partner '{0}' already exists.",
		                    partner));
					}
					else {
						return;
					}
				}
			}

			BeginTransaction("CreatePartner");

			try
			{
				Console.WriteLine("Creating Partner '{0}'.", partner);

				using (SqlCommand command = newSqlCommand("INSERT INTO Partner (PartnerId) VALUES (@part)"))
				{
					command.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
					if (command.ExecuteNonQuery() == 0)
					{
						throw new ArgumentException(String.Format(
			                    "Failed to create a record for Partner '{0}'.",
			                    partner));
					}
				}

				Commit();
			}
			catch
			{
				Rollback();
				throw;
			}
		}

		/// <summary>
		/// Deletes a partner row after checking, in this order, that it exists, that no contract
		/// references it and that no privilege references it. A missing partner is reported on
		/// standard error and not treated as a failure. Contracts and privileges must be removed
		/// first, since this method deletes neither.
		/// </summary>
		public void RemovePartner(string partner)
		{
			using (SqlCommand countCommand = newSqlCommand("SELECT COUNT(*) FROM Partner WHERE PartnerId = @part"))
			{
				countCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;

				if ((int) countCommand.ExecuteScalar() == 0)
				{
					Console.Error.WriteLine("Partner '{0}' does not exist or has already been removed.", 
						partner);
					return;
				}
			}

			using (SqlCommand countCommand = newSqlCommand("SELECT COUNT(*) FROM Contract WHERE PartnerId = @part"))
			{
				countCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;

				if ((int) countCommand.ExecuteScalar() != 0)
				{
					throw new ArgumentException(String.Format(
		                    "Partner '{0}' has existing Contracts and cannot be removed. First remove the Contracts.",
		                    partner));
				}
			}

			using (SqlCommand countCommand = newSqlCommand("SELECT COUNT(*) FROM ApiPrivileges WHERE PartnerId = @part"))
			{
				countCommand.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;

				// Privileges are checked separately from contracts, so a partner with no contracts
				// but remaining privileges is still refused.
				if ((int) countCommand.ExecuteScalar() != 0)
				{
					throw new ArgumentException(String.Format(
		                    "Partner '{0}' has existing privileges and cannot be removed. First remove the privileges.",
		                    partner));
				}
			}

			BeginTransaction("RemovePartner");

			try
			{
				Console.WriteLine("Removing Partner '{0}'.", partner);

				using (SqlCommand command = newSqlCommand("DELETE FROM Partner WHERE PartnerId = @part"))
				{
					command.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
					if (command.ExecuteNonQuery() == 0)
					{
						throw new ArgumentException(String.Format(
			                    "Failed to delete Partner '{0}'.",
			                    partner));
					}
				}
				
				Commit();
			}
			catch
			{
				Rollback();
				throw;
			}
		}

		/// <summary>
		/// Prints partners with their customers: one heading per partner, followed by '- customer'
		/// lines, with a blank line between groups. A null partner lists all partners; otherwise
		/// only that partner's contracts are read.
		/// </summary>
		public void ListPartner(string partner)
		{
			using (var command = newSqlCommand(null))
			{
				if (partner == null)
				{
					// The left join keeps partners that have no contracts. Such a partner yields
					// one row with a NULL CustomerId and prints its heading with no entries.
					command.CommandText = @"
SELECT p.PartnerId, c.CustomerId
FROM Partner AS p
LEFT JOIN Contract AS c
ON p.PartnerId = c.PartnerId
ORDER BY p.PartnerId ASC, c.PartnerId ASC";
				}
				else
				{
					// This branch reads only the Contract table, so a named partner with no
					// contracts prints nothing at all, not even a heading.
					command.CommandText = "SELECT PartnerId, CustomerId FROM Contract WHERE PartnerId = @part";
					command.Parameters.Add("part", System.Data.SqlDbType.NVarChar, 50).Value = partner;
				}

				using (SqlDataReader reader = command.ExecuteReader())
				{
					string prevPartner = null;

					while (reader.Read())
					{
                        string currentPartner = reader.GetString(0);
                        // A new heading starts whenever the partner ID differs from the previous
                        // row, ignoring case. This relies on rows of one partner being adjacent,
                        // which the ORDER BY gives in the listing branch and the single-partner
                        // filter gives in the other. Example: rows (A, c1), (A, c2), (B, NULL)
                        // print 'Partner A:', '- c1', '- c2', a blank line, then 'Partner B:'.
                        if (prevPartner == null || !prevPartner.Equals(currentPartner, StringComparison.InvariantCultureIgnoreCase))
                        {
							if (prevPartner != null)
							{
								Console.WriteLine();
							}

                            Console.WriteLine("Partner {0}:", currentPartner);

							prevPartner = currentPartner;
                        }

						// A NULL customer comes only from the left join for a partner without
						// contracts and prints no entry line.
						if (!reader.IsDBNull(1))
						{
							Console.WriteLine("- {0}", reader.GetString(1));
						}
					}
				}
			}
		}

		public void TestPartner(string partner)
		{
			// Prints 1 when the partner exists and 0 otherwise, on a single line.
			Console.WriteLine(PartnerExists(partner) ? "1" : "0");
		}

		public void ClearDatabase()
		{
		}

		/// <summary>
		/// Loads interface definitions from an XML file and inserts new ones, or with update
		/// replaces existing ones. It then appends a line for each newly inserted one to the file
		/// named by the ExposedServicesCfg app setting. An update without force needs the existing
		/// definition to accept the new one without breaking, and force skips that check. A failure
		/// at any definition throws into the outer catch, which rolls back the transaction for the
		/// whole file.
		/// </summary>
		public void AddInterface(string definitionFile, bool update, bool force, bool ignorePredefinedPrefixes)
		{
			XDocument xdoc;

			try
			{
				xdoc = XDocument.Load(definitionFile);
			}
			catch (Exception e)
			{
				// Load failures are wrapped in XmlException with the file name, and the original
				// is kept as the inner exception.
				throw new XmlException(String.Format("Error reading interface definition XML '{0}'", definitionFile), e);
			}

			// The root must carry a formatversion attribute holding an integer, for example
			// formatversion="1". A missing or non-numeric value throws XmlException before parsing
			// starts.
			var formatVersionAttr = xdoc.Root.Attribute("formatversion");

			if (formatVersionAttr == null)
			{
				throw new XmlException(String.Format("Interface definition XML file '{0}' is missing a format version attribute", definitionFile));
			}

			int formatVersion;

			if (!Int32.TryParse(formatVersionAttr.Value, out formatVersion))
			{
				throw new XmlException(String.Format("Format version attribute value '{0}' in interface definition XML file '{1}' is not a valid integer", formatVersionAttr.Value, definitionFile));
			}

			List<Interface> interfaces;

			try
			{
				// Parsing into objects happens before schema validation, and a file with no
				// definitions returns early, so an empty file is never validated.
				interfaces = Interface.AllFromXML(formatVersion, xdoc.Root);
			}
			catch (Exception e)
			{
				throw new XmlException(String.Format("Error parsing interface definition XML '{0}'", definitionFile), e);
			}

			if (interfaces.Count == 0)
			{
				Console.WriteLine("No interface definitions found in XML, nothing to do");
				return;
			}

			try
			{
				// Only format version 1 has a schema. Any other number throws here and is reported
				// as a validation failure of the file.
				if (formatVersion == 1)
				{
					// No validation handler is passed, so the first schema error throws and is
					// wrapped by the catch below.
					xdoc.Validate(Resources.InterfaceV1);
				}
				else
				{
					throw new InvalidOperationException(String.Format("Unknown interface definition XML format {0}", formatVersion));
				}
			}
			catch (Exception e)
			{
				throw new XmlException(String.Format("Interface definition XML '{0}' failed validation", definitionFile), e);
			}

			BeginTransaction("AddInterface");

			try
			{
				var serviceLines = new List<string>();
				foreach (var interfaceToAdd in interfaces)
				{
					// Unless ignorePredefinedPrefixes is set, the interface is refused when
					// UsedByNameInAny returns true for the built-in contract type prefixes. That
					// call and the ones below are given the open connection and transaction.
					if (!ignorePredefinedPrefixes &&
					    (interfaceToAdd.UsedByNameInAny(myConnection, myTransaction, builtInContractTypePrefixes))) {
						throw new InvalidOperationException(String.Format("Cannot add or update interface '{0}' ({1}); its name is reserved for usage with reserved contract types", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version)));
					}

					bool interfaceToAddExists;

					try
					{
						interfaceToAddExists = interfaceToAdd.Exists(myConnection, myTransaction);
					}
					catch (Exception e)
					{
						throw new Exception(String.Format("Failed checking for the existence of interface '{0}' ({1})", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version)), e);
					}

					if (interfaceToAddExists)
					{
						if (update)
						{
							Interface existingInterface;

							try
							{
								Console.WriteLine("Checking existence for interface '{0}' ({1})...", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version));
								existingInterface = Interface.FromSQL(myConnection, myTransaction, interfaceToAdd.Name, interfaceToAdd.Version);
							}
							catch (Exception e)
							{
								throw new Exception(String.Format("Failed to retrieve existing interface '{0}' ({1}) from database", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version)), e);
							}

							bool performUpdate;

							// force skips the compatibility check entirely. Without it,
							// CanUpdateToWithoutBreaking must pass, or its collected issues are
							// joined with '; ' into the error.
							if (force)
							{
								Console.WriteLine("Forcing update for interface '{0}' ({1})...", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version));
								performUpdate = true;
							}
							else
							{
								bool canUpdate;
								List<string> updateIssues;

								try
								{
									Console.WriteLine("Checking whether interface '{0}' ({1}) can be updated...", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version));
									canUpdate = existingInterface.CanUpdateToWithoutBreaking(interfaceToAdd, out updateIssues);
								}
								catch (Exception e)
								{
									throw new Exception(String.Format("Failed checking compatibility for existing interface '{0}' ({1})", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version)), e);
								}

								if (canUpdate)
								{
									performUpdate = true;
								}
								else
								{
									throw new InvalidOperationException(String.Format("Cannot update interface '{0}' ({1}); the /force flag is not given, and the following issue(s) prevent a non-breaking change: {2}", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version), String.Join("; ", updateIssues)));
								}
							}

							if (performUpdate)
							{
								Console.WriteLine("Updating existing interface '{0}' ({1})...", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version));

								try
								{
									interfaceToAdd.Update(myConnection, myTransaction);
									Console.WriteLine("Interface '{0}' ({1}) successfully updated", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version));
								}
								catch (Exception e)
								{
									throw new Exception(String.Format("Failed to update existing interface '{0}' ({1})", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version)), e);
								}
							}
						}
						else
						{
							throw new InvalidOperationException(String.Format("Cannot add interface '{0}' ({1}); it already exists, and the /update flag is not given", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version)));
						}
					}
					else
					{
						Console.WriteLine("Inserting interface '{0}' ({1})...", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version));

						interfaceToAdd.Insert(myConnection, myTransaction);

						Console.WriteLine("Interface '{0}' ({1}) successfully inserted", interfaceToAdd.Name, Interface.VersionString(interfaceToAdd.Version));

						// Only newly inserted interfaces get a services line; updated ones add
						// none. The line is the name with dots removed followed by the version
						// string, so 'Sales.Orders' becomes 'SalesOrders' plus its version text.
						serviceLines.Add(String.Format("{0}{1}", interfaceToAdd.Name.Replace(".", String.Empty), Interface.VersionString(interfaceToAdd.Version)));
					}
				}

				// The services file is changed by copying it to a '.new' file, appending one line
				// per inserted interface, and swapping the copy in with File.Replace, so the
				// original is replaced in one step rather than written in place. When no interface
				// was inserted, the file is still copied and replaced with identical content.
				var exposedServicesPath = ConfigurationManager.AppSettings["ExposedServicesCfg"];
				var exposedServicesPathTry = exposedServicesPath + ".new";
				try
				{
					File.Copy(exposedServicesPath, exposedServicesPathTry, true);
					using (StreamWriter writer = new StreamWriter(exposedServicesPathTry, true)) {
						foreach (var line in serviceLines)
						{
							writer.WriteLine(line);
						}
					}
					File.Replace(exposedServicesPathTry, exposedServicesPath, null);
				}
				catch (Exception e)
				{
					// Any failure here, including a missing ExposedServicesCfg setting that makes
					// File.Copy throw, is wrapped and reaches the outer catch, which rolls back
					// the database changes.
					throw new Exception("Failed to add interfaces to the exposed web services configuration", e);
				}
				finally
				{
					// After a successful File.Replace, the '.new' file has been moved into place,
					// so this delete has nothing to remove. The delete matters when a step above
					// failed and left the copy behind.
					try
					{
						File.Delete(exposedServicesPathTry);
					}
					catch (Exception)
					{
						// Ignore any errors, since it is primarily a cleanup operation that is *not* relevant in case of exceptions, and it doesn't "hurt" if the file lingers.
					}
				}

				// Commit comes only after the services file has been written.
				Commit();
				Console.WriteLine("Changes successfully committed");
			}
			catch (Exception)
			{
				Rollback();

				throw;
			}
		}

		/// <summary>
		/// Loads contract type definitions from an XML file and inserts or updates each one inside
		/// one transaction, following the same load, parse, validate and insert-or-update sequence
		/// as AddInterface. Each type must first have a name without a reserved prefix (unless
		/// ignorePredefinedPrefixes is set) and interfaces that HasCorrectInterfaces accepts. No
		/// services file is written for contract types.
		/// </summary>
		public void AddContractType(string definitionFile, bool update, bool force, bool ignorePredefinedPrefixes)
		{
			XDocument xdoc;

			try
			{
				xdoc = XDocument.Load(definitionFile);
			}
			catch (Exception e)
			{
				throw new XmlException(String.Format("Error reading contract type definition XML '{0}'", definitionFile), e);
			}

			var formatVersionAttr = xdoc.Root.Attribute("formatversion");

			if (formatVersionAttr == null)
			{
				throw new XmlException(String.Format("Contract type definition XML file '{0}' is missing a format version attribute", definitionFile));
			}

			int formatVersion;

			if (!Int32.TryParse(formatVersionAttr.Value, out formatVersion))
			{
				throw new XmlException(String.Format("Format version attribute value '{0}' in contract type definition XML file '{1}' is not a valid integer", formatVersionAttr.Value, definitionFile));
			}

			List<ContractType> contractTypes;

			try
			{
				contractTypes = ContractType.AllFromXML(formatVersion, xdoc.Root);
			}
			catch (Exception e)
			{
				throw new XmlException(String.Format("Error parsing contract type definition XML '{0}'", definitionFile), e);
			}

			// As with interfaces, an empty definition list returns before validation and before
			// any transaction starts.
			if (contractTypes.Count == 0)
			{
				Console.WriteLine("No contract type definitions found in XML, nothing to do");
				return;
			}

			try
			{
				if (formatVersion == 1)
				{
					xdoc.Validate(Resources.ContractTypeV1);
				}
				else
				{
					throw new InvalidOperationException(String.Format("Unknown contract type definition XML format {0}", formatVersion));
				}
			}
			catch (Exception e)
			{
				throw new XmlException(String.Format("Contract type definition XML '{0}' failed validation", definitionFile), e);
			}

			BeginTransaction("AddContractType");

			try
			{
				foreach (var contractTypeToAdd in contractTypes)
				{
					// The prefix match ignores case, and the error lists all reserved prefixes
					// joined with ', '.
					if (!ignorePredefinedPrefixes &&
					    builtInContractTypePrefixes.Any((prefix) => contractTypeToAdd.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
					{
						throw new InvalidOperationException(String.Format("Cannot add or change contract type '{0}' ({1}); its prefix is reserved. Disallowed prefixes: {2}", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version), String.Join(", ", builtInContractTypePrefixes)));
					}

					List<string> interfaceErrors;
					bool cTypeCorrectInterfaces;

					try
					{
						// The interface check runs for new and existing types alike and before the
						// existence check, so an update with mismatched interfaces fails even with
						// force.
						cTypeCorrectInterfaces = contractTypeToAdd.HasCorrectInterfaces(myConnection, myTransaction, out interfaceErrors);
					}
					catch (Exception e)
					{
						throw new Exception(String.Format("Failed to check interfaces for contract type '{0}' ({1})", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version)), e);
					}
					
					if (!cTypeCorrectInterfaces)
					{
						throw new InvalidOperationException(String.Format("Cannot add contract type '{0}' ({1}); the following type mismatches were detected: {2}", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version), String.Join("; ", interfaceErrors)));
					}
					
					bool cTypeExists;

					try
					{
						Console.WriteLine("Checking existence for contract type '{0}' ({1})...", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version));
						cTypeExists = contractTypeToAdd.Exists(myConnection, myTransaction);
					}
					catch (Exception e)
					{
						throw new Exception(String.Format("Failed checking for the existence of contract type '{0}' ({1})", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version)), e);
					}

					if (cTypeExists)
					{
						if (update)
						{
							ContractType existingType;
							
							try
							{
								// The existing type is read by the name, version and Type of the
								// definition being added.
								existingType = ContractType.FromSQL(myConnection, myTransaction, contractTypeToAdd.Name, contractTypeToAdd.Version, contractTypeToAdd.Type);
							}
							catch (Exception e)
							{
								throw new Exception(String.Format("Failed to retrieve existing contract type '{0}' ({1}) from database", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version)), e);
							}

							bool cTypeCanUpdate;
							List<string> updateIssues;
							List<Tuple<string, string>> removablePrivileges;

							try
							{
								Console.WriteLine("Checking whether contract type '{0}' ({1}) may be updated...", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version));
								// The compatibility check runs even under force, since its
								// removablePrivileges output is what the forced path below
								// removes.
								cTypeCanUpdate = existingType.CanUpdateToWithoutBreaking(contractTypeToAdd, out updateIssues, out removablePrivileges);
							}
							catch (Exception e)
							{
								throw new Exception(String.Format("Failed checking compatibility for existing contract type '{0}' ({1})", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version)), e);
							}

							bool performUpdate;

							if (force)
							{
								Console.WriteLine("Forcing update for contract type '{0}' ({1})...", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version));

								// Under force, the update goes ahead whether or not the check
								// passed, after removing privileges for each pair in
								// removablePrivileges. Without force, a passing check updates with
								// no privileges removed, and a failing one throws with the issues
								// joined by '; '.
								foreach (var entry in removablePrivileges)
								{
									// Each entry is passed on as two strings, together with the
									// type name and its version string.
									RemovePrivileges(contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version), entry.Item1, entry.Item2);
								}

								performUpdate = true;
							}
							else if (cTypeCanUpdate)
							{
								performUpdate = true;
							}
							else
							{
								throw new InvalidOperationException(String.Format("Cannot update contract type '{0}' ({1}); the /force flag is not given, and the following issue(s) prevent a non-breaking change: {2}", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version), String.Join("; ", updateIssues)));
							}

							if (performUpdate)
							{
								Console.WriteLine("Updating existing contract type '{0}' ({1})...", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version));

								try
								{
									contractTypeToAdd.Update(myConnection, myTransaction);
									Console.WriteLine("Contract type '{0}' ({1}) successfully updated", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version));
								}
								catch (Exception e)
								{
									throw new Exception(String.Format("Failed to update existing contract type '{0}' ({1})", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version)), e);
								}
							}
						}
						else
						{
							throw new InvalidOperationException(String.Format("Cannot add contract type '{0}' ({1}); it already exists, and the /update flag is not given", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version)));
						}
					}
					else
					{
						Console.WriteLine("Inserting contract type '{0}' ({1})...", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version));
						// New types are inserted with no compatibility check, since there is no
						// existing definition to compare against.
						contractTypeToAdd.Insert(myConnection, myTransaction);
						Console.WriteLine("Contract type '{0}' ({1}) successfully inserted", contractTypeToAdd.Name, ContractType.VersionString(contractTypeToAdd.Version));
					}
				}

				// Every contract type in the file is committed together. Any exception above,
				// including the wrapped ones, rolls back all of them.
				Commit();
				Console.WriteLine("Changes successfully committed");
			}
			catch (Exception)
			{
				Rollback();

				throw;
			}
		}
	}
}
