/*
 * Exposes two column names, generic over a DbBom-derived reference type.
 */
namespace IxleRen.Common.Types.CcmDbAccess
{
  public interface IDbBomReferencing<TReference> where TReference : DbBom
  {
    string ReferenceColumn { get; }

    string SequenceColumn { get; }
  }
}
