/*
 * Each LateUpdate turns one chosen local axis of the object toward the main camera. The axis is
 * set either parallel to the camera's forward or along the line from the object to the camera, and
 * can be reversed.
 */
using UnityEngine;

public class PointToCameraUI : MonoBehaviour {

    public enum Direction
    {
        Forward,Up,Right
    }

    public Direction directionToCamera;

    public bool DirectionVector = false;

    //facing opposite direction
    public bool inverse;

    Transform cam;

    Vector3 targetDir;
    
	public void LateUpdate()
    {
        // The main camera is looked up once and cached, so Camera.main must exist by the first
        // LateUpdate.
        if(cam == null)
        {
            cam = Camera.main.transform;
        }
        targetDir = cam.forward;

        if (DirectionVector)
        {
            targetDir = (cam.position - transform.position).normalized;
        }
        if (inverse)
        {
            targetDir = -targetDir;
        }

        switch (directionToCamera)
        {
            case Direction.Forward:
                transform.forward = targetDir;
                break;
            case Direction.Right:
                transform.right = targetDir;
                break;
            case Direction.Up:
                transform.up = targetDir;
                break;
        }
    }
}
