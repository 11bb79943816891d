/*
 * Shows Effect only while GameManager's nGameState is 0 and PanelManager's CheckUIActive reports
 * false.
 */
using UnityEngine;
using LuaFramework;

public class particlleIsShow : MonoBehaviour {

    private GameManager set;
    private PanelManager panel;
    public GameObject Effect;
    // Use this for initialization
    void Start () {
        set = AppFacade.Instance.GetManager<GameManager>("GameManager");
        panel = AppFacade.Instance.GetManager<PanelManager>("PanelManager"); 
        // The first check runs 20 seconds after Start and then every 5 seconds, so the effect
        // stays hidden for at least those first 20 seconds.
        InvokeRepeating("check",20,5);
        Effect.SetActive(false);
    }

    void check()
    {
        bool isOpen = set.nGameState == 0 && !panel.CheckUIActive();
        Effect.SetActive(isOpen);
    }
    
    void Update () {
    }
}
