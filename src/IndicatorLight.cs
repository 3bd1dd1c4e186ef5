/*
 * While enabled, swaps two pairs of lights every two seconds, starting one second after enabling.
 */
using UnityEngine;

public class IndicatorLight : MonoBehaviour
{
    public GameObject[] lights;

    // Use this for initialization
    void Start ()
    {
        
    }

    private bool isOn = true;

    void OnEnable()
    {
        InvokeRepeating("IndicatorOnOff", 1f, 2f);
    }

    void OnDisable()
    {
        // Stops the repeat, so re-enabling never stacks a second one.
        CancelInvoke();
    }

    // Update is called once per frame
    void Update ()
    {
        		
    }

    /// <summary>
    /// Needs at least four lights; the first call shows 0 and 1 and hides 2 and 3.
    /// </summary>
    void IndicatorOnOff()
    {
        lights[0].SetActive(isOn);
        lights[1].SetActive(isOn);
        lights[2].SetActive(!isOn);
        lights[3].SetActive(!isOn);
        isOn = !isOn;
    }
}
