/*
 * Moves an insect around initalPosition using the sine and cosine of time. The y offset is also
 * multiplied by the sine, which bends the path into a figure-eight. A random start offset of 0 to
 * 99 seconds keeps insects out of step, and the offset scales with map zoom.
 */
using UnityEngine;

public class InsectFly : MonoBehaviour {

	int randomOffset = 0;

    public Transform initalPosition;

    public float distance = 0.003f;

	// Use this for initialization
	void Start () 
    {
        randomOffset = Random.Range(0,100);
	}
	
	// Update is called once per frame
	void Update ()
    {
        float xValue = Mathf.Sin((Time.time + randomOffset));
        float yValue = Mathf.Cos((Time.time + randomOffset));

        float scaleAmount = MapController.GetScaleZoomRaw();

        transform.position = initalPosition.position + new Vector3(xValue * distance * scaleAmount, yValue * distance * xValue * scaleAmount, -DepthCalculator.NumberDepth(3));
	}
}
