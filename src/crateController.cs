using UnityEngine;

/// <summary>
/// Модель ящика в окне LootBox: закрыт, открыт (первый тап), выдача наград (следующие тапы).
/// </summary>
public class crateController : MonoBehaviour
{
    public MeshRenderer crateRenderer;
    public GameObject closedState;
    public GameObject openedState;
    public GameObject rewardEffect;

    /// <summary>
    /// ящик из каталога: его текстура на модели, крышка закрыта
    /// </summary>
    public void setup(Service_Editor_Crates.Service_Editor_Crates_Item item)
    {
        crateRenderer.material.mainTexture = item.skin;
        closedState.SetActive(true);
        openedState.SetActive(false);
        rewardEffect.SetActive(false);
    }

    public void Open()
    {
        closedState.SetActive(false);
        openedState.SetActive(true);
    }

    /// <summary>
    /// из ящика вылетает награда; после последней он пуст
    /// </summary>
    public void GetReward(bool isLast = false)
    {
        rewardEffect.SetActive(false);
        rewardEffect.SetActive(true);
        if (isLast)
        {
            openedState.SetActive(false);
        }
    }
}
