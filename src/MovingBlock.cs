/*
 * Scrolls RepeatedObject and one clone of it along z in an endless loop. Awake places the clone
 * one bounds-length behind the original. Update moves both forward at Speed and wraps them after
 * they travel a full length.
 */
using UnityEngine;

public class MovingBlock : MonoBehaviour
{
	public GameObject RepeatedObject;
	public MeshRenderer ObjectBounds;
	public float Speed = 20f;
	protected Transform block1;
	protected Transform block2;
	protected float Length;
	protected float StartPos;
	protected float current;

	private void Awake()
	{
		if (this.RepeatedObject == null)
		{
			Debug.LogError("Repeated object is not set!");
			return;
		}
		if (this.ObjectBounds == null)
		{
			Debug.LogError("Bounds object is not set!");
			return;
		}
		this.block1 = this.RepeatedObject.transform;
		Vector3 position = this.RepeatedObject.transform.position;
		// Length is the z size of ObjectBounds' world-space bounds. It is both the clone's spacing
		// and the wrap distance.
		this.Length = this.ObjectBounds.bounds.size.z;
		position.z -= this.Length;
		GameObject clone = (Instantiate(this.RepeatedObject, position, this.RepeatedObject.transform.rotation) as GameObject);
		clone.transform.parent = base.transform;
		this.block2 = clone.transform;
		// StartPos is the original's z, where the leading block sits when current is 0.
		this.StartPos = this.RepeatedObject.transform.position.z;
	}

	private void Start()
	{
	}

	private void Update()
	{
		this.current += Time.deltaTime * this.Speed;
		// With StartPos 0 and Length 10, block1 spans 0..10 and block2 spans -10..0. Once current
		// passes 10, block1 jumps to -10 and block2 to 0. They are then swapped, so block1 always
		// leads.
		if (this.current > this.Length)
		{
			Vector3 position = this.block1.position;
			position.z = this.StartPos - this.Length;
			this.block1.position = position;
			position.z = this.StartPos;
			this.block2.position = position;
			Transform swap = this.block2;
			this.block2 = this.block1;
			this.block1 = swap;
			// Any overshoot past Length is dropped rather than carried over.
			this.current = 0f;
			return;
		}
		Vector3 blockPosition = this.block1.position;
		blockPosition.z = this.StartPos + this.current;
		this.block1.position = blockPosition;
		blockPosition = this.block2.position;
		blockPosition.z = this.StartPos - this.Length + this.current;
		this.block2.position = blockPosition;
	}
}
