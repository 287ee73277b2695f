using System;
using UnityEngine;

// Issues the login scene's server requests.
public class LoginScene_WebRequest : MonoBehaviour
{
	public void GetAssetBundleVer()
	{
		throw new NotImplementedException();
	}
}
