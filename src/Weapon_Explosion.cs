using UnityEngine;

/// <summary>
/// Removes its object once timer runs out, 0.1 s by default.
/// </summary>
public class Weapon_Explosion : MonoBehaviour
{
    public float timer = 0.1f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (timer > 0)
            timer -= Time.deltaTime;
        else
            Destroy(gameObject);
    }
}
