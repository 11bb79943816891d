/*
 * The panel shown while the connection to the game server is being made again.
 */
using UnityEngine;

public class WaitPanel : MonoBehaviour
{
	public void ShowReconnectWait()
	{
		gameObject.SetActive(true);
	}

	public void HideReconectWait()
	{
		gameObject.SetActive(false);
	}
}
