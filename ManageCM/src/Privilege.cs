/*
 * Privilege holds a nested access scope: a partner, optionally narrowed to a customer, then to a
 * contract type with a version, then to an interface with a version. Every constructor first
 * stores its fields and then calls checkIfValidPrivilege, which requires each deeper level to come
 * with the level above it and with its own version. Versions are stored without a leading "V", and
 * the formatted getters add it back. getPrivilegeColumnData turns the scope into a fixed-order
 * list of ColumnData entries, each holding a column name, value, SqlDbType and size.
 */
using ManageCM;
using System;
using System.Data;
using System.Collections.Generic;

namespace ManageCM
{
    class Privilege
    {
        private readonly string partner;
        private readonly string customer;
        private readonly string contractTypeName;
        private readonly string contractTypeVersion;
        private readonly string interfaceName;
        private readonly string interfaceVersion;

        public Privilege(string partner)
        {
            this.partner = partner;
            checkIfValidPrivilege();
        }

        public Privilege(string partner, string customer)
        {
            this.partner = partner;
            this.customer = customer;
            checkIfValidPrivilege();
        }

        /// <summary>
        /// The version is parsed only when its name is non-empty, so a version passed without a
        /// name is dropped. Validation runs last because it reads the fields set above.
        /// </summary>
        public Privilege(string partner, string customer, string contractTypeName, string contractTypeVersion)
        {
            this.partner = partner;
            this.customer = customer;
            this.contractTypeName = contractTypeName;
            if (!String.IsNullOrEmpty(contractTypeName))
            {
                this.contractTypeVersion = getVersionFromString(contractTypeVersion);
            }
            checkIfValidPrivilege();
        }

        /// <summary>
        /// Same as the four-argument form plus an interface level. Passing an interface name while
        /// contractTypeName is empty gets past the version parsing and is then rejected by
        /// checkIfValidPrivilege.
        /// </summary>
        public Privilege(string partner, string customer, string contractTypeName, string contractTypeVersion, string interfaceName, string interfaceVersion)
        {
            this.partner = partner;
            this.customer = customer;
            this.contractTypeName = contractTypeName;
            if (!String.IsNullOrEmpty(contractTypeName))
            {
                this.contractTypeVersion = getVersionFromString(contractTypeVersion);
            }
            this.interfaceName = interfaceName;
            if (!String.IsNullOrEmpty(interfaceName))
            {
                this.interfaceVersion = getVersionFromString(interfaceVersion);
            }
            checkIfValidPrivilege();
        }

        /// <summary>
        /// Versions appear here as stored, without the "V", e.g. "Partner: P1, Customer: C1,
        /// contractTypeName: T, contractTypeVersion: 2".
        /// </summary>
        public string getReadablePrivilege()
        {
            string privilege = "Partner: " + partner;
            if (!String.IsNullOrEmpty(customer))
            {
                privilege = privilege + ", Customer: " + customer;
            }
            if (!String.IsNullOrEmpty(contractTypeName))
            {
                privilege = privilege + ", contractTypeName: " + contractTypeName;
                privilege = privilege + ", contractTypeVersion: " + contractTypeVersion;
            }
            if (!String.IsNullOrEmpty(interfaceName))
            {
                privilege = privilege + ", interfaceName: " + interfaceName;
                privilege = privilege + ", interfaceVersion: " + interfaceVersion;
            }
            return privilege;
        }

        /// <summary>
        /// Rules are checked in order and the first one that fails throws, so a contract type with
        /// no customer is reported before a missing version. It returns true otherwise; the
        /// constructors ignore the result.
        /// </summary>
        private bool checkIfValidPrivilege()
        {
            if (String.IsNullOrEmpty(partner))
            {
                throw new ArgumentException("Invalid privilege. The partner has to be specified.");
            }
            if (!String.IsNullOrEmpty(contractTypeName) && String.IsNullOrEmpty(customer))
            {
                throw new ArgumentException("Invalid privilege. The customer has to be specified when specifying a contractType name.");
            }
            
            if (!String.IsNullOrEmpty(contractTypeName) && String.IsNullOrEmpty(contractTypeVersion))
            {
                throw new ArgumentException("Invalid privilege. The contracttype version has to be specified when specifying a contractType name.");
            }
            if (!String.IsNullOrEmpty(interfaceName) && String.IsNullOrEmpty(contractTypeName))
            {
                throw new ArgumentException("Invalid privilege. The contractType has to be specified when specifying an Interface name.");
            }
            if (!String.IsNullOrEmpty(interfaceName) && String.IsNullOrEmpty(interfaceVersion))
            {
                throw new ArgumentException("Invalid privilege. The interface version has to be specified when specifying a Interface name.");
            }
            return true;
        }

