/*
 * Lets a caller move this object's pivot through Utils.SetPivot.
 */
using UnityEngine;


public class EditablePivot : MonoBehaviour 
{
	public void UpdatePivot(Vector3 newPivotPos)
	{
		Utils.SetPivot(transform, newPivotPos);
	}
}
