using UnityEngine;

/// <summary>
/// A collected item's icon flying to its counter on the HUD (targetPosition), growing or shrinking
/// to scaleOverTime on the way; it is gone on arrival. With no target it rises and is gone after
/// lifeTime seconds.
/// </summary>
public class FinishedObject : MonoBehaviour
{
	public GameObject targetPosition;
	public float speed = 1f;
	public float lifeTime = 1f;

	private float scaleOverTime = 0f;
	private Vector3 startScale;
	private float startTime;

	void Start() {
		startScale = transform.localScale;
		startTime = Time.time;
	}

	public void SetScaleOverTime(float scaleTo) {
		scaleOverTime = scaleTo;
	}

	public void SetSpeed(float newSpeed) {
		speed = newSpeed;
	}

	void Update() {
		float t = (Time.time - startTime) / lifeTime;
		if(scaleOverTime > 0){
			transform.localScale = Vector3.Lerp(startScale, startScale * scaleOverTime, t);
		}

		if(targetPosition != null){
			Vector3 target = new Vector3(targetPosition.transform.position.x, targetPosition.transform.position.y, transform.position.z);
			transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
			if(Vector3.Distance(transform.position, target) < 0.001f){
				Destroy(gameObject);
			}
		}else{
			transform.position += new Vector3(0, speed * Time.deltaTime, 0);
			if(t >= 1){
				Destroy(gameObject);
			}
		}
	}
}
