using System.Drawing;

namespace IxleRen.Common.Types.ChartObjectInterfaces
{
  /// <summary>
  /// Colour channels are passed as separate integers, presumably each 0 to 255 as with
  /// System.Drawing colours.
  /// </summary>
  public interface IDataPointDefinitionContext
  {
    /// <summary>
    /// set x value of a data point
    /// </summary>
    double XValue { get; set; }

    /// <summary>
    /// set y value of a data point
    /// </summary>
    double YValue { get; set; }

    /// <summary>
    /// get or set label of data point
    /// </summary>
    string Label { get; set; }

    /// <summary>
    /// set color of data point
    /// </summary>
    void SetColor(int red, int green, int blue);

    /// <summary>
    /// set color of data point and an desired alpha value
    /// </summary>
    void SetColor(int red, int green, int blue, int alpha);

    /// <summary>
    /// get or set exploded mode of data point
    /// </summary>
    bool Exploded { get; set; }

    /// <summary>
    /// set label font color of data point
    /// </summary>
    void SetLabelForeColor(int red, int green, int blue);

    /// <summary>
    /// get or set label font of data point
    /// </summary>
    IFontDefinitionContext Font { get; set; }

    /// <summary>
    /// clear a previously added array of values
    /// have to call when you want to refill an existing array with new values
    /// </summary>
    void ClearYValues();

    /// <summary>
    /// set arbitrary number of y values of a data point
    /// </summary>
    void SetYValues(params object[] yValue);
  }
}
