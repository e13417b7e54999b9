/*
 * On each enable, snaps the camera to the player camera's pose, then eases it back each frame
 * toward the pose it had when first enabled.
 */
using UnityEngine;

public class CameraEffect : MonoBehaviour 
{
	public Transform playerCameraTransform;

	Vector3 originalPos;
	Quaternion originalRot;

	Transform cameraTransform;

	void OnEnable()
	{
		if( cameraTransform == null)
		{
			cameraTransform = transform;
			originalPos = cameraTransform.position;
			originalRot = cameraTransform.rotation;
		}

		//after tank clone
		cameraTransform.position = playerCameraTransform.position;
		cameraTransform.rotation = playerCameraTransform.rotation;
	}

	void Update()
	{
		// A factor of deltaTime*10 closes about a sixth of the remaining gap per frame at 60 fps.
		cameraTransform.position = Vector3.Lerp(cameraTransform.position, originalPos, Time.deltaTime * 10);
		cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, originalRot, Time.deltaTime * 10);
	}
}
