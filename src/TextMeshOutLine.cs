using UnityEngine;

// Outline around a TextMesh's text in a second colour. Nothing is drawn here, so the outline is its colour.
public class TextMeshOutLine : MonoBehaviour
{
	private TextMesh m_pTextMesh;

	[HideInInspector]
	public Color m_cOutLineColor = new Color(0f, 0f, 0f);

	// Call after the text is set.
	public void Init()
	{
		m_pTextMesh = GetComponent<TextMesh>();
	}

	public void SetTextColor(Color color)
	{
		m_pTextMesh.color = color;
	}

	public void SetOutLineColor(Color color)
	{
		m_cOutLineColor = color;
	}
}
