/*
 * Holds screenshot settings, which also run in edit mode: a quality level, output folder, base
 * file name, file counter and GUI object.
 */
using UnityEngine;


[ExecuteInEditMode]
public class CaptureScreenshot : MonoBehaviour
{

    public SCQuality quality = SCQuality.FANTASTIC;

    public string path = "/users/player/desktop/4";

    public string fileName = "Screenshot";

    private int fileNo = 0;
    public GameObject gUI;

    public enum SCQuality
    {
        /// <summary>
        /// Levels are numbered 1 to 5 in rising order, so they can be compared or cast to int.
        /// </summary>
        LOW = 1,
        MEDIUM = 2,
        GOOD = 3,
        HIGH = 4,
        FANTASTIC = 5,
    }

}
