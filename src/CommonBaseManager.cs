/*
 * Keeps one manager across scene loads; any later copy destroys its whole GameObject.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Security.Cryptography;

public class CommonBaseManager : MonoBehaviour
{

	public static CommonBaseManager Instance;

	void Awake(){
		if (Instance) {
			DestroyImmediate (this.gameObject);
		} else {
			Instance = this;
			init ();
			DontDestroyOnLoad (this.gameObject);
		}
	}

	private void init(){
	}
}