        private string getVersionFromString(string versionString)
        {
            // Only an uppercase "V" is stripped: "V12" becomes "12", while "v12" keeps its letter
            // and fails to parse.
            if (!String.IsNullOrEmpty(versionString) && versionString.StartsWith("V"))
            {
                versionString = versionString.Substring(1);
            }
            // The parse only validates. The original text is what gets stored, so "V007" is kept
            // as "007" and is formatted back as "V007".
            try
            {
                int.Parse(versionString);
            }
            catch (FormatException)
            {
                throw new ArgumentException("Invalid privilege. The provided version is not a number");
            }
            return versionString;
        }

        public string getPartner()
        {
            return partner;
        }

        public string getCustomer()
        {
            return customer;
        }

        public string getContractTypeName()
        {
            return contractTypeName;
        }

        public string getContractTypeVersion()
        {
            return contractTypeVersion;
        }

        /// <summary>
        /// Returns null rather than a bare "V" when no version is stored; "3" becomes "V3".
        /// </summary>
        public string getFormattedContractTypeVersion()
        {
            if (String.IsNullOrEmpty(contractTypeVersion))
            {
                return null;
            }
            return string.Format("V{0}", contractTypeVersion);
        }


        public string getInterfaceName()
        {
            return interfaceName;
        }

        public string getInterfaceVersion()
        {
            return interfaceVersion;
        }

        public string getFormattedInterfaceVersion()
        {
            if (String.IsNullOrEmpty(interfaceVersion))
            {
                return null;
            }
            return string.Format("V{0}", interfaceVersion);
        }

        /// <summary>
        /// PartnerId always comes first, and the order of the columns is fixed. With
        /// includeEmptyColumns true, all seven columns are returned and the unset ones carry null
        /// values. With it false, only the populated levels appear, e.g. a partner plus customer
        /// scope gives two columns. Each name column is added together with its version column.
        /// </summary>
        public List<ColumnData> getPrivilegeColumnData(bool includeEmptyColumns)
        {
            List<ColumnData> privilegeColumns = new List<ColumnData>();
            privilegeColumns.Add(new ColumnData("PartnerId", partner, SqlDbType.NVarChar, 50));

            if (!string.IsNullOrEmpty(customer) || includeEmptyColumns)
            {
                privilegeColumns.Add(new ColumnData("CustomerId", customer, SqlDbType.NVarChar, 50));
            }

            if (!string.IsNullOrEmpty(contractTypeName) || includeEmptyColumns)
            {
                privilegeColumns.Add(new ColumnData("ContractTypeName", contractTypeName, SqlDbType.NVarChar, 50));
                // Versions are written in their "V"-prefixed form, sized to 10 characters, whereas
                // the name columns are sized to 50.
                privilegeColumns.Add(new ColumnData("ContractTypeVersion", getFormattedContractTypeVersion(), SqlDbType.NVarChar, 10));
            }

            if (!string.IsNullOrEmpty(interfaceName) || includeEmptyColumns)
            {
                privilegeColumns.Add(new ColumnData("InterfaceName", interfaceName, SqlDbType.NVarChar, 50));
                privilegeColumns.Add(new ColumnData("InterfaceVersion", getFormattedInterfaceVersion(), SqlDbType.NVarChar, 10));
            }
            return privilegeColumns;
        }
    }

    /// <summary>
    /// Plain holder with public mutable fields; it does no validation of its own.
    /// </summary>
    class ColumnData
    {
        public string name;
        public string value;
        public SqlDbType type;
        public int size;

        public ColumnData(string name, string value, SqlDbType type, int size)
        {
            this.name = name;
            this.value = value;
            this.type = type;
            this.size = size;
        }
    }
}
