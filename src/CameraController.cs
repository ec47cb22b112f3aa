/*
 * Moves the camera in each LateUpdate toward a target set from outside, at speedMove units per
 * second, keeping its own z. towards is the only movement type and also the field's default, so a
 * target and a nonzero speed are all it needs.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public static CameraController instance;

	public enum CameraMovementType { towards }

	CameraMovementType currentMovementType;
	float speedMove;
	Transform target;

	void Awake()
	{
		instance = this;
	}

	public void SetCameraMovementType(CameraMovementType _type)
	{
		currentMovementType = _type;
	}

	public void SetSpeedMove(float _speed)
	{
		speedMove = _speed;
	}

	public void SetTarget(Transform _target)
	{
		target = _target;
	}

	// Follows the target in x and y only, the camera keeps its own z
	void LateUpdate()
	{
		if (currentMovementType == CameraMovementType.towards && target)
		{
			Vector2 pos = Vector2.MoveTowards(transform.position, target.position, speedMove * Time.deltaTime);
			transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		}
	}
}
