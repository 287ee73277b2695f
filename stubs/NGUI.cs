// Stands in for NGUI 3.x: widgets hold their values, grids and tables lay their children out, toggles raise their change handlers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

public class UIWidget : MonoBehaviour
{
	private Color m_pColor = Color.white;
	private int m_iWidth = 100;
	private int m_iHeight = 100;

	public Color color
	{
		get { return m_pColor; }
		set { m_pColor = value; }
	}

	public float alpha
	{
		get { return m_pColor.a; }
		set { m_pColor.a = value; }
	}

	public int width
	{
		get { return m_iWidth; }
		set { m_iWidth = Math.Max(value, 2); }
	}

	public int height
	{
		get { return m_iHeight; }
		set { m_iHeight = Math.Max(value, 2); }
	}
}

public class UILabel : UIWidget
{
	// NGUI's default font size; a glyph is half as wide, a wide (CJK) glyph as wide.
	private const int FONT_SIZE = 16;
	private static readonly Regex m_pMarkup = new Regex(@"\[[0-9A-Fa-f]{6}([0-9A-Fa-f]{2})?\]|\[-\]");

	private string m_strText = string.Empty;

	public Color effectColor = new Color(0f, 0f, 0f, 1f);

	// The label resizes freely: its size follows the printed text, colour codes left out.
	public string text
	{
		get { return m_strText; }
		set
		{
			m_strText = value == null ? string.Empty : value;
			string[] lines = m_pMarkup.Replace(m_strText, string.Empty).Split('\n');
			int w = 0;
			foreach (string line in lines)
			{
				int lineWidth = 0;
				foreach (char c in line)
					lineWidth += c < 0x1100 ? FONT_SIZE / 2 : FONT_SIZE;
				w = Math.Max(w, lineWidth);
			}
			width = w;
			height = lines.Length * FONT_SIZE;
		}
	}

	protected internal override string DescribeForScreen()
	{
		return m_strText.Length == 0 ? null : m_strText;
	}
}

public abstract class UIBasicSprite : UIWidget
{
	private float m_fFillAmount = 1f;

	public float fillAmount
	{
		get { return m_fFillAmount; }
		set { m_fFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas { get; set; }
	public string spriteName { get; set; }

	// Pixel-perfect means the sprite's own size in its atlas; there is no atlas art, so the size stays.
	public void MakePixelPerfect()
	{
	}

	protected internal override string DescribeForScreen()
	{
		return string.IsNullOrEmpty(spriteName) ? null : spriteName;
	}
}

// Only passed around by reference; held as an asset (no object in the scene), as the atlas prefab is.
public class UIAtlas : ScriptableObject
{
}

public class UIButton : UIWidgetContainer
{
	private string m_strNormalSprite;

	// The button shows its normal sprite on the sprite of its own object.
	public string normalSprite
	{
		get { return m_strNormalSprite; }
		set
		{
			m_strNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null)
				sprite.spriteName = value;
		}
	}
}

public class UIProgressBar : UIWidgetContainer
{
	private float m_fValue = 1f;

	public float value
	{
		get { return m_fValue; }
		set { m_fValue = Mathf.Clamp01(value); }
	}

	protected internal override string DescribeForScreen()
	{
		return m_fValue.ToString("0.##", CultureInfo.InvariantCulture);
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

// An inspector-wired handler: a method of a script, called by name.
public class EventDelegate
{
	private MonoBehaviour m_pTarget;
	private Action m_pCall;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_pTarget = target;
		MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		m_pCall = (Action)Delegate.CreateDelegate(typeof(Action), target, method);
	}

	public static void Execute(List<EventDelegate> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].m_pTarget != null)
				list[i].m_pCall();
		}
	}
}

public class UIToggle : UIWidgetContainer
{
	private static List<UIToggle> m_lList = new List<UIToggle>();

	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool m_isActive;
	private bool m_isStartDone;

	// A toggle of a group is switched off only by another of its group switching on.
	public bool value
	{
		get { return m_isStartDone ? m_isActive : startsActive; }
		set
		{
			if (!m_isStartDone)
				startsActive = value;
			else if (group == 0 || value)
				Set(value);
		}
	}

	private void OnEnable()
	{
		m_lList.Add(this);
	}

	private void OnDisable()
	{
		m_lList.Remove(this);
	}

	// The starting state is applied as a change, so the handlers see it.
	private void Start()
	{
		if (m_isStartDone)
			return;
		m_isActive = !startsActive;
		m_isStartDone = true;
		Set(startsActive);
	}

