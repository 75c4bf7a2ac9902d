using UnityEngine;

/// <summary>
/// Holds the combat stats for one combatant; the attack, block, parry and critical methods have
/// empty bodies, so calling them changes nothing.
/// </summary>
public class Damageable : MonoBehaviour
{
	public int hp;
	public int armor;
	public int max_hp;
	public int max_armor;
	
	public int attackStack;
	public int blockStack;
	public int attackDamage;
	public float critChance;
	public float critMultiplier;
	public float blockChance;
	public float parryChance;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Attack(){
	}
	
	public void Block(){
	}
	
	public void Parry(){
	}
	
	public void Critical(){
	}
}
