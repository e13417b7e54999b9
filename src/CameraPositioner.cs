/*
 * Keeps the camera from sitting behind geometry. Each frame it restores the camera's default local
 * position and aims the pivot cube at it. If a ray from the pivot hits something before reaching
 * the camera, the camera is stepped toward the pivot until the ray is clear.
 */
using UnityEngine;

public class CameraPositioner : MonoBehaviour 
{
	//================================================//
	public Transform cubeTransform;

	Transform cameraTransform;

	Vector3 origPosLocal;

	RaycastHit raycastHit;

	float distanceToTank;
	//================================================//

	void Start () {
		cameraTransform = transform;
		origPosLocal = cameraTransform.localPosition;
	}
	
	void Update () {
		//set cube position
		cubeTransform.LookAt(cameraTransform);
		
		cameraTransform.localPosition = origPosLocal;
		distanceToTank = Vector3.Distance(cameraTransform.position, cubeTransform.position);
		
		//check for collision
		if( Physics.Raycast(cubeTransform.position, cubeTransform.forward, distanceToTank))
		{
			//get to previous position
			while(Physics.Raycast(cubeTransform.position, cubeTransform.forward, distanceToTank - 1))
			{
				distanceToTank = Vector3.Distance(cameraTransform.position, cubeTransform.position);
				cameraTransform.position = Vector3.Lerp(cameraTransform.position, cubeTransform.position, 0.01f);
			}
		}
	}
}
