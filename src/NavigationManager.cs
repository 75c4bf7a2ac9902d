using UnityEngine;
using System.Linq;

public class NavigationManager : MonoBehaviour {

	public string currentLevel, currentParty, currentMap;

	public int currentNavOrder = 0;
	public GameObject[] allNodes;
	public int[] storyProgs;

	private DialogueManager dialogueManager;
	private SaveManager saveManager;
	public GUIText cityTitle;
	public GUIText storyPoints;

	public GameObject SPWarning;

	
	public GameObject storyLabel, encounterLabel;
	public GameObject scoreBoard;

	public bool clickEnabled = true;

	public Serializer serializer;

	/**
	 * Function: Initialize
	 * 
	 * Description:
	 * 	Pulls in all the nodes and orders them from left to right, 
	 *  Pulls in all the state and saveData
	 **/
	void Initialize(){
		SPWarning.SetActive (false);
		dialogueManager = GameObject.Find ("DialogueManager").GetComponent<DialogueManager> ();
		saveManager = GameObject.Find ("SaveManager").GetComponent<SaveManager> ();

		// Nodes must be sorted by navOrder, since currentNavOrder is used as an index into this
		// array.
		allNodes = GetNodesByOrder (GameObject.FindGameObjectsWithTag ("Node"));

		//Reset combat game mode
		GameObject.Find ("CombatStateManager").GetComponent<CombatStateManager> ().gameMode = string.Empty;
		// A fight's "continue" and the menu's "from_menu" act for one scene load; they end on the map.
		PlayerPrefs.SetInt ("continue", 0);
		PlayerPrefs.SetInt ("from_menu", 0);

		// A fresh visit reloads slot 0; after a load the flag is cleared so the next visit reloads
		// again.
		if (!saveManager.gameLoaded) {
			saveManager.LoadState (0);
		} else {
			saveManager.gameLoaded =false;
		}
		LoadCurrentParty ();
		if (PlayerPrefs.HasKey ("Progression")) {
			saveManager.SetProgressionStatsOnNav(PlayerPrefs.GetString("Progression"));
		} else {
			// With no saved progression the player starts at Forest; a saved CurrentLevel then
			// overrides either start.
			PlayerSet ("Forest");
		}
		if (PlayerPrefs.HasKey ("CurrentLevel")) {
			PlayerSet (PlayerPrefs.GetString("CurrentLevel"));
		}
		if (PlayerPrefs.HasKey ("Upgrade_SP")) {
			storyPoints.text = PlayerPrefs.GetInt("Upgrade_SP").ToString();
		}
		// Dialogue results are applied once and the flags cleared so returning to the map doesn't
		// reapply them.
		if (dialogueManager.unlockNext) {
			UnlockNextAvailableNode();
		}
		if (dialogueManager.finished) {
			allNodes[currentNavOrder].GetComponent<NavNode>().storyProg++;
		}
		dialogueManager.unlockNext = false;
		dialogueManager.finished = false;
		ScanAllNodes();
		UpdateStoryLabel ();
		// Saves after applying dialogue results so the unlocks and progress persist.
		saveManager.SaveState (0);

		//No music on navigation
		GameObject.Find ("Sounds").GetComponent<MainSoundEffectsHelper> ().nomusic ();
	}


	/**
	 * Function: LoadCurrentParty
	 * 
	 * Description:
	 * 	Load current party from load state manager (inventory),
	 *  We check if party has already been set from dialogue manager
	 **/
	private void LoadCurrentParty(){
		if (PlayerPrefs.HasKey ("CurrentParty")) {
			if(PlayerPrefs.GetString("CurrentParty") != string.Empty){
				currentParty = PlayerPrefs.GetString ("CurrentParty");
			}
		}

		//If we're coming from dialogue screen, and it recruited someone, we changed current party
		if (dialogueManager.currentParty != string.Empty) {
			currentParty = dialogueManager.currentParty;
			dialogueManager.currentParty = string.Empty;
		}

		// Default party when neither the save nor the dialogue gave one.
		if (currentParty == string.Empty) {
			currentParty = "Kes,Guard,Guard(Archer)";
		}
	}

	/**
	 * Function: PlayerSet
	 * 
	 * Description:
	 * 	Sets initial position of player on navigation.
	 **/
	private void PlayerSet(string location){
		// Returns null when no node has this name, and the next line then throws.
		Node playerLocation = GetNodeByName(location);
		playerLocation.moveCurrentUnitToThisNode (GameObject.Find ("NavPlayer"));
	}

	/**
	 * Function: Start
	 * 
	 * Description:
	 * 	Navigation start...
	 **/
	void Start () {
		Initialize ();
	}

	/**
	 * Function: GetNodeByName
	 * 
	 * Description:
	 * 	Searches for node given a gameobject name
	 **/
	public Node GetNodeByName(string name){
		Node foundNode = null;
		// If names repeat, the last match wins.
		foreach (GameObject node in allNodes) {
			if(node.name == name){
				foundNode = node.GetComponent<Node>();
			}
		}
		return foundNode;
	}

