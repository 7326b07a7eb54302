/*
 * Pools puff effect objects by size and plays them on request. Start pre-creates two Small and two
 * Humanoid puffs, all inactive and at the scene root. DoPoofVoid plays the puff sound and runs
 * DoPoof on the pooler. DoPoof claims the first unowned puff of that size, creating one if all are
 * busy, attaches it to the target for 1.5 s, then detaches and releases it. If the target is
 * destroyed while the puff is attached, the slot gets a fresh puff instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoofPooler : MonoBehaviour {

    [SerializeField]
    GameObject SmallPoof, HumanoidPoof, LargePoof;

    public static PoofPooler instance;
    /// <summary>
    /// Only Larges is built here; Smalls and Humanoids get their lists in Start, so DoPoof for
    /// those sizes needs Start to have run.
    /// </summary>
    List<poofTracker> Smalls, Humanoids, Larges = new List<poofTracker>();
    public AudioClip poofiness;

    /// <summary>
    /// Number of puffs pre-made for each of Small and Humanoid.
    /// </summary>
    int min = 2;
    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Large has no instances made at start: DoPoof adds them to its list as they are needed.
    /// </summary>
    GameObject returnRef(PoofType type)
    {
        switch (type)
        {
            case PoofType.Humanoid:
                return HumanoidPoof;
            case PoofType.Large:
                return LargePoof;
            case PoofType.Small:
                return SmallPoof;
        }
        Debug.LogError("I have no fucking idea why we are here. PoofType Ivalid + " + type.ToString());
        return null;
    }

    public enum PoofType
    {
        Small, Humanoid, Large
    };
    public class poofTracker
    {
        public GameObject PoofTarg;
        public bool isOwned;
    }
    /// <summary>
    /// New puffs start inactive, at the scene root and unowned, so they are free for the next
    /// claim.
    /// </summary>
    public poofTracker createPoofTracker(GameObject poofRef)
    {
        poofTracker t = new poofTracker();
        t.PoofTarg = Instantiate(poofRef);
        t.PoofTarg.transform.SetParent(null);
        t.PoofTarg.SetActive(false);
        t.isOwned = false;
        return t;
    }
	void Start () {
        //Humanoid
        Humanoids = new List<poofTracker>();
		for(int i = 0; i < min; i++)
        {
            Humanoids.Add(createPoofTracker(returnRef(PoofType.Humanoid)));
        }
        //Small
        Smalls = new List<poofTracker>();
        for (int i = 0; i < min; i++)
        {
            Smalls.Add(createPoofTracker(returnRef(PoofType.Small)));
        }
    }

    public void DoPoofVoid(PoofType type, Transform refTransform)
    {
        //Sounds
        SoundEffectController.instance.PlayEffect(poofiness);

        StartCoroutine(DoPoof(type, refTransform));
    }

	IEnumerator DoPoof(PoofType type, Transform refTransform)
    {
        int id = -1;
        // Large puffs are made as they are needed.
        List<poofTracker> targList = Larges;
        switch (type)
        {
            case PoofType.Small:
                targList = Smalls;
                break;
            case PoofType.Humanoid:
                targList = Humanoids;
                break;
        }
        // Takes the first free slot. With two Smalls both busy, id stays -1 and a third puff is
        // appended at index 2.
        for(int i = 0; i < targList.Count; i++)
        {
            if (!targList[i].isOwned)
            {
                targList[i].isOwned = true;
                id = i;
                break;
            }
        }
        if(id == -1)
        {
            id = targList.Count;
            targList.Add(createPoofTracker(returnRef(type)));
            targList[id].isOwned = true;
        }
        // The puff is parented with zero local offset so it follows the target, but its world
        // rotation is reset to identity.
        Transform poofTransform = targList[id].PoofTarg.transform;
        poofTransform.SetParent(refTransform);
        poofTransform.rotation = Quaternion.identity;
        poofTransform.localPosition = Vector3.zero;
        yield return null;
        poofTransform.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        // If refTransform was destroyed first, the puff was destroyed with it: a new one takes its place.
        if (!poofTransform)
        {
            // The replacement is created unowned, so this slot is free again.
            targList[id] = createPoofTracker(returnRef(type));
            yield break;
        }
        // Detached again before release.
        poofTransform.gameObject.SetActive(false);
        poofTransform.SetParent(null);
        targList[id].isOwned = false;
        yield return null;
    }
}
