using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Global constants by key (the Const table); GetConstValue gives the raw text that callers parse.
/// </summary>
public class GlobalManager
{
	private static GlobalManager m_pInst;

	public Dictionary<string, string> m_dConstData = new Dictionary<string, string>();

	public static GlobalManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new GlobalManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	// An unknown key throws KeyNotFoundException.
	public string GetConstValue(string key)
	{
		return m_dConstData[key];
	}

	public int GetConstValue_Int(string key)
	{
		return int.Parse(GetConstValue(key));
	}

	public float GetConstValue_Float(string key)
	{
		return float.Parse(GetConstValue(key), CultureInfo.InvariantCulture);
	}
}
