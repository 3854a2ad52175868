/*
 * Drives two camera screen effects: a cracked-glass overlay whose crack layers setBroke switches
 * on and Update fades out, and a toxic look that StartToxin and StopToxin toggle on the FxPro
 * component. Start publishes the component as a static instance for other scripts to call.
 * setBroke fills the next slot in a rotating set, starts a one-second hold for it and clears
 * isCanAddEffect. Update runs the cooldown that sets that flag again, counts the hold timers down
 * and lowers each expired slot's field to zero. The toxic pair saves the fog settings on start and
 * restores them on stop.
 */
using EZCameraShake;
using UnityEngine;

public class CameraVar : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so a script that reads it before this object's Start has run gets null or
    /// an earlier instance.
    /// </summary>
    public static CameraVar instance;

    [Header("Filter TV Camera")]
    public FxPro fxPro;
    /// <summary>
    /// Fog strength and tint saved by StartToxin so that StopToxin can put them back.
    /// </summary>
    float fogStrength;
    Color colorFog;
    public bool isToxic;

    public CameraFilterPack_TV_BrokenGlass2 camBroken;
    /// <summary>
    /// Index of the next slot setBroke fills. It wraps to 0 after broken_fade.Length - 1, so with
    /// the default five-element arrays it cycles from 0 to 4.
    /// </summary>
    public int broken_set;
    /// <summary>
    /// Per-slot fade flag and hold timer, both indexed by slot number. broken_timerFade needs at
    /// least as many entries as broken_fade, because Update indexes both with the same i.
    /// </summary>
    public bool[] broken_fade = new bool[5];
    public float[] broken_timerFade = new float[5];
    /// <summary>
    /// speedFade is how much a slot's field drops per second once its hold has ended.
    /// </summary>
    public float speedFade,timerFade;

    public float maxEffect = 0.7f;
    /// <summary>
    /// setBroke clears this flag and Update sets it again after timerAddEffect seconds. setBroke
    /// never reads it, so any gating on it is done by the caller.
    /// </summary>
    public bool isCanAddEffect;
    public float timerAddEffect = 0.5f;
    float timerAdd;

    void Start()
    {
        instance = this;
    }

    public void setBroke()
    {
        // Puts maxEffect on the overlay field tied to the current slot. A broken_set with no
        // matching case changes no field, but the lines below still start that slot's fade.
        switch (broken_set)
        {
            case 0:
                camBroken.Bullet_1 = maxEffect;
                break;

            case 1:
                camBroken.Bullet_8 = maxEffect;
                break;

            case 2:
                camBroken.Bullet_9 = maxEffect;
                break;

            case 3:
                camBroken.Bullet_10 = maxEffect;
                break;

            case 4:
                camBroken.Bullet_11 = maxEffect;
                break;

            case 5:
                camBroken.Bullet_6 = maxEffect;
                break;

            case 6:
                camBroken.Bullet_7 = maxEffect;
                break;

            case 7:
                camBroken.Bullet_8 = maxEffect;
                break;

            case 8:
                camBroken.Bullet_9 = maxEffect;
                break;

            case 9:
                camBroken.Bullet_10 = maxEffect;
                break;

            case 10:
                camBroken.Bullet_11 = maxEffect;
                break;

            case 11:
                camBroken.Bullet_12 = maxEffect;
                break;
        }
        // Example: with maxEffect 0.7 and speedFade 0.35, the crack holds at 0.7 for 1 s and then
        // fades to zero over the next 2 s.
        broken_fade[broken_set] = true;
        broken_timerFade[broken_set] = 1f;
        broken_set++;
        if(broken_set > broken_fade.Length - 1)
        {
            broken_set = 0;
        }
        isCanAddEffect = false;
        timerAdd = timerAddEffect;
    }

    void Update()
    {
        if (!isCanAddEffect)
        {
            // With timerAddEffect at 0.5, isCanAddEffect comes back in the first frame after 0.5 s
            // have passed. timerAdd is reset here as well as in setBroke.
            if (timerAdd > 0f)
                timerAdd -= Time.deltaTime;
            else
            {
                timerAdd = timerAddEffect;
                isCanAddEffect = true;
            }
        }
        // Hold timers count down for every slot, including slots that are not fading. A timer can
        // go slightly below zero, which the <= 0 test below accepts.
        for (int i = 0; i < broken_timerFade.Length; i++)
        {
            if (broken_timerFade[i] > 0f)
                broken_timerFade[i] -= Time.deltaTime;
        }
        for (int i = 0; i < broken_fade.Length; i++)
        {
            // A slot fades only after its hold ends. Mathf.Max clamps the field at zero, which
            // lets the exact == 0 check end the fade.
            if (broken_fade[i] && broken_timerFade[i] <= 0f)
            {
                switch (i)
                {
                    case 0:
                        camBroken.Bullet_1 = Mathf.Max(0f, camBroken.Bullet_1 - speedFade * Time.deltaTime);
                        if(camBroken.Bullet_1 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 1:
                        camBroken.Bullet_8 = Mathf.Max(0f, camBroken.Bullet_8 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_8 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 2:
                        camBroken.Bullet_9 = Mathf.Max(0f, camBroken.Bullet_9 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_9 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 3:
                        camBroken.Bullet_10 = Mathf.Max(0f, camBroken.Bullet_10 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_10 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 4:
                        camBroken.Bullet_11 = Mathf.Max(0f, camBroken.Bullet_11 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_11 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 5:
                        camBroken.Bullet_6 = Mathf.Max(0f, camBroken.Bullet_6 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_6 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 6:
                        camBroken.Bullet_7 = Mathf.Max(0f, camBroken.Bullet_7 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_7 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 7:
                        camBroken.Bullet_8 = Mathf.Max(0f, camBroken.Bullet_8 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_8 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 8:
                        camBroken.Bullet_9 = Mathf.Max(0f, camBroken.Bullet_9 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_9 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 9:
                        camBroken.Bullet_10 = Mathf.Max(0f, camBroken.Bullet_10 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_10 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 10:
                        camBroken.Bullet_11 = Mathf.Max(0f, camBroken.Bullet_11 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_11 == 0f)
                            broken_fade[i] = false;
                        break;

                    case 11:
                        camBroken.Bullet_12 = Mathf.Max(0f, camBroken.Bullet_12 - speedFade * Time.deltaTime);
                        if (camBroken.Bullet_12 == 0f)
                            broken_fade[i] = false;
                        break;
                }
            }
        }
    }

    public void StartToxin()
    {
        // This guard keeps a second call from saving the green tint and the 0.5 strength as the
        // values to restore.
        if (isToxic)
            return;
        isToxic = true;
        if(fxPro)
        {
            // The object is switched off while the settings change and back on afterwards, so its
            // components are disabled and re-enabled around the new values.
            fxPro.gameObject.SetActive(false);
            fogStrength = fxPro.FogStrength;
            colorFog = fxPro.FogTint;
            fxPro.ColorEffectsEnabled = true;
            fxPro.FogStrength = 0.5f;
            fxPro.ChromaticAberration = true;
            fxPro.FogTint = Color.green;
            fxPro.gameObject.SetActive(true);
        }
    }

    public void StopToxin()
    {
        // This does nothing unless StartToxin ran first, so fogStrength and colorFog always hold saved
        // values here.
        if (!isToxic)
            return;
        isToxic = false;
        if (fxPro)
        {
            fxPro.gameObject.SetActive(false);
            // Only fog strength and tint come from the saved values. Colour effects stay on and
            // chromatic aberration is turned off.
            fxPro.ColorEffectsEnabled = true;
            fxPro.FogStrength = fogStrength;
            fxPro.FogTint = colorFog;
            fxPro.ChromaticAberration = false;
            fxPro.gameObject.SetActive(true);
        }
    }
}
