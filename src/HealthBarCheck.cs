using UnityEngine;
using UnityEngine.UI;

public class HealthBarCheck : MonoBehaviour
{
    public Text textForCheck;


    void Start()
    {
        Invoke("check", 3);
    }

    void Update()
    {

    }

    void check()
    {
        if (textForCheck.text == string.Empty)
        {
            Destroy(gameObject);
        }
    }

}
