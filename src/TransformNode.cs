/*
 * One form of a transformable object: each virtual hook only shows or hides its GameObject, and
 * subclasses can override the hooks to do more.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


//Gets stuck to object during inEditor loading
public class TransformNode : MonoBehaviour {

    public virtual void Init(bool active)
    {
        gameObject.SetActive(active);
    }

    public virtual void TransformTo(TransformableObject parent)
    {
        gameObject.SetActive(true);
    }

    public virtual void TransformFrom(TransformableObject parent)
    {
        gameObject.SetActive(false);
    }

}
