/*
 * Records that a communication needs an extra cover letter, which correspondence type supplies it,
 * and whether it is disposable.
 */
namespace IxleRen.CCM
{

    public class ExtraCoverLetter
    {
        public CorrespondenceType CorrespondenceType { get; private set; }
        public bool Disposable { get; private set; }

        public ExtraCoverLetter(CorrespondenceType correspondenceType, bool disposable)
        {
            CorrespondenceType = correspondenceType;
            Disposable = disposable;
        }
    }
}
