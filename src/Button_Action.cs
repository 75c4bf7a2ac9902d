/*
 * A press works only when it is the player's turn and the button is clickable. It invokes the
 * method named buttonType on the current unit's Unit, blocks battle clicks, flashes the texture
 * and schedules resetClick.
 */
using UnityEngine;

public class Button_Action : BattleGUIManager {

    public string buttonType;

    void OnMouseDown()
    {
        if (battleManager.playerTurn && clickable)
        {
            clickable = false;

            if (battleManager.currentUnit == null)
                return;

            battleManager.currentUnit.GetComponent<Unit>().Invoke(buttonType, 0.0f);
            battleManager.clickEnabled = false;

            AlphaIncrease();
            StartCoroutine(resetClick());
        }
    }
}
