/*
 * Continue button on the battle result screen. It saves progress flags and the potion count,
 * restores normal time and hides the ScoreBoard. Challenge mode below level 2 starts another
 * faceoff; otherwise it picks the next scene and may show a Chartboost ad.
 */
using UnityEngine;
using ChartboostSDK;

public class battleCont : MonoBehaviour {
    private CombatStateManager combatState;
    // Use this for initialization
    void Start()
    {
        combatState = GameObject.Find("CombatStateManager").GetComponent<CombatStateManager>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseDown()
    {

        PlayerPrefs.SetInt("continue", 1);

        Time.timeScale = 1;
        string allyString = string.Empty;

        // Joins the allies with commas, so {A, B, C} becomes "A,B,C"; an empty array gives an
        // empty string.
        for (int i = 0; i < combatState.allies.Length; i++)
        {
            allyString += combatState.allies[i];

            if (i < combatState.allies.Length - 1)
                allyString += ',';
        }

        GameObject.Find("ScoreBoard").SetActive(false);

        BattleManager battle_man = GameObject.Find("BattleManager").GetComponent<BattleManager>();

        PlayerPrefs.SetInt("Upgrade_Potion", battle_man.potionCount);

       if(combatState.gameMode == "challenge" && combatState.challengeLevel < 2)
       {
           combatState.gameType = "faceoff";
           // The pre-increment stores the new level before passing it, so levels 0 and 1 lead to
           // battles 1 and 2. At level 2 the code falls through to Navigation.
           combatState.StartRandomCombat(allyString, combatState.map, ++combatState.challengeLevel);
           return;
       }

       if(combatState.gameMode == "challenge" || combatState.gameMode == "encounter")
           Application.LoadLevel("Navigation");
       else if(GameObject.Find("DialogueManager").GetComponent<DialogueManager>().scriptName == "main")
           Application.LoadLevel("Main Menu");
       else
           Application.LoadLevel("Dialogue");


       // LoadLevel switches scenes only after the frame ends, so these lines still run.
       PlayerPrefs.SetInt("lineNumber", PlayerPrefs.GetInt("lineNumber") + 1);

       if (PlayerPrefs.GetInt("paid") != 1)
           Chartboost.showInterstitial(CBLocation.Default);
    }
}
