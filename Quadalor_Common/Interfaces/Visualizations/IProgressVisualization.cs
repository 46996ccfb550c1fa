namespace Quadalor_Common.Interfaces.Visualizations
{
    /// <summary>
    /// A page that shows a progress bar the correction moves.
    /// </summary>
    public interface IProgressVisualization
    {
        double ProgressValue { get; set; }
    }
}
