/*
 * Floating damage label that rises each frame, turns toward the main camera, and adds every hit
 * passed to setup into one running total shown as a negative number until it destroys itself 1.5
 * seconds after the first hit.
 */
using UnityEngine;
using TMPro;

public class UI_DamageText : MonoBehaviour
{
    public TextMeshPro textMeshPro;
    float alpha;
    bool isInvoke;
    int damage;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + 0.05f, transform.position.z);
        transform.LookAt(Camera.main.transform);
        // LookAt points the label's forward axis at the camera, so the Y rotation is turned by 180
        // degrees to let the text be read from the front.
        transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y - 180, transform.rotation.eulerAngles.z);
    }

    public void setup(int damage_)
    {
        // Hits add up on one label, so setup(10) then setup(5) shows "-15".
        damage = damage + damage_;
        textMeshPro.text = "-" + damage;
        // Only the first hit schedules destruction, so later hits join the label within that same
        // 1.5-second lifetime.
        if (!isInvoke)
        {
            isInvoke = true;
            destroy();
        }
    }

    void destroy()
    {
        Destroy(gameObject, 1.5f);
    }
}
