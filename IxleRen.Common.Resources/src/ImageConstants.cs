/*
 * Names of the shared icons passed to GlobalImageList.GetImage; None is the first member and so
 * the enum's default value.
 */
namespace IxleRen.Common.Resources
{
    /// <summary>
    /// Names of the shared icons.
    /// </summary>
    public enum ImageConstants
    {
        None,
        About,
        Arrow_Down_Blue,
        Arrow_Up_Blue,
        DataNext,
        DataPrevious,
        DataRefresh,
        Magnifier,
        NavigateBeginning,
        NavigateEnd,
        NavigateLeft,
        NavigateRight,
        OdinView,
        Save,
        Warning
    }
}
