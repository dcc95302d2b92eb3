/*
 * Holds one public skipFrame value for other components to read.
 */
using UnityEngine;

public class AnimationSkipValue:MonoBehaviour
{
	public float skipFrame;
}