	/** 
	 * Function: GetNodesByOrder
	 * 
	 * Description:
	 * 	Since we didn't name them in order, this sorts the nodes array based on navOrder.
	 **/
	public GameObject[] GetNodesByOrder(GameObject[] nodeObjs){
		NavNode[] nodes = new NavNode[nodeObjs.Length];
		GameObject[] objnodes = new GameObject[nodeObjs.Length];


		//Init
		for (int i = 0; i < nodeObjs.Length; i++) {
			nodes[i] = nodeObjs[i].GetComponent<NavNode>();
		}
		nodes = nodes.OrderBy (go => go.navOrder).ToArray ();
		//  A S C E N D I N G
		for (int i = 0; i < nodes.Length; i++) {
			objnodes[i] = nodes[i].gameObject;
		}
		return objnodes;
	}

	/**
	 * Function: UpdateCurrentNav
	 * 
	 * Description:
	 * 	Lets us know which nav node we clicked.
	 **/
	public void UpdateCurrentNav(string name, string mapName, int navOrder){
		currentLevel = name;
		currentMap = mapName;
		cityTitle.text = name;
		currentNavOrder = navOrder;
		// Kept in PlayerPrefs so the next visit puts the player back here.
		PlayerPrefs.SetString ("CurrentLevel", name); //Just to get to save location of player.
		clickEnabled = true;
		UpdateStoryLabel ();
		EnableRandomEncounter ();
		saveManager.SaveState (0);
	}

	/**
	  * Function: UpdateStoryLabel
	  * 
	  * Description:
	  * 	Checks if a dialogue is available and if it is, display
	  **/
	private void UpdateStoryLabel(){
		int storyProg = allNodes [currentNavOrder].GetComponent<NavNode> ().storyProg;
		// Dialogue files are named level_storyProg, e.g. a level "Forest" at storyProg 2 looks for
		// Scripts/Forest_2.
		string currentDialogue = currentLevel + "_" + storyProg;
		TextAsset getDialogue = Resources.Load<TextAsset> ("Scripts/" + currentDialogue);
		if (!getDialogue) {
			storyLabel.SetActive (false);
		} else {
			storyLabel.SetActive (true);
		}
	}

	private void EnableRandomEncounter(){
		if(Random.value <= 0.5f) {
			encounterLabel.SetActive (true);
		} else {
			encounterLabel.SetActive (false);
		}
	}

	/**
	  * Function: EnableNavNode
	  * 
	  * Description:
	  * 	Enables nodes and walkable
	  **/
	public void EnableNavNode(GameObject node){
		Node findnode = node.GetComponent<Node> ();
		findnode.walkable = true;
		paintWhite (node.gameObject);
	}

	/**
	  * Function: ScanAllNodes
	  * 
	  * Description:
	  * 	Called at start when we load a game, enable all necessary storyProg
	  **/
	public void ScanAllNodes(){
		foreach (GameObject node in allNodes) {
			NavNode nav = node.GetComponent<NavNode>();
			// A storyProg above zero means the node has been unlocked.
			if(nav.storyProg > 0){
				EnableNavNode(node);
			}
		}
	}

	/**
	  * Function: UnlockNextAvailableNode
	  * 
	  * Description:
	  * 	Upon exiting dialogue, if entire dialogue was checked and complete, unlockNext is true
	  * 	Node with name and number given as specified from dialogue engine.
	  **/
	public void UnlockNextAvailableNode(){
		string unlockLocation = dialogueManager.unlockLocation;
		int unlockNumber = dialogueManager.unlockNumber;
		NavNode foundnode = null;
		foreach (GameObject node in allNodes) {
			if(node.name == unlockLocation){
				foundnode = node.GetComponent<NavNode>();
			}
		}
		// An unknown unlock location is ignored.
		if (foundnode) {
			// Sets rather than increments, so the dialogue decides the node's progress value.
			foundnode.storyProg = unlockNumber;
			EnableNavNode(foundnode.gameObject);
		}
	}

	/**
	  * Function: paintWhite
	  * 
	  * Description:
	  * 	Paints to make white
	  **/		
	public void paintWhite(GameObject node){
		node.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
	}

	/**
	  * Function: LoadStory
	  * 
	  * Description:
	  * 	Loads next story. Called when ArrowCursor clicks if !clickable (dialogue is available)
	  **/
	public void LoadStory(){
		dialogueManager.finished = false;
		dialogueManager.unlockNext = false;
		// Must match the file name checked in UpdateStoryLabel.
		dialogueManager.scriptName = currentLevel + "_" + allNodes [currentNavOrder].GetComponent<NavNode> ().storyProg;
		Application.LoadLevel ("Dialogue");
	}
}
