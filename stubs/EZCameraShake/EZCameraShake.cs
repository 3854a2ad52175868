// Stand-in for the camera-shake asset: the game only names its namespace (an unused using).
namespace EZCameraShake
{
}
