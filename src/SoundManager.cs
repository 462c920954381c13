/*
 * Maps each sound type to an FMOD Studio event path and plays or hands out those events, filtered
 * by device class and user settings. Awake records the singleton, the shared studio system and
 * whether the device is slow. That flag picks the event folder and suffix and also silences a
 * fixed set of types. GetEvent and PlayOneShot apply the same gates before calling FMOD. The Play
 * helpers build on GetEvent: they set event parameters, start the instance and release it, so FMOD
 * frees it once playback ends.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
    public enum eSoundType
    {
        None,
        Chopper_01,
        Chopper_02,
        Chopper_03,
        Explosions,
        M60_Shoot,
        Minigun_Shoot,
        Rocket_Shoot,
        AMB_JungleDay,
        AMB_JungleSunset,
        AMB_JungleRain,
        AMB_Warfare,
        BulletHit,
        Vehicle_Movement_01,
        Vehicle_Movement_02,
        Vehicle_Movement_03,
        MilitaryRadio,
        MilitaryRadioBG,
        Alarm,
        GUI,
        Music_Ingame,
        Music_Menu,
        Music_End,
        Enemy_Shot,
        Enemy_Rocket,
    }

    /// <summary>
    /// Assigned in Awake. The Play helpers go through it rather than this, so they use whichever
    /// SoundManager woke last.
    /// </summary>
    public static SoundManager Instance;
    private bool isLowDevice;
    private static FMOD_StudioSystem soundSystem;

    /// <summary>
    /// Builds event:/ plus a performance folder, the event name and an optional suffix.
    /// Minigun_Shoot gives event:/LowPerformance/Minigun_Burst_low on a slow device and
    /// event:/MidPerformance/Minigun_Burst otherwise. Some types map to a differently spelled event
    /// name. None, and any value without a case, gives an empty string.
    /// </summary>
    public string GetEventName(eSoundType type) 
    {
        string preFolder = isLowDevice ? "LowPerformance/" : "MidPerformance/";
        string postName = isLowDevice ? "_low" : string.Empty;
        switch (type)
        {
            case eSoundType.Chopper_01:
                return "event:/" + preFolder + "Chopper_01" + postName;
            case eSoundType.Chopper_02:
                return "event:/" + preFolder + "Chopper_02" + postName;
            case eSoundType.Chopper_03:
                return "event:/" + preFolder + "Chopper_03" + postName;
            case eSoundType.Explosions:
                return "event:/" + preFolder + "Explosions" + postName;
            case eSoundType.M60_Shoot:
                return "event:/" + preFolder + "M60_Shoot" + postName;
            case eSoundType.Minigun_Shoot:
                return "event:/" + preFolder + "Minigun_Burst" + postName;
            case eSoundType.Rocket_Shoot:
                return "event:/" + preFolder + "Rocket_Launch" + postName;
            case eSoundType.AMB_JungleDay:
                return "event:/" + preFolder + "AMB_Jungle_Day" + postName;
            case eSoundType.AMB_JungleSunset:
                return "event:/" + preFolder + "AMB_Jungle_Sunset" + postName;
            case eSoundType.AMB_JungleRain:
                return "event:/" + preFolder + "AMB_Jungle_Rain" + postName;
            case eSoundType.AMB_Warfare:
                return "event:/" + preFolder + "AMB_Warfare" + postName;
            case eSoundType.BulletHit:
                return "event:/" + preFolder + "Bullet_hit" + postName;
            case eSoundType.Vehicle_Movement_01:
                return "event:/" + preFolder + "Vehicle_Movement_01" + postName;
            case eSoundType.Vehicle_Movement_02:
                return "event:/" + preFolder + "Vehicle_Movement_02" + postName;
            case eSoundType.Vehicle_Movement_03:
                return "event:/" + preFolder + "Vehicle_Movement_03" + postName;
            case eSoundType.MilitaryRadio:
                return "event:/" + preFolder + "Military_Radio" + postName;
            case eSoundType.MilitaryRadioBG:
                return "event:/" + preFolder + "Military_Radio_BG" + postName;
            case eSoundType.Alarm:
                return "event:/" + preFolder + "Alarm" + postName;
            case eSoundType.GUI:
                return "event:/" + preFolder + "GUI" + postName;
            case eSoundType.Music_Ingame:
                return "event:/" + preFolder + "Music_Ingame" + postName;
            case eSoundType.Music_Menu:
                return "event:/" + preFolder + "Music_Menu" + postName;
            case eSoundType.Music_End:
                return "event:/" + preFolder + "Music_End" + postName;
            case eSoundType.Enemy_Shot:
                return "event:/" + preFolder + "Enemy_Shot" + postName;
            case eSoundType.Enemy_Rocket:
                return "event:/" + preFolder + "Enemy_Rocket" + postName;
            default:
                return string.Empty;
        }
    }

    void Awake()
    {
        Instance = this;
        soundSystem = FMOD_StudioSystem.instance;
        // Read only here, so the device class stays fixed for this component's lifetime.
        isLowDevice = CGame.IsSlowDevice();
    }

    /// <summary>
    /// Returns null when the type is silenced on slow devices or by a user setting, so callers must
    /// check. Only ingame and menu music follow IsSoundEnabled. Every other type, Music_End
    /// included, follows IsVoiceEnabled.
    /// </summary>
    public FMOD.Studio.EventInstance GetEvent(eSoundType type)
    {
        if (IsSoundDisabled(type))
        {
            return null;
        }
        if (type == eSoundType.Music_Ingame || type == eSoundType.Music_Menu)
        {
            if (!User.IsSoundEnabled)
            {
                return null;
            }
        }
        else
        {
            if (!User.IsVoiceEnabled)
            {
                return null;
            }
        }

        return soundSystem.GetEvent(GetEventName(type));
    }

    /// <summary>
    /// Applies the same gates as GetEvent, then has the studio system play the event at position
    /// without returning an instance.
    /// </summary>
    public void PlayOneShot(eSoundType type, Vector3 position)
    {
        if (IsSoundDisabled(type))
        {
            return;
        }
        if (type == eSoundType.Music_Ingame || type == eSoundType.Music_Menu)
        {
            if (!User.IsSoundEnabled)
            {
                return;
            }
        }
        else
        {
            if (!User.IsVoiceEnabled)
            {
                return;
            }
        }

        soundSystem.PlayOneShot(GetEventName(type), position);
    }

    /// <summary>
    /// Silences types only on slow devices. There it drops the alarm, the ambience loops, bullet
    /// hits, the radio background and vehicle movement, while choppers, weapons, explosions, radio
    /// messages, GUI and music still play.
    /// </summary>
    private bool IsSoundDisabled(eSoundType type)
    {
        if (isLowDevice)
        {
            return 
                type == eSoundType.Alarm ||
                type == eSoundType.AMB_JungleDay ||
                type == eSoundType.AMB_JungleRain ||
                type == eSoundType.AMB_JungleSunset ||
                type == eSoundType.AMB_Warfare ||
                type == eSoundType.BulletHit ||
                type == eSoundType.MilitaryRadioBG ||
                type == eSoundType.Vehicle_Movement_01 ||
                type == eSoundType.Vehicle_Movement_02 ||
                type == eSoundType.Vehicle_Movement_03;
        }
        return false;
    }

    /// <summary>
    /// pExplosion goes to the event's Explosion parameter. Distance gets the distance to the main
    /// camera clamped to 0..20, so 35 becomes 20. Reverb is set to 1 only while the game manager
    /// reports being in a cave. The event is positioned at parent.
    /// </summary>
    public void PlayExplosion(Transform parent, float pExplosion)
    {
        FMOD.Studio.EventInstance instance = Instance.GetEvent(eSoundType.Explosions);

        if (instance != null)
        {
            FMOD.Studio.ATTRIBUTES_3D attribs = FMOD.Studio.UnityUtil.to3DAttributes(parent.position);
            instance.set3DAttributes(attribs);

            FMOD.Studio.ParameterInstance explosion = null, distance = null, reverb = null;
            instance.getParameter("Explosion", out explosion);
            instance.getParameter("Distance", out distance);
            instance.getParameter("Reverb", out reverb);

            explosion.setValue(pExplosion);

            float dist = Vector3.Distance(parent.position, Camera.main.transform.position);
            distance.setValue(Mathf.Clamp(dist, 0f, 20f));

            if (reverb != null)
                reverb.setValue(CGame.gameManager != null && CGame.gameManager.isInCave ? 1 : 0);

            // Releasing right after start lets the event play to its end, after which FMOD frees
            // it, so the handle is not kept.
            instance.start();
            instance.release();
        }
    }

    /// <summary>
    /// pParam sets the radio event's RadioEvent parameter. Unlike explosions, no 3D position is
    /// set.
    /// </summary>
    public void PlayMilitaryRadio(Transform parent, float pParam)
    {
        FMOD.Studio.EventInstance instance = Instance.GetEvent(eSoundType.MilitaryRadio);

        if (instance != null)
        {
            FMOD.Studio.ParameterInstance radioEvent = null;
            instance.getParameter("RadioEvent", out radioEvent);
            radioEvent.setValue(pParam);

            instance.start();
            instance.release();
        }
    }

    public void PlayGUITap()
    {
        PlayGUISound(1f);
    }

    public void PlayGUIBack()
    {
        PlayGUISound(3f);
    }

    public void PlayGUIStart()
    {
        PlayGUISound(5f);
    }

    public void PlayGUIMissionCompleted()
    {
        PlayGUISound(7f);
    }

    public void PlayGUIMissionFailed()
    {
        PlayGUISound(9f);
    }

    public void PlayGUIDogTag()
    {
        PlayGUISound(11f);
    }

    public void PlayGUISoilderPickUp()
    {
        PlayGUISound(17f);
    }

    /// <summary>
    /// Shared by the GUI wrappers above. Each wrapper passes its own fixed GUI_Event value to the
    /// one GUI event.
    /// </summary>
    private void PlayGUISound(float pParam)
    {
        FMOD.Studio.EventInstance instance = Instance.GetEvent(eSoundType.GUI);

        if (instance != null)
        {
            FMOD.Studio.ParameterInstance guiEvent = null;
            instance.getParameter("GUI_Event", out guiEvent);
            guiEvent.setValue(pParam);

            instance.start();
            instance.release();
        }
    }

    public void PlayAlarm()
    {
        FMOD.Studio.EventInstance instance = Instance.GetEvent(eSoundType.Alarm);

        if (instance != null)
        {
            instance.start();
            instance.release();
        }
    }

    /// <summary>
    /// Returns null when Music_End is gated off. Otherwise the returned instance has already been
    /// started and released.
    /// </summary>
    public FMOD.Studio.EventInstance PlayMusicEnd()
    {
        FMOD.Studio.EventInstance instance = Instance.GetEvent(eSoundType.Music_End);

        if (instance != null)
        {
            instance.start();
            instance.release();
        }
        return instance;
    }
}
