/// <summary>
/// Battle mode: CapturePoints is played in "Level_1", OnePoint in "Level_2".
/// </summary>
public enum GameMode
{
	CapturePoints,
	OnePoint
}
