/*
 * Runs the shared charge, attack and recover cycle for a melee weapon and applies per-grade stats.
 * Charge starts the charge phase and Attack only permits the strike. FixedUpdate then runs the
 * subclass's ChargeAction until the agility-scaled charge time passes, launches the attack once
 * both flags are set, and runs AttackAction for attackDuration. A one-time end step then spends
 * durability and may degrade the grade, RecoverAction runs for the recover time, and finally the
 * flags are cleared. Subclasses read onRestPoint and onChargePoint to hold a pose between phases,
 * and ChangeToGrade copies one WeaponGradeInfo's stats and shows only that grade's sprite child.
 */
using UnityEngine;
using System;

public abstract class WeaponController : MonoBehaviour {
    
    private PlayerController player;
    
    // common info
    public string displayName;
    
    public GameObject sheathedObject;
    
    [Header("Grades")]
    public WeaponGradeInfo[] grades;
    
    [Header("Stats from grade")]
    public float damage;
    
    public float throwBack;
    
    public float resource;
	
	public float stunChance;
	
	public float stunDuration;
	
    protected float speedPenalty;
    
    protected float speedPenaltyOnCharge;
    
    protected float chargeStartedTS;
    
    protected float chargeDuration;
    
    protected float chargeDurationOnMaxAgility;
    
    protected float recoverDuration;
    
    protected float recoverDurationOnMaxAgility;
	
	[Header("Common stats")]
	public float rotationSpeed;
	
    protected float realChargeDuration;
	
	protected float realRecoverDuration;
    
    protected float attackStartedTS;
    
    public float attackDuration;
    
    protected float recoverStartedTS;
	
	[Header("Resource")]
	
	public float currentResource;
	
	public string currentGradeName;
    
    public int currentGradeId;
	
	public GameObject pickUp;
	
    [Header("States")]
    public bool isAttackLaunched;
	
	public bool isDamaging;
	
	public bool damageDone;
    
    public bool isCharging;
    
    public bool isCharged;
    
    public bool isAttackAllowed;
	
	public bool isRecovering;
    
    protected GameObject weapon;
    
    protected bool onChargePoint;
    
    protected bool onRestPoint = true;
    
    protected abstract void ChargeAction();
    
    protected abstract void AttackAction();

	public virtual void Start()
	{
		// ChangeToGrade can reach Start before Unity calls it, so this guard makes the setup run
		// once.
		if (weapon != null)
			return;
		weapon = transform.FindChild("weapon").gameObject;
		player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		
		// ChangeToGrade refills currentResource to the grade's full value, so a nonzero value set
		// beforehand is saved here and restored afterwards.
		float startResource = currentResource;
				
		foreach (WeaponGradeInfo grade in grades)
		{
			// Each grade's sprite is a child of weapon named "sprite:" plus the grade name; a
			// missing one is logged and left unset, and ActivateGrade skips it.
			Transform trans = weapon.transform.FindChild("sprite:" + grade.name);
			if (!trans)
			{
				Debug.Log(name + " cannot find grade " + grade.name);
				continue;
			}
			grade.gradeObject = trans.gameObject;
			grade.gradeObject.SetActive(false);
		}
		
		ChangeToGrade(currentGradeId);
		if (startResource != 0)
			currentResource = startResource;

	}
	
	public virtual void Charge()
	{
		chargeStartedTS = Time.time;
		onRestPoint = false;
		isCharging = true;
	}
	
	public virtual void Attack()
	{
		isAttackAllowed = true;
	}
	
	public bool IsActive()
	{
		return isCharging || isCharged;
	}
	
	public virtual float GetPenalty()
	{
		if (isCharging || isCharged)
			return speedPenalty + speedPenaltyOnCharge;
		else
			return speedPenalty;
	}
	
	public virtual void Draw()
	{
		isCharging = false;
		isCharged = false;
		isAttackLaunched = false;
		isAttackAllowed = false;
	}
	
	protected virtual void RecoverAction()
	{

	}

	protected virtual void AfterAttackAction()
	{

	}
	
	protected virtual void AfterWearOutAction(GameObject next)
	{
	}
    
