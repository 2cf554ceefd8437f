/*
 * Turns the camera toward the last point hit by a raycast (up to 500 units) under the right mouse
 * button. It smooths the field of view toward fovValue. The scroll wheel changes fovValue only
 * between 20 and 30; outside that band it drifts back 0.2 per frame. Escape quits the application.
 */
using UnityEngine;

public class MapCam : MonoBehaviour {

	public RaycastHit hit;
	private Vector3 dirVector;
	public float rotationSpeed;
	private Vector3 lastPosition;
	private float yVelocity = 0;

	public float fovValue = 60;
	public float smoothTime = 0.3f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); 
		if(Physics.Raycast(ray, out hit, 500))
		{

			if (Input.GetMouseButton(1))
			{
				lastPosition = hit.point;
			}
		}


		dirVector = lastPosition - transform.position;
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dirVector), rotationSpeed * Time.deltaTime);

		Camera.main.fieldOfView = Mathf.SmoothDamp(Camera.main.fieldOfView , fovValue, ref yVelocity, smoothTime);
		
		// Example: a scroll takes fovValue from 28 to 35. Scrolling then stops responding, and
		// fovValue falls 0.2 per frame until it is back at 30 or below.
		if (fovValue <= 30 && fovValue >= 20)
		{
			fovValue -= Input.GetAxis("Mouse ScrollWheel")*50;
		}

		if (fovValue > 30)
		{
			fovValue -= .2f;
		}
		if (fovValue < 20)
		{
			fovValue += .2f;
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ExitGame();

		}

	}

	public void ExitGame() 
	{
		Application.Quit();
	}
}
