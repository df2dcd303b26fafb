using UnityEngine;

public class InsectFlying : MonoBehaviour 
{
    public float flyDistance = 0;

    float randomOffset;

	// Use this for initialization
	void Start () 
    {
        // A random phase from 0 to 60. It is also subtracted from y, so each insect sits at a
        // different height.
        randomOffset = Random.Range(0,60);
	}
	
	// Update is called once per frame
	void Update () 
    {
        float timeValue = Time.time+randomOffset;

        transform.localPosition = new Vector3((Mathf.Sin(timeValue) * flyDistance), (Mathf.Cos(Mathf.Cos(timeValue)) * flyDistance) - randomOffset, -0.3f);
	}
}
