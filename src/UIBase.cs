/*
 * Bobs the object up and down on a sine wave around an origin point, and turns it to face the same
 * way as the main camera each LateUpdate. SetPosition moves that origin.
 */
using UnityEngine;

public class UIBase : MonoBehaviour {

    public float sinDist;
    public float sinPeriod;

    Vector3 originPos;
    Vector3 targetPos;

    [Range(0.0001f, 1)]
    public float scale;
    void OnEnable()
    {
        originPos = transform.position;
    }

    public void SetPosition(Vector3 pos)
    {
        originPos = pos;
    }

    void LateUpdate()
    {
        targetPos = originPos;
        targetPos.y += Mathf.Sin(Time.time * sinPeriod) * sinDist;

        transform.position = targetPos;

        transform.forward = Camera.main.transform.forward;
    }
}
