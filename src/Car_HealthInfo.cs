using UnityEngine;

/// <summary>
/// Its health Transform is scaled along x by Car_Health.updatePercent.
/// </summary>
public class Car_HealthInfo : MonoBehaviour
{
    public Transform health;
    public SpriteRenderer sprite;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
