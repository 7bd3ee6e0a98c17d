using UnityEngine;
using UnityEngine.UI;

public class tooltip : MonoBehaviour {

	Text tip;
	float a;

	Color c = Color.white;

	// Use this for initialization
	void Start () {

		tip = GetComponent<Text>();
		a = 1.5f;

	}
	
	// Update is called once per frame
	void Update () {

		a -= Time.deltaTime;
		// Alpha starts at 1.4 and drops one per second, reaching zero after 1.4 seconds.
		c.a = a - 0.1f;

		tip.color = c;

	}
}
