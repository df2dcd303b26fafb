/*
 * Asks JobManager to update all jobs each time this object becomes enabled.
 */
using UnityEngine;

public class JobUpdater : MonoBehaviour
{
	void OnEnable ()
	{
		JobManager.Instance().UpdateAllJobs();
	}
}
