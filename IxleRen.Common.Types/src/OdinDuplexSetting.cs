namespace IxleRen.Common.Types
{
    /// <summary>
    ///     Duplexeinstellung für ODIN.
    /// </summary>
    public enum OdinDuplexSetting
    {
        /// <summary>
        ///     Einseitig.
        /// </summary>
        Simplex,

        /// <summary>
        ///     Zweiseitig, Duplex langer Rand.
        /// </summary>
        Horizontal,

        /// <summary>
        ///     Zweiseitig, Duplex Kurzer Rand.
        /// </summary>
        Vertical,

        // The names the Odin and CCM parts give the simplex setting.
        Default = Simplex,
        D_Simplex = Simplex,
        NoDuplex = Simplex,
        ccSimplex = Simplex
    }
}
