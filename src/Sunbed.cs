/*
 * Holds a sunbed's sprite and a flag saying whether the sunbed is free.
 */
using UnityEngine;

public class Sunbed : MonoBehaviour 
{
    
    public bool isFree = true;

    public tk2dSprite bedSprite;
}
