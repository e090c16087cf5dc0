/*
 * Sets slammed and destroys the linked object, which need not be this GameObject.
 */
using UnityEngine;

public class GroundSlammable : MonoBehaviour
{
	[SerializeField] private GameObject _destroyObject = null;

	public bool slammed { get; private set; }

	public void Slam()
    {
		slammed = true;

		Destroy(_destroyObject);
    }
}
