using System.Windows.Forms;

namespace IxleRen.Odin.Xps.Controls
{
    public class XpsViewerControl : UserControl
    {
    }
}
