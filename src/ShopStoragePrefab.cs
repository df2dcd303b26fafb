/*
 * Tags a storage grid entry with its type, read back when tapped.
 */
using UnityEngine;

public class ShopStoragePrefab : MonoBehaviour {
    public MapController.ObjectTypes objectType;
}
