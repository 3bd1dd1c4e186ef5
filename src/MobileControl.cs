/*
 * Public car input handlers taking amounts or flags; every body is empty, so calls have no effect.
 */
using UnityEngine;


public class MobileControl : MonoBehaviour
{
    public void CarAccelForward(float amount)
    {


    }

    public void CarAccelBack(float amount)
    {


    }

    public void CarSteer(float amount)
    {


    }

    public void CarHandBrake(bool HBrakeing)
    {
    }

    public void CarShift(bool Shifting)
    {
    }

}
