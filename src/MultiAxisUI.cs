/*
 * Swings the object's local rotation back and forth around the rotation it had in Awake, with one
 * sine wave per enabled axis. Each axis result is added as an offset from zero.
 */
using UnityEngine;

public class MultiAxisUI : MonoBehaviour {

    [System.Serializable]
    public class AxisRot
    {
        public bool UseAxis;
        public float maxAngles;
        public float angleFrequency;
        public bool usesCurve;
        public AnimationCurve rotCurve;
        float pcent;

        public float returnAxisValue(float origin, float time)
        {
            if (!UseAxis)
            {
                return origin;
            }

            // The sine stays in -1..1. With angleFrequency 2 a full swing takes about 3.14 s, and
            // maxAngles 30 gives -30..30 degrees.
            pcent = Mathf.Sin(Time.time * angleFrequency);
            
            if (usesCurve)
            {
                // The curve reshapes the 0..1 magnitude, while the sign keeps the side of the
                // swing.
                pcent = Mathf.Sign(pcent) * rotCurve.Evaluate(Mathf.Abs(pcent));
            }
            return origin + (pcent * maxAngles);
        }
    }

    public AxisRot X, Y, Z;
    Vector3 initalRot;

    void Awake()
    {
        initalRot = transform.localEulerAngles;
    }

    void Update()
    {
        transform.localEulerAngles = initalRot + new Vector3(X.returnAxisValue(0, Time.time), Y.returnAxisValue(0, Time.time), Z.returnAxisValue(0, Time.time));
    }
}
