/// <summary>
/// Two public counters, a total and a checked count, both starting at zero.
/// </summary>
public class CameraCounter
    {
        public int TotalCamera = 0;
        public int TotalChecked = 0; 
    }
