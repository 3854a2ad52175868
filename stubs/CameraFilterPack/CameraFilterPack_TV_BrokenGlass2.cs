// Stand-in for the camera-filter asset's broken-glass filter: holds the strength of each crack.
using UnityEngine;

public class CameraFilterPack_TV_BrokenGlass2 : MonoBehaviour
{
	public float Bullet_1;
	public float Bullet_6;
	public float Bullet_7;
	public float Bullet_8;
	public float Bullet_9;
	public float Bullet_10;
	public float Bullet_11;
	public float Bullet_12;
}
