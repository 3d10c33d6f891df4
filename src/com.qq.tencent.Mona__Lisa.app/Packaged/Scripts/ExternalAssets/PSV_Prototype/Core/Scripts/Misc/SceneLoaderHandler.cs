/*
 * Switches to the chosen scene when this object's collider is clicked.
 */
using OBTAVEL_Prototype;
using UnityEngine;

public class SceneLoaderHandler : MonoBehaviour {

	public Scenes scene;

	void OnMouseDown(){
		SceneLoader.Instance.SwitchToScene(scene);
	}
}
