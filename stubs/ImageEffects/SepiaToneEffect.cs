// Stand-in for the Unity engine's standard SepiaToneEffect image effect: a camera component that draws nothing; only switched on and off.
using UnityEngine;

public class SepiaToneEffect : MonoBehaviour
{
}
