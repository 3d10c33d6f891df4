/*
 * Scrolls the clouds transform right at Speed units per second and snaps it back to its starting
 * position when this object's renderer leaves every camera, so the drift repeats.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CloudMovement : MonoBehaviour {
    [SerializeField]  Transform clouds;
    [SerializeField] [Range(0, 10)] float Speed;

    Vector3 startPosition;

	// Use this for initialization
	void Start () {
        startPosition = clouds.transform.position;
    }
	

	// Update is called once per frame
	void Update () {

        clouds.transform.Translate(Vector3.right * Speed * Time.deltaTime);
	}

    void OnBecameInvisible()
    {

        clouds.transform.position = startPosition;
    }
}
