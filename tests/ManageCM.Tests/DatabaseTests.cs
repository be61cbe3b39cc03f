using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace ManageCM.Tests
{
    /// <summary>
    /// Each test gets an empty Contract Manager database (behind the SQL Server stand-in that
    /// .ci/run starts), a CCM Core stand-in and a sandbox whose settings point at both.
    /// </summary>
    public abstract class ContractManagerTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor, so the database already exists when the
        /// try below starts.
        /// </summary>
        internal readonly Database Database = new Database();
        internal readonly CcmCore Core;
        internal readonly Sandbox Sandbox;

        protected ContractManagerTests()
        {
            // Instances 1 and 2 offer both interfaces of contract type Letters 1; instance 3 lacks
            // StartSession, which both versions of Letters need.
            try
            {
                Core = new CcmCore("StartSession:Partner,GetDocument:Name:Url", "StartSession:Partner,GetDocument:Name:Url", "GetDocument:Name:Url");
                Sandbox = new Sandbox(new Dictionary<string, string> { { "DatabasePrefix", Database.Prefix }, { "BaseCorePort", Core.BasePort.ToString() } });
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        internal Result Run(params string[] args)
        {
            // The database login goes after each command's own options.
            return Sandbox.Run(args.Concat(Database.Login).ToArray());
        }

        internal Result Ok(params string[] args)
        {
            Result result = Run(args);
            Assert.True(result.ExitCode == 0, string.Join(" ", args) + ": " + result);
            return result;
        }

        /// <summary>
        /// Expects exit code 1 exactly, so a usage error, which exits with 2, fails the test.
        /// </summary>
        internal Result Fails(params string[] args)
        {
            Result result = Run(args);
            Assert.True(result.ExitCode == 1, string.Join(" ", args) + ": " + result);
            return result;
        }

        internal static string Data(string name)
        {
            return Path.Combine(Sandbox.TestFolder, "data", name);
        }

        internal void AddDefinitions()
        {
            // Interfaces come first, because contract types refer to them.
            Ok("/AddInterface", "/definition=" + Data("interfaces.xml"));
            Ok("/AddContractType", "/definition=" + Data("contracttypes.xml"));
        }

        internal void RegisterInstances()
        {
            AddDefinitions();
            // The range 1-2 registers both instances. Instance 3 is left out because it lacks
            // StartSession.
            Ok("/RegisterInstance", "/host=localhost", "/instance=1-2");
        }

        internal Result ListContract()
        {
            return Ok("/ListContract", "/partner=P1", "/customer=C1");
        }

        public void Dispose()
        {
            // Disposal runs in the reverse order of creation. The null checks cover a constructor
            // that failed halfway.
            if (Sandbox != null) Sandbox.Dispose();
            if (Core != null) Core.Dispose();
            Database.Dispose();
        }
    }

    public class PartnerTests : ContractManagerTests
    {
        [Fact]
        public void Partners_are_created_listed_tested_and_removed()
        {
            Ok("/CreatePartner", "/partner=P1");
            Assert.Contains("Partner 'P1' already exists.", Fails("/CreatePartner", "/partner=P1").Error);
            Assert.Contains("Partner P1:", Ok("/ListPartner").Out);
            // TestPartner prints 1 while the partner exists and 0 once it is gone.
            Assert.Equal("1", Ok("/TestPartner", "/partner=P1").Out.Trim());
            Ok("/RemovePartner", "/partner=P1");
            Assert.Equal("0", Ok("/TestPartner", "/partner=P1").Out.Trim());
        }
    }

    public class DefinitionTests : ContractManagerTests
    {
        [Fact]
        public void Interfaces_and_contract_types_come_from_definition_files_and_go_again()
        {
            AddDefinitions();
            // The exposed services file lists one service per line, in the order of the
            // definitions.
            Assert.Equal(new[] { "SessionStartV1", "DocumentGetV1" }, File.ReadAllLines(Sandbox.ExposedServices));
            string iface = Ok("/ListInterface", "/name=Document.Get", "/version=1").Out;
            Assert.Contains("Core Script : GetDocument", iface);
            Assert.Matches(@"Input +Url +url +true", iface);
            Assert.Matches(@"Letters +V1", iface);
            Assert.Matches(@"Letters +V2 +V1 +ITPi +1", Ok("/ListContractType").Out);
            Assert.Matches(@"Document\.Get +V1", Ok("/ListContractType", "/name=Letters", "/version=1").Out);

            // An interface that a contract type uses is kept by its foreign key.
            Assert.Contains("because it is in use", Fails("/RemoveInterface", "/name=Document.Get", "/version=1").Error);
            // The contract types go first, since they keep the interfaces in use.
            Ok("/RemoveContractType", "/definition=" + Data("contracttypes.xml"));
            Ok("/RemoveInterface", "/definition=" + Data("interfaces.xml"));
            Assert.Empty(File.ReadAllLines(Sandbox.ExposedServices));
            Assert.Contains("No Interfaces found", Ok("/ListInterface").Out);
        }

        [Fact]
        public void Definitions_against_the_schema_or_already_there_are_refused()
        {
            Result result = Fails("/AddInterface", "/definition=" + Data("refused-interface.xml"));
            Assert.Contains("failed validation", result.Error);
            Assert.Contains("invalid child element 'description'", result.Error);

            AddDefinitions();
            // A definition that is already there is refused unless /update is given.
            Assert.Contains("the /update flag is not given", Fails("/AddInterface", "/definition=" + Data("interfaces.xml")).Error);
            Ok("/AddContractType", "/definition=" + Data("contracttypes.xml"), "/update");
        }

        [Fact]
        public void A_refused_interface_removal_keeps_its_service_exposed()
        {
            AddDefinitions();
            // The removal fails because the contract types still use the interfaces, and the
            // services file must not lose their lines.
            Fails("/RemoveInterface", "/definition=" + Data("interfaces.xml"));
            Assert.Equal(new[] { "SessionStartV1", "DocumentGetV1" }, File.ReadAllLines(Sandbox.ExposedServices));
        }
    }

    public class InstanceTests : ContractManagerTests
    {
        [Fact]
        public void Instances_are_registered_from_ccm_core_listed_changed_and_removed()
        {
            RegisterInstances();
            string list = Ok("/ListInstance", "/outputlist").Out;
            // With /outputlist the host is upper-cased and the fields are tab-separated.
            Assert.Contains("LOCALHOST\t1\tavailable", list);
            Assert.Contains("LOCALHOST\t2\tavailable", list);
            string one = Ok("/ListInstance", "/host=localhost", "/instance=2").Out;
            Assert.Contains("- Validation ID : VAL-2", one);
            Assert.Contains("- Letters V1", one);
            // The server port of instance 2 is the core's base port plus 5, for example 9005 for a
            // base of 9000.
            Assert.Matches(@"Server +localhost +" + (Core.BasePort + 5), one);

            // Registering an instance again needs /update.
            Assert.Contains("The /update flag is required", Fails("/RegisterInstance", "/host=localhost", "/instance=1").Error);
            Ok("/RegisterInstance", "/host=localhost", "/instance=1", "/update");
            Ok("/ChangeInstance", "/host=localhost", "/instance=1", "/site=mysite", "/page=start.jsp");
            // The site takes the instance number in two digits: instance 1 gives
            // onl_core_01/app/mysite.
            Assert.Matches(@"OnLine +localhost +\d+ +onl_core_01/app/mysite +start\.jsp", Ok("/ListInstance", "/host=localhost", "/instance=1").Out);

            Ok("/RemoveInstance", "/host=localhost", "/instance=1-2");
            Assert.Contains("0 Instances found.", Ok("/ListInstance").Out);
        }

        [Fact]
        public void An_instance_that_offers_no_whole_contract_type_is_refused()
        {
            AddDefinitions();
            // Instance 3 offers no whole contract type, so registration exits with 1. The skipped
            // interface goes to standard output and the refusal to standard error.
            Result result = Fails("/RegisterInstance", "/host=localhost", "/instance=3");
            Assert.Contains("Skipping Interface Session.Start V1 : Not available on CCM Core.", result.Out);
            Assert.Contains("does not expose any Contract Types", result.Error);
        }

        [Fact]
        public void Instance_ids_of_another_form_are_listed_as_they_are()
        {
            // An id without the host/number form is shown as it is, with an empty instance column
            // in the list.
            Database.Execute("INSERT INTO ItpInstance (ItpInstanceId, ItpValidationId, SoftwareVersion, Available) VALUES ('LEGACY01', 'V', 'V2', 1)");
            Assert.Contains("LEGACY01 : available", Ok("/ListInstance").Out);
            Assert.Contains("LEGACY01\t\tavailable", Ok("/ListInstance", "/outputlist").Out);
        }
    }

    public class ContractTests : ContractManagerTests
    {
        [Fact]
        public void A_contract_is_created_on_an_instance_activated_moved_rolled_back_and_removed()
        {
            RegisterInstances();
            Ok("/CreatePartner", "/partner=P1");
            Ok("/CreateContract", "/partner=P1", "/customer=C1", "/redirecturl=http://localhost/back", "/export=Y", "/name=Letters", "/version=1", "/host=localhost", "/instance=1");
            // An associated instance stays "next" until it is activated.
            Assert.Contains("- next       LOCALHOST instance 01", ListContract().Out);
            Ok("/AddContractTypeToContract", "/partner=P1", "/customer=C1", "/name=Letters", "/version=2");
            Assert.Contains("- Letters V2", ListContract().Out);
            Ok("/RemoveContractTypeFromContract", "/partner=P1", "/customer=C1", "/name=Letters", "/version=2");
            // A contract must keep at least one contract type.
            Assert.Contains("Cannot remove the last Contract Type", Fails("/RemoveContractTypeFromContract", "/partner=P1", "/customer=C1", "/name=Letters", "/version=1").Error);

            Ok("/ActivateInstance", "/partner=P1", "/customer=C1", "/host=localhost", "/instance=1");
            string contract = ListContract().Out;
            Assert.Contains("- active     LOCALHOST instance 01", contract);
            Assert.Contains("- Application                : ComposerUI HTML5", contract);
            Assert.Contains("- Export                     : Enabled", contract);

            // /activate moves the active instance to "previous". /online shows the application as
            // ComposerUI J2EE rather than HTML5.
            Ok("/AssociateInstance", "/partner=P1", "/customer=C1", "/host=localhost", "/instance=2", "/activate", "/online");
            contract = ListContract().Out;
            Assert.Contains("- previous   LOCALHOST instance 01", contract);
            Assert.Contains("- active     LOCALHOST instance 02", contract);
            Assert.Contains("- Application                : ComposerUI J2EE", contract);
            // The contract id joins partner and customer with '_', and DispatchInfo follows the
            // active instance's validation id.
            Assert.Equal("VAL-2", Database.Scalar("SELECT ItpValidationId FROM DispatchInfo WHERE ContractId = 'P1_C1'"));

            // Rolling back makes instance 01 active again and puts 02 back to "next".
            Ok("/RollBackInstance", "/partner=P1", "/customer=C1");
            contract = ListContract().Out;
            Assert.Contains("- active     LOCALHOST instance 01", contract);
            Assert.Contains("- next       LOCALHOST instance 02", contract);
            Assert.Equal("VAL-1", Database.Scalar("SELECT ItpValidationId FROM DispatchInfo WHERE ContractId = 'P1_C1'"));

            // A contract with an active instance changes only with /force.
            Assert.Contains("has an active instance", Fails("/ChangeContract", "/partner=P1", "/customer=C1", "/import=Y").Error);
            Ok("/ChangeContract", "/partner=P1", "/customer=C1", "/import=Y", "/redirecturl=http://localhost/other", "/force");
            Assert.Equal("http://localhost/other", Database.Scalar("SELECT ItpOnLineRedirectUrl FROM DispatchInfo WHERE ContractId = 'P1_C1'"));

            // The same holds for removing its instance association.
            Assert.Contains("There is an active Instance", Fails("/RemoveInstanceAssociation", "/partner=P1", "/customer=C1").Error);
            Ok("/RemoveInstanceAssociation", "/partner=P1", "/customer=C1", "/force");
            Ok("/RemoveContract", "/partner=P1", "/customer=C1");
            Assert.Contains("Could not locate a Contract", ListContract().Error);
            Ok("/RemovePartner", "/partner=P1");
        }
    }

    public class SecurityTests : ContractManagerTests
    {
        private static string KeyIn(string output)
        {
            // Matches the key after "Key: " as well as after "application 'portal': ".
            return Regex.Match(output, @"(?:Key|application 'portal'): (\S+)").Groups[1].Value;
        }

        [Fact]
        public void Applications_get_keys_and_privileges_and_are_removed()
        {
            AddDefinitions();
            Ok("/CreatePartner", "/partner=P1");
            Ok("/CreateContract", "/partner=P1", "/customer=C1", "/name=Letters", "/version=1");
            // Application names are lower-cased, so "Portal" and "portal" are the same
            // application.
            string key = KeyIn(Ok("/AddApplication", "/application=Portal").Out);
            Assert.Contains("Application 'portal' already exists.", Fails("/AddApplication", "/application=portal").Error);
            Assert.Contains("- portal", Ok("/ListApplications").Out);
            // Only the hash of salt and key is kept.
            string salt = (string)Database.Scalar("SELECT [salt] FROM [ApiApplications]");
            using (SHA256 sha = SHA256.Create())
                Assert.Equal(Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + key))), Database.Scalar("SELECT [key] FROM [ApiApplications]"));
            Assert.NotEqual(key, KeyIn(Ok("/GetNewKeyForApplication", "/application=portal").Out));

            Ok("/AddPrivilegeForApplication", "/application=portal", "/partner=P1");
            Ok("/AddPrivilegeForApplication", "/application=portal", "/partner=P1", "/customer=C1", "/contracttypename=Letters", "/contracttypeversion=1", "/interfacename=Document.Get", "/interfaceversion=1");
            // A privilege for a contract that does not exist is refused.
            Assert.Contains("There is no Contract for Partner 'P1' and Customer 'C9'.", Fails("/AddPrivilegeForApplication", "/application=portal", "/partner=P1", "/customer=C9").Error);
            Assert.Contains("already has the privilege", Fails("/AddPrivilegeForApplication", "/application=portal", "/partner=P1").Error);
            string list = Ok("/ListPrivilegesForApplication", "/application=portal").Out;
            // Carriage returns are dropped so the check holds with either line ending.
            Assert.Contains("- Partner: P1\n", list.Replace("\r", ""));
            Assert.Contains("interfaceName: Document.Get, interfaceVersion: 1", list);

            string file = Sandbox.PathOf("privileges.xml");
            Ok("/GetPrivileges", "/privilegexml=" + file);
            Ok("/RemovePrivilegeForApplication", "/application=portal", "/partner=P1");
            Assert.Contains("does not have the privilege", Fails("/RemovePrivilegeForApplication", "/application=portal", "/partner=P1").Error);
            // Replacing from the file saved before the removal brings back both privileges.
            Ok("/SetPrivileges", "/privilegexml=" + file, "/mode=replace");
            Assert.Equal(2, Database.Scalar("SELECT COUNT(*) FROM ApiPrivileges"));

            // The contract's privileges go with the contract.
            Assert.Contains("There is a Privilege", Fails("/RemoveContract", "/partner=P1", "/customer=C1").Error);
            // /force removes the contract together with its privilege. The partner-level privilege
            // stays, then goes with the application.
            Ok("/RemoveContract", "/partner=P1", "/customer=C1", "/force");
            Assert.Equal(1, Database.Scalar("SELECT COUNT(*) FROM ApiPrivileges"));
            Ok("/RemoveApplication", "/application=portal");
            Assert.Equal(0, Database.Scalar("SELECT COUNT(*) FROM ApiPrivileges"));
            Assert.DoesNotContain("portal", Ok("/ListApplications").Out);
        }
    }

    public class ExportImportTests : ContractManagerTests
    {
        private static string WithoutComment(string file)
        {
            // Comments are left out of the comparison. '.' does not match a newline, so only
            // single-line comments are removed.
            return Regex.Replace(File.ReadAllText(file), "<!--.*?-->", "");
        }

        [Fact]
        public void An_export_imported_into_an_empty_database_exports_the_same()
        {
            RegisterInstances();
            Ok("/CreatePartner", "/partner=P1");
            Ok("/CreatePartner", "/partner=P2");
            Ok("/CreateContract", "/partner=P1", "/customer=C1", "/redirecturl=http://localhost/back", "/import=Y", "/name=Letters", "/version=1", "/host=localhost", "/instance=1");
            Ok("/ActivateInstance", "/partner=P1", "/customer=C1", "/host=localhost", "/instance=1", "/online");
            Ok("/AssociateInstance", "/partner=P1", "/customer=C1", "/host=localhost", "/instance=2");
            Ok("/ChangeInstance", "/host=localhost", "/instance=2", "/site=mysite");
            Ok("/AddApplication", "/application=portal");
            Ok("/AddPrivilegeForApplication", "/application=portal", "/partner=P1", "/customer=C1", "/contracttypename=Letters", "/contracttypeversion=1", "/interfacename=Document.Get", "/interfaceversion=1");
            string first = Sandbox.PathOf("first.xml"), second = Sandbox.PathOf("second.xml");
            Ok("/ExportDatabase", "/file=" + first, "/state");
            string export = File.ReadAllText(first);
            Assert.Contains("OnLine=\"true\"", export);
            Assert.Contains("interfaceversion=\"1\"", export);
            Assert.Contains("Site=\"onl_core_02/app/mysite\"", export);

            // The same sandbox then imports into an empty database.
            Database.Create();
            Ok("/ImportDatabase", "/file=" + first);
            Ok("/ExportDatabase", "/file=" + second, "/state");
            Assert.Equal(WithoutComment(first), WithoutComment(second));
            Assert.Equal("OnLine", Database.Scalar("SELECT InteractiveHttpApp FROM DispatchInfo WHERE ContractId = 'P1_C1'"));
        }

        [Fact]
        public void A_failed_import_leaves_the_exposed_services_as_they_were()
        {
            AddDefinitions();
            string file = Sandbox.PathOf("interfaces-export.xml");
            Ok("/ExportDatabase", "/file=" + file, "/interfaces");
            // A partner record without its name makes the import fail after the interfaces.
            XElement export = XElement.Load(file);
            // A Partner element in the export's namespace, without a name.
            export.Add(new XElement(export.Name.Namespace + "Partners", new XElement(export.Name.Namespace + "Partner")));
            export.Save(file);

            Database.Create();
            // The services file is emptied first, so the check below shows the failed import added
            // nothing.
            File.WriteAllText(Sandbox.ExposedServices, "");
            Assert.Contains("Cannot import a Partner record", Fails("/ImportDatabase", "/file=" + file).Error);
            Assert.Empty(File.ReadAllLines(Sandbox.ExposedServices));
            // The interfaces imported before the partner are not kept either.
            Assert.Equal(0, Database.Scalar("SELECT COUNT(*) FROM Interface"));
        }
    }
}
