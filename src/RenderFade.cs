/*
 * Fades the scene's fog, ambient light, sky and cloud blend and mountain tint between the values
 * found at startup and a target state set in the Inspector, while a collider on a matching layer
 * is inside this trigger. Start records the starting state. Trigger enter and exit each cancel any
 * running fade and start Fade toward the target or back toward the start. They also tell the game
 * manager, when one exists, that a cave or flames was entered or left. Fade advances the shared
 * progress t each frame, Blend mixes the two states at t, and SetRenderSettings applies the mix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RenderFade : MonoBehaviour
{
    [Serializable]
    public class RenderAttribs
    {
        public Color  fogColor;
        public float  fogStart;
        public float  fogEnd;
        public Color  mountainColor;
        public Color  ambient;
        public float  skyLerp;
    }

    public         bool        IsCave = true;
    public         float       time = 1.0f;
    public         LayerMask   triggerLayer;
                   /// <summary>
                   /// Not serialized: Start fills it from the scene's RenderSettings, so only end
                   /// is set in the Inspector.
                   /// </summary>
                   RenderAttribs start;
    public         RenderAttribs end;
    public         Material    sky;
    public         Material    clouds;
    public         Material    mountains;
                   /// <summary>
                   /// t is fade progress, 0 at start and 1 at end. It is kept on the object, so a
                   /// reversed fade resumes from wherever the interrupted one stopped.
                   /// timeMultiplier turns seconds into progress: time 2 gives 0.5 per second,
                   /// about 120 frames at 60 fps.
                   /// </summary>
                   float       timeMultiplier, t;

    void Start()
    {
        timeMultiplier = 1.0f / time;
        start = new RenderAttribs();

        start.fogColor  = RenderSettings.fogColor;
        start.fogStart  = RenderSettings.fogStartDistance;
        start.fogEnd    = RenderSettings.fogEndDistance;
        start.ambient   = RenderSettings.ambientLight;
        // The starting mountain tint is a fixed color rather than one read from the material, and
        // it is set only when a mountains material is assigned, like the checks in Blend and
        // SetRenderSettings.
        if (mountains)
            start.mountainColor = new Color(0.4117647f, 0.33333334f, 0.3137255f);
        start.skyLerp   = 0.0f;
        
        SetRenderSettings(start);
    }

    void  OnTriggerEnter(Collider coll)
    {
        // << binds before &, so this tests the collider's layer bit in the mask: layer 8 gives
        // 256, which passes only if the mask includes layer 8.
        if ((1<<coll.gameObject.layer & triggerLayer) != 0)
        {         
            // Stopping first keeps two fades from moving t in opposite directions at once.
            StopAllCoroutines();
            StartCoroutine(Fade(1));

            if (CGame.gameManager != null)
            {
                if (IsCave)
                {
                    CGame.gameManager.EnterCave();
                }
                else
                {
                    CGame.gameManager.EnterFlames();
                }
            }
        }
    }

    void  OnTriggerExit(Collider coll)
    {
        if ((1<<coll.gameObject.layer & triggerLayer) != 0)
        {
            StopAllCoroutines();
            StartCoroutine(Fade(-1));

            if (CGame.gameManager != null)
            {
                if (IsCave)
                {
                    CGame.gameManager.ExitCave();
                }
                else
                {
                    CGame.gameManager.ExitFlames();
                }
            }
        }
    }

    IEnumerator  Fade(int dir)
    {
        RenderAttribs   newAttribs;
        
        if (dir > 0)
        {
            // t can overshoot past 1 by one frame's step; the end is applied after the loop.
            while (t < 1.0f)
            {
                newAttribs = Blend(start, end, t);
                SetRenderSettings(newAttribs);
                t += Time.deltaTime*timeMultiplier;
                yield return 0;
            }
        }
        else
        {
            while (t > 0.0f)
            {
                newAttribs = Blend(start, end, t);
                SetRenderSettings(newAttribs);
                t -= Time.deltaTime*timeMultiplier;
                yield return 0;
            }
        }
        
        // Both loops test t before blending, so the exact start or end is applied once they finish.
        SetRenderSettings(Blend(start, end, dir > 0 ? 1f : 0f));
        yield return 0;
    }

    /// <summary>
    /// Color.Lerp and Mathf.Lerp clamp t to 0..1, but skyLerp takes t as given. A t that overshot
    /// in an earlier fade therefore reaches the sky shader unclamped on the first step of the next
    /// fade.
    /// </summary>
    RenderAttribs  Blend(RenderAttribs start, RenderAttribs end, float t)
    {
        RenderAttribs   a = new RenderAttribs();

        a.fogColor  = Color.Lerp(start.fogColor, end.fogColor, t);
        a.fogStart  = Mathf.Lerp(start.fogStart, end.fogStart, t);
        a.fogEnd    = Mathf.Lerp(start.fogEnd, end.fogEnd, t);
        a.ambient   = Color.Lerp(start.ambient, end.ambient, t);
        a.skyLerp   = t;

        if (mountains)
            a.mountainColor = Color.Lerp(start.mountainColor, end.mountainColor, t);
        
        return a;
    }

    void    SetRenderSettings(RenderAttribs ra)
    {
        RenderSettings.fogColor         = ra.fogColor;
        RenderSettings.fogStartDistance = ra.fogStart;
        RenderSettings.fogEndDistance   = ra.fogEnd;
        RenderSettings.ambientLight     = ra.ambient;

        // The sky and clouds share the same _Blend value, and each unassigned material is skipped.
        if (sky)
            sky.SetFloat("_Blend", ra.skyLerp);

        if (clouds)
            clouds.SetFloat("_Blend", ra.skyLerp);

        if (mountains)
            mountains.color = ra.mountainColor;
    }
}