    protected void FixedUpdate()
    {
			// Mathf.Lerp clamps its factor, so agility 0 gives the base duration and agility 4 or
			// more gives the max-agility one; with 1 s and 0.5 s, agility 2 gives 0.75 s.
			realChargeDuration = Mathf.Lerp(chargeDuration, chargeDurationOnMaxAgility, (player.agility) / 4f);
			realRecoverDuration = Mathf.Lerp(recoverDuration, recoverDurationOnMaxAgility, (player.agility) / 4f);
    
        if (isCharging)
        {           
            ChargeAction();
            
            if (Time.time - chargeStartedTS >= realChargeDuration)
            {
                isCharged = true;
                isCharging = false;
				onChargePoint = true;
            }
            
        }
    
        if (isCharged && isAttackAllowed)
        {
            if (!isAttackLaunched)
            {
                isAttackLaunched = true;
                onChargePoint = false;
				
				damageDone = false;
				
                attackStartedTS = Time.time;
                GetComponent<AudioSource>().Play();
            }
			
            // Once the attack time is over, the isRecovering flag makes the end step below run
            // once, then the recover phase runs, then the reset.
            if (Time.time - attackStartedTS <= attackDuration)
            {
                AttackAction();
            }
			else if (!isRecovering)
			{
				AfterAttackAction();
				// Durability drops only for attacks that hit; at grade 1 with resource 50, the
				// advice appears once it falls below 10.
				if (damageDone && currentResource > 0)
				{
						currentResource--;
						if (currentGradeId == 1 && currentResource < resource * 0.2f)
							Singleton<AdviceHelper>.Instance.ShowAdvice("WeaponDurability");
				}
				if (currentResource <= 0 && currentGradeId != 0)
				{
						Degrade();
				}
				isDamaging = false;
				
				isRecovering = true;
				recoverStartedTS = Time.time;
			}
			else if (Time.time - recoverStartedTS < realRecoverDuration)
			{
					RecoverAction();
			}
			else
			{
                isAttackLaunched = false;
                isCharged = false;
                isAttackAllowed = false;
                onRestPoint = true;
				isRecovering = false;
			}
        }
    }
	
	public void ChangeToGrade(int id)
	{
		currentGradeId = id;
		// Before setup, only the id is stored and Start runs; Start sets weapon and then calls
		// back here with that id, so the stats are applied by that inner call.
		if (weapon == null)
		{
				Start();
				return;
		}
		WeaponGradeInfo gradeInfo = grades[id];
		currentGradeName = gradeInfo.name;
		damage = gradeInfo.damage;
		throwBack = gradeInfo.throwBack;
		speedPenalty = gradeInfo.speedPenalty;
		speedPenaltyOnCharge = gradeInfo.speedPenaltyOnCharge;
		chargeDuration = gradeInfo.chargeDuration;
		chargeDurationOnMaxAgility = gradeInfo.chargeDurationOnMaxAgility;
		recoverDuration = gradeInfo.recoverDuration;
		recoverDurationOnMaxAgility = gradeInfo.recoverDurationOnMaxAgility;
		resource = gradeInfo.resource;
		stunChance = gradeInfo.stunChance;
		stunDuration = gradeInfo.stunDuration;

		// Every grade change refills durability to the new grade's full value.
		currentResource = resource;
		
		ActivateGrade(currentGradeName);
	}
	
	private void ActivateGrade(string gradeName)
	{
		foreach (WeaponGradeInfo grade in grades)
		{
			if (!grade.gradeObject)
				continue;
			if (grade.name == gradeName)
				grade.gradeObject.SetActive(true);
			else
				grade.gradeObject.SetActive(false);
		}
	}
	
	public void Upgrade()
	{
		// Upgrading stops at the last grade and also at grade 2.
		if (currentGradeId == grades.Length - 1 || currentGradeId == 2) // can belooted till iron sword grade
			return;
		ChangeToGrade(currentGradeId + 1);
		Debug.Log("Your " + displayName + " is " + currentGradeName + " now!");
	}
	
	public void Degrade()
	{
		if (currentGradeId == 0)
			return;
		// Grade 3 falls back to grade 1 and skips grade 2, while other grades go down by one;
		// reaching 0 shows the broken messages instead of the worn-down ones.
		int newGradeId = currentGradeId == 3 ? 1 : currentGradeId - 1;
		ChangeToGrade(newGradeId);
		Debug.Log("Your " + displayName + " is " + currentGradeName + " now!");
		if (currentGradeId == 0)
		{
			Singleton<RTInterface>.Instance.ShowPopup("WeaponPopup", "broke");
			Singleton<AdviceHelper>.Instance.ShowAdvice("WeaponBreak");
		}
		else
		{
			Singleton<RTInterface>.Instance.ShowPopup("WeaponPopup", "worn down");
			Singleton<AdviceHelper>.Instance.ShowAdvice("WeaponDownGrade");
		}
		
	}
	
	public string GetFullName()
	{
		return currentGradeName + " " + displayName;
	}
}

// will contain stats for each weapon for each grade
[Serializable]
public class WeaponGradeInfo
{
    /// <summary>
    /// Must match a "sprite:" child of the weapon for this grade's sprite to be shown.
    /// </summary>
    public string name;
    
    public float damage;
    
    public float throwBack;
	
	public float stunChance;
	
	public float stunDuration;
	
    /// <summary>
    /// Number of hitting attacks before the grade degrades; copied to currentResource on each grade
    /// change.
    /// </summary>
    public float resource;
    
    [Header("Animation")]
    
    public float speedPenalty;
    
    public float speedPenaltyOnCharge;
    
    public float chargeDuration;
    
    public float chargeDurationOnMaxAgility;
    
    public float recoverDuration;
    
    public float recoverDurationOnMaxAgility;
    
    [Header("Misc")]
    
    public GameObject gradeObject;
  	
	public Sprite interfaceIcon;
}
