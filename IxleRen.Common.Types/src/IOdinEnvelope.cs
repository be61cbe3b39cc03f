namespace IxleRen.Common.Types
{
    /// <summary>
    /// The envelope builder a filter script gets from IOdinFilter.EnumEnvelopes: it groups the
    /// selected jobs into envelopes, works out postage, pages, papers and weight, and writes them.
    /// </summary>
    public interface IOdinEnvelope
    {
        void Init(string groupFields, string jobSqlQuery, string takeOverFields, string takeOverValues);

        void StartTransaction();

        void Commit();

        void Rollback();

        void First();

        void Last();

        void Next();

        void Prev();

        bool Eof();

        int Count();

        void GotoRecNum(int recNumber);

        int Recnum();

        int ReadNextEnvelope();

        void Split();

        void StartTimer();

        long EndTimer();

        string CreateEnv();

        void InsertVJob(string renditionFileName, int pageCount, string formName);

        void AppendVJob(string renditionFileName, int pageCount, string formName);

        string GetField(string fieldName);

        void SetField(string fieldName, string value);

        bool GotoJobTillWeight(double tillWeight);

        string CalcEnvelopePostage();

        int CalcEnvelopePages();

        int CalcEnvelopePapers();

        double CalcEnvelopeWeight();
    }
}
