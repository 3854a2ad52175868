/// <summary>
/// Строка итогового списка наград из ящика: название, картинка, кол-во (как одна награда крупно).
/// </summary>
public class UI_Vis_CrateRewardList : UI_Vis_CrateRewardOne {
}
