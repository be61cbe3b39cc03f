namespace IxleRen.Common.Types.ChartObjectInterfaces
{
  /// <summary>
  /// Context for usage in script editor, not available for report editor
  /// Use <c>Parameters.ScriptEditorReference.GetContext(Of IChartDefinitionContext)</c>
  /// to retrieve reference
  /// </summary>
  public interface IChartDefinitionContext
  {
    /// <summary>
    /// this is the same content as in the chart object in the report designer
    /// not visible in the script context
    /// </summary>
    string Xml { get; }

    /// <summary>
    /// get or set chart definition title
    /// </summary>
    string Title { get; set; }

    /// <summary>
    /// returns true if the chart already contains a series with the specified name
    /// otherwise it returns false, so a new series has to be defined first
    /// </summary>
    bool SeriesExists(string seriesName);

    /// <summary>
    /// returns true if the chart already contains a chart area with the specified name
    /// otherwise it returns false
    /// </summary>
    bool ChartAreaExists(string chartAreaName);

    /// <summary>
    /// add a chart data point with the specified x and y value to the specified series
    /// </summary>
    /// <param name="seriesName">series to add the new point to, has to exist, parameter order is as in 
    /// visual chart editor, because only with this order you can visually view the data</param>
    /// <param name="xValue">the desired x value</param>
    /// <param name="yValue">the desired y value</param>
    IDataPointDefinitionContext AddDataPoint(string seriesName, double xValue, double yValue);

    /// <summary>
    /// add a legend to the definition to a specified chart area, only one chart area
    /// can have a legend
    /// </summary>
    ILegendDefinitionContext AddLegend(string chartAreaName);

    /// <summary>
    /// create a new datapoint instance, which is not yet part 
    /// of the chart definition. you need to use the "AddDataPoint" method
    /// to add the point to the chart area afterwards
    /// </summary>
    /// <returns>new data point instance</returns>
    IDataPointDefinitionContext CreateDataPoint(string series);

    /// <summary>
    /// clear all legends that are defined for the chart
    /// </summary>
    void ClearLegends();
  }
}
