/*
 * On-screen joystick driven by NGUI events. Press optionally re-centres the stick at the touch.
 * Update, while pressed, places the knob within PanelPad of Center and sets Dir, which
 * GetJoyStickVector reports. Release resets everything.
 */
using UnityEngine;

public class JoyStick : MonoBehaviour
{
	public UIInput inputfield;

	private Transform Stick;

	private Vector2 Axis;
	private Vector2 Dir;

	public float PanelPad;
	private Vector2 Center;
	private float moveDistance;

	private bool m_isPress;
	private bool m_isMoveStart;

	public float fDistance;
	public float velocity;

	public GameObject m_pJoyStick;
	public Camera m_pNguiCamera;

	private void Start()
	{
		Stick = m_pJoyStick.transform.GetChild(0);

		// Overrides any inspector value of PanelPad.
		PanelPad = 0.07f;
		moveDistance = 0.01f;
		Center = Stick.position;

		m_isPress = false;
		m_isMoveStart = false;
	}

	private void Update()
	{
		if( m_isPress == true )
		{
			Vector2 touch = Vector2.zero;

			// The position is read only while at least one touch is reported; otherwise touch
			// stays zero and the stick is released.
			if( 0 != Input.touches.Length )
			{
				touch = Input.mousePosition;
			}

			if( touch != Vector2.zero )
			{
				touch = m_pNguiCamera.ScreenToWorldPoint( touch );

				fDistance = Vector2.Distance( touch, Center );
				Axis = touch - Center;
				// Example: a distance of 0.035 over a pad of 0.07 gives 0.5, so Axis has length
				// 0.5. At a distance of 0.14 the value clamps to 1 and the knob stops at the pad
				// edge.
				velocity = Mathf.Clamp( fDistance / PanelPad, 0.1f, 1f );
				Axis = Axis.normalized * velocity;

				if( fDistance > PanelPad )
				{
					Stick.position = Center + (Axis * PanelPad);
				}
				else
				{
					Stick.position = Center + (Axis * fDistance);
				}

				// Once the drag first passes 0.01 the move stays latched until the next Press,
				// even if the finger comes back near the centre.
				if( fDistance > moveDistance )
				{
					m_isMoveStart = true;
				}

				if( m_isMoveStart == true )
					Move( Axis );
				else
					Dir = Vector2.zero;
			}
			else
			{
				Release();
			}
		}
	}

	private void Move( Vector2 fingerPos )
	{
		Dir = Axis;
	}

	public void Press()
	{
		// With the pref missing or nonzero, the joystick base jumps to the touch point.
		if( PlayerPrefs.GetInt( "FixJoyStick", 1 ) != 0 )
		{
			Vector2 touch = Input.mousePosition;
			touch = m_pNguiCamera.ScreenToWorldPoint( touch );

			SetCenter( touch );
		}

		m_isPress = true;
		m_isMoveStart = false;
	}

	public void SetCenter( Vector2 center )
	{
		m_pJoyStick.transform.position = center;
		Center = Stick.position;
	}

	public void Release()
	{
		m_isPress = false;
		Stick.localPosition = Vector2.zero;
		Dir = Vector2.zero;
		Axis = Vector2.zero;

		// Puts the joystick base back at its rest spot and recomputes Center from the knob there.
		m_pJoyStick.transform.localPosition = new Vector3( 0, -50, 0 );
		Center = Stick.position;
	}

	public Vector2 GetJoyStickVector()
	{
		return Dir;
	}
}
