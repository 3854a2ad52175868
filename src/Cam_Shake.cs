/*
 * Shakes the camera by moving its local position: Shake starts a timed shake, and Update nudges
 * the camera toward random offsets that shrink as the timer runs out. When no shake is running, or
 * CameraVar reports the toxic state, Update eases the camera back to the zero local position.
 */
using UnityEngine;

public class Cam_Shake : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can call Cam_Shake.instance.Shake(); the last component to
    /// wake wins.
    /// </summary>
    public static Cam_Shake instance;

    public bool isShaking = false;
    public float shakeFactor = 3.0f;
    public float shakeTimer = 0.2f;
    public float shakeSmoothness = 5.0f;
    float actualShakeTimer = 0.2f;
    Vector3 randomShakePos = Vector3.zero;

    float actualExpShakeTimer = 1f;
    public float shakeExpTimer = 1f;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (isShaking && !CameraVar.instance.isToxic)
        {
            // The timer only resets after it has dropped below zero, so the last shake frame can
            // use a slightly negative ratio.
            if (actualShakeTimer >= 0)
            {
                actualShakeTimer -= Time.deltaTime;
                Vector3 nextValue = transform.localPosition + CalculateRandomShake(shakeFactor, false);
                transform.localPosition = Vector3.Lerp(transform.localPosition, nextValue, shakeSmoothness * Time.deltaTime);
            }
            else
            {
                isShaking = false;
                actualShakeTimer = shakeTimer;
            }
        }
        else
        {
            // The lerp factor is deltaTime alone, so about one percent of the distance is closed
            // each frame at 100 fps.
            transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, Time.deltaTime);
        }
    }

    public void Shake(bool isForce = false)
    {
        // A shake already running is neither restarted nor strengthened.
        if (isShaking)
            return;

        isShaking = true;
        // Overwrites the inspector values: a normal shake gets factor 0.5 for 0.5 s, and a forced
        // one gets 1.0 for 1.0 s.
        shakeFactor = 0.5f;
        shakeTimer = 0.5f;
        if (isForce)
        {
            shakeFactor *= 2f;
            shakeTimer *= 2f;
        }
        actualShakeTimer = shakeTimer;
    }

    //Create a random vector between -shakeFactor and shakeFactor and return it
    Vector3 CalculateRandomShake(float shakeFac, bool isExplosion)
    {
        randomShakePos = new Vector3(Random.Range(-shakeFac, shakeFac), Random.Range(-shakeFac, shakeFac), Random.Range(-shakeFac, shakeFac));

        if (isExplosion)
            return randomShakePos * (actualExpShakeTimer / shakeExpTimer);

        // The offset fades linearly with the remaining time, so 0.25 s into a 0.5 s shake the
        // ratio is 0.5 and each axis stays within ±0.25.
        return randomShakePos * (actualShakeTimer / shakeTimer);
    }
}
