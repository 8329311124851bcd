// Stand-in for GrayscaleEffect, the grayscale image effect of Unity's Standard Assets: a component
// whose enabled state is kept; nothing is drawn.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
