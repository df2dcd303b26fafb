using UnityEngine;

/// <summary>
/// A waypoint of the visitors' walking graph (tag "Waypoints"), with the waypoints it leads to.
/// </summary>
public class NodeConnection : MonoBehaviour
{
	public GameObject[] nodeConnections;
}
