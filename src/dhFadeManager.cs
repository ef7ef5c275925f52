/*
 * Fades the texture's alpha from 0 to 1 (FadeIn) or 1 to 0 (FadeOut) over time seconds in a
 * coroutine, then runs a one-shot callback. A fade-out also deactivates the object. Without a
 * texture, neither fade starts nor calls back.
 */
using UnityEngine;
using System.Collections;

public class dhFadeManager : MonoBehaviour {
	public UITexture m_texture;
	
	public float time = 1.2f;
	
	private System.Action m_callback;
	private GameObject m_gameObejct;
	
	private float m_startAlpha;
	private float m_endAlpha;
	private bool isFadeOut;
	
	private IEnumerator Fade()
	{
		m_texture.color = new Color(m_texture.color.r ,m_texture.color.g ,m_texture.color.b, m_startAlpha);

		float currentTime = 0.0f;
		while(currentTime < time)
		{
			// Example: with time 1.2 and 0.6 s elapsed, a fade-in sets alpha 0.5. The final alpha
			// is set after the loop so the last frame cannot leave it short.
			float alpha = Mathf.Lerp(m_startAlpha, m_endAlpha, currentTime / time);
			
			m_texture.color = new Color(m_texture.color.r ,m_texture.color.g ,m_texture.color.b , alpha);
			
			currentTime += Time.deltaTime;
			yield return null;
		}
		m_texture.color = new Color(m_texture.color.r ,m_texture.color.g ,m_texture.color.b , m_endAlpha);
		onFinish();
	}
	
	public void FadeIn(System.Action callback)
	{
		if(!m_texture)
			return;
		
		isFadeOut = false;
		m_callback = callback;
		
		m_startAlpha = 0;
		m_endAlpha = 1;
		
		if(null == m_gameObejct)
			m_gameObejct = gameObject;
		
		m_gameObejct.SetActive(true);
		StartCoroutine("Fade");
		
	}
	
	public void FadeOut(System.Action callback)
	{	
		if(!m_texture)
			return;
		
		isFadeOut = true;
		m_callback = callback;
		
		m_startAlpha = 1;
		m_endAlpha = 0;
		
		if(null == m_gameObejct)
			m_gameObejct = gameObject;
		
		m_gameObejct.SetActive(true);
		StartCoroutine("Fade");
	}
	
	public void onFinish()
	{
		if(isFadeOut)
		{
			gameObject.SetActive(false);
		}
		
		// Cleared before the call, so a callback that starts another fade keeps the new callback.
		var callback = m_callback;
		m_callback = null;
		
		if(callback != null)
		{
			callback();
		}
	}
}
