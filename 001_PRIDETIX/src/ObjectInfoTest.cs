/*
 * Context-menu check that logs whether this GameObject meets a set of rules. It must have no
 * children and be active, and hold only Transform, MeshFilter, MeshRenderer and Collider
 * components. The MeshRenderer must be enabled with exactly one material, and a filter and
 * renderer must both be present. Each failed rule logs a short tag and returns false.
 */
using Technie.PhysicsCreator;
using UnityEngine;

public class ObjectInfoTest : MonoBehaviour
{
	[ContextMenu("Read info")]
	private void ReadInfo()
    {
		Debug.Log(ObjectIsValid(gameObject));
	}

	private bool ObjectIsValid(GameObject gameObject)
    {
		if(gameObject.transform.childCount > 0)
        {
			Debug.Log("children");
			return false;
		}

		if(!gameObject.activeSelf)
        {
			Debug.Log("active");
			return false;
        }

		Component[] components = gameObject.GetComponents<Component>();
		bool containsUnallowed = false;
		bool gotMeshFilter = false;
		bool gotMeshRenderer = false;
		bool isHull = gameObject.GetComponent<HullPainter>() != null;

		foreach(Component c in components)
        {
			if(c is Transform)
            {
				continue;
            }
			else if(c is MeshFilter)
            {
				gotMeshFilter = true;
				continue;
			}
			else if(c is MeshRenderer)
            {
				// sharedMaterials.Length counts material slots, so a renderer with zero or two
				// slots fails.
				if(((MeshRenderer)c).sharedMaterials.Length != 1)
                {
					Debug.Log("multimaterial");
					return false;
				}

				if(!((MeshRenderer)c).enabled)
                {
					Debug.Log("disabled meshrenderer");
					return false;
                }

				gotMeshRenderer = true;
				continue;
			}
			else if(c is Collider)
            {
				continue;
            }
            else
            {
				// Any other component stops the scan, and the failure is reported after the loop;
				// renderer failures return from inside the loop.
				containsUnallowed = true;
				break;
            }
        }

		if(containsUnallowed)
        {
			Debug.Log("disallowed components");
			return false;
        }

		if (!gotMeshFilter)
        {
			Debug.Log("nomeshfilter");
			return false;
        }

		if (!gotMeshRenderer)
        {
			Debug.Log("nomeshrenderer");
			return false;
        }

		return true;
	}
}
