/*
 * Steers this object across the ground away from the helicopter while walking forward, and
 * deactivates it after three seconds unseen by any camera.
 */
using UnityEngine;

public class Vietcong : MonoBehaviour
{
    Transform tr;
    Rigidbody rb;
    Quaternion nR;
    Transform trP;
    Vector3 mHP;
    Vector3 mTr;
    public float timer;
    public AnimationClip[] animRun;
    public Renderer torso;

    // Use this for initialization
    void Start()
    {
        tr = transform;
        rb = rigidbody;
        // Integer Random.Range excludes its upper bound, so the chosen index stays inside animRun.
        gameObject.animation.Play(animRun[Random.Range(0, animRun.Length)].name);
    }

    // Update is called once per frame
    void Update()
    {
        mHP = new Vector3(CGame.gameManager.helicopter.transform.position.x,
                                               0,
                                               CGame.gameManager.helicopter.transform.position.z);

        mTr = new Vector3(tr.position.x,
                                    0,
                                    tr.position.z);

        // Heights are zeroed, so it faces directly away from the helicopter without pitching.
        nR = Quaternion.LookRotation(mTr - mHP);
        // Using deltaTime as the blend factor closes a fraction of the remaining angle each frame.
        tr.rotation = Quaternion.Slerp(tr.rotation, nR, Time.deltaTime);
        // Moves one unit per second along local forward.
        tr.Translate(Vector3.forward * Time.deltaTime);
    }

    void OnBecameInvisible()
    {
        Invoke("Hide", 3);
    }

    void OnBecameVisible()
    {
        // Becoming visible again within three seconds keeps the object active.
        CancelInvoke("Hide");
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
