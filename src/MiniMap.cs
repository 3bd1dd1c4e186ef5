/*
 * Holds map plane and minimap camera references; its Update has an empty body.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour
{


    public Transform mapPlane;
    public Transform miniMapCamera;


    void Update()
    {
    }
}
