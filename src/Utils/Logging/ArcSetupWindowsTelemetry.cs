using System.Diagnostics.Tracing;

namespace ArcSetup.Utils.Logging
{
    /// <summary>
    /// The setup's telemetry events, written through Event Tracing for Windows.
    /// </summary>
    [EventSource(Name = "ArcSetup-Windows")]
    public sealed class ArcSetupWindowsTelemetry : EventSource
    {
        public static readonly ArcSetupWindowsTelemetry Log = new ArcSetupWindowsTelemetry();

        [Event(1, Level = EventLevel.Informational)]
        public void Info(string message)
        {
            WriteEvent(1, message);
        }
    }
}
