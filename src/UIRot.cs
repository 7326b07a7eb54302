/*
 * Rocks the object about its local Z axis around its Awake rotation, on a sine wave that rotCurve
 * can reshape.
 */
using UnityEngine;

public class UIRot : MonoBehaviour {

    Vector3 initialRot;
    public float maxAngles;
    public float angleFrequency;

    public bool usesCurve;
    public AnimationCurve rotCurve;

    public float Pcent;
    public void Awake()
    {
        initialRot = gameObject.transform.localEulerAngles;
    }

    void Update()
    {
        Pcent = Mathf.Sin(Time.time * angleFrequency);

        if (usesCurve)
        {
            Pcent = Mathf.Sign(Pcent) * rotCurve.Evaluate(Mathf.Abs(Pcent));
        }
        // maxAngles 20 with Pcent -0.5 tilts the object 10 degrees to the negative side.
        transform.localEulerAngles = initialRot + maxAngles * Pcent * Vector3.forward;
    }
}
