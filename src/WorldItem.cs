/*
 * Links a scene object to the ItemObject asset that describes it.
 */
using UnityEngine;

public class WorldItem : MonoBehaviour
{
    public ItemObject refItem;
}
