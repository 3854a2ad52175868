/// <summary>
/// Every window script: UI_Vis_Window.setup() calls setup() on each of its components.
/// </summary>
public interface IVisWindow
{
	void setup();
}
