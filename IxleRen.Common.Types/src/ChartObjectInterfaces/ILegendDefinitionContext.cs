/*
 * Returned by IChartDefinitionContext.AddLegend, it lets a chart script attach the legend to
 * series, place it, colour its text by RGB and set its title and fonts.
 */
using System.Drawing;

namespace IxleRen.Common.Types.ChartObjectInterfaces
{
  public interface ILegendDefinitionContext
  {
    bool DisplayInChartArea { get; set; }

    void AddToSeries(string seriesName);

    void SetForeColor(int red, int green, int blue);

    string Title { get; set; }

    IFontDefinitionContext TitleFont { get; set; }

    IFontDefinitionContext Font { get; set; }

    /// <summary>
    /// BottomCenter | BottomLeft | BottomRight | TopCenter | TopLeft | TopRight
    /// </summary>
    void SetPosition(string position);
  }
}
