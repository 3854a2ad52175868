using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UI_Vis_LootBoxController : MonoBehaviour, IVisWindow
{
  public GameObject rewardPanel;
  public GameObject listRewardPanel;
  public GameObject content;
  public GameObject oneReward;
  public GameObject oneRewardFromList;
  public Text counterRewardText;
  public GameObject tapToOpen;
  public GameObject tapToGetReward;
  public GameObject tapToContunie;
  public GameObject cratePrefab;
  public Transform resp;
  /// <summary>
  /// Component on the crate instantiated in setup; its Open and GetReward calls drive the crate's
  /// own response to each tap.
  /// </summary>
  crateController cc;
  GameObject crate;
  /// <summary>
  /// Rewards of the crate being opened, filled in setup; ActionCrate reveals them from the last
  /// index down to index 0.
  /// </summary>
  private List<Service_Editor_CrateItems_Item> items;
  /// <summary>
  /// False until the first ActionCrate call, so that call opens the crate and every later call
  /// reveals a reward.
  /// </summary>
  bool openedCrate;
  /// <summary>
  /// Rewards still unrevealed. It starts at items.Count and reaches -1 once the list panel is
  /// shown.
  /// </summary>
  int countReward = 5;
  GameObject shownReward;
  void Start()
  {
   

  }
  /// <summary>
  /// Must run before ActionCrate or Close, since both read cc and items.
  /// </summary>
  public void setup()
  {
    UI_Vis_Header.instance.gameObject.SetActive(false);
    Service_Crates.instance.crateCamera.gameObject.SetActive(true);
    crate = Instantiate(cratePrefab,Service_Crates.instance.crateResp.transform);
    cc = crate.GetComponent<crateController>();
    // The crate visual and the reward list are both looked up by the same crateID_forOpen.
    cc.setup(Service_Editor_Crates.instance.getItem(Service_Crates.instance.crateID_forOpen));
    items = Service_Crates.instance.getCrateItems(Service_Crates.instance.crateID_forOpen);
    countReward = items.Count;
  }
  /// <summary>
  /// Rewrites the counter label every frame, so it always matches countReward.
  /// </summary>
  private void Update()
  {
    counterRewardText.text = string.Empty + countReward;
  }
  public void ActionCrate()
  {
    
    if (!openedCrate)
    {
      cc.Open();
      openedCrate = true;
      tapToOpen.SetActive(false);
      tapToGetReward.SetActive(true);
      this.counterRewardText.gameObject.SetActive(true);
    }
    else
    {
     
      // Decrementing first turns the count into the index to show. With 3 items, the taps show
      // items[2], items[1] and items[0].
      countReward--;
      if (shownReward)
        Destroy(shownReward);

      if (countReward > -1)
      {
        shownReward = Instantiate(oneReward, rewardPanel.transform);
        shownReward.GetComponent<UI_Vis_CrateRewardOne>().setup(items[countReward]);

        // The last reward (index 0) passes true and swaps the prompt to tapToContunie.
        if (countReward > 0) cc.GetReward();
        else
        {
          cc.GetReward(true);
          tapToGetReward.SetActive(false);
          tapToContunie.SetActive(true);
        }
      }
      else if (countReward == -1)
      {
        // Reached on the tap after the last reward. With an empty items list, the first reward tap
        // lands here directly.
        rewardPanel.SetActive(false);
        listRewardPanel.SetActive(true);
        AddedRewardToList();

      }
    }
  }

  void AddedRewardToList()
  {
    // Iterates in reverse so the list follows the reveal order.
    for (int i = items.Count - 1; i >= 0; i--)
    {
      GameObject listItem = Instantiate(oneRewardFromList, content.transform);
      listItem.GetComponent<UI_Vis_CrateRewardList>().setup(items[i]);
    }
  }
  /// <summary>
  /// Grants every item in items, whether or not it was revealed.
  /// </summary>
  public void Close()
  {
    int sc = 0;
    int _gc = 0;
    for (int i = 0; i < items.Count; i++)
    {
      if (items[i].typeReward == CrateItem_Type.Car)
      {
        Car_Info ci = Service_PlayerData.instance.getCarByID(items[i].id);
        if (ci == null)
        {
          ci = Service_PlayerData.instance.addCar(items[i].id);
        }
        // Cars and weapons are created if missing and then receive num as craft. Skins and avatars
        // are only added when missing.
        ci.addCraft(items[i].num);

      }
      if (items[i].typeReward == CrateItem_Type.Craft_Weapon)
      {
        Weapon_Info ci = Service_PlayerData.instance.getWeaponByID(items[i].id);
        if (ci == null)
        {
          ci = Service_PlayerData.instance.addWeapon(items[i].id);
        }
        ci.addCraft(items[i].num);

      }
      if (items[i].typeReward == CrateItem_Type.Skin_Car)
      {
        Skin_Info ci = Service_PlayerData.instance.getSkinByID(items[i].id);
        if (ci == null)
        {
          ci = Service_PlayerData.instance.addSkin(items[i].id);
        }
      }
      if (items[i].typeReward == CrateItem_Type.Avatar)
      {
        Avatar_Info ci = Service_PlayerData.instance.getAvatarByID(items[i].id);
        if (ci == null)
        {
          ci = Service_PlayerData.instance.addAvatar(items[i].id);
        }
      }

      // Soft and gold currency are summed over all items and credited in one addVCs call.
      if (items[i].typeReward == CrateItem_Type.SC)
      {
        sc += items[i].num;
      }
      if (items[i].typeReward == CrateItem_Type.GC)
      {
        _gc += items[i].num;
      }
    }

    Service_AccountManager.instance.addVCs(sc, "SC", _gc, "GC");
    Service_AccountManager.instance.savePlayerData(false,true,false,false,false,false,false,true,true);
    UI_Vis_Header.instance.gameObject.SetActive(true);
    // Destroys the crate created in setup. The next setup call instantiates a fresh one.
    Destroy(cc.gameObject);
    Service_Crates.instance.crateCamera.gameObject.SetActive(false);
    UI_Func_Controller.instance.openWindow("MainMenu",false);
  }
}
