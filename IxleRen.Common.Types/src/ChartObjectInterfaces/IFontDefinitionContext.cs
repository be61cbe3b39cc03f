using System.Drawing;

namespace IxleRen.Common.Types.ChartObjectInterfaces
{
  /// <summary>
  /// Describes a label font by name and point size only; style is not part of this interface.
  /// </summary>
  public interface IFontDefinitionContext
  {
    /// <summary>
    /// font size of data point label
    /// </summary>
    float Size { get; set; }

    /// <summary>
    /// font name of data point label
    /// </summary>
    string FontName { get; set; }
  }
}
