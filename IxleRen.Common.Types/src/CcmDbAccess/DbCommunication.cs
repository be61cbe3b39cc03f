namespace IxleRen.Common.Types.CcmDbAccess
{
    /// <summary>
    /// A communication of a registered correspondence, printed or electronic; both kinds take
    /// their keys from one sequence (GET_COMMUNICATION_ID).
    /// </summary>
    public abstract class DbCommunication : DbBomClaimable
    {
        public override string OraSequenceName { get { return "COMMUNICATION_SEQ"; } }

        public long RequestId { get; set; }

        public long RegCorrespondenceId { get; set; }

        public string Label { get; set; }
    }
}
