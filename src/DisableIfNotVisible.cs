/*
 * When the required Renderer stops being seen by any camera, makes the target's rigidbody
 * kinematic, stops its playing animations and disables the target behaviour. When the Renderer
 * becomes visible again, it restores the saved kinematic flag, resumes animations and re-enables
 * the behaviour.
 */
using UnityEngine;

[RequireComponent(typeof (Renderer))]
public class DisableIfNotVisible : MonoBehaviour {

    public MonoBehaviour objectToDisable;
    private bool lastRigidbodyState;
    private bool lastAnimState;

    public void OnBecameInvisible()
    {
        if (objectToDisable.rigidbody != null)
        {
            lastRigidbodyState = objectToDisable.rigidbody.isKinematic;
            objectToDisable.rigidbody.isKinematic = true;
        }
        if (objectToDisable.animation != null)
        {
            lastAnimState = objectToDisable.animation.isPlaying;
            // Speeds are zeroed only if something was playing; OnBecameVisible then sets every
            // state to speed 1, not to its earlier speed.
            if (lastAnimState)
            {
                foreach (AnimationState state in objectToDisable.animation)
                {
                    state.speed = 0.0f;
                }
            }
        }
        objectToDisable.enabled = false;
    }

    public void OnBecameVisible()
    {
        // lastRigidbodyState is false until OnBecameInvisible has run once.
        if (objectToDisable.rigidbody != null)
        {
            objectToDisable.rigidbody.isKinematic = lastRigidbodyState;
        }
        if (objectToDisable.animation != null && lastAnimState)
        {
            foreach (AnimationState state in objectToDisable.animation)
            {
                state.speed = 1.0f;
            }
        }
        objectToDisable.enabled = true;
    }
}
