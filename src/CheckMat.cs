using UnityEngine;

/// <summary>
/// Logs every material that uses one of the listed shaders and, when change is set, switches it to
/// shader. In the editor, this edits the material asset itself.
/// </summary>
public class CheckMat : MonoBehaviour {

	public Material[] mats;
	public Shader[] noLikeshader1;
	public Shader shader;
	public bool change;

	// Use this for initialization
	void Start () {
		foreach(Material m in mats)
		{
			foreach(Shader sh in noLikeshader1)
			{
				if(m.shader == sh)
				{
					Debug.Log("Problem! "+m.name);
					if(change)
					{
						m.shader = shader;
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
