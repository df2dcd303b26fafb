/*
 * Makes a tk2d text drift by moveDirection per second while its alpha falls from 1 to 0 over
 * fadeTime, then deactivates the object; each enable restarts the fade.
 */
using UnityEngine;

public class MoveFade : MonoBehaviour {

	public Vector3 moveDirection;
	public double fadeTime;

	tk2dTextMesh currentSprite;
	private double lastTime;
	
	void Start () {
		currentSprite = GetComponent<tk2dTextMesh>();
		lastTime = Time.time;
	}

	void OnEnable()
	{
		lastTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {

		if(Time.time-lastTime <fadeTime)
		{
			currentSprite.color = new Color(1,1,1,1-(float)((Time.time-lastTime)/fadeTime));
			transform.position+= moveDirection*Time.deltaTime;


		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
