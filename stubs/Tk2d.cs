// Stands in for 2D Toolkit (tk2d): sprites and the progress bar hold their values.
using System.Globalization;
using UnityEngine;

/// <summary>
/// Stores sprite names and bar values; SetSprite loads no sprite, unlike tk2d.
/// </summary>
public class tk2dBaseSprite : MonoBehaviour
{
	private string m_strSpriteName;

	public Vector3 scale { get; set; } = Vector3.one;

	public void SetSprite(string spriteName)
	{
		m_strSpriteName = spriteName;
	}

	protected internal override string DescribeForScreen()
	{
		return m_strSpriteName;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dUIProgressBar : MonoBehaviour
{
	private float m_fValue;

	public float Value
	{
		get { return m_fValue; }
		set { m_fValue = Mathf.Clamp01(value); }
	}

	protected internal override string DescribeForScreen()
	{
		return m_fValue.ToString("0.##", CultureInfo.InvariantCulture);
	}
}
