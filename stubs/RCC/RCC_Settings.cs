// Stand-in for the vehicle-physics asset RCC: its shared settings. Holds the chosen behaviour type.
public class RCC_Settings
{
	public enum BehaviorType { Simulator, Racing, SemiArcade, Drift, Fun, Custom }

	static RCC_Settings instance;

	public static RCC_Settings Instance
	{
		get
		{
			if (instance == null)
				instance = new RCC_Settings();
			return instance;
		}
	}

	public BehaviorType behaviorType;
}
