using UnityEngine;

public class GuiRatioFixer : MonoBehaviour
{
	public float m_NativeRatio = (16.0f / 9.0f);
	
	void Start ()
	{
		// On a 4:3 screen the ratio is about 1.33, so x is scaled by about 1.78 / 1.33, roughly
		// 1.33.
		float ratio = (float)Screen.width / (float)Screen.height;
		Vector3 scale = transform.localScale;
		
		// Scale factor buffs up the scale to compensate for native screen-size based scaling.
		scale.x *= (m_NativeRatio / ratio);
		transform.localScale = scale;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Do nothing
	}
}
