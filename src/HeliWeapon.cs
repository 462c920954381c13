/*
 * Aims and fires a helicopter-mounted gun at ground targets. Tanks, jeeps, cages and convoys that
 * enter the sphere trigger, sized to fireDistance, join a target list; each frame inactive entries
 * are dropped, the rest are sorted nearest first, and once the fire interval passes, the nearest
 * one with a clear line of sight is shot. The barrel turns toward the current target with a speed
 * that builds up while attacking and eases back to its rest pose when idle. M60 and minigun shots
 * drive a looping FMOD event that is created or released as the voice setting changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeliWeapon : MonoBehaviour
{
    public WeaponInfo.eType Type;

    public GameObject ammo;
    public Transform ammoBox;
    public float rateOfFire;
    public float fireDistance;
    public float fireCone;

    [Space(4)]
    public Transform otherTransform;
    public Transform target;
    public Transform muzzleMesh;
    public bool attacking;

    Transform tr;    
    GameObject gO;

    List<Transform> availableTargets = new List<Transform>();

    /// <summary>
    /// Holds the time of the last shot; the next shot is due once Time.time exceeds timer +
    /// rateOfFire.
    /// </summary>
    float timer;
    float rotSpeed;

    /// <summary>
    /// firstShot makes the opening Shoot of each engagement only arm a short delay; secondShot then
    /// starts the looping sound once on the following real shot.
    /// </summary>
    bool firstShot;
    bool secondShot;

    public WeaponInfo Info;

    FMOD.Studio.EventInstance audio_shoot;
    FMOD.Studio.ParameterInstance audio_shoot_distance;
    FMOD.Studio.ParameterInstance audio_shoot_reverb;

    float cameraDistance;

    Ray ray;

    void Awake()
    {
        Info = WeaponInfo.GetWeaponInfo(Type);
    }

	void Start ()
    {
        SphereCollider sC = gameObject.GetComponent<SphereCollider>();
        sC.radius = fireDistance;

        tr = otherTransform != null ? otherTransform : transform;

        gO = gameObject;
        // Turns shots per second into seconds between shots, so 5 becomes 0.2; Update compares
        // against this value.
        rateOfFire = 1 / rateOfFire;
        timer = Time.time;
        firstShot = true;

        muzzleMesh.renderer.enabled = false;

        tr.localEulerAngles = new Vector3(0, 180, 180);

        InitVoices();
        StopAudioShoot();
	}

    void Update()
    {
        for (int i = 0; i < availableTargets.Count; i++)
        {
            if (!availableTargets[i].gameObject.activeInHierarchy)
            {
                // Stepping i back keeps the element shifted into this slot from being skipped.
                availableTargets.RemoveAt(i);
                i--;
            }
        }

        if (availableTargets.Count > 0)
        {
            Vector3 pos = transform.position;
            availableTargets.Sort((t1, t2) => Vector3.Distance(t1.position, pos).CompareTo(Vector3.Distance(t2.position, pos)));

            if (!attacking)
            {
                firstShot = true;
            }

            attacking = true;
        }
        else
        {
            if (attacking)
            {
                StopAudioShoot();
            }

            attacking = false;
        }

        if (attacking && CGame.gameManager.State != GameManager.eState.failed)
        {
            // rotSpeed grows by elapsed seconds and stays between 2 and 20, so aiming starts slow
            // and tightens the longer the gun engages.
            rotSpeed += Time.deltaTime;
            rotSpeed = Mathf.Clamp(rotSpeed, 2, 20);

            if (Time.time > timer + rateOfFire)
            {
                for (int i = 0; i < availableTargets.Count; i++)
                {
                    ray.origin = transform.position;
                    ray.direction = availableTargets[i].transform.position - transform.position;

                    // A hit on layer mask 512 before reaching the target, with 0.5 units trimmed
                    // off the distance and never below zero, skips that target and tries the next
                    // nearest.
                    if (Physics.Raycast(ray, Mathf.Max(Vector3.Distance(availableTargets[i].transform.position, transform.position) - 0.5f, 0), 512))
                    {
                        continue;
                    }

                    target = availableTargets[i];
                    Shoot();

                    break;
                }
            }

            if (target != null && availableTargets.Contains(target))
            {
                tr.rotation = Quaternion.Slerp(tr.rotation, Quaternion.LookRotation(target.position - tr.position, -Vector3.up), Time.deltaTime * rotSpeed);
                // Pitch is limited to 0 to 80 degrees after the slerp.
                tr.localEulerAngles = new Vector3(ClampAngle(tr.localEulerAngles.x, 0, 80), tr.localEulerAngles.y, tr.localEulerAngles.z);
            }
        }
        else
        {
            rotSpeed = 2;
            tr.localEulerAngles = Vector3.Slerp(tr.localEulerAngles, new Vector3(0, 180, 180), Time.deltaTime * 10);
        }

        if (User.IsVoiceEnabled)
        {
            if (audio_shoot == null)
            {
                InitVoices();
            }
        }
        else if (audio_shoot != null)
        {
            DestroyVoices();
        }

        if (audio_shoot != null)
        {
            audio_shoot.set3DAttributes(FMOD.Studio.UnityUtil.to3DAttributes(gameObject));
        }

        if (audio_shoot_distance != null)
        {
            cameraDistance = Vector3.Distance(tr.position, Camera.main.transform.position);
            // The Distance parameter gets the camera distance capped at 20 units.
            audio_shoot_distance.setValue(Mathf.Clamp(cameraDistance, 0, 20));
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Tank" || other.gameObject.tag == "Jeep" || other.gameObject.tag == "Cage" || other.gameObject.tag == "Convoy")
        {
            availableTargets.Add(other.transform);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Tank" || other.gameObject.tag == "Jeep" || other.gameObject.tag == "Cage" || other.gameObject.tag == "Convoy")
        {
            availableTargets.Remove(other.transform);
        }
    }

    void Shoot()
    {
        if (firstShot)
        {
            firstShot = false;

            // With rateOfFire 0.2, the first real shot comes 0.3 seconds after this call, since
            // timer moves 0.1 into the future.
            timer = Time.time + 0.1f;
            secondShot = true;

            return;
        }

        if (Type == WeaponInfo.eType.TOW)
        {
            SoundManager.Instance.PlayOneShot(SoundManager.eSoundType.Rocket_Shoot, tr.position);
        }
        else if (Type == WeaponInfo.eType.Rocket)
        {
            SoundManager.Instance.PlayOneShot(SoundManager.eSoundType.Rocket_Shoot, tr.position);
        }
        else if (secondShot)
        {
            secondShot = false;

            if (attacking && audio_shoot != null)
            {
                StopAudioShoot();

                if (User.IsVoiceEnabled)
                {
                    audio_shoot.start();
                }
            }
        }

        // Ammo is taken from the box's first child; with no child, timer stays unchanged, so
        // Update tries again on the next frame.
        if (ammoBox.childCount > 0)
        {
            ammo = ammoBox.GetChild(0).gameObject;
            ammo.transform.localEulerAngles = new Vector3(Random.Range(-fireCone, fireCone), Random.Range(-fireCone, fireCone), 0);
            ammo.SetActive(true);

            if (Type == WeaponInfo.eType.TOW)
            {
                ammo.GetComponent<Ammo>().SetTarget(target);
            }

            timer = Time.time;

            StartCoroutine(Muzzle());
        }
    }

    IEnumerator Muzzle()
    {
        // The flash gets a random roll between 0 and 90 degrees and shows for 0.05 seconds.
        muzzleMesh.localEulerAngles = new Vector3(muzzleMesh.localEulerAngles.x, muzzleMesh.localEulerAngles.y, Random.Range(0f, 90f));
        muzzleMesh.renderer.enabled = true;

        yield return new WaitForSeconds(.05f);

        muzzleMesh.renderer.enabled = false;
    }

    /// <summary>
    /// Moves angles above 270 into the negative range so a range like 0 to 80 clamps around zero:
    /// 350 becomes -10, which clamps to 0. Angles from 90 to 270 are clamped unchanged, so 120
    /// gives 80. Negative results are wrapped back above zero.
    /// </summary>
    float ClampAngle(float angle, float min, float max)
    {
        if (angle < 90 || angle > 270)
        {
            if (angle > 180)
            {
                angle -= 360;
            }
            if (max > 180)
            {
                max -= 360;
            }
            if (min > 180)
            {
                min -= 360;
            }
        }

        angle = Mathf.Clamp(angle, min, max);

        if (angle < 0)
        {
            angle += 360;
        }

        return angle;
    }

    public void KillConfirm()
    {
        attacking = false;
        target = null;
        // Setting firstShot again makes the next engagement start with the priming delay.
        firstShot = true;

        StopAudioShoot();
        CGame.cameraManager.ResetTarget();
        CGame.cameraManager1.ResetTarget();
    }    

    public void StopAudioShoot()
    {
        if (audio_shoot != null)
        {
            audio_shoot.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    void OnDisable()
    {
        DestroyVoices();
    }

    public void UpdateShootReverb()
    {
        if (audio_shoot_reverb != null)
        {
            // Reverb is 1 inside a cave and 0 otherwise, including when no game manager exists.
            audio_shoot_reverb.setValue(CGame.gameManager != null && CGame.gameManager.isInCave ? 1 : 0);
        }
    }

    void InitVoices()
    {
        // Only M60 and Minigun get a looping event; other types leave audio_shoot null, and the
        // rocket types play one-shot sounds in Shoot instead.
        switch (Type)
        {
            case WeaponInfo.eType.M60:
                audio_shoot = SoundManager.Instance.GetEvent(SoundManager.eSoundType.M60_Shoot);
                break;
            case WeaponInfo.eType.Minigun:
                audio_shoot = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Minigun_Shoot);
                break;
        }

        if (audio_shoot != null)
        {
            audio_shoot.getParameter("Distance", out audio_shoot_distance);
            audio_shoot.getParameter("Reverb", out audio_shoot_reverb);

            UpdateShootReverb();
        }
    }

    void DestroyVoices()
    {
        if (audio_shoot != null)
        {
            StopAudioShoot();
            audio_shoot.release();
            audio_shoot = null;
            audio_shoot_distance = null;
            audio_shoot_reverb = null;
        }
    }
}
