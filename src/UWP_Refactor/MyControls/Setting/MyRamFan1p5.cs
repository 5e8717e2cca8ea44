namespace UWP_Refactor.MyControls.Setting
{
    /// <summary>
    /// Fan status as the Fan/Status JSON carries it; the tray reads only the operating mode.
    /// </summary>
    public class MyRamFan1p5
    {
        public string OperatingMode { get; set; }
    }
}
