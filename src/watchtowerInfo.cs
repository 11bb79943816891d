/*
 * Shows a watchtower event panel with a countdown. Set stores server start and end times in
 * seconds and the server clock at a known game time. Update estimates server time once per
 * unscaled second, shows the seconds left, and hides the panel when the event's full duration has
 * passed.
 */
using UnityEngine;
using UnityEngine.UI;

public enum EWatchTowerInfoType
{
    EWT_INFO_NONE,
    EWT_INFO_BEGIN_BATTLE,
    EWT_INFO_BATTLE,
    EWT_INFO_END_BATTLE,
    EWT_INFO_BUILDING,
    EWT_INFO_ATTACHED,
};

//观察所面板界面
public class watchtowerInfo : MonoBehaviour {


	public Text mOwnerName;
    public Text mPosition;
	public Text mDesc;
	public Text mTime;
	public Image mOwnerHead;
	public Transform mDetailButton;
    public Transform mMoveToButton;


	EWatchTowerInfoType mType;
	
	double mStartTm;
	double mEndTm;
	double mTotalTm;

    bool bStart = false;
    float lastCheckTM = 0;

	long mServerUTC;
	float mGameStartTime;
    int posX;
    int posY;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if(bStart && ((Time.unscaledTime - lastCheckTM) >= 1.0f))
        {
            lastCheckTM = Time.unscaledTime;
            // Estimated server seconds are the stored server UTC plus unscaled seconds since
            // mGameStartTime. Server UTC 1,000,000 ms and 5 s elapsed give 1005.
            double showm = mServerUTC / 1000.0 + (Time.unscaledTime - mGameStartTime);
            mTime.text =  MathScr.FormatSconds((int)(mEndTm - showm));
            double diff = showm - mStartTm;
            if (diff >= mTotalTm)
            {
                bStart = false;
                this.gameObject.SetActive(false);
            }
        }
		
	}


    public void Set(string owner,string imgName,int ownerX,int ownerY,EWatchTowerInfoType type, string desc,
		long serverUTC,float gameTime,long startTm,long endTm )
	{
		mServerUTC = serverUTC;
		mGameStartTime = gameTime;
		// Start, end and server times arrive in milliseconds and are converted to seconds. For
		// example, 1,000,000 and 1,060,000 give a 60-second total.
		mStartTm =  startTm/1000.0;
		mEndTm =  endTm/1000.0;
		mType = type;
		mDesc.text = desc;
		mTotalTm = (endTm - startTm)/1000.0;
        bStart = true;
        posX = ownerX;
        posY = ownerY;
        mOwnerName.text = owner;
        // The head image is shown only when it already has a sprite. The load callback shows or
        // hides it again based on whether the Image is enabled.
        mOwnerHead.gameObject.SetActive(mOwnerHead.sprite != null);
        LuaFramework.LuaHelper.GetImageManager().LoadImage(imgName, mOwnerHead, () => mOwnerHead.gameObject.SetActive(mOwnerHead.enabled));
        // Coordinates are joined without a separator, for example "x:12y:34".
        mPosition.text = "x:" + ownerX + "y:" + ownerY;      
	}

    public Transform GetMoveToButton()
    {
        return mMoveToButton;
    }
}
