using UnityEngine;
using System.Collections.Generic;

public class AssetBundleLabel : MonoBehaviour
{
	public List<Sprite> list;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
