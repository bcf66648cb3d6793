using System;

namespace Peltafen.Compliance.Diagnostics
{
    /// <summary>
    /// Timing of one stage of a call to an outside service; stage names the step that ended.
    /// </summary>
    public delegate void StopwatchEventHandler(object sender, TimeSpan elapsed, string stage);
}
