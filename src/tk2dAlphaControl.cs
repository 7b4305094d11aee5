/*
 * Fades a whole tk2d sprite and text hierarchy by scaling each element's alpha against the alpha
 * it had when initLists ran. initLists must be called before setAlpha or Fade, because it fills
 * the lists and records those default values. Fade eases the scale factor over time and applies
 * each step through setAlpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tk2dAlphaControl : MonoBehaviour 
{	
	List<tk2dBaseSprite> baseSpriteList;
	List<tk2dTextMesh> textMeshList;
	
	float[] baseSpriteDefaulAlpha;
	float[] textMeshDefaulAlpha;
	
	Color tmpColor;
	
	float currentAlpha = 1f;
	
	void Awake () 
	{
		
			
	}
	
	//LIST INITIALIATION
	public void initLists()
	{
		baseSpriteList = new List<tk2dBaseSprite>();
		textMeshList = new List<tk2dTextMesh>();
		
		// An object that has both components is listed only as a sprite. The same rule applies to
		// the children below.
		if(transform.gameObject.GetComponent<tk2dBaseSprite>())
			baseSpriteList.Add(transform.gameObject.GetComponent<tk2dBaseSprite>());
		else if(transform.gameObject.GetComponent<tk2dTextMesh>())
			textMeshList.Add(transform.gameObject.GetComponent<tk2dTextMesh>());
		
		getComponentsFromChildren(transform);
		
		setDefaultAlphaValues();
	}
	
	void getComponentsFromChildren(Transform _t)
	{
		foreach(Transform child in _t)
		{
			if(child.gameObject.GetComponent<tk2dBaseSprite>())
				baseSpriteList.Add(child.gameObject.GetComponent<tk2dBaseSprite>());
			else if(child.gameObject.GetComponent<tk2dTextMesh>())
				textMeshList.Add(child.gameObject.GetComponent<tk2dTextMesh>());
			
			// The recursion reaches every descendant, not just direct children.
			getComponentsFromChildren(child);
		}
	}
	
	void setDefaultAlphaValues()
	{
		textMeshDefaulAlpha = new float[textMeshList.Count];
		baseSpriteDefaulAlpha = new float[baseSpriteList.Count];
		
		for(int i = 0 ; i < textMeshList.Count ; i ++)
		{
			// Defaults are recorded only once here, so later setAlpha calls scale from these
			// values and never compound.
			textMeshDefaulAlpha[i] = textMeshList[i].color.a;
		}
		
		for(int i = 0 ; i < baseSpriteList.Count ; i ++)
		{
			baseSpriteDefaulAlpha[i] = baseSpriteList[i].color.a;
		}
	}
	
	public void setAlpha(float alphaValue)
	{
		currentAlpha = alphaValue;
		
		for(int i = 0 ; i < textMeshList.Count ; i ++)
		{
			tmpColor = textMeshList[i].color;
			// For example, a default alpha of 0.8 with a factor of 0.5 gives 0.4.
			tmpColor.a = textMeshDefaulAlpha[i] * alphaValue;
			
			textMeshList[i].color = tmpColor;
		}
		
		for(int i = 0 ; i < baseSpriteList.Count ; i ++)
		{
			tmpColor = baseSpriteList[i].color;
			tmpColor.a = baseSpriteDefaulAlpha[i] * alphaValue;
			
			baseSpriteList[i].color = tmpColor;
		}
	}

	void Update () 
	{
			
	}
	
	public IEnumerator Fade(float startA, float targetA, float duration)
	{	
		float time = 0.0f;
		// The loop stops short of targetA, so the target is set once it ends.
		while(time < duration)
		{	
			// SmoothStep eases the alpha from startA toward targetA, with time stepping 0.03 for
			// each 0.03 s wait.
			float alpha = Mathf.SmoothStep(startA, targetA , time/duration);
			currentAlpha = alpha;
			setAlpha(alpha);
		
			time += 0.03f;
			yield return new WaitForSeconds(0.03f);
		}
		setAlpha(targetA);
	}
	
	public float GetAlpha()
	{
		return currentAlpha;
	}
}
