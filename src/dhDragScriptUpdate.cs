/*
 * Moves the object to follow the mouse each frame from Play until End or disable, keeping its
 * depth: the current position gives the screen z that maps the cursor back into world space.
 */
using UnityEngine;

public class dhDragScriptUpdate : RHMonoBehaviour {
	private bool m_isPlay;
	
	public void Play()
	{
		m_isPlay = true;
		follow();
	}
	
	public void End()
	{
		m_isPlay = false;
	}
	
	void Update()
	{
		if(m_isPlay)
			follow();
	}
	
	void OnDisable()
	{
		m_isPlay = false;
	}
	
	private void follow()
	{
		Camera camera = Camera.main;
		if(!camera)
			return;
		
		Vector3 pos = cacheTransform.position;
		Vector3 scrSpace = camera.WorldToScreenPoint(pos);
		Vector3 curPosition = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, scrSpace.z));
		curPosition.z = pos.z;
		cacheTransform.position = curPosition;
	}
}
