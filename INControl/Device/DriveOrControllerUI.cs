using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DorroBex
{
    /// <summary>
    /// What a device window offers to the pieces it hosts (Capture, AutoConfig, GaugeUpdater and the
    /// device dialogs). Main implements it.
    /// </summary>
    public interface DriveOrControllerUI
    {
        SynchronizationContext Context { get; }

        ZALLETO.IALLNET DriveOrController { get; }

        Dictionary<string, ZALLETO.PARAM> Dictionary { get; }

        Task<object> ValueForAsync(string parameter);

        Task<object[]> ValuesForAsync(string[] parameters);

        void SubmitWork(ZALLETO.QWI work);
    }

    /// <summary>
    /// Events Capture raises. A good capture is the one that can be saved, so both names are one
    /// event.
    /// </summary>
    public enum CaptureEventType
    {
        GOOD_CAPTURE,
        CaptureSaved = GOOD_CAPTURE
    }

    /// <summary>
    /// Which capture setting changed, so Capture rebuilds only the lists that depend on it.
    /// </summary>
    internal enum ChangedInfo
    {
        All,
        CaptureInterval,
        CaptureDepth,
        CaptureVariable
    }
}

namespace DorroBex.ELDENIA
{
    /// <summary>
    /// States of the status bar's running indicator. The names are the keys of the tick images.
    /// </summary>
    public enum TickStatusColors
    {
        CLEAR,
        RED,
        GREEN_ON,
        GREEN_OFF
    }
}
