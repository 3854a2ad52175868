/// <summary>
/// Objects that UpdateController ticks in turn instead of Unity's Update.
/// </summary>
public interface IUpdate
{
	void myUpdate();
}
