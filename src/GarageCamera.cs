/*
 * Moves the main camera between garage viewpoints. Awake gathers this object's children as named
 * viewpoints, and setPos picks one by name and starts a transition. Update then interpolates
 * position and rotation from the pose at that call to the target until the camera arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageCamera : MonoBehaviour {
    
    public static GarageCamera instance;
    
    public Transform camera;
    
    public List<Transform> cameras     = new List<Transform>();

    public float time;

    public bool isLerp;

    public Vector3 currPos;
    public Quaternion currRot = Quaternion.identity;
    public Vector3 nextPos;
    public Quaternion nextRot = Quaternion.identity;

    float startTime;

	void Awake () {
        instance = this;

        cameras = new List<Transform>();

        for(int i=0; i < transform.childCount; i++) {
            cameras.Add(transform.GetChild(i));
        }
    }

    private void Start () {
        camera = Camera.main.transform;
        currPos = camera.position;
        currRot = camera.rotation;
    }

    private void Update () {
        if(isLerp) {
            // t grows linearly and Lerp clamps it at 1, so with time 2 the camera arrives after
            // 0.5 s; time acts as a speed, not a duration.
            camera.position = Vector3.Lerp(currPos, nextPos, (Time.time - startTime) * time);
            camera.rotation = Quaternion.Lerp(currRot, nextRot, (Time.time - startTime) * time);

            if(camera.position == nextPos) {
                isLerp = false;
            }
        }
    }

    public void setPos(string posName = "") {
        string val = string.Empty;

        if(posName == string.Empty) {
            // With no name given, the viewpoint is the newest window name plus the current car,
            // e.g. window Shop and car 2 give Shop_2.
            val = UI_Func_Controller.instance.windowsListName[UI_Func_Controller.instance.windowsListName.Count - 1] + "_" + Service_PlayerData.instance.car_curr;
        }else{
            val = posName;
        }

        // Covers setPos being called before Start has cached the camera.
        if(camera == null) {
            camera = Camera.main.transform;
            currPos = camera.position;
            currRot = camera.rotation;
        }

        currPos = nextPos = camera.position; // with no matching viewpoint the camera stays where it is
        currRot = nextRot = camera.rotation;
        // If several children share the name, the last one wins.
        for(int i=0; i < cameras.Count; i++) {
            if(cameras[i].name == val) {
                currPos = camera.position;
                currRot = camera.rotation;

                nextPos = cameras[i].position;
                nextRot = cameras[i].rotation;
            }
        }

        startTime = Time.time;
        isLerp = true;
    }
}
