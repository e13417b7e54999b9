/*
 * On any trigger entry, logs an analytics event, launches and spins the toast object with physics,
 * then destroys this trigger.
 */
using UnityEngine;

public class ToastShooter : MonoBehaviour 
{
	public GameObject toastObject;

	void OnTriggerEnter()
    {
        GameApp.Instance.SendAnalytics("ToastShoot");
		toastObject.rigidbody.isKinematic = false;
		toastObject.rigidbody.AddForce(new Vector3(0,500.0f,200.0f));
		toastObject.rigidbody.AddTorque(Vector3.left * 500);
		Destroy(gameObject, 0.0f);
	}
}
