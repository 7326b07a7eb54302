/*
 * Fires pooled transformation projectiles. Shoot starts DoFire unless a cast is under way, and
 * plays the shot sound either way. DoFire triggers the Cast animation, waits timeToFire, and
 * launches an inactive projectile from ShootLocation. It then holds Override through coolDownTime.
 * Start also fills a pool of two telekinesis projectiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WitchShooter : MonoBehaviour {
    public GameObject TransformationProjectile;
    public GameObject TelekinesesProjectile;
    [SerializeField]
    public AudioClip ShootSound;
    public Transform ShootLocation;

    public bool Override;
    private List<MagicProjectile> transformProjectiles;
    private List<MagicProjectile> hoverProjectiles;

	[SerializeField] float timeToFire, coolDownTime;
	/// <summary>
	/// startNum is private and unassigned, so it stays 0 and the transformation pool starts empty;
	/// getInactiveTranform grows it on demand.
	/// </summary>
	int startNum;
	void Start () {
        transformProjectiles = new List<MagicProjectile>();
        hoverProjectiles = new List<MagicProjectile>();
        for (int i = 0; i < startNum; i++)
        {
            GenerateTransProjectile();
        }
        for (int i = 0; i < 2; i++)
        {
            GenerateHoverProjectile();
        }
    }
    private MagicProjectile GenerateTransProjectile()
    {
        MagicProjectile magic = Instantiate(TransformationProjectile).GetComponent<MagicProjectile>();
        transformProjectiles.Add(magic);
        magic.SetInactive();
        return magic;
    }
    private MagicProjectile GenerateHoverProjectile()
    {
        MagicProjectile magic = Instantiate(TelekinesesProjectile).GetComponent<MagicProjectile>();
        hoverProjectiles.Add(magic);
        magic.SetInactive();
        return magic;
    }
    /// <summary>
    /// Returns the first projectile whose active flag is false, or a newly made one when all are in
    /// flight.
    /// </summary>
    MagicProjectile getInactiveTranform()
    {
        for (int i = 0; i < transformProjectiles.Count; i++)
        {
            if (!transformProjectiles[i].active)
            {
                return transformProjectiles[i];
            }
        }
        return GenerateTransProjectile();
    }
    MagicProjectile getInactiveTelekineses()
    {
        for (int i = 0; i < hoverProjectiles.Count; i++)
        {
            if (!hoverProjectiles[i].active)
            {
                return hoverProjectiles[i];
            }
        }
        return GenerateHoverProjectile();
    }

    public void Shoot(Vector3 forward)
    {
        if (!Override)
        {
            StartCoroutine(DoFire(forward));
        }
        SoundEffectController.instance.PlayEffect(ShootSound);
    }
	
    IEnumerator DoFire(Vector3 dir)
    {
        // Override blocks new casts for timeToFire plus coolDownTime, for example 0.3 + 0.5 = 0.8
        // s.
        Override = true;

        // Needs a WitchAnimator on this GameObject.
        GetComponent<WitchAnimator>().Anim.SetTrigger("Cast");

        yield return new WaitForSeconds(timeToFire);
        // The direction is read after the wind-up, so turning during the wind-up changes where the
        // shot goes.
        getInactiveTranform().initiate(transform.forward, ShootLocation.position);


        yield return new WaitForSeconds(coolDownTime);
        Override = false;
    }
}
