/*
 * Destroys its own game object _time seconds after the component starts.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
{
	[SerializeField]
	private float _time;

    void Start()
    {
		Destroy(gameObject, _time);
    }
}
