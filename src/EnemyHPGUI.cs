/*
 * Enemy armor readout. Start finds the Enemy object's Unit and sizes the font from screen width,
 * then Update rebuilds the text every frame.
 */
using UnityEngine;

public class EnemyHPGUI : MonoBehaviour {

    private Unit enemy;
    public int fontScale;


	// Use this for initialization
	void Start () {

        enemy = GameObject.Find("Enemy").GetComponent<Unit>();
        guiText.fontSize = Screen.width / fontScale;
        guiText.color = new Color(0, 0.8f, 1);
	}
	
	// Update is called once per frame
	void Update () {
        string show = string.Empty;
        for (int i = 0; i < enemy.armor; i++)
        {
            // Draws one bar per two armor points, rounded up. For example, armor 5 keeps i = 0, 2
            // and 4, which gives three bars.
            if (i % 2 == 0)
            {
                show += 'I';
            }
            
        }
        guiText.text = show;

	}
}
