using UnityEngine;


/// <summary>
/// Sets the z position (local or world) of this transform and all of its children to zero.
/// </summary>
public class ZToZero : MonoBehaviour
{
	public bool Local = true;

	void Awake ()
	{
        SetToZeroRecursive(transform, Local);
	}

	/// <summary>
	/// Recurses through every descendant, so deep hierarchies are flattened onto z = 0 in one pass
	/// during Awake; objects added later are not touched.
	/// </summary>
	private static void SetToZeroRecursive(Transform transform, bool local)
	{
        if (local)
        {
            Vector3 localPosition = transform.localPosition;
            localPosition.z = 0f;
            transform.localPosition = localPosition;
        }
        else
        {
            Vector3 position = transform.position;
            position.z = 0f;
            transform.position = position;
        }

        foreach (Transform t in transform)
        {
            SetToZeroRecursive(t, local);
        }
	}
}
