using UnityEngine;

public class GroundDetection : MonoBehaviour {
    public bool isGround = true;
    // Use this for initialization
    void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update()
    {
	
	}
    void OnTriggerEnter(Collider obj)
    {
        if (obj.tag.Contains("floor"))
        {
            isGround = true;
        }
    }
    void OnTriggerExit(Collider obj)
    {
        if (obj.tag.Contains("floor"))
        {
            isGround = false;
        }
    }
}
