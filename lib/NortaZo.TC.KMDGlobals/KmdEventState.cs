namespace NortaZo.TC.KMDGlobals
{
    /// <summary>
    /// The state a KMD point's alarm reports; Error where the controller reports none.
    /// </summary>
    public enum KmdEventState
    {
        Error = -1,
        Normal = 0,
        Alarm = 1
    }
}
