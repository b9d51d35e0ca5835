/*
 * Plays a rebirth-success effect. After 0.2 s the level title appears and scales up to full size,
 * then waits 1 s and moves up to y=900. After mDestroyTime seconds, each particle's _TintColor
 * alpha drops by 0.05 per frame until none is above zero. The object is then destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class zhuanshengsucess : MonoBehaviour 
{
	public GameObject mLevelTitle;
	//动画结束后,销毁的时间
	public float mDestroyTime = 3f;

	public List<GameObject> mParticle = new List<GameObject>();
	
	void Start()
	{
		StartCoroutine(DelayDestroy());
		Invoke("delay", 0.2f);
	}
	void delay()
	{
        mLevelTitle.SetActive(true);
        iTween.ScaleTo(mLevelTitle, iTween.Hash("scale", Vector3.one, "time", 0.4f, "islocal", true, "EaseType", iTween.EaseType.easeOutBack, "oncomplete", "RemoveLevelTitle", "oncompleteTarget", gameObject));
	}
	
	IEnumerator DelayDestroy()
	{
		yield return new WaitForSeconds(mDestroyTime);
		StartCoroutine(FadeOutParticles());
	}
	
	IEnumerator FadeOutParticles()
	{
		bool fading = true;

		float offset = 0.05f;
		while (fading)	
		{
			fading = false;
			for (int i = 0; i < mParticle.Count; i++)
			{
				// Particles already at zero alpha are skipped. A fully opaque particle takes about
				// 20 frames to fade, so the object is destroyed roughly 20 frames after the delay
				// ends.
				if (mParticle[i].GetComponent<Renderer>().material.GetColor("_TintColor").a > 0)
				{
					Color _color = mParticle[i].GetComponent<Renderer>().material.GetColor("_TintColor") - new Color(0, 0, 0, offset);
					mParticle[i].GetComponent<Renderer>().material.SetColor("_TintColor", _color);
					if (mParticle[i].GetComponent<Renderer>().material.GetColor("_TintColor").a > 0)
					{
						fading = true;
					}
				}
			}
			
			yield return null;
		}

		
		GameObject.Destroy(gameObject);
	}

    void RemoveLevelTitle()
    {
		iTween.MoveTo(mLevelTitle, iTween.Hash("position", new Vector3(-22f, 900f, 0f), "time", 0.6f, "islocal", true, "EaseType", iTween.EaseType.linear, "delay", 1f));
	}
}
