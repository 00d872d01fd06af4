/*
 * Each frame, turns this object to face the same way the main camera faces, so it stays parallel
 * to the view.
 */
using UnityEngine;

public class Billboard : MonoBehaviour 
{
	private Transform _camera_position;
	private Vector3 _dir;

	void Start () 
	{
		_camera_position = Camera.main.transform;
	}
	
	void Update () 
	{
		_dir = _camera_position.forward;
		transform.rotation = Quaternion.LookRotation(_dir);
	}
}
