/*
 * A MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class Background3D : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
