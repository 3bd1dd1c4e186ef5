// Stand-in for the RCC car-physics asset: the settings, camera and car controller members the game's
// scripts call. There is no physics; the camera and car only keep what they are told.
using UnityEngine;

public sealed class RCC_Settings
{
    internal static RCC_Settings instance;

    public static RCC_Settings Instance => instance ?? (instance = new RCC_Settings());

    public bool useAccelerometerForSteering;
    public bool useSteeringWheelForSteering;
}

public sealed class RCC_Camera : MonoBehaviour
{
    public float distance = 6f;
    public float height = 2f;

    /// <summary>
    /// The car the camera follows.
    /// </summary>
    public GameObject playerCar;

    public void SetPlayerCar(GameObject player)
    {
        playerCar = player;
    }
}

public sealed class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl;
    public bool engineRunning;

    /// <summary>
    /// Turns the engine off when it runs, on when it doesn't.
    /// </summary>
    public void KillOrStartEngine()
    {
        engineRunning = !engineRunning;
    }
}
