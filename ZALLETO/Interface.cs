/*
 * Callback signatures for notifications from an IALLNET drive or controller; each passes its
 * source first, so one handler can serve several units.
 */
using System.Collections.Generic;



namespace ZALLETO
{
    public delegate void ParameterChangedHandler(IALLNET driveOrController, string parameter, object newValue);

    public delegate void PingStatusUpdateHandler(IALLNET driveOrController, PINGSTATUS pingstatus, STATUS status);

    public delegate void StreamDataReceivedHandler(IALLNET driveOrController, List<STREAMDATA> listOfStreamData);

    /// <summary>
    /// Progress counts toward maximum, so 30 of 120 means a quarter done.
    /// </summary>
    public delegate void FirmwareStatusHandler(IALLNET driveOrController, FLASHSTATUS flashStatus, int progress, int maximum);

    public delegate void UPOBStatusHandler(IALLNET driveOrController, UPOBSTATUS upobStatus, int progress, int maximum);


    public delegate void GlobalDictionaryChangedHandler(IALLNET driveOrController);
}
