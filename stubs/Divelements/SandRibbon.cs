// Stand-in for the ribbon control of the third-party Divelements SandRibbon suite, which no served
// package gives: only the members this project calls. Product activation always refuses.
using System;

namespace Divelements.SandRibbon
{
    public class Ribbon
    {
        /// <summary>
        /// The stand-in accepts no activation key.
        /// </summary>
        public static void ActivateProduct(string activationKey)
        {
            throw new InvalidOperationException("SandRibbon stand-in: product activation is not available.");
        }
    }
}
