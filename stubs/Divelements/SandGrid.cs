// Stand-in for the grid control base of the third-party Divelements SandGrid suite, which no served
// package gives: only the members this project calls. Product activation always refuses.
using System;

namespace Divelements.SandGrid
{
    public class SandGridBase : System.Windows.Forms.Control
    {
        /// <summary>
        /// The stand-in accepts no activation key.
        /// </summary>
        public static void ActivateProduct(string activationKey)
        {
            throw new InvalidOperationException("SandGrid stand-in: product activation is not available.");
        }
    }
}
