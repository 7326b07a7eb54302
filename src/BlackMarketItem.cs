/*
 * Draws one shop entry's buttons: SwitchButtons, called by BlackMarketUI, shows only the image for
 * the item's state and picks its normal or highlighted sprite, while LateUpdate wobbles the images
 * of the selected entry.
 */
using Fungus;
using UnityEngine.UI;
using UnityEngine;

public class BlackMarketItem : MonoBehaviour
{
    public static float selectedSinPeriod = 3f;
    public static float selectedSinDist = 4f;

    [System.Serializable]
    public class ButtonTarget
    {
        public Image ImageTarget;

        public Sprite Normal;
        public Sprite Highlighted;

        public void ApplyHighlight(bool highlighted)
        {
            ImageTarget.sprite = highlighted == false ? Normal : Highlighted;
        }
    }

    public ButtonTarget Buy;
    public ButtonTarget Equip;
    public ButtonTarget Owned_Equipped;

    public bool selected = false;

    float uniqueOffset;
    Vector3 calcRot;
    Vector3 localEuler;


    void OnEnable()
    {
        // Random start phase of up to 1.5 s added to the time in the wobble.
        uniqueOffset = UnityEngine.Random.Range(0f, selectedSinPeriod / 2f);
    }

    public void SwitchButtons(BlackMarketUI.itemState state)
    {
        Buy.ImageTarget.gameObject.SetActive(state == BlackMarketUI.itemState.Buy);
        Equip.ImageTarget.gameObject.SetActive(state == BlackMarketUI.itemState.Bought);
        Owned_Equipped.ImageTarget.gameObject.SetActive(state == BlackMarketUI.itemState.Equipped);

        Buy.ApplyHighlight(selected);
        Equip.ApplyHighlight(selected);
        Owned_Equipped.ApplyHighlight(selected);
    }

    public void LateUpdate()
    {
        // Reset first, so an entry that loses selection snaps back upright.
        localEuler = Vector3.zero;

        if (selected)
        {
            // Roll about z of sin((time + offset) * 3) * 4 with the defaults: it swings between -4
            // and 4 degrees, repeating about every 2.1 s.
            localEuler = Vector3.forward * Mathf.Sin((Time.time + uniqueOffset) * selectedSinPeriod) * selectedSinDist;
        }

        Buy.ImageTarget.transform.localEulerAngles = localEuler;
        Equip.ImageTarget.transform.localEulerAngles = localEuler;
        Owned_Equipped.ImageTarget.transform.localEulerAngles = localEuler;
    }
}
