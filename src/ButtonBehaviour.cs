/*
 * Touch button that sends buttonMessage to GameApp only when a touch starts and ends on its
 * collider without sliding off in between.
 */
using UnityEngine;

public class ButtonBehaviour : MonoBehaviour 
{
	public string buttonMessage;

	bool isBtnDown;

	RaycastHit raycastHit;

	void OnTouchDown(Vector2 _touchPos)
	{
		if( CheckCollision(_touchPos) ) 
			isBtnDown = true;
	}

	void OnTouchMove(Vector2 _touchPos)
	{
		if( CheckCollision(_touchPos) ) 
		{}
		else
			isBtnDown = false;
	}

	void OnTouchUp(Vector2 _touchPos)
	{
		if( CheckCollision(_touchPos) && isBtnDown) 
		{
			GameApp.Instance.SendMessage(buttonMessage);
			isBtnDown = false;
		}
	}

	bool CheckCollision(Vector2 _touchPos)
	{
		bool _result = false;

		// The ray comes from the last camera in Camera.allCameras and reaches up to 1000 units.
		Ray _rayPos = Camera.allCameras[Camera.allCameras.Length - 1].ScreenPointToRay( new Vector3(_touchPos.x, _touchPos.y));
		if( collider.Raycast( _rayPos, out raycastHit, 1000) )
		{
			_result = true;
		}

		return _result;
	}
}
