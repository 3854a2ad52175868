/*
 * Capture-point HUD marker: setup labels the point with a letter from its 1-based number, and
 * updateCapture colors a fill image blue for the local player's first team and red otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HUD_Point : MonoBehaviour {
	public int numPoint;
	public Image pointCapture;
	public Text pointName;
    string[] pointLetters = new string[] { "A", "B", "C", "D", "E", "F", "G" };

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setup(int numPoint_){
		numPoint = numPoint_;

        if (pointName)
        {
            // numPoint is 1-based, so 1 shows "A" and 7 shows "G"; values outside 1 to 7 fall
            // outside the array.
            pointName.text = pointLetters[numPoint - 1];
        }
    }
	
	public void updateCapture(int team, float persentCapture){
		if(team == ModeController.instance.myTeam[0])
            pointCapture.color = Color.blue;
        else
            pointCapture.color = Color.red;
        // The capture fraction becomes the fill directly, so 0.5 fills half the image.
        pointCapture.fillAmount = persentCapture;
	}
}
