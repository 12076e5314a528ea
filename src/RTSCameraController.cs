using UnityEngine;

// Follows a target when one is set; otherwise the left mouse button drags the view unless LockDrag.
public class RTSCameraController : BehaviourSingleton<RTSCameraController>
{
	public bool LockDrag;
	public float m_SmoothTime = 0.3f;

	Transform m_Target;
	Vector3 m_Velocity;
	Vector3 m_LastMouse;

	public void SetTarget(Transform target = null)
	{
		m_Target = target;
	}

	void Update()
	{
		Vector3 mouse = Input.mousePosition;

		if (m_Target != null)
		{
			Vector3 goal = new Vector3(m_Target.position.x, m_Target.position.y, transform.position.z);
			transform.position = Vector3.SmoothDamp(transform.position, goal, ref m_Velocity, m_SmoothTime);
		}
		else if (!LockDrag && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
		{
			transform.position = transform.position - (mouse - m_LastMouse);
		}
		m_LastMouse = mouse;
	}
}
