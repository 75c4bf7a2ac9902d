/*
 * Drives one battle or navigation character: its stance flags, hero charge points, turn actions,
 * and the timed coroutines that animate attacks and special moves. Actions and coroutines call
 * into the BattleManager found in Awake for sound, damage, healing and ending the turn, so
 * anything touching it needs the "Battle" scene. Special moves follow a fixed order:
 * Action_Critical sets the flag and opens targeting, then criticalAnimation spends all charge
 * points and runs the character's hit sequence, which ends the turn. Sprite depth is swapped to
 * the top layer for each animation and then restored from currentSortingLayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit : Damageable
{
	private BattleManager battleManager;

	public Animator anim;

	public int moveRange;

	public bool isHero;

	public bool blocking;

	public bool parrying;

	/// <summary>
	/// Grid row whose "grid" sorting layer this unit returns to after an animation; 9 is reserved
	/// for the top "Default" layer.
	/// </summary>
	public int currentSortingLayer;

	public bool critical;

	/// <summary>
	/// Passed to showUnitTargetArea when a special move opens its target area.
	/// </summary>
	public string attackType;

	public SpriteRenderer spinner;

	public string facing;

	/// <summary>
	/// Set by counterAttackAnimation and cleared only by resetStatus, so a unit counters at most
	/// once between status resets.
	/// </summary>
	public bool counter;

	public int chargePoints;

	public int chargePointMax;

	public string portrait;

	/// <summary>
	/// Clears every stance and the counter flag; block and parry call it first so only the newly
	/// chosen stance stays set.
	/// </summary>
	public void resetStatus()
	{
		blocking = false;

		parrying = false;

		critical = false;

		counter = false;
	}
		
	void Awake()
	{
		// Outside the "Battle" scene battleManager stays null, so only the scene-neutral members
		// here (direction, sorting, running, damage shake) are usable there.
		if(Application.loadedLevelName == "Battle")
		{
			battleManager = GameObject.Find("BattleManager").GetComponent<BattleManager>();
		}
	}
		
	void Start()
	{
		anim = GetComponent<Animator>();
		// The hp value set before Start becomes the cap that potions and percentage costs are
		// measured against.
		max_hp = hp;
		max_armor = armor;

		if(isHero)
		{
			// Heroes start full: 4 points with a cap of 4; other units keep whatever values they
			// were given.
			chargePoints = 4;
			chargePointMax = chargePoints;
		}
	}
		
	public void Action_AttackStack()
	{
		StartCoroutine(Stack_Delay("attack"));
	}

	public void Action_BlockStack()
	{
		StartCoroutine(Stack_Delay("block"));
	}

	IEnumerator Stack_Delay(string type)
	{
		battleManager.sfx.playSound("knife_meat4");

		VisualEffects.Instance.BloodEffect(new Vector3(this.transform.position.x, this.transform.position.y + 1f, 0f));

		if(type == "attack")
		{
			this.attackStack++;
			StartCoroutine(VisualEffects.Instance.Damage(this.transform.position, "Attack UP!", new Color(1f, 0.4f, 0f)));
		}
		else
		{
			this.blockStack++;
			StartCoroutine(VisualEffects.Instance.Damage(this.transform.position, "Defense UP!", new Color(0.4f, 0.4f, 1f)));
		}

		yield return new WaitForSeconds(0.3f);

		// Each stack costs 15% of max HP rounded down, after the 0.3 s effect delay: max_hp 30
		// gives 4.5, so 4 HP is lost.
		this.hp -= Mathf.FloorToInt(this.max_hp * 0.15f);

		// The turn ends here only for units tagged "Ally".
		if(battleManager.currentUnit.tag == "Ally")
		{
			battleManager.EndTurn();
		}
	}

	public void Action_Block()
	{
		VisualEffects.Instance.ShieldEffect(this.transform.position);

		this.resetStatus();

		// Charge is gained before the stance is set, and only up to chargePointMax.
		incChargePoints();

		this.blocking = true;	

		if(battleManager.currentUnit.tag == "Ally")
		{
			battleManager.sfx.playSound("beep1");
			battleManager.EndTurn();
		}
	}

	public void Action_Potion()
	{
		// Needs an Ally turn and at least one potion; otherwise nothing happens, and a used potion
		// does not end the turn.
		if(battleManager.currentUnit.tag == "Ally" && this.battleManager.potionCount > 0)
		{
			battleManager.sfx.playSound("pickup");

			// Heals 40% of max HP rounded up: max_hp 25 gives 10, so hp 20 becomes 25 after the
			// cap below, while the floating text still shows 10.
			int heal = Mathf.CeilToInt(this.max_hp * 0.4f);

			if(this.hp + heal < this.max_hp)
			{
				this.hp = this.hp + heal;	
			}
			else
			{
				this.hp = this.max_hp;
			}

			StartCoroutine(VisualEffects.Instance.Damage(this.transform.position, heal.ToString(), new Color(0f, 1f, 0f)));

			StartCoroutine(GameObject.Find("Portrait").GetComponent<PortraitManager>().StatusTextDataHPOnly(this.gameObject));

			battleManager.potionCount--;

			battleManager.updatePotionCount();		
		}
	}

	public void Action_Parry()
	{
		VisualEffects.Instance.ParryEffect(this.transform.position);

		this.resetStatus();

		incChargePoints();

		battleManager.sfx.playSound("knife_whip1");

		this.parrying = true;

		if(battleManager.currentUnit.tag == "Ally")
		{
			battleManager.EndTurn();
		}
	}

	public void Action_Critical()
	{
		critical = true;
		battleManager.sfx.playSound("knife_sheath2");
		// The target area opens 0.3 s later, after the crit button is hidden.
		StartCoroutine(delayCritical());
	}

	public void incChargePoints()
	{
		// Non-heroes never gain points, and heroes stop at chargePointMax, so repeated blocks at
		// full charge show no "SP+".
		if(isHero && chargePoints < chargePointMax)
		{
			chargePoints++;
			StartCoroutine(VisualEffects.Instance.Damage(this.transform.position, "SP+", new Color(0f, 1f, 0f)));
		}
	}
		
	IEnumerator delayCritical()
	{
		yield return new WaitForSeconds(0.3f);
		battleManager.critButton.SetActive(false);
		battleManager.showUnitTargetArea(attackType, true);
	}		

	public IEnumerator attackAnimation(GameObject unit, GameObject enemy)
	{
		this.anim.SetBool("isAttacking", true);
		// Layer 9 moves every child sprite to the "Default" sorting layer so the attacker draws
		// over the grid rows during the swing.
		this.changeSpriteLayerOrder(9);

		yield return new WaitForSeconds(0.2f);

		// Damage is worked out 0.2 s into the swing, so it reflects the units' state at that
		// moment, not when the attack was chosen.
		int damage = battleManager.calculateDamage(unit, enemy);

		battleManager.dealDamage(enemy, damage);

		yield return new WaitForSeconds(0.3f);

		this.anim.SetBool("isAttacking", false);
		this.changeSpriteLayerOrder(currentSortingLayer);

		battleManager.EndTurn();
	}

	public IEnumerator counterAttackAnimation(GameObject unit, GameObject enemy)
	{
		// Returns at once if this unit already countered since its last reset, or if either unit
		// or the animator is gone.
		if(counter == true || !unit || !enemy || !this.anim)
		{
			yield break;
		}
		else
		{
			//delay
			yield return new WaitForSeconds(0.3f);

			// Set before damage is dealt, so any later call on this unit leaves at the first check
			// until resetStatus clears it; no turn is ended here.
			counter = true;

			this.anim.SetBool("isAttacking", true);
			this.changeSpriteLayerOrder(9);

			yield return new WaitForSeconds(0.2f);

			int damage = battleManager.calculateDamage(unit, enemy);

			battleManager.dealDamage(enemy, damage);

			yield return new WaitForSeconds(0.3f);

			if(counter == true || !unit || !enemy || !this.anim )
			{
				// Both branches put the animator and sorting layer back the same way.
				this.anim.SetBool("isAttacking", false);
				this.changeSpriteLayerOrder(currentSortingLayer);

				yield break;
			}
			else
			{
				this.anim.SetBool("isAttacking", false);
				this.changeSpriteLayerOrder(currentSortingLayer);
			}
		}
	}

	public void criticalAnimation(GameObject target)
	{
		// All charge points are spent even if no name below matches.
		this.chargePoints = 0;

		// Drops the last 7 characters, the length of Unity's "(Clone)" suffix: "Kes(Clone)" has 10
		// characters and gives "Kes". A name shorter than 7 characters makes Substring throw.
		if(this.gameObject.name.Substring(0, this.gameObject.name.Length - 7) == "Kes")
		{
			StartCoroutine(Kes_Critical(target));
		}
		else if(this.gameObject.name.Substring(0, this.gameObject.name.Length - 7) == "Aen")
		{
			StartCoroutine(Aen_Critical(target));
		}
		else if(this.gameObject.name.Substring(0, this.gameObject.name.Length - 7) == "Ren")
		{
			StartCoroutine(Ren_Critical(target));
		}
		else if(this.gameObject.name.Substring(0, this.gameObject.name.Length - 7) == "Niv")
		{
			StartCoroutine(Niv_Critical(target));
		}
		else if(this.gameObject.name.Substring(0, this.gameObject.name.Length - 7) == "Sev")
		{
			StartCoroutine(Sev_Critical(target));
		}
		else if(this.gameObject.name.Substring(0, this.gameObject.name.Length - 7) == "Del")
		{
			StartCoroutine(Del_Critical(target));
		}
		else if(this.gameObject.name.Substring(0, this.gameObject.name.Length - 7) == "Sina")
		{
			StartCoroutine(Sina_Critical(target));
		}
	}

	private void damage(GameObject target)
	{
		// Each hit is skipped if the target was destroyed or deactivated mid-sequence, and each
		// hit recomputes damage through calculateDamage.
		if(target && target.transform && target.activeSelf)
		{
			battleManager.dealDamage(target, battleManager.calculateDamage(this.gameObject, target));
			VisualEffects.Instance.BloodEffect(target.transform.position);
		}
	}

	public void updateSpinner()
	{
	}

	public IEnumerator Aen_Critical(GameObject target)
	{
		// Hit timings below are tuned to the "isSpecial" animation; the move ends the turn once
		// the flag is cleared.
		this.anim.SetBool("isSpecial", true);
		this.changeSpriteLayerOrder(9);

		yield return new WaitForSeconds(0.3f);

		battleManager.sfx.playSound("knife_meat1");

		damage(target);

		yield return new WaitForSeconds(0.1f);

		damage(target);

		yield return new WaitForSeconds(0.8f);

		battleManager.sfx.playSound("knife_meat2");

		damage(target);

		yield return new WaitForSeconds(0.3f);

		battleManager.sfx.playSound("knife_meat2");

		damage(target);

		yield return new WaitForSeconds(0.1f);

		damage(target);

		yield return new WaitForSeconds(0.3f);

		this.anim.SetBool("isSpecial", false);
		this.changeSpriteLayerOrder(currentSortingLayer);

		battleManager.EndTurn();
	}

	public IEnumerator Sina_Critical(GameObject target)
	{
		this.anim.SetBool("isSpecial", true);
		this.changeSpriteLayerOrder(9);

		yield return new WaitForSeconds(0.3f);

		battleManager.sfx.playSound("knife_meat1");

		damage(target);

		yield return new WaitForSeconds(0.1f);

		damage(target);

		yield return new WaitForSeconds(0.2f);

		battleManager.sfx.playSound("knife_meat2");

		damage(target);

		yield return new WaitForSeconds(0.25f);

		battleManager.sfx.playSound("knife_meat2");

		damage(target);

		yield return new WaitForSeconds(0.2f);

		damage(target);

		yield return new WaitForSeconds(0.3f);

		this.anim.SetBool("isSpecial", false);
		this.changeSpriteLayerOrder(currentSortingLayer);

		battleManager.EndTurn();
	}

	public IEnumerator Del_Critical(GameObject target)
	{
		this.anim.SetBool("isSpecial", true);
		this.changeSpriteLayerOrder(9);

		yield return new WaitForSeconds(0.3f);

		battleManager.sfx.playSound("knife_meat1");

		damage(target);

		yield return new WaitForSeconds(0.2f);

		battleManager.sfx.playSound("knife_meat3");

		damage(target);

		yield return new WaitForSeconds(0.2f);

		battleManager.sfx.playSound("knife_meat3");

		damage(target);

		yield return new WaitForSeconds(0.1f);

		battleManager.sfx.playSound("knife_meat3");

		damage(target);

		yield return new WaitForSeconds(0.6f);

		this.anim.SetBool("isSpecial", false);
		this.changeSpriteLayerOrder(currentSortingLayer);

		battleManager.EndTurn();
	}

	public IEnumerator Niv_Critical(GameObject target)
	{
		this.anim.SetBool("isSpecial", true);
		this.changeSpriteLayerOrder(9);

		yield return new WaitForSeconds(0.5f);

		battleManager.sfx.playSound("knife_meat2");

		damage(target);

		yield return new WaitForSeconds(0.1f);

		battleManager.sfx.playSound("knife_meat2");

		damage(target);

		yield return new WaitForSeconds(0.1f);

		battleManager.sfx.playSound("knife_meat2");

		damage(target);

		yield return new WaitForSeconds(0.1f);

		this.anim.SetBool("isSpecial", false);
		this.changeSpriteLayerOrder(currentSortingLayer);

		battleManager.EndTurn();
	}

	public IEnumerator Sev_Critical(GameObject target)
	{
		this.anim.SetBool("isSpecial", true);
		this.changeSpriteLayerOrder(9);

		// Each of the three heals is 10% of the target's max HP rounded up: max_hp 45 gives 4.5,
		// so 5 per heal and 15 in total. The target must carry a Unit component.
		int heal = Mathf.CeilToInt(target.GetComponent<Unit>().max_hp * 0.1f);

		yield return new WaitForSeconds(0.1f);

		battleManager.healUnit(target, heal);

		yield return new WaitForSeconds(0.1f);

		battleManager.healUnit(target, heal);

		yield return new WaitForSeconds(0.1f);

		battleManager.healUnit(target, heal);

		yield return new WaitForSeconds(0.3f);

		this.anim.SetBool("isSpecial", false);
		this.changeSpriteLayerOrder(currentSortingLayer);

		battleManager.EndTurn();
	}

	public IEnumerator Ren_Critical(GameObject target)
	{
		this.anim.SetBool("isSpecial", true);
		this.changeSpriteLayerOrder(9);

		yield return new WaitForSeconds(0.3f);

		battleManager.sfx.playSound("knife_meat1");

		damage(target);

		yield return new WaitForSeconds(0.1f);

		damage(target);

		yield return new WaitForSeconds(0.5f);

		battleManager.sfx.playSound("knife_meat2");

		damage(target);

		yield return new WaitForSeconds(0.3f);

		battleManager.sfx.playSound("knife_meat2");

		damage(target);

		yield return new WaitForSeconds(0.6f);

		this.anim.SetBool("isSpecial", false);
		this.changeSpriteLayerOrder(currentSortingLayer);

		battleManager.EndTurn();
	}

	public IEnumerator Kes_Critical(GameObject target)
	{
		this.anim.SetBool("isSpecial", true);
		this.changeSpriteLayerOrder(9);

		// The first hit lands together with the throw sound, with no lead-in delay unlike the
		// other specials.
		battleManager.sfx.playSound("knife_throw1");

		//First hit
		damage(target);

		//Wait for first hit

		yield return new WaitForSeconds(0.4f);

		//Second hit

		battleManager.sfx.playSound("knife_meat3");

		damage(target);

		//Delay
		yield return new WaitForSeconds(0.13f);

		//Third hit
		battleManager.sfx.playSound("knife_meat2");

		damage(target);

		//Delay
		yield return new WaitForSeconds(0.13f);

		//Fourth hit

		battleManager.sfx.playSound("knife_meat3");

		damage(target);

		//Delay
		yield return new WaitForSeconds(0.15f);

		//Fifth hit
		battleManager.sfx.playSound("knife_meat3");

		damage(target);

		//Delay
		yield return new WaitForSeconds(0.7f);

		this.anim.SetBool("isSpecial", false);
		this.changeSpriteLayerOrder(currentSortingLayer);

		battleManager.EndTurn();
	}

	IEnumerator CameraZoom()
	{
		Camera.main.orthographicSize = 3f;

		// Grows the view by one unit per second from 3 until it passes 5, about two seconds.
		while(Camera.main.orthographicSize <= 5f)
		{
			Camera.main.orthographicSize = Camera.main.orthographicSize + Time.deltaTime;
			yield return null;
		}

		yield break;
	}

	public void runningAnimation()
	{
		this.anim.SetBool("isRunning", true);
	}

	public void stopRunningAnimation()
	{
		this.anim.SetBool("isRunning", false);
	}

	public void resetSortingLayer()
	{
		changeSpriteLayerOrder(currentSortingLayer);
	}

	public void changeSpriteLayerOrder(int gridY)
	{
		int repeats = 6;

		// Every direct child is expected to carry a SpriteRenderer.
		foreach (Transform child in this.transform) 
		{
			for (int i = 0; i < repeats; ++i) 
			{
				if(gridY == 9)
				{
					child.GetComponent<SpriteRenderer> ().sortingLayerName = "Default";
				}
				else
				{
					// Any other row maps to a layer named by it: gridY 3 gives "grid3".
					child.GetComponent<SpriteRenderer> ().sortingLayerName = "grid" + gridY.ToString ();
				}
			}
		}
	}
		
	public void changeUnitDirection(string direction)
	{
		float scale = 1f;

		if(Application.loadedLevelName == "Navigation")
		{
			// Units are drawn at 0.6 scale in the Navigation scene and at full scale elsewhere.
			scale = 0.6f;
		}

		this.facing = direction;

		if(direction == "left")
		{
			// Sprites face left at positive X scale; "right" mirrors them with a negative X. Any
			// other string updates facing but leaves the scale alone.
			this.transform.localScale = new Vector3(scale, scale, scale);
		}
		else if(direction == "right")
		{
			this.transform.localScale = new Vector3(-1f * scale, scale, scale);
		}
	}

	public IEnumerator TakeDamage(string direction)
	{

		Camera.main.GetComponent<PerlinShake>().PlayShake(0.5f, 5f, 0.2f);

		// The camera shake starts even if this unit is already gone.
		if(!this.gameObject || !this.transform)
		{
			yield break;
		}

		float val = 0.5f;

		Vector3 orig = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);

		if(direction == "left")
		{
			// The knockback is 0.5 units to the right unless the hit comes from "left".
			val = -val;
		}

		Vector3 target = new Vector3(this.transform.position.x + val, this.transform.position.y, this.transform.position.z);

		this.transform.position = target;

		float timer = 1f;

		// At 5 units per second the 0.5 offset is closed in about 0.1 s; the loop keeps pinning
		// the unit to its start point for the rest of the one second.
		while(timer > 0)
		{
			this.transform.position = Vector3.MoveTowards(this.transform.position, orig, 5f * Time.deltaTime);
			timer -= Time.deltaTime;
			yield return null;
		}
	}

	public void UpdateStatHP()
	{
		// Refreshes the portrait's HP text for this unit.
		StartCoroutine(GameObject.Find("Portrait").GetComponent<PortraitManager>().StatusTextDataHPOnly(this.gameObject));

		// Zero or negative HP ends the whole game via the MiniGameManager on the BattleManager
		// object.
		if(hp <= 0)
		{
			GameObject.Find("BattleManager").GetComponent<MiniGameManager>().EndGame();
		}
	}
}