	// Before its start a toggle only takes the state it will start with.
	private void Set(bool state)
	{
		if (!m_isStartDone)
		{
			startsActive = state;
			m_isActive = state;
			return;
		}
		if (m_isActive == state)
			return;
		if (state && group != 0)
		{
			foreach (UIToggle toggle in m_lList.ToArray())
			{
				if (toggle != this && toggle != null && toggle.group == group)
					toggle.Set(false);
			}
		}
		m_isActive = state;
		// A change made inside another toggle's handler raises no handlers of its own.
		if (current == null)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = null;
			}
		}
	}

	protected internal override string DescribeForScreen()
	{
		return value ? "on" : "off";
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;

	private string m_strValue = string.Empty;
	private string m_strDefaultText = string.Empty;

	public string defaultText
	{
		get { return m_strDefaultText; }
		set
		{
			m_strDefaultText = value;
			UpdateLabel();
		}
	}

	public string value
	{
		get { return m_strValue; }
		set
		{
			m_strValue = value == null ? string.Empty : value;
			UpdateLabel();
		}
	}

	// The label prints the value, or the default text while the value is empty.
	private void UpdateLabel()
	{
		if (label != null)
			label.text = string.IsNullOrEmpty(m_strValue) ? m_strDefaultText : m_strValue;
	}

	protected internal override string DescribeForScreen()
	{
		return m_strValue.Length == 0 ? null : m_strValue;
	}
}

public class UIScrollView : MonoBehaviour
{
	// Without a clipping panel there is no content offset to move: both scroll to the top, where everything already is.
	public void ResetPosition()
	{
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
	}
}

public class UIGrid : UIWidgetContainer
{
	public float cellWidth = 200f;

	public Transform GetChild(int index)
	{
		return index < transform.childCount ? transform.GetChild(index) : null;
	}

	// Every child in child order, one cell apart in a row.
	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			t.localPosition = new Vector3(i * cellWidth, 0f, t.localPosition.z);
		}
	}
}

public class UITable : UIWidgetContainer
{
	public Vector2 padding = Vector2.zero;

	// The active children in child order, stacked downward by the size of their widgets.
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).gameObject.activeSelf)
				list.Add(transform.GetChild(i));
		}
		NGUIMath.StackDown(list, padding);
	}
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
			sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	// Springs the local position toward the target and stops once there.
	private void Update()
	{
		Vector3 pos = Vector3.Lerp(transform.localPosition, target, 1f - MathF.Exp(-strength * Time.deltaTime));
		if ((pos - target).magnitude < 0.1f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab, parent.transform);
		Transform t = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	// Fits the object's box collider to its own widget, or else to the widgets under it.
	public static void UpdateWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null)
			return;
		Vector2 min;
		Vector2 max;
		NGUIMath.CalculateRelativeWidgetBounds(go.transform, out min, out max);
		box.center = new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, 0f);
		box.size = new Vector3(max.x - min.x, max.y - min.y, 0f);
	}
}

internal static class NGUIMath
{
	// The rectangle spanned by the enabled widgets at and under root, in root's local space (zero when none).
	internal static void CalculateRelativeWidgetBounds(Transform root, out Vector2 min, out Vector2 max)
	{
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled)
				continue;
			float x0 = -w.width * 0.5f, y0 = -w.height * 0.5f, x1 = -x0, y1 = -y0;
			for (Transform t = w.transform; t != root; t = t.parent)
			{
				Vector3 s = t.localScale;
				Vector3 p = t.localPosition;
				x0 = x0 * s.x + p.x;
				x1 = x1 * s.x + p.x;
				y0 = y0 * s.y + p.y;
				y1 = y1 * s.y + p.y;
			}
			minX = Math.Min(minX, Math.Min(x0, x1));
			maxX = Math.Max(maxX, Math.Max(x0, x1));
			minY = Math.Min(minY, Math.Min(y0, y1));
			maxY = Math.Max(maxY, Math.Max(y0, y1));
		}
		if (minX > maxX)
			minX = minY = maxX = maxY = 0f;
		min = new Vector2(minX, minY);
		max = new Vector2(maxX, maxY);
	}

	// Places the items one under another, each its widgets' height plus twice the padding apart.
	internal static void StackDown(List<Transform> items, Vector2 padding)
	{
		float y = 0f;
		foreach (Transform t in items)
		{
			Vector2 min;
			Vector2 max;
			CalculateRelativeWidgetBounds(t, out min, out max);
			Vector3 scale = t.localScale;
			t.localPosition = new Vector3(padding.x - min.x * scale.x, -y - padding.y - max.y * scale.y, t.localPosition.z);
			y += (max.y - min.y) * scale.y + padding.y * 2f;
		}
	}
}
