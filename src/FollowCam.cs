/*
 * Eases the camera toward its target plus m_vOffset. SetTarget snaps there at once, and each
 * CameraUpdate call moves by a Lerp factor of m_pfSmoothing times deltaTime.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour
{
	private Transform m_pTarget;
	public Vector3 m_vOffset;
	public float m_pfSmoothing;

	public void SetTarget( Transform target )
	{
		m_pTarget = target;
		transform.position = m_pTarget.position + m_vOffset;
	}

	public void CameraUpdate()
	{
		if( null != m_pTarget )
		{
			Vector3 targetPos = m_pTarget.position + m_vOffset;
			transform.position = Vector3.Lerp( transform.position, targetPos, m_pfSmoothing * Time.deltaTime );
		}
	}
}
