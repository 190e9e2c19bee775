using UnityEngine;

public class FacebookManagerDebug : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
    {
        Destroy(this);
	}
}
