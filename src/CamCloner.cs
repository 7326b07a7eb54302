/*
 * Keeps alt's field of view equal to main's, copied after each frame's updates.
 */
using UnityEngine;

public class CamCloner : MonoBehaviour
{
    public Camera main;
    public Camera alt;

    void LateUpdate()
    {
        alt.fieldOfView = main.fieldOfView;
    }
}
