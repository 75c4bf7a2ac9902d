using UnityEngine;

public class PlayerHPGUI : MonoBehaviour {

    

	// Use this for initialization
	void Start () {

        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Draws one bar character per point; zero or a negative number shows an empty string.
    /// </summary>
    public void UpdateStat(int num)
    {
        string show = string.Empty;
        for (int i = 0; i < num; i++)
        {
            show += 'l';
        }
        guiText.text = show;
    }

    
}
