using UnityEngine;

/// <summary>
/// Formats times for the menu's level tiles as the race shows them.
/// </summary>
public class FormatSecondsScript : MonoBehaviour
{
    /// <summary>
    /// mm:ss.hh from seconds, e.g. 75.25 gives 01:15.25.
    /// </summary>
    public string FormatSeconds(float elapsed)
    {
        int hundredths = (int)(elapsed * 100.0f);
        return string.Format("{0:00}:{1:00}.{2:00}", hundredths / 6000, (hundredths % 6000) / 100, hundredths % 100);
    }
}
