using UnityEngine;

public class Speedo : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Debug.Log("my name = "+name);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTiggerEnter(Collider obj)
	{
		if(obj.transform.tag.Contains("car"))
		{

		}
	}
}
