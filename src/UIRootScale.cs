using UnityEngine;

/// <summary>
/// Marks the UI root that scenes scale to the screen.
/// </summary>
public class UIRootScale : MonoBehaviour
{
}
