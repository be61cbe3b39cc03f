namespace IxleRen.Odin.Types
{
    /// <summary>
    /// The error tokens of an <see cref="OdinBusinessFacadeException"/>.
    /// </summary>
    public static class OdinExceptionType
    {
        public const string RecordNotFound = OdinBusinessFacadeException.ERR_TOK_RecordNotFound;
    }
}
