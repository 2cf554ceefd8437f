/*
 * Each frame turns this object's forward opposite the main camera's view, using the camera's up.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	private Camera m_Camera;
	
    void Start()
    {
        m_Camera = Camera.main;
    }

    void Update()
    {
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back,
            m_Camera.transform.rotation * Vector3.up);
    }
}
