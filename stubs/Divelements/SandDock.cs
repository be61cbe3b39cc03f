// Stand-in for the docking manager of the third-party Divelements SandDock suite, which no served
// package gives: only the members this project calls. Product activation always refuses.
using System;

namespace TD.SandDock
{
    public class SandDockManager
    {
        /// <summary>
        /// The stand-in accepts no activation key.
        /// </summary>
        public static void ActivateProduct(string activationKey)
        {
            throw new InvalidOperationException("SandDock stand-in: product activation is not available.");
        }
    }
}
