namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Klasse wird für Key-Value Rückgaberparameter genutzt.
    /// </summary>
    /// <typeparam name="F">Typ für erste Wert</typeparam>
    /// <typeparam name="S">Typ für zweite Wert</typeparam>
    public class GenericPair<F, S>
    {
        /// <summary>
        /// Both values can be changed later through the properties, so a pair is not fixed.
        /// </summary>
        public GenericPair(F first, S second)
        {
            fFirst = first;
            fSecond = second;
        }

        private F fFirst;
        public F First
        {
            get { return fFirst; }
            set { fFirst = value; }
        }
        private S fSecond;
        public S Second
        {
            get { return fSecond; }
            set { fSecond = value; }
        }
    }
}
