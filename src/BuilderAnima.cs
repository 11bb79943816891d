/*
 * Brick-laying animation used while walls are built. StartAnima places one animator child per
 * vPosArray and vAngle entry, gives each the Buildman controller, and plays the states listed in
 * nCurAnima with a 0.1 s stagger. AllAnimaCtr fills nCurAnima, adds the instance to its list, and
 * later pauses or resumes it depending on camera distance.
 */
using UnityEngine;
using System.Collections;

public class BuilderAnima : SceneAnima
{
    public Vector3[] vPosArray;
    public Vector3[] vAngle;
    public int[] nCurAnima;
    RuntimeAnimatorController buildctr;
    public bool bNewBuild = true;

    /// <summary>
    /// Hides SceneAnima's Init but calls it first, then loads the Buildman controller only once.
    /// </summary>
    void Init()
    {
        base.Init();
        if(buildctr != null)
        {
            return;
        }
        buildctr = Resources.Load("Buildman") as RuntimeAnimatorController;
    }
    public override void StartAnima()
    {
        Init();
        ActAnima();

        if (AnimaArray == null)
            return;

        if (bNewBuild)
        {
            int nCount = vPosArray.Length;

            // With zero or one position, the AnimaArray left by ActAnima is kept.
            if (nCount > 1)
            {
                AnimaArray = new Animator[nCount];
                HideChild();

                // Children are used from index 1 onward; vAngle must be at least as long as
                // vPosArray, and each child needs an Animator and an Image.
                for (int i = 1; i <= nCount; i++)
                {

                    Transform temp = GetCurUseChild(i);
                    temp.localPosition = vPosArray[i - 1];
                    temp.localEulerAngles = vAngle[i - 1];
                    AnimaArray[i - 1] = temp.GetComponent<Animator>();

                    AnimaArray[i - 1].runtimeAnimatorController = buildctr;

                    UnityEngine.UI.Image image = temp.GetComponent<UnityEngine.UI.Image>();
                    Color color = image.color;
                    color.a = 1;
                    image.color = color;
                }
            }
        }
        if(this.gameObject.activeInHierarchy)
            StartCoroutine(Play());
    }

    /// <summary>
    /// 隐藏多余的
    /// </summary>
    void HideChild()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform temp = this.transform.GetChild(i);
            if (temp.name == "Image")
            {
                continue;
            }
            temp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 动态创建
    /// </summary>
    Transform GetCurUseChild(int nPos)
    {
        // Past the last child, a copy of March is appended, which raises childCount; with 3
        // children and 4 positions, indices 3 and 4 each produce one clone.
        if (nPos < this.transform.childCount)
        {
            return this.transform.GetChild(nPos);
        }

        GameObject src = this.transform.FindChild("March").gameObject;
        GameObject temp = GameObject.Instantiate(src) as GameObject;
        temp.transform.SetParent(src.transform.parent);
        temp.transform.localScale = Vector3.one;

        return temp.transform;
    }

    IEnumerator Play()
    {
        for (int i = 0; i < AnimaArray.Length; i++)
        {
            AnimaArray[i].gameObject.SetActive(true);
            // nCurAnima needs at least AnimaArray.Length entries.
            AnimaArray[i].Play(MathScr.ActAnimaArray[nCurAnima[i]]);
            yield return new WaitForSeconds(0.1f);
        }
    }
    public override void ResumeAnima()
    {
        Init();
        ActAnima();
        // Restarts the staggered Play coroutine over all animators.
        StartCoroutine(Play());
    }

    /// <summary>
    /// 暂停播放只能调用这个停止播放
    /// </summary>
    public void StopAnima()
    {
        Init();
        if (AnimaArray != null)
        {
            for (int i = 0; i < AnimaArray.Length; i++)
            {
                // Disabling the Animator components freezes them in place.
                AnimaArray[i].enabled = false;
            }
        }
        
    }
}
