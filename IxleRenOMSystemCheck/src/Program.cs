/*
 * Prints one line per configured system id, stating the system's name, id and whether any of its
 * references is of the Individual type. Systems are read through a SystemManager built with a
 * FakeUser. Any exception ends the run, prints its message and returns 1; otherwise the result is
 * 0.
 */
using System;
using IxleRen.Repository.BusinessFacade;
using IxleRen.Security.Types;
using IxleRen.Common.Types;

namespace IxleRen.OMSystemCheck
{
  enum ExitCode
  {
    Success = 0,
    UnknownError = 1
  }

	public class Program
	{
    private struct OMSystemInfo
    {
      string Name;
      string Oid;
      string HasRelations;

      /// <summary>
      /// Stores the flag as the text "True" or "False", which InfoToString prints as is.
      /// </summary>
      public OMSystemInfo(string _Name, string _Oid, bool _HasRelations)
      {
        Name = _Name;
        Oid = _Oid;
        HasRelations = _HasRelations ? "True" : "False";
      }

      public string InfoToString()
      {
        return String.Format("System name={0}, oid={1}, HasRelations={2}", Name, Oid, HasRelations);
      }
    }											

		public static int Main(string[] args)
    {
      try
      {
        SystemManager _systemMgr = new SystemManager(FakeUser.Create());

        foreach (string _electronicSystemOId in RepConfigService.ExistingSystemOId)
        {
          bool _hasRelations = false;

          RepositoryItem _system = _systemMgr.ReadSystemFromOId(_electronicSystemOId);
          foreach (RepositoryReference _ref in _system.ReadOnlyReferenceList)
          {
            // Any single Individual reference sets the flag; other reference types leave it
            // unchanged.
            if (_ref.ReferenceTypeDbId == RepositoryReferenceType.Individual)
              _hasRelations = true;
          }
          System.Console.WriteLine(new OMSystemInfo(_system.ObjectName, _system.ObjectId, _hasRelations).InfoToString());
        }
      }
      catch (Exception _ex)
      {
        // A failure on one system stops the loop, so later systems are not printed.
        System.Console.WriteLine(String.Format("An unknown error occurred: {0}", _ex.Message));
        return (int)ExitCode.UnknownError;
      }

      return (int)ExitCode.Success;
    }
  }
}
