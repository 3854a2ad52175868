/*
 * Groups IVisWindow components so one setup call refreshes them all. Each listed component must
 * implement IVisWindow, and closing destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Vis_Window : MonoBehaviour, IVisWindow {

	public List<Component> components;

	void Start () {
		
	}

	void Update () {
		
	}

	public void setup(){
		for (int i = 0; i < components.Count; i++) {
			IVisWindow comp = (components [i] as IVisWindow);
			comp.setup ();
		}
	}

	public void click_exit_popup(){
		Destroy (gameObject);
	}
}
