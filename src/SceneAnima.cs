/*
 * Pauses a scene by disabling and hiding every child Animator, and resumes it by showing them
 * again with a fade-in; StartAnima and ResumeAnima are empty hooks for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneAnima : MonoBehaviour {

    protected Animator[] AnimaArray;
    protected bool bPause;
    public string strAnimaName = string.Empty;
    // Use this for initialization
    protected void Init()
    {
        // Child Animators are cached once; PauseAnima and ActAnima do nothing until this has run.
        if (AnimaArray != null) {
            return;
        }
        AnimaArray = transform.GetComponentsInChildren<Animator>();
    }


    public bool IsPause()
    {
        return bPause;
    }

    public virtual void PauseAnima()
    {
        if (AnimaArray == null) {
            return;
        }
        for (int i = 0; i < AnimaArray.Length; ++i)
        {
            AnimaArray[i].enabled = false;
            AnimaArray[i].gameObject.SetActive(false);
        }
        bPause = true;
        // Coroutines on this component are stopped as well.
        StopAllCoroutines();
    }

    public void ActAnima() {
        if (AnimaArray == null)
        {
            return;
        }
        gameObject.SetActive(true);
        for (int i = 0; i < AnimaArray.Length; ++i)
        {
            // Each animator object needs an Image; its alpha is zeroed so iTween fades it from 0
            // to 1 over 0.2 s.
            Image img = AnimaArray[i].transform.GetComponent<Image>();
            Color cl = img.color;
            cl.a = 0f;
            img.color = cl;
            AnimaArray[i].enabled = true;
            AnimaArray[i].gameObject.SetActive(true);
            iTween.FadeTo(AnimaArray[i].gameObject, 1f, 0.2f);
        }
        bPause = false;
    }

    public virtual void StartAnima()
    {
        
    }
    public virtual void ResumeAnima()
    {
        
    }
}
