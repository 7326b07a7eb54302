/*
 * Spins the object every frame about each enabled axis at that axis's AngleSpeed, in degrees per
 * second; a disabled axis adds zero.
 */
using UnityEngine;

public class MultiAxisRotation : MonoBehaviour {

    [System.Serializable]
    public class AxisRot
    {
        public bool UseAxis;
        public float AngleSpeed;

        public float returnAxisValue(float DTime)
        {
            if (!UseAxis)
            {
                return 0;
            }

            // At AngleSpeed 90 and a 0.02 s frame, this returns 1.8 degrees for this frame.
            return DTime * AngleSpeed;
        }
    }
    public AxisRot X, Y, Z;

    float dtime;

    void Update()
    {
        dtime = Time.deltaTime;
        transform.Rotate(new Vector3(X.returnAxisValue(dtime), Y.returnAxisValue(dtime), Z.returnAxisValue(dtime)));
    }
}
