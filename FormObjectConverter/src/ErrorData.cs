/*
 * Records one conversion problem as an error code plus one untyped parameter, and classifies the
 * code as severe or not.
 */
namespace FormObjectConverter
{
    public class ErrorData
    {
        public enum ErrorCodeType
        {
            UnsupportedVersion,
            UnsupportedQFormData,
            UnresolvedGroup,
            RemovedCondition,
            RemovedReadOnly
        };

        /// <summary>
        /// Only UnsupportedVersion, UnsupportedQFormData and UnresolvedGroup count as severe;
        /// RemovedCondition and RemovedReadOnly return false.
        /// </summary>
        public bool isSevereError()
        {
            if (ErrorCode == ErrorCodeType.UnsupportedVersion || ErrorCode == ErrorCodeType.UnsupportedQFormData || ErrorCode == ErrorCodeType.UnresolvedGroup)
                return true;
            else
                return false;
        }

        public object ErrorParameter1;

        public ErrorCodeType ErrorCode;

        public ErrorData(ErrorCodeType type, object param1)
        {
            ErrorCode = type;
            ErrorParameter1 = param1;
        }
    }
}
